/*
 * A torch block whose Data holds Color, MaxTime and a running CurrentTime. Once its fuel is gone,
 * ProcessTile sets Data[1] to 1 on every TorchRemoved block of the same color in all sections and
 * starts a countdown. When the countdown ends, it sets those Data[1] back to 0 and restores one
 * fuel point.
 */
using OilGame.Scenes;
using Microsoft.Xna.Framework;

namespace OilGame.Blocks
{
    public class TorchBlock : IBlock
    {
        public Enums.BlockType BlockType {
            get {
                return Enums.BlockType.Torch;
            }
        }

        public int IgnitionTime {
            get {
                return 1;
            }
        }

        public int MaxFuelPoints {
            get {
                return 1;
            }
        }

        public bool BlocksPlayer {
            get {
                return true;
            }
        }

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

        public int[] Data { get; set; }

        public string[] DataInfo { get; set; }

        public int Animation {
            get {
                return Data [0];
            }
        }
		
        /// <summary>
        /// Frame 1 while a countdown is running, 0 otherwise.
        /// </summary>
        public int AnimFrame {
            get {
                return CurrentTime == 0 ? 0 : 1;
            }
        }

        public int Color {
            get {
                return Data [0];
            }
        }

        public int MaxTime {
            get {
                return Data [1];
            }
        }
        public int CurrentTime {
            get {
                return Data [2];
            }
        }

        /// <summary>
        /// Copies up to three values from data, and missing ones stay 0; FuelPoints starts full at
        /// 1.
        /// </summary>
        public TorchBlock (int[] data)
        {
            Data = new int[3];
            for (int i = 0; i < Data.Length; i++) {
                if (i < data.Length) {
                    Data [i] = data [i];
                }
            }
            DataInfo = new string[]{ "Color", "MaxTime", "CurrentTime" };
            FuelPoints = MaxFuelPoints;
        }
        

        public void ProcessTile (GameTime gameTime, PlayableLevel level, Location loc)
        {
            // Nothing happens while the torch still has fuel.
            if (FuelPoints <= 0) {
                // A countdown runs only while CurrentTime and MaxTime are both positive. With
                // MaxTime 0 the else branch runs on every call: it sets CurrentTime to 1 and the
                // flags again, and fuel is never restored.
                if(Data[2]>0 && Data[1]>0) {
                    Data[2]--;
                    if(Data[2]<=0) {
                    	foreach (var sec in level.LevelChunks) {
                    		for(int x = 0; x < Enums.TOTAL_SECTION_X; x++) {
                    			for(int y = 0; y < Enums.TOTAL_SECTION_Y; y++) {
                                	if(sec.Tiles[x,y].Block.BlockType == Enums.BlockType.TorchRemoved && Color == sec.Tiles[x,y].Block.Data[0]) {
                                    	sec.Tiles[x,y].Block.Data[1] = 0;
                                	}
                    			}
                    		}
                        }
                    	FuelPoints = 1;
                        return;
                    }
                } else {
                    // The + 1 makes the countdown last MaxTime * Globals.ActionTime + 1 later
                    // calls; if that product is 60, CurrentTime goes from 61 to 0 over 61 calls.
                    Data[2] = MaxTime*Globals.ActionTime+1;
                    foreach (var sec in level.LevelChunks) {
                    	for(int x = 0; x < Enums.TOTAL_SECTION_X; x++) {
                    		for(int y = 0; y < Enums.TOTAL_SECTION_Y; y++) {
                            	if(sec.Tiles[x,y].Block.BlockType == Enums.BlockType.TorchRemoved && Color == sec.Tiles[x,y].Block.Data[0]) {
                                	sec.Tiles[x,y].Block.Data[1] = 1;
                            	}
                   			}
                    	}
                    }
                }
            }
        }
    }
}
