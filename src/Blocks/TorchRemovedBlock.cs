/*
 * Defines a non-explodable, fuel-less block whose two data values hold a color and a down flag,
 * and whose player blocking is switched at run time by ProcessTile.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using OilGame.Scenes;

namespace OilGame.Blocks
{
    public class TorchRemovedBlock : IBlock
    {
        public Enums.BlockType BlockType {
            get {
                return Enums.BlockType.TorchRemoved;
            }
        }

        public int IgnitionTime {
            get {
                return 0;
            }
        }

        public int MaxFuelPoints {
            get {
                return 0;
            }
        }

        /// <summary>
        /// Starts false after construction and only becomes true once ProcessTile runs with IsDown
        /// not equal to 1.
        /// </summary>
        public bool BlocksPlayer { get; set; }

        public bool Explodable {
            get {
                return false;
            }
        }

        public Enums.Direction FlammableDirection {
            get {
                return Enums.Direction.None;
            }
        }

        public int FuelPoints { get; set; }

        public int[] Data { get; set;}

        public string[] DataInfo { get; set; }

        public int Animation {
            get {
                return Data [0];
            }
        }
		
        /// <summary>
        /// AnimFrame and IsDown share Data[1], just as Animation and Color share Data[0].
        /// </summary>
        public int AnimFrame {
            get {
                return Data [1];
            }
        }

        public int Color {
            get {
                return Data [0];
            }
        }

        public int IsDown {
            get {
                return Data [1];
            }
            set {
                Data [1] = value;
            }
        }

        /// <summary>
        /// Copies up to two values from data; missing ones stay 0, so a one-element array gives
        /// IsDown 0.
        /// </summary>
        public TorchRemovedBlock (int[] data)
        {
            Data = new int[2];
            for (int i = 0; i < Data.Length; i++) {
                if (i < data.Length) {
                    Data [i] = data [i];
                }
            }
            DataInfo = new string[]{ "Color", "IsDown" };
        }
        

        public void ProcessTile (GameTime gameTime, PlayableLevel level, Location loc)
        {
            if (Data[1] == 1) {
                BlocksPlayer = false;
                return;
            }
            // Because && binds tighter than ||, blocking is turned on when there is no running-to
            // tile, or when that tile holds another block and blocking is off; while the player
            // runs to this block, its state is left as is.
            if (level.GetRunningToTile () == null || level.GetRunningToTile().Block != this && !BlocksPlayer) {
                BlocksPlayer = true;
            }
        }
    }
}
