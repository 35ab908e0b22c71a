using Microsoft.Xna.Framework;
using static OilGame.Enums;
using OilGame.Scenes;
using Microsoft.Xna.Framework.Input;

namespace OilGame.Blocks
{
    public class FireworksBlock : IBlock
    {
        //How the current BlockType is stored 
        public Enums.BlockType BlockType { get { return Enums.BlockType.Fireworks; } }

        public int IgnitionTime { get { return ignitionTime; } }        //How long it takes after being ignited to process FuelPoints explosion.
        public int MaxFuelPoints { get { return 100; } }                 //FuelPoints starts at MaxFuelPoints. When it reaches 0, ProcessTile() sets the tile to empty and creates an Explosion Effect.
        public bool BlocksPlayer { get { return blocksPlayer; } }        //Usually true, unless you need a tunnel too.
        public bool Explodable { get { return true; } }             //Can it explode? Determines if AreBlastRays can pass through or not.
        public Enums.Direction FlammableDirection { get { return Enums.Direction.None; } }

        public int FuelPoints { get; set; }                          //The level of burning left.

        #region Data Sequences
        //Every ID file has a description that explains what each of the integers in the data array means.
        //This is so maintainers can easily update or add features to this code without trouble.

        //Get sequences, to retrieve and understand what value each data value has.
        //Each Int value in Data has a corresponding string value in DataInfo.
        public int[] Data { get; set; }                                 //Data[0] is the style of the fireworks

        public string[] DataInfo { get; set; }                          //DataInfo[0] is always the string "Style"

        #endregion Data
        #region Animations

        public int Animation { get { return Data[0]; } }

        public int AnimFrame { get; set; }

        private int ignitionTime = 20;                                  //Normally we would want this to be low, to show instant destruction of the obstacles.
        private bool blocksPlayer = true;

        #endregion Animations

        public FireworksBlock(int[] data)
        {
            //Complete initialisation of Data array.
            Data = new int[1];
            for (int i = 0; i < Data.Length; i++)
            {
                if (i < data.Length)
                {
                    Data[i] = data[i];
                }
            }

            DataInfo = new string[] { "Style" };

            FuelPoints = MaxFuelPoints;
        }

