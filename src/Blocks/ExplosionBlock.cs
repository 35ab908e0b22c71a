/*
 * An explodable, player-blocking block that waits until its fuel points are at zero or below and
 * then detonates. At that point ProcessTile adds an explosion effect chosen by Data[0], sets the
 * level's screen shake, and replaces itself in its tile with an EmptyBlock. Data[0] serves as both
 * the size and the Animation value.
 */
using OilGame.Floors;
using OilGame.Scenes;
using Microsoft.Xna.Framework;
using System;

namespace OilGame.Blocks
{
    public class ExplosionBlock : IBlock
    {
        public Enums.BlockType BlockType
        {
            get
            {
                return Enums.BlockType.Explosion;
            }
        }

        public int IgnitionTime
        {
            get { return 100; }
        }

        public int MaxFuelPoints
        {
            get { return 1; }
        }

        public bool BlocksPlayer
        {
            get { return true;}
        }

        public bool Explodable
        {
            get { return true; }
        }

        public Enums.Direction FlammableDirection
        {
            get
            {
                return Enums.Direction.None;
            }
        }

        public int FuelPoints
        {
            get;
            set;
        }

        public int[] Data
        {
            get;
            set;
        }

        public string[] DataInfo
        {
            get;
            set;
        }

        public int Animation
        {
            get
            {
                return Data[0];
            }
        }

        public int AnimFrame
        {
            get;
            set;
        }

        /// <summary>
        /// Copies at most one value from data. A shorter array leaves Data[0] at 0, the small size,
        /// and extra entries are ignored. Fuel starts at a single point.
        /// </summary>
        public ExplosionBlock(int[] data)
        {
            Data = new int[1];
            for (int i = 0; i < Data.Length; i++)
            {
                if (i < data.Length)
                {
                    Data[i] = data[i];
                }
            }
            DataInfo = new string[] { "Size" };
            FuelPoints = MaxFuelPoints;
        }

        public void ProcessTile(GameTime gameTime, PlayableLevel level, Location loc)
        {
            if (FuelPoints <= 0)
            {
                // Size 0 gives a normal explosion with shake intensity 12, and size 1 a big one
                // with intensity 24; both shake for 300 ms. Any other size adds no effect or
                // shake, but the block is still removed below.
                if (Data[0] == 0)
                {
                    level.Effects.Add(new Effect(Enums.EffectType.Explosion, loc.Section,
                            loc.Position.X, loc.Position.Y, 3, 12, 12));
                    level.ShakeTime = new TimeSpan(0, 0, 0, 0, 300);
                    level.ShakeInt = 12;
                }
                else if (Data[0] == 1)
                {
                    level.Effects.Add(new Effect(Enums.EffectType.BigExplosion, loc.Section,
                            loc.Position.X, loc.Position.Y, 3, 12, 20));
                    level.ShakeTime = new TimeSpan(0, 0, 0, 0, 300);
                    level.ShakeInt = 24;
                }

                // The block replaces itself after the effect is queued, so the tile no longer
                // holds this explosion.
                Tile thisTile = loc.Section.Tiles[loc.Position.X, loc.Position.Y];
                thisTile.Block = new EmptyBlock(new int[] { 0 });
            }
        }
    }
}
