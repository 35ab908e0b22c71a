/*
 * Defines a pipe block that blocks the player and can be exploded but never burns: its ignition
 * time and fuel capacity are zero and its flammable direction is None. Its single data value,
 * labelled Direction, also serves as its animation index.
 */
using Microsoft.Xna.Framework;

using OilGame.Scenes;

namespace OilGame.Blocks {
    public class PipeBlock : IBlock {

        public Enums.BlockType BlockType { get { return Enums.BlockType.Pipe; } }
        public int IgnitionTime { get { return 0; } }
        public int MaxFuelPoints { get { return 0; } }
        public bool BlocksPlayer { get { return true; } }
        public bool Explodable { get { return true; } }
        public Enums.Direction FlammableDirection { get { return Enums.Direction.None; } }

        public int FuelPoints { get; set; }
        public int[] Data { get; set; }
        public string[] DataInfo { get; set; }
        /// <summary>
        /// The stored direction is returned as the animation. This read stays in range because the
        /// constructor always gives Data one element.
        /// </summary>
        public int Animation { get { return Data[0]; } }
        public int AnimFrame { get; set; }

        public PipeBlock(int[] data) {
            Data = new int[1];
            // At most one input value is copied. An empty input leaves Data[0] at zero, and any
            // extra values are ignored.
            for (int i = 0; i < Data.Length; i++) {
                if (i < data.Length) {
                    Data[i] = data[i];
                }
            }
            DataInfo = new string[] { "Direction" };
        }

        /// <summary>
        /// The body is empty, so a pipe changes nothing when its tile is processed.
        /// </summary>
        public void ProcessTile(GameTime gameTime, PlayableLevel level, Location loc) {
            
        }

    }// end class PipeBlock
}// end namespace OilGame.Blocks
