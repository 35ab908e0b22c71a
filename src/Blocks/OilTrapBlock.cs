using System;
using Microsoft.Xna.Framework;

namespace OilGame.Blocks
{
    public class OilTrapBlock : IBlock
    {
        //How the current BlockType is stored 
        public Enums.BlockType BlockType { get { return Enums.BlockType.OilTrap; } }

        public int IgnitionTime { get { return 0; } }                   //Can't catch on fire, so no ignition time value stored
        public int MaxFuelPoints { get { return 0; } }                  //Can't burn, no maximum fuel stored
        public bool BlocksPlayer { get { return true; } }                 //Usually true, unless you need a tunnel too.
        public bool Explodable { get { return true; } }                //Can it explode? Determines if AreBlastRays can pass through or not.
        public Enums.Direction FlammableDirection { get { return Enums.Direction.None; } }//So FlamesBlocks can't burn.

        public int FuelPoints { get; set; }                              //Doesn't use fuel points

        #region Data Sequences
        //Every ID file has a description that explains what each of the integers in the data array means.
        //This is so maintainers can easily update or add features to this code without trouble.

        //Get sequences, to retrieve and understand what value each data value has.
        //Each Int value in Data has a corresponding string value in DataInfo.
        public int[] Data { get; set; }                                     //Data[0] is actually "Type" (because there is only one possible value)

        public string[] DataInfo { get; set; }                              //DataInfo[0] is always the string "Type"

        #endregion Data
        #region Animations

        public int Animation { get { return Data[0]; } }            //Because DataInfo[0] was "Type", make sure you return Data[0].

        public int AnimFrame { get; set; }

        #endregion Animations

        //This is the constructor. It assigns all Data and Info values to the values of the int[] data variable.
        //This makes sure you can edit a IBlock inside a level editor easily. 
        public OilTrapBlock(int[] data)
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
            //This block is a one-part block, so the only string we need is "Type."
            DataInfo = new string[] { "Type" };
        }

        public void ProcessTile(GameTime gameTime, OilGame.Scenes.PlayableLevel level, Location loc)
        {

        }

    }
}
