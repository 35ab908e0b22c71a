using System;
using OilGame.Scenes;
using Microsoft.Xna.Framework;
using static OilGame.Enums;

namespace OilGame.Floors
{
    /// <summary>
    /// A floor that drives movement along a stored direction. It has no per-tick logic of its own.
    /// </summary>
    class ForceDirectionFloor : IFloor
    {
        public FloorType FloorType { get { return FloorType.ForceDirection; } }

        public int[] Data { get; set; }
        public string[] DataInfo { get; set; }

        /// <summary>
        /// The direction the player automatically moves unless the run bool is held.
        /// </summary>
        public Direction ForceDirection { get { return (Direction)Data[0]; } }

        public bool IsHarmful { get { return false; } }
        public int FloorFuel { get; set; }
        public int MaxFloorFuel { get { return 0; } }  // just in case, save resources

        // ForceDirection floor animations
        public int Animation { get { return Data[0]; } }
        public int AnimFrame { get; set; }

        public ForceDirectionFloor(int[] data)
        {
            // Only the first value is kept. Missing input leaves 0, which is Direction.Down.
            Data = new int[1];
            for (int i = 0; i < Data.Length; i++)
                if (i < data.Length)
                    Data[i] = data[i];

            // Validate our data, as we use the direction as animation index
            if (Data[0] < -1 || Data[0] > 7) Data[0] = -1;

            DataInfo = new string[]
            {
                "Type"
            };

            // MaxFloorFuel is 0, so fuel starts empty.
            FloorFuel = MaxFloorFuel;
        }

        /// <summary>
        /// Processes the floor, which runs once per tick.
        /// </summary>
        public void ProcessTile(GameTime gameTime, PlayableLevel level, Location loc)
        {
            // don't have to do anything, logic is handled elsewhere.
        }
    }
}
