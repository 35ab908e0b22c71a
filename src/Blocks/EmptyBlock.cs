/*
 * Represents a tile block that holds nothing: its fixed traits return zero, false or None, so it
 * neither blocks the player nor burns or explodes. Its constructor keeps a single data value, and
 * processing its tile does nothing.
 */
using System;
using Microsoft.Xna.Framework;

using OilGame.Scenes;

namespace OilGame.Blocks {
    public class EmptyBlock : IBlock {

        public Enums.BlockType BlockType { get { return Enums.BlockType.Empty; } }
        public int IgnitionTime { get { return 0; } }
        public int MaxFuelPoints { get { return 0; } }
        public bool BlocksPlayer { get { return false; } }
        public bool Explodable { get { return false; } }
        public Enums.Direction FlammableDirection { get { return Enums.Direction.None; } }

        public int FuelPoints { get; set; }
        public int[] Data { get; set; }
        public string[] DataInfo { get; set; }
        public int Animation { get { return 0; } }
        public int AnimFrame { get; set; }

        public EmptyBlock(int[] data) {
            // Data always has one slot. The loop copies only the input values that fit, so a
            // longer array is cut short and an empty one leaves Data[0] at zero.
            Data = new int[1];
            for (int i = 0; i < Data.Length; i++) {
                if (i < data.Length) {
                    Data[i] = data[i];
                }
            }
            DataInfo = new string[] { "Type" };
        }

        /// <summary>
        /// The body is empty, so an empty block changes nothing when its tile is processed.
        /// </summary>
        public void ProcessTile(GameTime gameTime, PlayableLevel level, Location loc) {
            
        }

    }// end class EmptyBlock
}// end namespace OilGame.Blocks