        public void ProcessTile(GameTime gameTime, PlayableLevel level, Location loc)
        {
            #region Explode!
            //Fire, when FuelPoints has run out.
            if (FuelPoints == 0)
            {
                level.Effects.Add(new Effect(EffectType.Explosion, loc.Section,
                    loc.Position.X, loc.Position.Y,
                    3, 12, 12));

                loc.Section.Tiles[loc.Position.X, loc.Position.Y].Block = new EmptyBlock(new int[1]);

                //The empty block left behind has no fuel.
                loc.Section.Tiles[loc.Position.X, loc.Position.Y].Block.FuelPoints = 0;

                //Cross shaped fireworks
                if (Data[0] == 0)
                {
                    level.Effects.Add(new Effect(EffectType.Sparkle, loc.Section,
                        loc.Position.X + 1, loc.Position.Y - 1,
                        Globals.ActionTime * 6, Globals.ActionTime * 60, 4));

                    level.Effects.Add(new Effect(EffectType.Sparkle, loc.Section,
                        loc.Position.X + 1, loc.Position.Y + 1,
                        Globals.ActionTime * 6, Globals.ActionTime * 60, 4));

                    level.Effects.Add(new Effect(EffectType.Sparkle, loc.Section,
                        loc.Position.X - 1, loc.Position.Y - 1,
                        Globals.ActionTime * 6, Globals.ActionTime * 60, 4));

                    level.Effects.Add(new Effect(EffectType.Sparkle, loc.Section,
                        loc.Position.X - 1, loc.Position.Y + 1,
                        Globals.ActionTime * 6, Globals.ActionTime * 60, 4));
                }
                //Large Square shaped fireworks
                else if (Data[0] == 1)
                {
                    level.Effects.Add(new Effect(EffectType.Sparkle, loc.Section,
                        loc.Position.X + 1, loc.Position.Y - 1,
                        Globals.ActionTime * 6, Globals.ActionTime * 60, 4));

                    level.Effects.Add(new Effect(EffectType.Sparkle, loc.Section,
                        loc.Position.X + 1, loc.Position.Y + 1,
                        Globals.ActionTime * 6, Globals.ActionTime * 60, 4));

                    level.Effects.Add(new Effect(EffectType.Sparkle, loc.Section,
                        loc.Position.X - 1, loc.Position.Y - 1,
                        Globals.ActionTime * 6, Globals.ActionTime * 60, 4));

                    level.Effects.Add(new Effect(EffectType.Sparkle, loc.Section,
                        loc.Position.X - 1, loc.Position.Y + 1,
                        Globals.ActionTime * 6, Globals.ActionTime * 60, 4));
                    
                    level.Effects.Add(new Effect(EffectType.Sparkle, loc.Section,
                        loc.Position.X, loc.Position.Y - 1,
                        Globals.ActionTime * 6, Globals.ActionTime * 60, 4));

                    level.Effects.Add(new Effect(EffectType.Sparkle, loc.Section,
                        loc.Position.X, loc.Position.Y + 1,
                        Globals.ActionTime * 6, Globals.ActionTime * 60, 4));

                    level.Effects.Add(new Effect(EffectType.Sparkle, loc.Section,
                        loc.Position.X + 1, loc.Position.Y,
                        Globals.ActionTime * 6, Globals.ActionTime * 60, 4));

                    level.Effects.Add(new Effect(EffectType.Sparkle, loc.Section,
                        loc.Position.X - 1, loc.Position.Y,
                        Globals.ActionTime * 6, Globals.ActionTime * 60, 4));
                }
                //Another effect!! Giant square fireworks
                else if (Data[0] == 2)
                {
                    level.Effects.Add(new Effect(EffectType.Sparkle, loc.Section,
                        loc.Position.X, loc.Position.Y + 2,
                        Globals.ActionTime * 6, Globals.ActionTime * 90, 4));

                    level.Effects.Add(new Effect(EffectType.Sparkle, loc.Section,
                        loc.Position.X + 1, loc.Position.Y + 1,
                        Globals.ActionTime * 6, Globals.ActionTime * 90, 4));

                    level.Effects.Add(new Effect(EffectType.Sparkle, loc.Section,
                        loc.Position.X - 1, loc.Position.Y + 1,
                        Globals.ActionTime * 6, Globals.ActionTime * 90, 4));

                    level.Effects.Add(new Effect(EffectType.Sparkle, loc.Section,
                        loc.Position.X + 2, loc.Position.Y,
                        Globals.ActionTime * 6, Globals.ActionTime * 90, 4));

                    level.Effects.Add(new Effect(EffectType.Sparkle, loc.Section,
                        loc.Position.X - 2, loc.Position.Y,
                        Globals.ActionTime * 6, Globals.ActionTime * 90, 4));

                    level.Effects.Add(new Effect(EffectType.Sparkle, loc.Section,
                        loc.Position.X + 2, loc.Position.Y - 1,
                        Globals.ActionTime * 6, Globals.ActionTime * 90, 4));

                    level.Effects.Add(new Effect(EffectType.Sparkle, loc.Section,
                        loc.Position.X - 2, loc.Position.Y - 1,
                        Globals.ActionTime * 6, Globals.ActionTime * 90, 4));

                    level.Effects.Add(new Effect(EffectType.Sparkle, loc.Section,
                        loc.Position.X + 1, loc.Position.Y - 2,
                        Globals.ActionTime * 6, Globals.ActionTime * 90, 4));

                    level.Effects.Add(new Effect(EffectType.Sparkle, loc.Section,
                        loc.Position.X - 1, loc.Position.Y - 2,
                        Globals.ActionTime * 6, Globals.ActionTime * 90, 4));

                    level.Effects.Add(new Effect(EffectType.Sparkle, loc.Section,
                        loc.Position.X, loc.Position.Y - 1,
                        Globals.ActionTime * 6, Globals.ActionTime * 90, 4));
                }

                #endregion Explode!
            }
        }
    }
}
