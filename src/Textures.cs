/*
 * Loads every font, sprite sheet and UI image once in Initialize, then hands them to the rest of
 * the game through static lookup methods. Assets tied to an enum are loaded per member into lists
 * or arrays indexed by the member's numeric value, and a slot whose .xnb file is absent holds null
 * so later indexes stay aligned. Each lookup turns a null slot, an out-of-range index or any
 * exception into a placeholder texture instead of an error. Composite block and ground tiles are
 * built at load time by drawing four 16-pixel tileset pieces into render targets stored under a
 * numeric code. Initialize must run before any lookup; until then every field is null, so lookups
 * return null. The last three methods compute frame counts and source rectangles for sheets of
 * square frames, with one row per direction when directional.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.IO;

namespace OilGame
{
    /// <summary>
    /// This is a class that contains all of the texture constants, set in Initialize function
    /// </summary>
    public static class Textures
    {
        /// <summary>
        /// Per BlockType, 17 variant slots indexed by the data number; a slot is null when its file
        /// was not found.
        /// </summary>
        private static List<List<Texture2D>> tile;
        /// <summary>
        /// Composite block tiles built by AddTotalTextures, keyed by the four-digit code described
        /// there; GetTileSheet reads it only for BlockType.Total.
        /// </summary>
        private static Dictionary<int, Texture2D> totalBlockDict;
        /// <summary>
        /// Per FloorType, 10 variant slots indexed by the data number, null where no file exists.
        /// </summary>
        private static List<List<Texture2D>> ground;
        /// <summary>
        /// One composite dictionary per ground tileset; GetGroundCover picks among these four by
        /// its type argument 1 to 4.
        /// </summary>
        private static Dictionary<int, Texture2D> ground1Dict;
        private static Dictionary<int, Texture2D> ground2Dict;
        private static Dictionary<int, Texture2D> ground3Dict;
        private static Dictionary<int, Texture2D> ground4Dict;
        /// <summary>
        /// Indexed by OilType value; oilSplatter is the parallel list of splatter images, with null
        /// where a file is absent.
        /// </summary>
        private static List<Texture2D> oil;
        private static List<Texture2D> oilSplatter;
        /// <summary>
        /// Indexed [EnemyType][EnemyAction], one slot for each pair.
        /// </summary>
        private static List<List<Texture2D>> enemy;
        private static List<Texture2D> bullet;
        private static List<Texture2D> effect;
        private static List<Texture2D> collectible;
        /// <summary>
        /// Indexed [PlayerAction, OilType]; the action is the first index, although the asset name
        /// puts the oil type first.
        /// </summary>
        private static Texture2D[,] player;
        /// <summary>
        /// Five fire stages, 0 to 4; fireBack holds the matching back image for each stage.
        /// </summary>
        private static List<Texture2D> fire;
        private static List<Texture2D> fireBack;

        public static Texture2D BackgroundTexture;
        public static Texture2D MenuBackgroundTexture;
        public static Texture2D MenuBackgroundTexture2;
        public static Texture2D TitleBackgroundTexture;
        public static Texture2D LevelBackgroundTexture;
        public static Texture2D InfoBackgroundTexture;
        /// <summary>
        /// Indexed [MenuType][button], with exactly 30 slots for every menu type.
        /// </summary>
        private static List<List<Texture2D>> menuButton;
        /// <summary>
        /// Ten level icons, null where loading failed.
        /// </summary>
        private static List<Texture2D> levelIcon;
        /// <summary>
        /// Placeholder returned by most lookups when an entry is missing or the lookup throws.
        /// </summary>
        private static Texture2D debug;
        /// <summary>
        /// Placeholder returned instead of debug by the enemy, projectile and player lookups.
        /// </summary>
        private static Texture2D debugDirectional;

        /// <summary>
        /// To get textures and data by type
        /// </summary>
        public static Texture2D GetTileSheet(Enums.BlockType type, int data)
        {
            // Total blocks come from the composite dictionary by code, e.g. data 1023 is the tile
            // whose four pieces use columns 1, 0, 2 and 3; other types index the 17-slot list, so
            // data of 17 or more throws ArgumentOutOfRangeException, which the catch turns into
            // the debug texture, as it does a null slot or a call before Initialize.
            try
            {
                if (type == Enums.BlockType.Total)
                {
                    if (totalBlockDict.ContainsKey(data))
                    {
                        return totalBlockDict[data];
                    }
                    else
                    {
                        return debug;
                    }
                }

                if (tile[(int)type][data] != null)
                {
                    return tile[(int)type][data];
                }
                else
                {
                    return debug;
                }
            }
            catch (Exception)
            {

            }

            return debug;
        }

        /// <summary>
        /// To get textures and data by type
        /// </summary>
        public static Texture2D GetGroundSheet(Enums.FloorType type, int data)
        {
            // Same pattern as GetTileSheet over the 10-slot ground lists: a null slot, data of 10
            // or more, or an unset list all end in the debug texture.
            try
            {
                if (ground[(int)type][data] != null)
                {
                    return ground[(int)type][data];
                }
                return debug;
            }
            catch (Exception)
            {
                
            }
            return debug;
        }

        public static Texture2D GetGroundCover(int type, int data)
        {
            try
            {
                // Starts as an empty dictionary so a type outside 1 to 4 matches no case,
                // ContainsKey is false and debug is returned.
                Dictionary<int, Texture2D> dict = new Dictionary<int, Texture2D>();
                switch (type)
                {
                    case 1:
                        dict = ground1Dict;
                        break;
                    case 2:
                        dict = ground2Dict;
                        break;
                    case 3:
                        dict = ground3Dict;
                        break;
                    case 4:
                        dict = ground4Dict;
                        break;
                }
                // Example: GetGroundCover(3, 4) returns the ground3Dict entry with code 0004, the
                // tile built with column 4 for its bottom-right piece and column 0 for the others.
                if (dict.ContainsKey(data))
                {
                    return dict[data];
                }
                else
                {
                    return debug;
                }

            }
            catch (Exception)
            {
                
            } return debug;
        }


        /// <summary>
        /// To get textures and data by type
        /// </summary>
        public static Texture2D GetOilSheet(Enums.OilType type, bool splatter)
        {
            try
            {
                // The flag only chooses between the two parallel lists; both are indexed by the
                // same OilType value.
                if (splatter)
                {
                    if (oilSplatter[(int)type] != null)
                    {
                        return oilSplatter[(int)type];
                    }
                    else
                    {
                        return debug;
                    }
                }
                else
                {
                    if (oil[(int)type] != null)
                    {
                        return oil[(int)type];
                    }
                    else
                    {
                        return debug;
                    }
                }
            }
            catch (Exception)
            {
            }
            return debug;
        }

        /// <summary>
        /// To get textures and data by type
        /// </summary>
        public static Texture2D GetEnemySheet(Enums.EnemyType type, Enums.EnemyAction action)
        {
            try
            {
                // Both indexes come from enum values, so a value past either list's end throws and
                // the catch returns debugDirectional.
                if (enemy[(int)type][(int)action] != null)
                {
                    return enemy[(int)type][(int)action];
                }
                else
                {
                    return debugDirectional;
                }
            }
            catch (Exception)
            {
                
            }

            return debugDirectional;
        }

        /// <summary>
        /// To get textures and data by type
        /// </summary>
        public static Texture2D GetProjectileSheet(Enums.ProjectileType type)
        {
            try
            {
                // Indexed by ProjectileType value; missing or out-of-range entries give
                // debugDirectional.
                if (bullet[(int)type] != null)
                {
                    return bullet[(int)type];
                }
                else
                {
                    return debugDirectional;
                }
            }
            catch (Exception)
            {
            }

            return debugDirectional;
        }

        public static Texture2D GetEffectSheet(Enums.EffectType type)
        {
            try
            {
                // Indexed by EffectType value; missing or out-of-range entries give debug.
                if (effect[(int)type] != null)
                {
                    return effect[(int)type];
                }
                else
                {
                    return debug;
                }
            }
            catch (Exception)
            {
            }

            return debug;
        }

        public static Texture2D GetCollectibleSheet(Enums.CollectibleType type)
        {
            try
            {
                // Indexed by CollectibleType value; missing or out-of-range entries give debug.
                if (collectible[(int)type] != null)
                {
                    return collectible[(int)type];
                }
                else
                {
                    return debug;
                }
            }
            catch (Exception)
            {
            }
            return debug;
        }

        public static Texture2D GetPlayerSheet(Enums.PlayerAction type, Enums.OilType oilType)
        {
            try
            {
                // Two-dimensional array indexing throws IndexOutOfRangeException for a value past
                // either bound, which the catch below turns into debugDirectional.
                if (player[(int)type, (int)oilType] != null)
                {
                    return player[(int)type, (int)oilType];
                }
                return debugDirectional;
            }
            catch (Exception)
            {
            }
            return debugDirectional;
        }

        public static Texture2D GetFireSheet(int stage, bool back)
        {
            try
            {
                // Stages run 0 to 4; any other stage throws inside the list indexer and ends in
                // debug.
                if (back)
                {
                    if (fireBack[stage] != null)
                    {
                        return fireBack[stage];
                    }
                    else
                    {
                        return debug;
                    }
                }
                else
                {
                    if (fire[stage] != null)
                    {
                        return fire[stage];
                    }
                    else
                    {
                        return debug;
                    }
                }
            }
            catch (Exception)
            {

            }

            return debug;
        }

        public static Texture2D Black {get;set;}
        public static Texture2D Gray {get;set;}


        /// <summary>
        /// Standard textures
        /// </summary>
        public static Texture2D MenuCursor { get; set; }
        public static List<Texture2D> MenuBack { get; set; }
        public static Texture2D MenuBar { get; set; }
        public static Texture2D Crosshairs { get; set; }
        public static Texture2D DeleteMark { get; set; }
        public static Texture2D MenuSelect { get; set; }
        public static Texture2D Grid { get; set; }

        public static Texture2D GetMenuButtonsSheet(Enums.MenuType menuType, int button)
        {
            try
            {
                // Button numbers index the 30-slot list built in Initialize; entries whose file
                // was not found are null and give debug.
                if (menuButton[(int)menuType][button] != null)
                {
                    return menuButton[(int)menuType][button];
                }
                else
                {
                    return debug;
                }
            }
            catch (Exception)
            {
            }

            return debug;
        }

        public static Texture2D GetLevelIcon(int levelIconNumber)
        {
            try
            {
                // Indexes 0 to 9 are valid; a higher or negative index throws and ends in debug.
                if (levelIcon[levelIconNumber] != null)
                {
                    return levelIcon[levelIconNumber];
                }
                else
                {
                    return debug;
                }
            }
            catch (Exception)
            {
            }
            return debug;
        }

        /// <summary>
        /// Fonts
        /// </summary>
        public static SpriteFont DebugFont { get; set; }
        public static SpriteFont DebugFontBig { get; set; }
        public static SpriteFont DebugFontHuge { get; set; }

        /// <summary>
        /// Load textures from Content.Load
        /// </summary>
        public static void Initialize(ContentManager content, GraphicsDevice graphicsDevice)
        {
            // The batch exists only to draw the composite tiles below and is disposed at the end
            // of Initialize.
            SpriteBatch spriteBatch = new SpriteBatch(graphicsDevice);

            // Font info
            DebugFont = content.Load<SpriteFont>("UI/DebugFont");
            DebugFontBig = content.Load<SpriteFont>("UI/DebugFontBig");
            DebugFontHuge = content.Load<SpriteFont>("UI/DebugFontHuge");
            debug = content.Load<Texture2D>("UI/Debug-0");
            debugDirectional = content.Load<Texture2D>("UI/Debug-1");

            // Tiles
            tile = new List<List<Texture2D>>();
            // The loop runs over the count of enum names and casts i back to the enum, so list
            // position i matches enum value i only when the values run 0, 1, 2 and so on without
            // gaps.
            for (int i = 0; i < Enum.GetNames(typeof(Enums.BlockType)).Count(); i++)
            {
                List<Texture2D> extraTextures = new List<Texture2D>();
                for (int j = 0; j < 17; j++)
                {
                    // Checking for the compiled .xnb file first means an absent variant becomes a
                    // null slot instead of a load exception, keeping every later index in place.
                    if (File.Exists(content.RootDirectory + @"//Tile//" + ((Enums.BlockType)i).ToString() + "-" + j + ".xnb"))
                    {
                        extraTextures.Add(content.Load<Texture2D>("Tile/" + ((Enums.BlockType)i).ToString() + "-" + j));
                    }
                    else
                    {
                        extraTextures.Add(null);
                    }
                }
                tile.Add(extraTextures);
            }
            // TotalTileset supplies the 16-pixel pieces that AddTotalTextures assembles into
            // composite block tiles.
            Texture2D tileset = content.Load<Texture2D>("Tile/TotalTileset");
            totalBlockDict = new Dictionary<int,Texture2D>();

            AddTotalTextures(spriteBatch, tileset, totalBlockDict);

            // Ground Textures
            ground = new List<List<Texture2D>>();
            // Same scheme as the block tiles, but with 10 variant slots per floor type.
            for (int i = 0; i < Enum.GetNames(typeof(Enums.FloorType)).Count(); i++)
            {
                List<Texture2D> extraTextures = new List<Texture2D>();
                for (int j = 0; j < 10; j++)
                {
                    if (File.Exists(content.RootDirectory + @"//Ground//" + ((Enums.FloorType)i).ToString() + "-" + j + ".xnb"))
                    {
                        extraTextures.Add(content.Load<Texture2D>("Ground/" + ((Enums.FloorType)i).ToString() + "-" + j));
                    }
                    else
                    {
                        extraTextures.Add(null);
                        
                    }
                }
                ground.Add(extraTextures);
            }
            // Each of the four ground tilesets is cut into its own dictionary with the same code
            // layout as the block composites.
            Texture2D tileSetFloor1 = content.Load<Texture2D>("Ground/Basic1Tileset");
            ground1Dict = new Dictionary<int, Texture2D>();
            AddTotalTextures(spriteBatch, tileSetFloor1, ground1Dict);
            Texture2D tileSetFloor2 = content.Load<Texture2D>("Ground/Basic2Tileset");
            ground2Dict = new Dictionary<int, Texture2D>();
            AddTotalTextures(spriteBatch, tileSetFloor2, ground2Dict);
            Texture2D tileSetFloor3 = content.Load<Texture2D>("Ground/Basic3Tileset");
            ground3Dict = new Dictionary<int, Texture2D>();
            AddTotalTextures(spriteBatch, tileSetFloor3, ground3Dict);
            Texture2D tileSetFloor4 = content.Load<Texture2D>("Ground/Basic4Tileset");
            ground4Dict = new Dictionary<int, Texture2D>();
            AddTotalTextures(spriteBatch, tileSetFloor4, ground4Dict);
            // Every AddTotalTexture call leaves its own render target bound; resetting to null
            // sends later drawing back to the back buffer.
            spriteBatch.GraphicsDevice.SetRenderTarget(null);

            // Oil Textures
            oil = new List<Texture2D>();
            oilSplatter = new List<Texture2D>();

            for (int i = 0; i < Enum.GetNames(typeof(Enums.OilType)).Count(); i++)
            {
                // The plain oil image and the "Splatter-" image are checked separately, so either
                // can be null while the other is loaded.
                if (File.Exists(content.RootDirectory + @"//Oil//" + ((Enums.OilType)i).ToString() + ".xnb"))
                {
                    oil.Add(content.Load<Texture2D>("Oil/" + ((Enums.OilType)i).ToString()));
                }
                else
                {
                    oil.Add(null);
                }

                if (File.Exists(content.RootDirectory + @"//Oil//Splatter-" + ((Enums.OilType)i).ToString() + ".xnb"))
                {
                    oilSplatter.Add(content.Load<Texture2D>("Oil/Splatter-" + ((Enums.OilType)i).ToString()));
                }
                else
                {
                    oilSplatter.Add(null);
                }
            }

            fire = new List<Texture2D>();
            fireBack = new List<Texture2D>();
            // Fire stages and their back images are loaded without an existence check, so all ten
            // assets must be present or the Load call throws out of Initialize.
            for (int i = 0; i < 5; i++)
            {
                fire.Add(content.Load<Texture2D>("Fire/" + i));
                fireBack.Add(content.Load<Texture2D>("Fire/" + i + "back"));
            }

            // Enemy Textures
            enemy = new List<List<Texture2D>>();
            for (int i = 0; i < Enum.GetNames(typeof(Enums.EnemyType)).Count(); i++)
            {
                List<Texture2D> textures = new List<Texture2D>();
                for (int j = 0; j < Enum.GetNames(typeof(Enums.EnemyAction)).Count(); j++)
                {
                    // Asset names combine both enums, e.g. "<EnemyType>-<EnemyAction>", so every
                    // pair is tried and absent pairs stay null.
                    if (File.Exists(content.RootDirectory + @"//Enemy//" + ((Enums.EnemyType)i).ToString() + "-" + ((Enums.EnemyAction)j).ToString() + ".xnb"))
                    {
                        textures.Add(content.Load<Texture2D>("Enemy/" + ((Enums.EnemyType)i).ToString() + "-" + ((Enums.EnemyAction)j).ToString()));
                    }
                    else
                    {
                        textures.Add(null);
                    }
                }
                enemy.Add(textures);
            }

            // Collectible Textures
            collectible = new List<Texture2D>();
            for (int i = 0; i < Enum.GetNames(typeof(Enums.CollectibleType)).Count(); i++)
            {
                if (File.Exists(content.RootDirectory + @"//Collectible//" + ((Enums.CollectibleType)i).ToString() + ".xnb"))
                {
                    collectible.Add(content.Load<Texture2D>("Collectible/" + ((Enums.CollectibleType)i).ToString()));
                }
                else
                {
                    collectible.Add(null);
                }
            }

            // Bullet Textures
            bullet = new List<Texture2D>();
            for (int i = 0; i < Enum.GetNames(typeof(Enums.ProjectileType)).Count(); i++)
            {
                if (File.Exists(content.RootDirectory + @"//Projectile//" + ((Enums.ProjectileType)i).ToString() + ".xnb"))
                {
                    bullet.Add(content.Load<Texture2D>("Projectile/" + ((Enums.ProjectileType)i).ToString()));
                }
                else
                {
                    bullet.Add(null);
                }
            }

            // Effect Textures
            effect = new List<Texture2D>();
            for (int i = 0; i < Enum.GetNames(typeof(Enums.EffectType)).Count(); i++)
            {
                if (File.Exists(content.RootDirectory + @"//Effect//" + ((Enums.EffectType)i).ToString() + ".xnb"))
                {
                    effect.Add(content.Load<Texture2D>("Effect/" + ((Enums.EffectType)i).ToString()));
                }
                else
                {
                    effect.Add(null);
                }
            }

            // Player Textures
            player = new Texture2D[Enum.GetNames(typeof(Enums.PlayerAction)).Count(), Enum.GetNames(typeof(Enums.OilType)).Count()];
            for (int j = 0; j < Enum.GetNames(typeof(Enums.PlayerAction)).Count(); j++)
            {
                for (int k = 0; k < Enum.GetNames(typeof(Enums.OilType)).Count(); k++)
                {
                    if (File.Exists(content.RootDirectory + @"//Player//" + ((Enums.OilType)k).ToString() + "-Player-" + ((Enums.PlayerAction)j).ToString() + ".xnb"))
                    {
                        player[j, k] = content.Load<Texture2D>("Player/" + ((Enums.OilType)k).ToString() + "-Player-" + ((Enums.PlayerAction)j).ToString());
                    }
                    else
                    {
                        player[j, k] = null;
                    }
                }
            }

            // Standard textures
            MenuCursor = content.Load<Texture2D>("UI/MenuCursor");
            MenuBack = new List<Texture2D>();
            // Seven menu back images, loaded without an existence check.
            for (int i = 0; i < 7; i++)
            {
                MenuBack.Add(content.Load<Texture2D>("UI/MenuBack-" + i));
            }
            MenuBar = content.Load<Texture2D>("UI/MenuBar");
            Crosshairs = content.Load<Texture2D>("UI/Crosshairs");
            DeleteMark = content.Load<Texture2D>("UI/Delete");
            MenuSelect = content.Load<Texture2D>("UI/MenuSelect");
            Grid = content.Load<Texture2D>("UI/Grid");
            BackgroundTexture = content.Load<Texture2D>("UI/Background");
            MenuBackgroundTexture = content.Load<Texture2D>("UI/MenuBackground");
            MenuBackgroundTexture2 = content.Load<Texture2D>("UI/MenuBackground2");
            LevelBackgroundTexture = content.Load<Texture2D>("UI/LevelBackground");
            InfoBackgroundTexture = content.Load<Texture2D>("UI/InfoBackground");
            TitleBackgroundTexture = content.Load<Texture2D>("UI/TitleBackground");

            // Menu buttons
            menuButton = new List<List<Texture2D>>();
            for (int i = 0; i < Enum.GetNames(typeof(Enums.MenuType)).Count(); i++)
            {
                List<Texture2D> extraTextures = new List<Texture2D>();
                // Thirty slots are tried for every menu type whatever its enum's length; casting j
                // past the last member makes ToString return the digits, giving names such as
                // "Block-25", which load only if such a file exists.
                for (int j = 0; j < 30; j++)
                {
                    try
                    {
                        string name = "";

                        // Each menu type takes its button names from the enum whose items it
                        // places; Home and Exit name their buttons after MenuType members, and any
                        // other menu type keeps an empty name, so the path ends in "<MenuType>-".
                        switch ((Enums.MenuType)i)
                        {
                            case Enums.MenuType.Ground:
                                name = ((Enums.FloorType)j).ToString();
                                break;
                            case Enums.MenuType.Block:
                                name = ((Enums.BlockType)j).ToString();
                                break;
                            case Enums.MenuType.Oil:
                                name = ((Enums.OilType)j).ToString();
                                break;
                            case Enums.MenuType.Collectible:
                                name = ((Enums.CollectibleType)j).ToString();
                                break;
                            case Enums.MenuType.Enemy:
                                name = ((Enums.EnemyType)j).ToString();
                                break;
                            case Enums.MenuType.Home:
                                name = ((Enums.MenuType)j).ToString();
                                break;
                            case Enums.MenuType.Exit:
                                name = ((Enums.MenuType)j).ToString();
                                break;
                            default:
                                break;
                        }

                        if (File.Exists(content.RootDirectory + @"//UI//" + ((Enums.MenuType)i).ToString() + "-" + name + ".xnb"))
                        {
                            extraTextures.Add(content.Load<Texture2D>("UI/" + ((Enums.MenuType)i).ToString() + "-" + name));
                        }
                        else
                        {
                            extraTextures.Add(null);
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure still adds a null, so each inner list ends with exactly 30
                        // entries and button indexes stay aligned.
                        extraTextures.Add(null);
                    }
                }
                menuButton.Add(extraTextures);
            }
            levelIcon = new List<Texture2D>();
            for (int i = 0; i < 10; i++)
            {
                
                    try
                    {
                        // No existence check here; a failed Load lands in the catch, which stores
                        // null in that slot so icon numbers keep their positions.
                        levelIcon.Add(content.Load<Texture2D>("UI/LevelIcon-" + i));

                    }
                    catch (Exception)
                    {
                        levelIcon.Add(null);
                    }
                

            }

            Black = content.Load<Texture2D>("ScreenEffect/Black");
            Gray = content.Load<Texture2D>("ScreenEffect/Gray");
            // Only the batch is released; the composite render targets it drew into stay held by
            // the dictionaries.
            spriteBatch.Dispose();
        }



        /// <summary>
        /// Enumerates the piece combinations that get a composite and renders each one through
        /// AddTotalTexture. The four indexes are chained by parity rules, so only 47 composites are
        /// built per tileset: 13 each for i of 0 and 4, 8 each for i of 1 and 2, and 5 for i of 3.
        /// Calling it twice with the same dictionary would throw on the first repeated code.
        /// </summary>
        private static void AddTotalTextures(SpriteBatch spriteBatch, Texture2D tileset, Dictionary<int, Texture2D> dict)
        {
            for (int i = 0; i < 5; i++)
            {
                int j = 0;

                // The second column k starts at 1 for these rows and steps by 2, so k is odd
                // exactly when i is 2 or 3.
                if (i == 2 || i == 3)
                {
                    j = 1;
                }
                
                for (int k = j; k < 5; k += 2)
                {
                    int l = 0;
                    // Likewise the third column m is odd exactly when k is 2 or 3.
                    if (k == 2 || k == 3)
                    {
                        l = 1;
                    }
                    for (int m = l; m < 5; m += 2)
                    {
                        // The fourth column follows from i and m: 3 when i is odd and m is 2 or 3,
                        // 2 when only i is odd, 1 when only m is 2 or 3, and otherwise two tiles,
                        // with 0 and with 4. Example: i=1, k=0, m=2 gives code 1023; i=0, k=0, m=0
                        // gives codes 0 and 4.
                        bool nonLeft = (i % 2 == 1);
                        bool nonTop = (m == 2 || m == 3);
                        if (nonLeft && nonTop)
                        {
                            AddTotalTexture(spriteBatch, i, k, m, 3, tileset, dict);
                            
                        }
                        else if (nonLeft)
                        {
                            AddTotalTexture(spriteBatch, i, k, m, 2, tileset, dict);
                        }
                        else if (nonTop)
                        {
                            AddTotalTexture(spriteBatch, i, k, m, 1, tileset, dict);
                        }
                        else
                        {
                            // The step of 4 makes this loop run only for 0 and 4.
                            for (int vertiNum = 0; vertiNum < 5; vertiNum += 4)
                            {
                                AddTotalTexture(spriteBatch, i, k, m, vertiNum, tileset, dict);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Renders one TILE_WIDTH by TILE_LENGTH render target from four 16x16 tileset pieces and
        /// stores it under i*1000 + j*100 + k*10 + l. Because every argument passed by
        /// AddTotalTextures lies between 0 and 4, each digit holds one argument and distinct
        /// combinations never share a code.
        /// </summary>
        private static void AddTotalTexture(SpriteBatch spriteBatch, int i, int j, int k, int l, Texture2D tileset, Dictionary<int, Texture2D> dict)
        {
            RenderTarget2D temp = new RenderTarget2D(spriteBatch.GraphicsDevice, Enums.TILE_WIDTH, Enums.TILE_LENGTH);
            spriteBatch.GraphicsDevice.SetRenderTarget(temp);
            spriteBatch.GraphicsDevice.Clear(Color.Transparent);
            spriteBatch.Begin();

            // Piece m comes from row m of the tileset, at the column given by the m-th argument of
            // i, j, k and l.
            for (int m = 0; m < 4; m++)
            {
                int offsetX = 0;
                int offsetY = 0;
                // Placement: piece 0 at (0,16) bottom-left, piece 1 at (0,0) top-left, piece 2 at
                // (16,0) top-right, piece 3 at (16,16) bottom-right.
                if (m == 2 || m == 3)
                {
                    offsetX = 16;
                }
                if (m == 0 || m == 3)
                {
                    offsetY = 16;
                }

                int num = 0;
                switch (m)
                {
                    case 0:
                        num = i;
                        break;
                    case 1:
                        num = j;
                        break;
                    case 2:
                        num = k;
                        break;
                    case 3:
                        num = l;
                        break;
                    default:
                        break;
                }

                // Example: with j = 3, piece 1 copies source rectangle (48, 16, 16, 16) to the
                // top-left corner.
                spriteBatch.Draw(tileset, new Vector2(offsetX, offsetY), new Rectangle(num * 16, m * 16, 16, 16), Color.White);
            }

            // Stored before End, but SpriteBatch submits its draws at End while temp is still the
            // bound target, so they land in this texture.
            dict.Add(i * 1000 + j * 100 + k * 10 + l, temp);

            spriteBatch.End();

        }

        /// <summary>
        /// Get the total amount of frames of the animation
        /// </summary>
        public static int GetTotalAnimFrames(Texture2D texture, bool directional)
        {
            // Frames are square: a directional sheet stacks four rows, so the frame side is
            // Height/4. Example: a 256x64 sheet has 16 directional frames or 4 plain ones; integer
            // division drops any partial frame.
            if (directional)
            {
                return texture.Width / (texture.Height / 4);
            }
            return texture.Width / texture.Height;
        }

        public static Rectangle GetFrameRectangle(Texture2D texture, int frame, Enums.Direction direction = Enums.Direction.None)
        {
            Rectangle r;
            // Direction.None reads a single strip of Height-sized squares; example: Height 32,
            // frame 3 gives (96, 0, 32, 32).
            if (direction == Enums.Direction.None)
            {
                r = new Rectangle(frame * texture.Height, 0, texture.Height, texture.Height);
            }
            else
            {
                // The row is the numeric value of direction. Example: Height 64, frame 2 and a
                // direction of value 1 give side 16 and rectangle (32, 16, 16, 16).
                r = new Rectangle(frame * texture.Height / 4, (int)direction * texture.Height / 4, texture.Height / 4, texture.Height / 4);
            }
            return r;
        }

        public static Rectangle GetButtonRectangle(Texture2D texture, bool directional)
        {
            Rectangle r;
            int buttonSize;
            if (!directional)
            {
                buttonSize = texture.Height;
            }
            else
            {
                buttonSize = texture.Height / 4;
            }
            // Centres a 32x32 square inside the first frame. Example: a plain sheet of Height 64
            // gives (16, 16, 32, 32); a directional sheet of Height 128 has frame side 32 and
            // gives (0, 0, 32, 32). Frames smaller than 32 produce negative offsets.
            r = new Rectangle((buttonSize - 32) / 2, (buttonSize - 32) / 2, 32, 32);
            return r;
        }
    }
}
