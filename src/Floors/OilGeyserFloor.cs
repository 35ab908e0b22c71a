/*
 * Defines a floor that, on a repeating cycle, sets the oil type of its own tile. A private counter
 * starts at the configured offset and rises by one each tick. When it reaches the period times
 * Globals.ActionTime, the floor sets the tile's oil to the configured type and subtracts that
 * amount, so leftover ticks carry into the next cycle.
 */
using OilGame.Scenes;
using Microsoft.Xna.Framework;
using static OilGame.Enums;

namespace OilGame.Floors
{
    class OilGeyserFloor : IFloor
    {
        #region Properties

        public FloorType FloorType { get { return FloorType.OilGeyser; } }

        private int geyserTimer = 0;
        public int[] Data { get; set; }
        public string[] DataInfo { get; set; }

        public Direction ForceDirection { get { return Direction.None; } }

        public bool IsHarmful { get; set; }

        public int FloorFuel { get; set; }
        public int MaxFloorFuel { get { return 0; } } // just in case

        // Oil Geyser floor animations
        public int Animation { get { return Data[0]; } }
        public int AnimFrame { get; set; }

        #endregion Properties

        public OilGeyserFloor(int[] data)
        {
            // Missing inputs fall back to the defaults 3, 8 and 0 for oil type, period and offset,
            // in the order DataInfo names them.
            Data = new int[3] { 3, 8, 0 };
            for (int i = 0; i < Data.Length; i++)
                if (i < data.Length)
                    Data[i] = data[i];

            DataInfo = new string[]
            {
                "OilType", "Time", "Offset"
            };
            geyserTimer = Data[2];
        }

        /// <summary>
        /// Processes the floor, which runs once per tick.
        /// </summary>
        public void ProcessTile(GameTime gameTime, PlayableLevel level, Location loc)
        {
            geyserTimer++;

            if (geyserTimer >= Data[1] * Globals.ActionTime)
            {
                loc.Section.Tiles[loc.Position.X, loc.Position.Y].Oil.OilType = (OilType)Data[0];
                geyserTimer -= Data[1] * Globals.ActionTime;
            }
        }
    }
}
