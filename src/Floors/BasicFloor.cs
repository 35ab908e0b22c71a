/*
 * Models the basic floor tile, which applies no force and does no harm. Its first data value
 * selects a fuel capacity, and the constructor sets FloorFuel to that capacity, so a new floor
 * starts full. Processing its tile does nothing.
 */
using System;
using Microsoft.Xna.Framework;

using OilGame.Scenes;

namespace OilGame.Floors {
    class BasicFloor : IFloor {

        public Enums.FloorType FloorType { get { return Enums.FloorType.Basic; } }
        public Enums.Direction ForceDirection { get { return Enums.Direction.None; } }
        public bool IsHarmful { get { return false; } }

        public int MaxFloorFuel {
            get {
                // Data[0] maps to capacity: 0 gives 60, 1 gives 120, 2 gives 200, 3 gives 300 and
                // 4 gives 400. Any other value, such as 7 or -1, falls back to 200.
                switch (Data[0]) {
                    case 0:
                        return 60;
                    case 1:
                        return 120;
                    case 2:
                        return 200;
                    case 3:
                        return 300;
                    case 4:
                        return 400;
                    default:
                        return 200;
                }
            }
        }
        
        public int[] Data { get; set; }
        public string[] DataInfo { get; set; }
        public int FloorFuel { get; set; }
        public int Animation { get { return Data[0]; } }
        public int AnimFrame { get; set; }

        public BasicFloor(int[] data) {
            // Five slots always exist, so the Data[0] reads here and in Animation stay in range.
            // Entries that are not supplied stay zero, so an empty input gives type 0 and a
            // capacity of 60.
            Data = new int[5];
            for (int i = 0; i < Data.Length; i++) {
                if (i < data.Length) {
                    Data[i] = data[i];
                }
            }
            DataInfo = new string[] { "Type", "CoverTypePlus1", "CoverTypePlus2", "CoverTypePlus3", "CoverTypePlus4" };

            // This must run after Data is filled, because MaxFloorFuel reads Data[0]; for example,
            // data {3} gives a FloorFuel of 300.
            FloorFuel = MaxFloorFuel;
        }

        public void ProcessTile(GameTime gameTime, PlayableLevel level, Location loc) {
            
        }// end fn ProcessTile
    }// end class BasicFloor
}// end namespace OilGame.Floors
