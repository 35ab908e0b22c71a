/*
 * A floor that pushes in no direction, does no harm and holds no fuel. Its ProcessTile is empty,
 * so processing leaves the floor unchanged.
 */
using OilGame.Blocks;
using OilGame.Scenes;
using Microsoft.Xna.Framework;

namespace OilGame.Floors
{
    class NonFlammableFloor : IFloor
    {
        public Enums.FloorType FloorType
        {
            get { return Enums.FloorType.NonFlammable; }
        }
        public Enums.Direction ForceDirection
        {
            get { return Enums.Direction.None; }
        }

        public bool IsHarmful
        {
            get { return false; }
        }

        /// <summary>
        /// With zero capacity, FloorFuel starts at 0 and stays there unless set from outside.
        /// </summary>
        public int MaxFloorFuel
        {
            get { return 0; }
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

        public int FloorFuel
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
        /// Copies at most one value from data. Data[0], labelled Type, doubles as the Animation
        /// value and defaults to 0. FloorFuel starts at MaxFloorFuel, which is 0.
        /// </summary>
        public NonFlammableFloor(int[] data)
        {
            Data = new int[1];
            for (int i = 0; i < Data.Length; i++)
            {
                if (i < data.Length)
                {
                    Data[i] = data[i];
                }
            }

            DataInfo = new string[] { "Type" };
            FloorFuel = MaxFloorFuel;
        }

        public void ProcessTile(GameTime gameTime, PlayableLevel level, Location loc)
        {
        }
    }
}
