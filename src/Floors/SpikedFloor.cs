/*
 * A floor whose spikes cycle between lowered and raised, with each tile counting on its own from
 * Offset so tiles can be out of phase. ProcessTile advances the counter once per call and sets
 * IsHarmful and AnimFrame from its place in the UpTime + DownTime cycle. On the tick the spikes
 * rise, and only when DownTime exceeds 30, a sound plays that is scaled by the tile's distance
 * from the player. GetSectionLink shifts the coordinates when the tile is in a neighbouring
 * section.
 */
using System;
using Microsoft.Xna.Framework;
using OilGame.Scenes;

namespace OilGame.Floors
{
    class SpikedFloor : IFloor
    {
        /// <summary>
        /// Only its remainder by the cycle length matters, since it is never reset.
        /// </summary>
        private int spikeTimer;
        public Enums.FloorType FloorType {
            get {
                return Enums.FloorType.Spiked;
            }
        }

        public Enums.Direction ForceDirection {
            get {
                return Enums.Direction.None;
            }
        }

        public bool IsHarmful { get; set; }

        public int MaxFloorFuel {
            get {
                return 0;
            }
        }

        public int[] Data { get; set; }
        
        public string[] DataInfo { get; set; }
        
        public int FloorFuel { get; set; }
        
        public int Animation {
            get {
                return 0;
            }
        }
        
        public int AnimFrame { get; set; }

        public SpikedFloor (int[] data)
        {
            // Values from data replace these defaults in order, so a shorter array keeps the
            // remaining defaults.
            Data = new int[] {
                64, 64, 0
            };
            for (int i = 0; i < Data.Length; i++) {
                if (i < data.Length) {
                    Data [i] = data [i];
                }
            }
            DataInfo = new string[] {
                "UpTime", "DownTime", "Offset"
            };
            spikeTimer = Data [2];
        }

        /// <summary>
        /// Returns the slot in section1.AdjacentSegments that holds section2, cast to Direction, or
        /// None when the two are the same or not adjacent.
        /// </summary>
        private Enums.Direction GetSectionLink (LevelSection section1, LevelSection section2)
        {
            if (section1 == section2) {
                return Enums.Direction.None;
            }
            for (int i = 0; i < 8; i++) {
                if (section1.AdjacentSegments [i] == section2) {
                    return (Enums.Direction)i;
                }
            }
            return Enums.Direction.None;
        }

        public void ProcessTile (GameTime gameTime, PlayableLevel level, Location loc)
        {
            spikeTimer++;
            // The guard keeps % from dividing by zero; with both times 0 the remainder is always
            // 0, and the tile stays harmful.
            int timeInterval = Data [0] + Data [1];
            if (timeInterval == 0) {
                timeInterval = 1;
            }
            // The first DownTime ticks of each cycle are safe and the rest harmful; with the
            // defaults, remainders 0..63 are safe and 64..127 harmful.
            if ((spikeTimer % timeInterval) < Data [1]) {
                IsHarmful = false;
                AnimFrame = 1;
            } else {
                IsHarmful = true;
                AnimFrame = 0;
                // The remainder equals DownTime once per cycle, on the first harmful tick.
                if ((spikeTimer % timeInterval) == Data [1] && Data [1] > 30) {
                    int spikeX = loc.Position.X;
                    int spikeY = loc.Position.Y;
                    // The player's position is in their own section's coordinates, so the spike is
                    // shifted by a section width or height toward the link; a tile in a section
                    // not directly adjacent to the player's section makes no sound.
                    if(level.Player.Location.Section != loc.Section) {
                        var link = GetSectionLink(level.Player.Location.Section, loc.Section);
                        if(link != Enums.Direction.None) {
                            switch(link) {
                                case Enums.Direction.Down:
                                    spikeY+=Enums.TOTAL_SECTION_Y;
                                break;
                                case Enums.Direction.Left:
                                    spikeX-=Enums.TOTAL_SECTION_X;
                                break;
                                case Enums.Direction.Up:
                                    spikeY-=Enums.TOTAL_SECTION_Y;
                                break;
                                case Enums.Direction.Right:
                                    spikeX+=Enums.TOTAL_SECTION_X;
                                break;
                                case Enums.Direction.DownLeft:
                                    spikeY+=Enums.TOTAL_SECTION_Y;
                                    spikeX-=Enums.TOTAL_SECTION_X;
                                break;
                                case Enums.Direction.UpLeft:
                                    spikeY-=Enums.TOTAL_SECTION_Y;
                                    spikeX-=Enums.TOTAL_SECTION_X;
                                break;
                                case Enums.Direction.UpRight:
                                    spikeY-=Enums.TOTAL_SECTION_Y;
                                    spikeX+=Enums.TOTAL_SECTION_X;
                                break;
                                case Enums.Direction.DownRight:
                                    spikeY+=Enums.TOTAL_SECTION_Y;
                                    spikeX+=Enums.TOTAL_SECTION_X;
                                break;
                            }
                            var offset = new Vector2(spikeX-level.Player.Location.Position.X, spikeY-level.Player.Location.Position.Y);
                            var distance = offset.Length();
                            // Volume falls from 1/1.2 toward 0 at distance 7; distance 1 gives (1
                            // - 0.459) / 1.2 ≈ 0.45.
                            var volume = (1-System.Math.Pow(distance/7f, 0.4))/1.2;
                            // Plays only when 0 < distance < 7, so a player standing on the tile
                            // hears nothing; the last two arguments grow with the vertical and
                            // horizontal offset.
                            if(distance<7f && distance>0) {
                                Audio.GetSFX(17, 2).Play((float)volume, System.Math.Abs(offset.Y/25f), offset.X/7f);
                            }
                        }
                    } else {
                    // Same sound calculation when spike and player share a section, with no shift.
                    var offset = new Vector2(loc.Position.X-level.Player.Location.Position.X, loc.Position.Y-level.Player.Location.Position.Y);
                    var distance = offset.Length();
                    var volume = (1-System.Math.Pow(distance/7f, 0.4))/1.2;
                    if(distance<7f && distance>0) {
                    Audio.GetSFX(17, 2).Play((float)volume, System.Math.Abs(offset.Y/25f), offset.X/7f);
                    }
                    }
                }
            }
        }
    }
}
