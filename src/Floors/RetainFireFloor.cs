/*
 * Defines a harmless floor with no forced direction whose MaxFloorFuel is -1, which its comment
 * marks as infinite. It stores one setting used as the animation index and does nothing per tick.
 */
using System;
using OilGame.Scenes;
using Microsoft.Xna.Framework;
using static OilGame.Enums;

namespace OilGame.Floors
{
    class RetainFireFloor : IFloor
    {
        public FloorType FloorType { get { return FloorType.RetainFire; } }

        public int[] Data { get; set; }
        public string[] DataInfo { get; set; }

        public Direction ForceDirection { get { return Direction.None; } }

        public bool IsHarmful { get { return false; } }

        public int FloorFuel { get; set; }
        public int MaxFloorFuel { get { return -1; } } // infinite (cannot be put out)

        // RetainFire floor animations
        public int Animation { get { return Data[0]; } }
        public int AnimFrame { get; set; }

        public RetainFireFloor(int[] data)
        {
            // Only the first input value is kept. FloorFuel is not set here, so it starts at zero.
            Data = new int[1];
            for (int i = 0; i < Data.Length; i++)
                if (i < data.Length)
                    Data[i] = data[i];

            DataInfo = new string[]
            {
                "Type"
            };
        }

        public void ProcessTile(GameTime gameTime, PlayableLevel level, Location loc)
        {
        }
    }
}
