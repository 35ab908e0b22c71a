/*
 * Loads a level from a pipe-separated text file into linked tile sections, enemies, collectibles
 * and a player start. When the file is missing or any read fails, it builds a one-section empty
 * level instead. Load reads the header, the tiles of each section, the adjacency table and the
 * entity lines in a fixed order, then walks every tile to compute corner codes for Total blocks
 * and Basic floors. Those corner passes use IsTileTotal and IsGroundAtLevel, which step to a
 * neighbouring tile and follow AdjacentSegments across section edges through
 * AdjustOutOfSectionLocation, so adjacency must be linked before them.
 */
using System.Collections.Generic;
using System.IO;
using OilGame.Scenes;
using Microsoft.Xna.Framework;

namespace OilGame
{
    /// <summary>
    /// Load assigns new lists rather than clearing the old ones, so a reference taken before Load
    /// keeps the old contents.
    /// </summary>
    public class BasicLevel
    {
        /// <summary>
        /// Sections in file order; the adjacency, player, enemy and collectible lines refer to
        /// sections by their index in this list.
        /// </summary>
        public List<LevelSection> LevelChunks { get; set; }

        public List<Enemy> Enemies { get; set; }

        public List<Collectible> Collectibles { get; set; }

        public Player Player { get; set; }

        public int LevelNum { get; set; }

        public string LevelName { get; set; }

        public string LevelMusic { get; set; }

        /// <summary>
        /// Set only when the file is parsed to the end; the DebugLoad fallback leaves it as it was.
        /// </summary>
        public bool Loaded { get; set; }

        /// <summary>
        /// Recomputed at the end of every Load; only Balloon and Point collectibles are counted.
        /// </summary>
        public int TotalCollectibles { get; set; }

        /// <summary>
        /// Starts with empty lists and a default Player, so the level can be queried before Load is
        /// called.
        /// </summary>
        public BasicLevel ()
        {
            LevelChunks = new List<LevelSection> ();
            Enemies = new List<Enemy> ();
            Collectibles = new List<Collectible> ();
            Player = new Player ();
            Loaded = false;
        }

