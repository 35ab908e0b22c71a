/*
 * Defines a floor that forces no direction, does no harm and holds no fuel, and whose ProcessTile
 * does nothing each tick.
 */
using System;
using Microsoft.Xna.Framework;

namespace OilGame.Floors
{
    class StopDirectionFloor : IFloor
    {
        public Enums.FloorType FloorType { get { return Enums.FloorType.StopDirection; } }
        public Enums.Direction ForceDirection { get { return Enums.Direction.None; } }
        public bool IsHarmful { get { return false; } }

        public int MaxFloorFuel { get { return 0; } }

        public int[] Data { get; set; }
        public string[] DataInfo { get; set; }
        public int FloorFuel { get; set; }

        public int Animation { get { return Data[0]; } }
        public int AnimFrame { get; set; }

        public StopDirectionFloor(int[] data)
        {
            // Keeps only the first value of data, which Animation reads. An empty array leaves
            // Data[0] at 0, and any extra values are dropped.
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

        public void ProcessTile(GameTime gameTime, OilGame.Scenes.PlayableLevel level, Location loc)
        {
        }
    }
}