        /// <summary>
        /// some entire semi-unreadable bit of code that just does all the level loading
        /// </summary>
        /// <param name="levelNum"></param>
        public virtual void Load (int levelNum)
        {
            // The path is Data/Levels/<levelNum>.txt relative to the working directory; without
            // that file the debug level is built.
            if (File.Exists ("Data" + Path.DirectorySeparatorChar + "Levels" + Path.DirectorySeparatorChar + levelNum + ".txt")) {
                string[] parts;
                
                StreamReader file = new StreamReader ("Data" + Path.DirectorySeparatorChar + "Levels" + Path.DirectorySeparatorChar + levelNum + ".txt");
                
                // Any exception during the parse, such as too few fields, too few lines or a
                // section index outside LevelChunks, goes to the catch, which closes the file and
                // rebuilds everything with DebugLoad.
                try {
                    // Header line: name|music|sectionCount|enemyCount|collectibleCount.
                    parts = file.ReadLine ().Split ('|');
                    LevelNum = levelNum;
                    LevelName = parts [0];
                    LevelMusic = parts [1];
                    int chunks = parts [2].ToInt ();
                    int enemies = parts [3].ToInt (); 
                    int collects = parts [4].ToInt ();
                    
                    // Reads one line ahead: parts now holds the first tile line, and each tile
                    // uses parts and then reads the next line, so after the last tile parts
                    // already holds the first adjacency line.
                    parts = file.ReadLine ().Split ('|');
                    LevelChunks = new List<LevelSection> ();
                    // Each section takes TOTAL_SECTION_X * TOTAL_SECTION_Y tile lines, row by row
                    // with y outer and x inner.
                    for (int chunk = 0; chunk < chunks; chunk++) {
                        LevelSection section = new LevelSection ();
                        for (int y = 0; y < Enums.TOTAL_SECTION_Y; y++) {
                            for (int x = 0; x < Enums.TOTAL_SECTION_X; x++) {
                                // Tile line fields: 0 floor type, 1 floor data, 2 oil type, 3
                                // block type, 4 block data, 5 a final integer for Tile; fields 1
                                // and 4 are ';'-separated lists, so "2;0;0" becomes {2, 0, 0}.
                                string[] blockData = parts [4].Split (';');
                                int[] blockValues = new int[blockData.Length];
                                for (int i = 0; i < blockData.Length; i++) {
                                    blockValues [i] = blockData [i].ToInt ();
                                }
                                
                                string[] floorData = parts [1].Split (';');
                                int[] floorValues = new int[floorData.Length];
                                for (int i = 0; i < floorData.Length; i++) {
                                    floorValues [i] = floorData [i].ToInt ();
                                }
                                
                                section.Tiles [x, y] =
                                    new Tile ((Enums.FloorType)parts [0].ToInt (), floorValues, (Enums.BlockType)parts [3].ToInt (), blockValues, (Enums.OilType)parts [2].ToInt (), parts [5].ToInt ());
                                
                                parts = file.ReadLine ().Split ('|');
                            }
                        }
                        LevelChunks.Add (section);
                    }
                    
                    // Links are made only after every section exists, because a line can name a
                    // later section. Each line holds eight indices for AdjacentSegments slots 0 to
                    // 7, and -1 leaves a slot null. The loop again reads one line ahead, so it
                    // ends with parts on the player line.
                    for (int i = 0; i < chunks; i++) {
                        for (int dirIndex = 0; dirIndex < 8; dirIndex++) {
                            if (parts [dirIndex].ToInt () > -1) {
                                LevelChunks [i].AdjacentSegments [dirIndex] = LevelChunks [parts [dirIndex].ToInt ()];
                            }
                        }
                        parts = file.ReadLine ().Split ('|');
                    }
                    
                    // Player line: section index|x|y.
                    Player = new Player (new Location (LevelChunks [parts [0].ToInt ()], parts [1].ToInt (), parts [2].ToInt ()));
                    Enemies = new List<Enemy> ();
                    // Enemy lines, type|section index|x|y|direction, are read one per enemy with
                    // no look-ahead.
                    for (int i = 0; i < enemies; i++) {                                       
                        parts = file.ReadLine ().Split ('|');
                        Enemy enemy = new Enemy ((Enums.EnemyType)parts [0].ToInt (), LevelChunks [parts [1].ToInt ()], parts [2].ToInt (), parts [3].ToInt (), (Enums.Direction)(parts [4].ToInt ())); 
                        Enemies.Add (enemy);
                    }
                    
                    Collectibles = new List<Collectible> ();
                    // Collectible lines: type|section index|x|y.
                    for (int i = 0; i < collects; i++) {
                        parts = file.ReadLine ().Split ('|');
                        Collectible collectible = new Collectible ((Enums.CollectibleType)parts [0].ToInt (), LevelChunks [parts [1].ToInt ()], parts [2].ToInt (), parts [3].ToInt ()); 
                        Collectibles.Add (collectible);
                    }
                    #region Resolve Graphical References for blocks and floors.
                    // These passes run after all sections and links exist, because neighbour
                    // checks can cross into adjacent sections; Total blocks are coded first.
                    foreach (var section in LevelChunks) {
                        for(int x = 0; x < Enums.TOTAL_SECTION_X; x++) {
                            for(int y = 0; y < Enums.TOTAL_SECTION_Y; y++) {
                                if(section.Tiles[x,y].Block.BlockType == Enums.BlockType.Total) {
                                    SetTotalBlock(new Location (section, x,y));
                                }
                            }
                        }
                    }
                    // For a Basic floor, Data[0] is its own height, and each higher level j up to
                    // 4 gets a corner code in Data[j - height]. For example, height 2 fills
                    // Data[1] for level 3 and Data[2] for level 4, and a height of 4 or more fills
                    // nothing.
                    foreach (var section in LevelChunks) {
                        for (int x = 0; x < Enums.TOTAL_SECTION_X; x += 1) {
                            for (int y = 0; y < Enums.TOTAL_SECTION_Y; y += 1) {
                                if (section.Tiles [x, y].Floor.FloorType == Enums.FloorType.Basic) {
                                    int lowLevel = section.Tiles [x, y].Floor.Data [0];
                                    for (int j = lowLevel + 1; j < 5; j++) {
                                        SetBasicGround (new Location (section, x, y), lowLevel, j);
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                    // Reached only when every line parsed; the catch path never sets this.
                    Loaded = true;
                    file.Close ();
                } catch (System.Exception ex) {
                    file.Close ();
                    DebugLoad (levelNum);
                }
            } else {
                DebugLoad (levelNum);
            }
            // Runs after both the file path and the fallback, so the debug level counts 0.
            TotalCollectibles = 0;
            foreach (Collectible collectible in Collectibles) {
                if (collectible.CollectibleType == Enums.CollectibleType.Balloon || collectible.CollectibleType == Enums.CollectibleType.Point) {
                    TotalCollectibles++;
                }
            }
        }

        /// <summary>
        /// any level that can't be loaded by the actual system will be loaded by this method.
        /// just an empty tile world.
        /// </summary>
        /// <param name="levelNum"></param>
        private void DebugLoad (int levelNum)
        {
            // Builds one section with no neighbours, made of Basic floors at height 0 with Empty
            // blocks, oil None and a final -1, and puts the player at (0, 0); LevelMusic is not
            // changed.
            LevelNum = levelNum;
            LevelName = "Debug";
            int chunks = 1;
            LevelChunks = new List<LevelSection> ();
            for (int chunk = 0; chunk < chunks; chunk++) {
                LevelSection section = new LevelSection ();
                for (int y = 0; y < Enums.TOTAL_SECTION_Y; y++) {
                    for (int x = 0; x < Enums.TOTAL_SECTION_X; x++) {
                        // Fresh arrays are made for every tile, so no two tiles are handed the
                        // same array.
                        int[] floorData ={0},
                        blockData ={0};
                        section.Tiles [x, y] =
                            new Tile (Enums.FloorType.Basic, floorData, Enums.BlockType.Empty, blockData, Enums.OilType.None, -1);
                    }
                }
                LevelChunks.Add (section);
            }
            Player = new Player (new Location (LevelChunks [0], 0, 0));
            Enemies = new List<Enemy> ();
            Collectibles = new List<Collectible> ();
        }

        /// <summary>
        /// Builds a four-digit corner code for level higherLevel on the tile at loc and stores it
        /// in Floor.Data[higherLevel - lowerLevel], which must exist. The digits from thousands
        /// down to units belong to the DownLeft, UpLeft, UpRight and DownRight corners, so corner
        /// values 3, 0, 1, 4 give 3014.
        /// </summary>
        private void SetBasicGround (Location loc, int lowerLevel, int higherLevel)
        {
            Tile curTile = loc.Section.Tiles [loc.Position.X, loc.Position.Y];

            // Reset first because the digits are added with +=.
            curTile.Floor.Data [higherLevel - lowerLevel] = 0;

            // The two neighbours from dir - 4 and (dir - 3) % 4 are tested for Basic ground at
            // higherLevel; only the four directions named in the switch add a digit.
            for (Enums.Direction dir = Enums.Direction.DownLeft; dir <= Enums.Direction.DownRight; dir++) {
                int groundType;
				bool firstDiraxisGround = IsGroundAtLevel (loc, (dir - 4), higherLevel);
				bool secondDiraxisGround = IsGroundAtLevel (loc, (Enums.Direction)(((int)dir - 3) % 4), higherLevel);
                // Both neighbours give 3, only the first gives 1, only the second gives 2, and
                // neither gives 4 if the diagonal is ground, otherwise 0.
                if (firstDiraxisGround && secondDiraxisGround) {
                    groundType = 3;
                } else if (firstDiraxisGround && !secondDiraxisGround) {
                    groundType = 1;
                } else if (!firstDiraxisGround && secondDiraxisGround) {
                    groundType = 2;
                } else {
                    bool diagonalGround = IsGroundAtLevel (loc, dir, higherLevel);
                    if (diagonalGround) {
                        groundType = 4;
                    } else {
                        groundType = 0;
                    }
                }
                
                switch(dir) {
                    case Enums.Direction.DownLeft:
                    curTile.Floor.Data[higherLevel - lowerLevel] += groundType*1000;
                    break;
                    case Enums.Direction.UpLeft:
                    curTile.Floor.Data[higherLevel - lowerLevel] += groundType*100;
                    break;
                    case Enums.Direction.UpRight:
                    curTile.Floor.Data[higherLevel - lowerLevel] += groundType*10;
                    break;
                    case Enums.Direction.DownRight:
                    curTile.Floor.Data[higherLevel - lowerLevel] += groundType;
                    break;
                }
            }
        }
        
        /// <summary>
        /// Uses the same digit layout as SetBasicGround but writes to Block.Data[0] and judges
        /// neighbours by whether they are Total blocks.
        /// </summary>
        private void SetTotalBlock(Location loc) {
            Tile curTile = loc.Section.Tiles[loc.Position.X, loc.Position.Y];
            curTile.Block.Data[0] = 0;
            for (Enums.Direction dir = Enums.Direction.DownLeft; dir <= Enums.Direction.DownRight; dir++) {
                int groundType;
				bool firstDiraxisGround = IsTileTotal (loc, (dir - 4));
				bool secondDiraxisGround = IsTileTotal (loc, (Enums.Direction)(((int)dir - 3) % 4));
                // Only the second neighbour Total gives 1, neither gives 3, only the first gives
                // 2, and both Total give 4 if the diagonal is not Total, otherwise 0.
                if (!firstDiraxisGround && secondDiraxisGround) {
                    groundType = 1;
                } else if (!firstDiraxisGround && !secondDiraxisGround  ) {
                    groundType = 3;
                } else if (firstDiraxisGround && !secondDiraxisGround) {
                    groundType = 2;
                } else {
                    bool diagonalGround = !IsTileTotal (loc, dir);
                    if (diagonalGround) {
                        groundType = 4;
                    } else {
                        groundType = 0;
                    }
                }
                
                switch(dir) {
                    case Enums.Direction.DownLeft:
                    curTile.Block.Data[0] += groundType*1000;
                    break;
                    case Enums.Direction.UpLeft:
                    curTile.Block.Data[0] += groundType*100;
                    break;
                    case Enums.Direction.UpRight:
                    curTile.Block.Data[0] += groundType*10;
                    break;
                    case Enums.Direction.DownRight:
                    curTile.Block.Data[0] += groundType;
                    break;
                }
            }
        }

        /// <summary>
        /// True when the neighbour one step toward dir exists, has a Basic floor and has Data[0]
        /// equal to level; a step off the level gives false.
        /// </summary>
        public bool IsGroundAtLevel (Location loc, Enums.Direction dir, int level)
        {
            // Works on a copy because AdjustOutOfSectionLocation rewrites Position and Section of
            // the Location it is given.
            Location locCopy = new Location (loc.Section, loc.Position.X, loc.Position.Y);
            int x = locCopy.Position.X, y = locCopy.Position.Y;
            Extensions.MoveInDirection (dir, 1, ref x, ref y);
            locCopy.Position = new Point (x, y); 
            
            AdjustOutOfSectionLocation (locCopy);
            if (locCopy.Section == null) {
                return false;
            }
            if (locCopy.Section.Tiles [locCopy.Position.X, locCopy.Position.Y].Floor.FloorType == Enums.FloorType.Basic && locCopy.Section.Tiles [locCopy.Position.X, locCopy.Position.Y].Floor.Data [0] == level) {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// True when the neighbour toward dir holds a Total block.
        /// </summary>
        public bool IsTileTotal (Location loc, Enums.Direction dir)
        {
            Location locCopy = new Location (loc.Section, loc.Position.X, loc.Position.Y);
            int x = locCopy.Position.X, y = locCopy.Position.Y;
            Extensions.MoveInDirection (dir, 1, ref x, ref y);
            locCopy.Position = new Point (x, y); 
            
            AdjustOutOfSectionLocation (locCopy);
            if (locCopy.Section == null) {
                // A step off the level counts as Total, so the level's outer edges read as solid
                // for SetTotalBlock.
                return true;
            }
            if (locCopy.Section.Tiles [locCopy.Position.X, locCopy.Position.Y].Block.BlockType == Enums.BlockType.Total) {
                return true;
            }
            return false;            
        }

        /// <summary>
        /// Brings LocFraction into 0..3 by carrying whole tiles into Position, like floor division
        /// by 4. A fraction of -1 gives Position.X - 1 with fraction 3, -5 gives Position.X - 2
        /// with 3, and 6 gives Position.X + 1 with 2. Section is not changed, so Position may end
        /// outside the section.
        /// </summary>
        public void AdjustOutOfTileLocation (Location loc)
        {
            int x = loc.Position.X, y = loc.Position.Y;
            int x2 = loc.LocFraction.X, y2 = loc.LocFraction.Y;
            if (loc.LocFraction.X < 0) {
                // (-x2 - 1) maps -1..-4 to 0..3, so C# division, which truncates toward zero,
                // still borrows exactly one tile for that range.
                x -= ((-x2 - 1) / 4) + 1;
                x2 = 3 - ((-x2 - 1) % 4);
            } else if (loc.LocFraction.X >= 4) {
                x += x2 / 4;
                x2 = x2 % 4;
            }
            
            if (loc.LocFraction.Y < 0) {
                y -= ((-y2 - 1) / 4) + 1;
                y2 = 3 - ((-y2 - 1) % 4);
            } else if (loc.LocFraction.Y >= 4) {
                y += y2 / 4;
                y2 = y2 % 4;
            }
            loc.Position = new Point (x, y);
            loc.LocFraction = new Point (x2, y2);
        }

        /// <summary>
        /// Moves loc across section edges until Position is inside the grid, one section per pass,
        /// so a point two sections away takes two hops. Straight exits use slot 1 for left, 3 for
        /// right, 2 for Y below 0 and 0 for Y past the end; corner exits use 5, 6, 4 and 7. For
        /// example, (-1, 0) becomes (TOTAL_SECTION_X - 1, 0) in AdjacentSegments[1].
        /// </summary>
        public void AdjustOutOfSectionLocation (Location loc)
        {
            while (loc.Position.X < 0 || loc.Position.Y < 0 || loc.Position.X >= Enums.TOTAL_SECTION_X || loc.Position.Y >= Enums.TOTAL_SECTION_Y) {
                if (loc.Position.Y >= 0 && loc.Position.Y < Enums.TOTAL_SECTION_Y) { // x is out of section, left or right exit
                    if (loc.Position.X < 0) {
                        loc.Position = new Point (loc.Position.X + Enums.TOTAL_SECTION_X, loc.Position.Y);
                        loc.Section = loc.Section.AdjacentSegments [1];
                    } else if (loc.Position.X >= Enums.TOTAL_SECTION_X) {
                        loc.Position = new Point (loc.Position.X - Enums.TOTAL_SECTION_X, loc.Position.Y);
                        loc.Section = loc.Section.AdjacentSegments [3];
                    }
                } else if (loc.Position.X >= 0 && loc.Position.X < Enums.TOTAL_SECTION_X) { // y is out of section, up or down exit
                    if (loc.Position.Y < 0) {
                        loc.Position = new Point (loc.Position.X, loc.Position.Y + Enums.TOTAL_SECTION_Y);
                        loc.Section = loc.Section.AdjacentSegments [2];
                    } else if (loc.Position.Y >= Enums.TOTAL_SECTION_Y) {
                        loc.Position = new Point (loc.Position.X, loc.Position.Y - Enums.TOTAL_SECTION_Y);
                        loc.Section = loc.Section.AdjacentSegments [0];
                    }
                } else if (loc.Position.X < 0 && loc.Position.Y < 0) {
                    loc.Position = new Point (loc.Position.X + Enums.TOTAL_SECTION_X, loc.Position.Y + Enums.TOTAL_SECTION_Y);
                    loc.Section = loc.Section.AdjacentSegments [5];
                } else if (loc.Position.X >= Enums.TOTAL_SECTION_X && loc.Position.Y < 0) {
                    loc.Position = new Point (loc.Position.X - Enums.TOTAL_SECTION_X, loc.Position.Y + Enums.TOTAL_SECTION_Y);
                    loc.Section = loc.Section.AdjacentSegments [6];
                } else if (loc.Position.X < 0 && loc.Position.Y >= Enums.TOTAL_SECTION_Y) {
                    loc.Position = new Point (loc.Position.X + Enums.TOTAL_SECTION_X, loc.Position.Y - Enums.TOTAL_SECTION_Y);
                    loc.Section = loc.Section.AdjacentSegments [4];
                } else if (loc.Position.X >= Enums.TOTAL_SECTION_X && loc.Position.Y >= Enums.TOTAL_SECTION_Y) {
                    loc.Position = new Point (loc.Position.X - Enums.TOTAL_SECTION_X, loc.Position.Y - Enums.TOTAL_SECTION_Y);
                    loc.Section = loc.Section.AdjacentSegments [7];
                } 
                // A missing neighbour ends the walk with Section null and Position already
                // shifted; IsGroundAtLevel and IsTileTotal test Section for null afterwards.
                if (loc.Section == null) {
                    return;
                }
            }
        }
    }
}
