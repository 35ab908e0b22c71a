/*
 * Runs a level editor scene on top of BasicLevel. A ghost player walked with the arrow keys acts
 * as the camera. The mouse places or erases content on the tile under the cursor or across a
 * dragged rectangle, and a strip of buttons along the bottom picks the active tool. Each frame
 * Process reads the mouse, handles keyboard input for the grid and ghost, then brush-data keys and
 * the wheel, then clicks, and stores the mouse state last so clicks and scrolls are seen as
 * changes between two frames. Fields such as menuType, selectedMenuIcon, the example floor and
 * block, startPoint and unsaved carry the editing state between these steps and Draw. Load must
 * run before Process or Draw, because it creates GhostPlayer.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Linq;
using System.IO;

namespace OilGame.Scenes
{
    /// <summary>
    /// Level data used here but not declared here (LevelChunks, Player, Enemies, Collectibles,
    /// LevelNum, LevelName, LevelMusic) is inherited. Tile positions are column and row indexes
    /// inside one LevelSection. The pixel math in ToDrawnPoint, ScreenToLocation and the drag code
    /// all measure from GetCameraCorner, so every one of them follows the ghost.
    /// </summary>
    public class EditableLevel : BasicLevel, IScene
    {
        /// <summary>
        /// menuSpaceX is the gap between 32-pixel-wide menu buttons, so slot i starts at 16 * (1 +
        /// i) + 32 * i. Slot 0 covers x 16 to 47 and slot 1 covers x 64 to 95. GetMenuButtonClicked
        /// and every menu drawing method use this same formula, so they must change together.
        /// </summary>
        private const int menuSpaceX = 16, menuSpaceY = 8;

        /// <summary>
        /// The editing camera and keyboard cursor, kept separate from Player, whose location is the
        /// level's saved start point. Load creates it at Player's section and position. Delete
        /// resets its section to Player's section after a section is removed.
        /// </summary>
        public Player GhostPlayer { get; set; }

        /// <summary>
        /// Mouse state for the current frame. Process reads it first, and the scroll and click
        /// handlers compare it with oldMouseState to find button and wheel transitions.
        /// </summary>
        private MouseState mouseState;
        /// <summary>
        /// The state from the previous frame, written at the end of Process. A press is Released
        /// here and Pressed in mouseState; a click completes on the opposite change.
        /// </summary>
        private MouseState oldMouseState;
        /// <summary>
        /// The active tool or menu. It selects the branch taken in MenuClicked, PlaceElement,
        /// RemoveElement, GetCurrentBrush and the drawing of strings and buttons. Only GoToMenu
        /// changes it.
        /// </summary>
        private Enums.MenuType menuType;
        /// <summary>
        /// Number of choices in the current menu, including its trailing Home or back button.
        /// GoToMenu sets it, often from the count of names in the matching enum.
        /// </summary>
        private int totalChoices;
        /// <summary>
        /// Index of the chosen button in the current menu, or -1 when a menu has no selectable
        /// items. Oil, collectible, enemy and block code casts selectedMenuIcon + 1 to the enum, so
        /// index 0 maps to enum value 1. Ground casts the index directly.
        /// </summary>
        private int selectedMenuIcon;
        /// <summary>
        /// Rotation of the button strip: slot i shows choice (i + scrollIndex) modulo the visible
        /// count. It only changes when a menu has more choices than getTotalSpace slots.
        /// </summary>
        private int scrollIndex;
        /// <summary>
        /// Template for Ground placement. PlaceElement copies its Data into each painted tile. W,
        /// S, A, D and the wheel edit it. It is null outside the Ground menu, and every edit checks
        /// for that.
        /// </summary>
        private Floors.IFloor exampleFloor;
        /// <summary>
        /// Template for Block placement, handled the same way as exampleFloor. It is non-null only
        /// in the Block menu.
        /// </summary>
        private Blocks.IBlock exampleBlock;
        /// <summary>
        /// Anchor tile of a drag rectangle. MapLeftMouseDown and MapRightMouseDown set it, and each
        /// mouse-up or click on a menu button clears it. While it is set, ghost movement is ignored
        /// and the preview draws the whole rectangle.
        /// </summary>
        private Location startPoint;
        /// <summary>
        /// Set by every edit, including removals on tiles that held nothing. Cleared only after
        /// Save and DeleteAllReplays both return without throwing. The Home and Exit menus show its
        /// value.
        /// </summary>
        private bool unsaved;
        /// <summary>
        /// Whether DrawTile overlays the half-transparent grid texture. Space toggles it.
        /// </summary>
        private bool grid;
        /// <summary>
        /// Position inside exampleFloor.Data that W, S and the wheel change and that the Ground
        /// menu text reports. ProcessScrollActions clamps it to the array.
        /// </summary>
        private int floorDataIndex;
        /// <summary>
        /// Same as floorDataIndex, for exampleBlock.Data.
        /// </summary>
        private int blockDataIndex;

        /// <summary>
        /// Starts in the Home menu with no drag and the grid on. GhostPlayer is left unset until
        /// Load runs.
        /// </summary>
        public EditableLevel() : base()
        {
            // Both states start as default (nothing pressed), so nothing the first frame reads can
            // count as a release.
            mouseState = new MouseState();
            oldMouseState = new MouseState();
            // GoToMenu sets menuType, totalChoices, scrollIndex and clears both example brushes
            // for Home.
            GoToMenu(Enums.MenuType.Home);

            startPoint = null;
            grid = true;
        }

        /// <summary>
        /// One editor update. The order matters: mouse state is sampled before any handler and
        /// saved after all of them, so every handler in the frame sees the same pair of states.
        /// </summary>
        public void Process(GameTime gameTime)
        {
            mouseState = Mouse.GetState();

            // Grid toggle and ghost direction choice come before ProcessActions, so a key pressed
            // this frame starts the walk timer in the same frame.
            ProcessDecisions(gameTime);
            ProcessActions(gameTime);
            ProcessScrollActions(gameTime);
            ProcessMouseAction(gameTime);

            // Saved only after every handler ran. Saving it earlier would make the scroll and
            // click checks see no change.
            oldMouseState = mouseState;
        }

        /// <summary>
        /// Space toggles the grid on its press edge (down now, up in the previous keyboard state),
        /// so holding it flips the grid once.
        /// </summary>
        private void ProcessDecisions(GameTime gameTime)
        {
            if (Globals.KeyboardState.IsKeyDown(Keys.Space) && !Globals.OldKeyboardState.IsKeyDown(Keys.Space))
                grid = !grid;

            // A new move is chosen only when the ghost is idle, so a step in progress always
            // finishes before the direction can change.
            if (GhostPlayer.Action == Enums.PlayerAction.Idle)
                ProcessPlayerDecision(gameTime);
        }

        /// <summary>
        /// Sets the ghost's direction and starts a walk from the keys held right now, so holding a
        /// key repeats steps. A vertical key is checked after the horizontal one and wins, unless
        /// the ghost already faced that vertical way last step. Holding Left and Up while facing Up
        /// therefore gives a step left, after which Up wins again, so the ghost alternates.
        /// </summary>
        private void ProcessPlayerDecision(GameTime gameTime)
        {
            // Movement is ignored while a drag is anchored.
            if (startPoint == null)
            {
                // Direction before this frame. The vertical checks compare against it to decide
                // whether the horizontal choice is kept.
                Enums.Direction oldDirection = GhostPlayer.Direction;

                if (Keyboard.GetState().IsKeyDown(Keys.Left))
                {
                    GhostPlayer.Direction = Enums.Direction.Left;
                    GhostPlayer.Action = Enums.PlayerAction.Walk;
                }
                else if (Keyboard.GetState().IsKeyDown(Keys.Right))
                {
                    GhostPlayer.Direction = Enums.Direction.Right;
                    GhostPlayer.Action = Enums.PlayerAction.Walk;
                }

                if (Keyboard.GetState().IsKeyDown(Keys.Up))
                {
                    // A vertical key overrides a horizontal pick unless the ghost was already
                    // facing Up, which produces the alternating steps.
                    if (GhostPlayer.Action != Enums.PlayerAction.Walk ||
                        oldDirection != Enums.Direction.Up)
                    {
                        GhostPlayer.Direction = Enums.Direction.Up;
                        GhostPlayer.Action = Enums.PlayerAction.Walk;
                    }
                }
                else if (Keyboard.GetState().IsKeyDown(Keys.Down))
                {
                    if (GhostPlayer.Action != Enums.PlayerAction.Walk ||
                        oldDirection != Enums.Direction.Down)
                    {
                        GhostPlayer.Direction = Enums.Direction.Down;
                        GhostPlayer.Action = Enums.PlayerAction.Walk;
                    }
                }
            }
        }

        /// <summary>
        /// Only the ghost player has actions in the editor; the call keeps the same decide-then-act
        /// split as the game scene.
        /// </summary>
        private void ProcessActions(GameTime gameTime)
        {
            ProcessPlayerAction(gameTime);
        }
        
        /// <summary>
        /// Advances the ghost's step timer. A blocked walk is cancelled right away. Otherwise
        /// ActionTime grows by 8 per frame, and once it reaches Globals.ActionTime the ghost moves
        /// one tile and goes idle. If Globals.ActionTime were 64, a step would take 8 frames.
        /// </summary>
        private void ProcessPlayerAction(GameTime gameTime)
        {
            if (GhostPlayer.Action == Enums.PlayerAction.Walk)
            {
                // Checked every frame of the walk, not only at its start, so a neighbor section
                // deleted mid-step also stops the ghost.
                if (!CanMoveThisWay(GhostPlayer.Location.Section,
                                    GhostPlayer.Location.Position.X,
                                    GhostPlayer.Location.Position.Y,
                                    GhostPlayer.Direction))
                {
                    // ActionTime is reset together with Action, so the next walk starts its timer
                    // from zero.
                    GhostPlayer.Action = Enums.PlayerAction.Idle;
                    GhostPlayer.ActionTime = 0;
                }
            }

            // Idle ghosts do not accumulate time, so the threshold check below cannot fire for
            // them.
            if (GhostPlayer.Action != Enums.PlayerAction.Idle)
                GhostPlayer.ActionTime += 8;

            if (GhostPlayer.ActionTime >=
                Globals.ActionTime)
            {
                if (GhostPlayer.Action == Enums.PlayerAction.Walk)
                {
                    int newX = GhostPlayer.Location.Position.X;
                    int newY = GhostPlayer.Location.Position.Y;
                    // Position is copied into locals because MoveInDirection updates them by ref;
                    // the result is written back as a new Point.
                    GhostPlayer.Direction.MoveInDirection(1, ref newX, ref newY);
                    GhostPlayer.Location.Position =
                        new Point(newX, newY);

                    // A step off the section edge wraps the coordinate and moves the ghost into
                    // the neighbor section. CanMoveThisWay already checked that such a neighbor
                    // exists.
                    AdjustOutOfRangeLocation(GhostPlayer.Location);
                }

                GhostPlayer.ActionTime = 0;
                GhostPlayer.Action = Enums.PlayerAction.Idle;
            }
        }

        /// <summary>
        /// Reports whether one step from (x, y) in dir lands on an existing section. x and y are
        /// value copies, so the caller's coordinates stay as they were.
        /// </summary>
        public bool CanMoveThisWay(LevelSection section, int x, int y, Enums.Direction dir)
        {
            dir.MoveInDirection(1, ref x, ref y);
            Location newLoc = new Location(section, x, y);

            // Past an edge this swaps in the neighbor from section's neighbor table, which is null
            // where no neighbor exists.
            AdjustOutOfRangeLocation(newLoc);

            if (newLoc.Section != null)
                return true;

            return false;
        }

        /// <summary>
        /// Edits brush data and scrolls the button strip on key release (up now, down last frame).
        /// S and W lower or raise the current Data value. A and D move the data index. The wheel
        /// adds one per notch. Only one of the four keys is handled per frame in the first chain,
        /// but A and D also feed the menu scroll below.
        /// </summary>
        private void ProcessScrollActions(GameTime gameTime)
        {
            // Floor
            if (!Globals.KeyboardState.IsKeyDown(Keys.S) &&
                Globals.OldKeyboardState.IsKeyDown(Keys.S))
            {
                // Both branches check for null, because only one example brush exists at a time
                // and in other menus neither does.
                if (exampleFloor != null)
                    exampleFloor.Data[floorDataIndex]--;
                if (exampleBlock != null)
                    exampleBlock.Data[blockDataIndex]--;
            }
            else if (!Globals.KeyboardState.IsKeyDown(Keys.W) &&
                Globals.OldKeyboardState.IsKeyDown(Keys.W))
            {
                if (exampleFloor != null)
                    exampleFloor.Data[floorDataIndex]++;
                if (exampleBlock != null)
                    exampleBlock.Data[blockDataIndex]++;
            }
            else if (!Globals.KeyboardState.IsKeyDown(Keys.A) &&
                Globals.OldKeyboardState.IsKeyDown(Keys.A))
            {
                if (exampleFloor != null)
                    floorDataIndex--;
                if (exampleBlock != null)
                    blockDataIndex--;
            }
            else if (!Globals.KeyboardState.IsKeyDown(Keys.D) &&
                Globals.OldKeyboardState.IsKeyDown(Keys.D))
            {
                if (exampleFloor != null)
                    floorDataIndex++;
                if (exampleBlock != null)
                    blockDataIndex++;
            }

            // The wheel value is cumulative, so the change since last frame is divided by 120, one
            // notch. Two notches up give 240 / 120 = +2. Integer division drops a partial movement
            // smaller than 120.
            if (mouseState.ScrollWheelValue != oldMouseState.ScrollWheelValue)
            {
                if (exampleFloor != null)
                    exampleFloor.Data[floorDataIndex] +=
                        (mouseState.ScrollWheelValue - oldMouseState.ScrollWheelValue) / 120;
                if (exampleBlock != null)
                    exampleBlock.Data[blockDataIndex] +=
                        (mouseState.ScrollWheelValue - oldMouseState.ScrollWheelValue) / 120;
            }

            // Clamping runs after all changes, so a value never stays below zero and the index
            // always lands inside the array before the text and placement code read Data with it.
            if (floorDataIndex < 0)
                floorDataIndex = 0;
            if (blockDataIndex < 0)
                blockDataIndex = 0;
            // The upper clamp sets the index to Length - 1 even when it already equals that. With
            // a 3-element Data, index 5 becomes 2.
            if (exampleFloor != null && floorDataIndex >= exampleFloor.Data.Length - 1)
                floorDataIndex = exampleFloor.Data.Length - 1;
            // Values have no upper limit here, only a floor of zero, so S on a zero value leaves
            // it at zero.
            if (exampleFloor != null && exampleFloor.Data[floorDataIndex] < 0)
                exampleFloor.Data[floorDataIndex] = 0;
            if (exampleBlock != null && blockDataIndex >= exampleBlock.Data.Length - 1)
                blockDataIndex = exampleBlock.Data.Length - 1;
            if (exampleBlock != null && exampleBlock.Data[blockDataIndex] < 0)
                exampleBlock.Data[blockDataIndex] = 0;

            // Menu
            if (!Globals.KeyboardState.IsKeyDown(Keys.A) &&
                Globals.OldKeyboardState.IsKeyDown(Keys.A))
            {
                // getTotalSpace is the number of visible slots. The rotation uses it as the
                // modulus: from scrollIndex 0, A gives (0 + 26 - 1) % 26 = 25.
                int total = getTotalSpace();
                // Scrolling only happens when a menu has more choices than visible slots.
                // Otherwise scrollIndex stays at the 0 that GoToMenu set.
                if (total < totalChoices)
                    scrollIndex = (scrollIndex + total - 1) % total;
            }

            if (!Globals.KeyboardState.IsKeyDown(Keys.D) &&
                Globals.OldKeyboardState.IsKeyDown(Keys.D))
            {
                int total = getTotalSpace();
                if (total < totalChoices)
                    scrollIndex = (scrollIndex + 1) % total;
            }
        }

        /// <summary>
        /// Handles at most one mouse transition per frame, checked in this order: left release,
        /// left press, right release, right press. The strip at the bottom of the screen,
        /// MenuBar.Height tall, is the menu area. Presses there never start a map action.
        /// </summary>
        private void ProcessMouseAction(GameTime gameTime)
        {
            // Left release completes a click. A release on a button runs that button. Otherwise
            // the map is handled if the cursor is above the bar or a drag is in progress, so a
            // drag that ends over the bar still applies.
            if (mouseState.LeftButton == ButtonState.Released &&
                oldMouseState.LeftButton == ButtonState.Pressed)
            {
                // Clicked on something.  Which thing?
                if (GetMenuButtonClicked() > -1)
                {
                    // The drag is cancelled after a menu click, so an anchor from the old tool
                    // cannot be applied with the new one.
                    MenuClicked(GetMenuButtonClicked());
                    startPoint = null;
                }
                else if (Mouse.GetState().Y < Enums.SCREEN_Y - Textures.MenuBar.Height ||
                    startPoint != null)
                {
                    Location loc = ScreenToLocation(
                        Mouse.GetState().X, Mouse.GetState().Y);
                    MapLeftMouseUp(loc);
                }
            }
            else if (mouseState.LeftButton == ButtonState.Pressed &&
                oldMouseState.LeftButton == ButtonState.Released)
            {
                // Left press only anchors a drag; nothing changes until release.
                Location loc = ScreenToLocation(
                    Mouse.GetState().X, Mouse.GetState().Y);

                // Clicked on something.  Which thing?
                if (GetMenuButtonClicked() > -1)
                    return;

                // Presses on the bar outside any button are also ignored, so a drag can only start
                // on the map.
                if (Mouse.GetState().Y < Enums.SCREEN_Y - Textures.MenuBar.Height)
                    MapLeftMouseDown(loc);
            }
            else if (mouseState.RightButton == ButtonState.Released &&
                oldMouseState.RightButton == ButtonState.Pressed)
            {
                // Clicked on something.  Which thing?
                if (GetMenuButtonClicked() > -1)
                {
                    // A right release on a button does nothing except cancel any drag.
                    startPoint = null;
                    return;
                }
                else if (Mouse.GetState().Y < Enums.SCREEN_Y - Textures.MenuBar.Height ||
                    startPoint != null)
                {
                    // Right release erases through the same path as left release places, and it
                    // also finishes a drag ending over the bar.
                    Location loc = ScreenToLocation(
                        Mouse.GetState().X, Mouse.GetState().Y);
                    MapRightMouseUp(loc);
                }
            }
            else if (mouseState.RightButton == ButtonState.Pressed &&
                oldMouseState.RightButton == ButtonState.Released)
            {
                // Clicked on something.  Which thing?
                if (GetMenuButtonClicked() > -1)
                    return;

                // Right press anchors an erase drag only above the bar, as the left press does.
                if (Mouse.GetState().Y < Enums.SCREEN_Y - Textures.MenuBar.Height)
                {
                    Location loc = ScreenToLocation(
                        Mouse.GetState().X, Mouse.GetState().Y);
                    MapRightMouseDown(loc);
                }
            }
        }

        /// <summary>
        /// Places the current tool's element on every tile of the dragged rectangle, or on loc
        /// alone when no anchor exists. Tools whose press does not anchor (Player, Delete, New)
        /// take the single-tile path.
        /// </summary>
        private void MapLeftMouseUp(Location loc)
        {
            // With an anchor, the cursor position at release defines the opposite corner. loc is
            // not used in this case.
            if (startPoint != null)
            {
                // Figure out your options
                Point startPos = ToDrawnPoint(startPoint.ToSectionPoint());
                // The offset is measured from the anchor tile's drawn top-left corner and floored.
                // If the cursor is 1.5 tile widths right and half a tile above it, diffX = 1 and
                // diffY = floor(-0.5) = -1.
                int diffX = (int)Math.Floor(
                    (((double)Mouse.GetState().X - startPos.X) / Enums.TILE_WIDTH));
                int diffY = (int)Math.Floor(
                    (((double)Mouse.GetState().Y - startPos.Y) / Enums.TILE_LENGTH));

                // Min and Max order the corners so drags in any direction cover the same set. With
                // the example above, columns span anchor to anchor + 1 and rows span anchor - 1 to
                // anchor, both inclusive.
                int startX = Math.Min(startPoint.Position.X,
                    startPoint.Position.X + diffX);
                int startY = Math.Min(startPoint.Position.Y,
                    startPoint.Position.Y + diffY);
                int endX = Math.Max(startPoint.Position.X,
                    startPoint.Position.X + diffX);
                int endY = Math.Max(startPoint.Position.Y,
                    startPoint.Position.Y + diffY);

                for (int i = startX; i <= endX; i++)
                {
                    for (int j = startY; j <= endY; j++)
                    {
                        // Each cell starts from the anchor's section with possibly out-of-range
                        // coordinates. The adjust call moves it into a neighbor section, so a
                        // rectangle can cross one section edge.
                        Location newLoc = 
                            new Location(startPoint.Section, i, j);
                        // Cells past a missing neighbor get a null section, and every PlaceElement
                        // branch skips a null section.
                        AdjustOutOfRangeLocation(newLoc);
                        PlaceElement(newLoc);
                    }
                }
            }
            else
                PlaceElement(loc);

            // Cleared in both paths, so each drag applies once.
            startPoint = null;
        }

        /// <summary>
        /// Starts a drag for tools that paint areas. Player and menus not listed leave startPoint
        /// null, so their release handles only one tile.
        /// </summary>
        private void MapLeftMouseDown(Location loc)
        {
            // A press outside every section cannot anchor, because the rectangle needs a section
            // to measure from.
            if (loc.Section == null)
                return;

            switch (menuType)
            {
                case Enums.MenuType.Ground:
                case Enums.MenuType.Block:
                case Enums.MenuType.Oil:
                case Enums.MenuType.Fire:
                case Enums.MenuType.Collectible:
                case Enums.MenuType.Enemy:
                    startPoint = loc;
                    break;
                case Enums.MenuType.Player:
                    break;
            }
        }

        /// <summary>
        /// Erase counterpart of MapLeftMouseUp: same rectangle math, but each tile goes through
        /// RemoveElement.
        /// </summary>
        private void MapRightMouseUp(Location loc)
        {
            if (startPoint != null)
            {
                // Figure out your options
                Point startPos = ToDrawnPoint(startPoint.ToSectionPoint());
                int diffX = (int)Math.Floor(
                    (((double)Mouse.GetState().X - startPos.X) / Enums.TILE_WIDTH));
                int diffY = (int)Math.Floor(
                    (((double)Mouse.GetState().Y - startPos.Y) / Enums.TILE_LENGTH));

                int startX = Math.Min(startPoint.Position.X,
                    startPoint.Position.X + diffX);
                int startY = Math.Min(startPoint.Position.Y,
                    startPoint.Position.Y + diffY);
                int endX = Math.Max(startPoint.Position.X,
                    startPoint.Position.X + diffX);
                int endY = Math.Max(startPoint.Position.Y,
                    startPoint.Position.Y + diffY);

                for (int i = startX; i <= endX; i++)
                {
                    for (int j = startY; j <= endY; j++)
                    {
                        Location newLoc = 
                            new Location(startPoint.Section, i, j);
                        AdjustOutOfRangeLocation(newLoc);
                        RemoveElement(newLoc);
                    }
                }
            }
            else
                RemoveElement(loc);

            startPoint = null;
        }

        /// <summary>
        /// Anchors an erase drag. Unlike the left button, Home is included, so a right drag in the
        /// Home menu clears every layer in the rectangle.
        /// </summary>
        private void MapRightMouseDown(Location loc)
        {
            if (loc.Section == null)
                return;

            switch (menuType)
            {
                case Enums.MenuType.Ground:
                case Enums.MenuType.Block:
                case Enums.MenuType.Oil:
                case Enums.MenuType.Fire:
                case Enums.MenuType.Collectible:
                case Enums.MenuType.Enemy:
                case Enums.MenuType.Home:
                    startPoint = loc;
                    break;
                case Enums.MenuType.Player:
                case Enums.MenuType.Delete:
                case Enums.MenuType.New:
                case Enums.MenuType.Save:
                    break;
            }
        }

        /// <summary>
        /// Writes the active tool's element at loc. Each tile tool requires a non-null section and
        /// an in-range position, sets unsaved, and overwrites the tile's layer. Delete and New work
        /// on whole sections and are reached only by single clicks.
        /// </summary>
        private void PlaceElement(Location loc)
        {
            switch (menuType)
            {
                case Enums.MenuType.Ground:
                    // This bounds test protects the Tiles index; positions from an adjusted
                    // rectangle whose neighbor exists are already in range.
                    if (loc.Section != null && loc.Position.X >= 0 &&
                        loc.Position.X < Enums.TOTAL_SECTION_X &&
                        loc.Position.Y >= 0 &&
                        loc.Position.Y < Enums.TOTAL_SECTION_Y)
                    {
                        // Copies the brush data into a fresh array, so later W, S and wheel edits
                        // to exampleFloor do not change tiles already placed.
                        int[] newData = new int[exampleFloor.Data.Length];
                        for (int i = 0; i < newData.Length; i++)
                            newData[i] = exampleFloor.Data[i];
                        loc.Section.Tiles[loc.Position.X, loc.Position.Y].
                            Floor = Tile.CreateFloor(exampleFloor.FloorType, newData);
                        unsaved = true;
                    }
                    break;
                case Enums.MenuType.Block:
                    if (loc.Section != null && loc.Position.X >= 0 &&
                        loc.Position.X < Enums.TOTAL_SECTION_X &&
                        loc.Position.Y >= 0 &&
                        loc.Position.Y < Enums.TOTAL_SECTION_Y)
                    {
                        int[] newData = new int[exampleBlock.Data.Length];
                        for (int i = 0; i < newData.Length; i++)
                            newData[i] = exampleBlock.Data[i];
                        loc.Section.Tiles[loc.Position.X, loc.Position.Y].
                            Block = Tile.CreateBlock(exampleBlock.BlockType, newData);
                        unsaved = true;
                    }
                    break;
                case Enums.MenuType.Oil:
                    if (loc.Section != null && loc.Position.X >= 0 &&
                        loc.Position.X < Enums.TOTAL_SECTION_X &&
                        loc.Position.Y >= 0 &&
                        loc.Position.Y < Enums.TOTAL_SECTION_Y)
                    {
                        // The selected index plus one gives the oil type, so button 0 places enum
                        // value 1 and value 0 is never placed from this menu.
                        loc.Section.Tiles[loc.Position.X, loc.Position.Y].
                            Oil = new TileOil((Enums.OilType)(selectedMenuIcon + 1));
                        unsaved = true;
                    }
                    break;
                case Enums.MenuType.Fire:
                    if (loc.Section != null && loc.Position.X >= 0 &&
                        loc.Position.X < Enums.TOTAL_SECTION_X &&
                        loc.Position.Y >= 0 &&
                        loc.Position.Y < Enums.TOTAL_SECTION_Y)
                    {
                        // Fire always starts at the maximum intensity. RemoveElement uses -1 to
                        // mean no fire.
                        loc.Section.Tiles[loc.Position.X, loc.Position.Y].
                            FireIntensity = Enums.MAX_FIRE_INTENSITY;
                        unsaved = true;
                    }
                    break;
                case Enums.MenuType.Player:
                    if (loc.Section != null && loc.Position.X >= 0 &&
                        loc.Position.X < Enums.TOTAL_SECTION_X &&
                        loc.Position.Y >= 0 &&
                        loc.Position.Y < Enums.TOTAL_SECTION_Y)
                    {
                        // Moves the real Player, which Save writes as the start location. The
                        // ghost stays where it is.
                        Player.Location.Section = loc.Section;
                        Player.Location.Position = loc.Position;
                        Player.Location.LocFraction = loc.LocFraction;
                        unsaved = true;
                    }
                    break;
                case Enums.MenuType.Collectible:
                    if (loc.Section != null && loc.Position.X >= 0 &&
                        loc.Position.X < Enums.TOTAL_SECTION_X &&
                        loc.Position.Y >= 0 &&
                        loc.Position.Y < Enums.TOTAL_SECTION_Y)
                    {
                        // Remove any other collectibles here
                        for (int i = Collectibles.Count - 1; i >= 0; i--)
                        {
                            // Walks backwards so RemoveAt does not skip the element that shifts
                            // into a removed slot. This keeps at most one collectible per tile.
                            if (Collectibles[i].Location.Section == loc.Section &&
                                Collectibles[i].Location.Position.X ==
                                    loc.Position.X &&
                                Collectibles[i].Location.Position.Y ==
                                    loc.Position.Y)
                            {
                                Collectibles.RemoveAt(i);
                            }
                        }

                        // Added after the removal pass, so clicking a tile again replaces its
                        // collectible rather than stacking.
                        Collectibles.Add(new Collectible(
                            (Enums.CollectibleType)(selectedMenuIcon + 1),
                            loc.Section, loc.Position.X, loc.Position.Y));
                        unsaved = true;
                    }
                    break;
                case Enums.MenuType.Enemy:
                    if (loc.Section != null && loc.Position.X >= 0 &&
                        loc.Position.X < Enums.TOTAL_SECTION_X &&
                        loc.Position.Y >= 0 &&
                        loc.Position.Y < Enums.TOTAL_SECTION_Y)
                    {
                        // Remove any other enemies here
                        bool already = false;
                        // Clicking an enemy of the selected type rotates it instead of duplicating
                        // it. Enemies of any other type on that tile are removed.
                        for (int i = Enemies.Count - 1; i >= 0; i--)
                        {
                            if (Enemies[i].Location.Section == loc.Section &&
                                Enemies[i].Location.Position.X ==
                                    loc.Position.X &&
                                Enemies[i].Location.Position.Y ==
                                    loc.Position.Y)
                            {
                                // The selected index plus one is compared with the enemy's numeric
                                // type, matching the cast used when enemies are added below.
                                if ((int)Enemies[i].EnemyType ==
                                    selectedMenuIcon + 1)
                                {
                                    // Direction advances modulo 4, so repeated clicks cycle values
                                    // 0, 1, 2, 3, 0. An enemy created facing Down rotates through
                                    // the other three orthogonal directions.
                                    Enemies[i].Direction =
                                        (Enums.Direction)(((int)Enemies[i].
                                            Direction + 1) % 4);
                                    already = true;
                                }
                                else
                                    Enemies.RemoveAt(i);
                            }
                        }

                        // A new enemy always faces Down. unsaved is set in both cases, because a
                        // rotation is also an edit.
                        if (!already)
                            Enemies.Add(new Enemy(
                                (Enums.EnemyType)(selectedMenuIcon + 1),
                                loc.Section, loc.Position.X, loc.Position.Y,
                                Enums.Direction.Down));
                        unsaved = true;
                    }
                    break;
                case Enums.MenuType.Delete:
                    // Sections holding the player's start, or whose loss would leave separate
                    // groups of neighbors, are refused; IsImportantSection decides.
                    if (loc.Section != null &&
                        !IsImportantSection(loc.Section))
                    {
                        // Also unlinks neighbors and removes enemies and collectibles in the
                        // section.
                        RemoveSection(loc.Section);
                        // The ghost may have been inside the removed section, so the camera jumps
                        // to the player's section.
                        GhostPlayer.Location.Section =
                            Player.Location.Section;
                        unsaved = true;
                    }
                    break;
                case Enums.MenuType.New:
                    // New only acts on empty space outside the ghost's current section.
                    if (loc.Section == null)
                    {
                        // The cursor's position relative to the camera section gives which of the
                        // eight neighbor slots the click lies in. A click inside the section gives
                        // None and nothing is created.
                        var newDir = GetOffsetDirection(
                            Mouse.GetState().X, Mouse.GetState().Y);
                        if (newDir != Enums.Direction.None)
                        {
                            // A fresh section fills every tile with a Basic floor, an Empty block
                            // and one zero data value each, no oil, and fire -1, which matches
                            // RemoveElement's cleared state.
                            LevelSection section = new LevelSection();
                            for (int j = 0; j < Enums.TOTAL_SECTION_Y; j++)
                            {
                                for (int i = 0; i < Enums.TOTAL_SECTION_X; i++)
                                {
                                    section.Tiles[i, j] = new Tile(
                                        Enums.FloorType.Basic, new int[1],
                                        Enums.BlockType.Empty, new int[1],
                                        Enums.OilType.None, -1);
                                }
                            }
                            // The neighbor table is indexed by direction: 0 down, 1 left, 2 up, 3
                            // right, 4 down-left, 5 up-left, 6 up-right, 7 down-right, as
                            // AdjustOutOfRangeLocation reads it.
                            GhostPlayer.Location.Section.AdjacentSegments
                                [(int)newDir] = section;
                            // Opposite slot: (d + 2) % 4 plus 4 for diagonals. Left 1 maps to
                            // right 3; up-left 5 maps to (7 % 4) + 4 = 7, down-right.
                            section.AdjacentSegments
                                [((int)newDir + 2) % 4 + (int)newDir / 4 * 4] =
                                GhostPlayer.Location.Section;
                            // The section must be in LevelChunks before ConnectOtherSections,
                            // which sizes its visited array from the list and looks sections up by
                            // index.
                            LevelChunks.Add(section);
                            // Links the new section to any other section that already sits one
                            // step away in any of the eight directions, not only the one it was
                            // attached to.
                            ConnectOtherSections(section);
                            unsaved = true;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Resets the active tool's layer on one tile to its empty state. Each branch needs an
        /// in-range tile and sets unsaved even when nothing was there to remove.
        /// </summary>
        private void RemoveElement(Location loc)
        {
            switch (menuType)
            {
                case Enums.MenuType.Ground:
                    if (loc.Section != null && loc.Position.X >= 0 &&
                        loc.Position.X < Enums.TOTAL_SECTION_X &&
                        loc.Position.Y >= 0 &&
                        loc.Position.Y < Enums.TOTAL_SECTION_Y)
                    {
                        // The cleared floor is Basic with a single zero data value, the same
                        // default a new section uses.
                        loc.Section.Tiles[loc.Position.X, loc.Position.Y].
                            Floor = Tile.CreateFloor(
                            Enums.FloorType.Basic, new int[1]);
                        unsaved = true;
                    }
                    break;
                case Enums.MenuType.Block:
                    if (loc.Section != null && loc.Position.X >= 0 &&
                        loc.Position.X < Enums.TOTAL_SECTION_X &&
                        loc.Position.Y >= 0 &&
                        loc.Position.Y < Enums.TOTAL_SECTION_Y)
                    {
                        loc.Section.Tiles[loc.Position.X, loc.Position.Y].
                            Block = Tile.CreateBlock(
                            Enums.BlockType.Empty, new int[1]);
                        unsaved = true;
                    }
                    break;
                case Enums.MenuType.Oil:
                    if (loc.Section != null && loc.Position.X >= 0 &&
                        loc.Position.X < Enums.TOTAL_SECTION_X &&
                        loc.Position.Y >= 0 &&
                        loc.Position.Y < Enums.TOTAL_SECTION_Y)
                    {
                        // Oil type None is what DrawTile checks to skip drawing oil.
                        loc.Section.Tiles[loc.Position.X, loc.Position.Y].
                            Oil = new TileOil(Enums.OilType.None);
                        unsaved = true;
                    }
                    break;
                case Enums.MenuType.Fire:
                    if (loc.Section != null && loc.Position.X >= 0 &&
                        loc.Position.X < Enums.TOTAL_SECTION_X &&
                        loc.Position.Y >= 0 &&
                        loc.Position.Y < Enums.TOTAL_SECTION_Y)
                    {
                        // -1 is the no-fire marker; DrawFire only draws intensities above -1.
                        loc.Section.Tiles[loc.Position.X, loc.Position.Y].
                            FireIntensity = -1;
                        unsaved = true;
                    }
                    break;
                case Enums.MenuType.Collectible:
                    if (loc.Section != null && loc.Position.X >= 0 &&
                        loc.Position.X < Enums.TOTAL_SECTION_X &&
                        loc.Position.Y >= 0 &&
                        loc.Position.Y < Enums.TOTAL_SECTION_Y)
                    {
                        // Remove any other collectibles here
                        for (int i = Collectibles.Count - 1; i >= 0; i--)
                        {
                            if (Collectibles[i].Location.Section == loc.Section &&
                                Collectibles[i].Location.Position.X ==
                                    loc.Position.X &&
                                Collectibles[i].Location.Position.Y ==
                                    loc.Position.Y)
                            {
                                Collectibles.RemoveAt(i);
                            }
                        }
                        unsaved = true;
                    }
                    break;
                case Enums.MenuType.Enemy:
                    if (loc.Section != null && loc.Position.X >= 0 &&
                        loc.Position.X < Enums.TOTAL_SECTION_X &&
                        loc.Position.Y >= 0 &&
                        loc.Position.Y < Enums.TOTAL_SECTION_Y)
                    {
                        // Remove any other enemies here
                        for (int i = Enemies.Count - 1; i >= 0; i--)
                        {
                            if (Enemies[i].Location.Section == loc.Section &&
                                Enemies[i].Location.Position.X ==
                                    loc.Position.X &&
                                Enemies[i].Location.Position.Y ==
                                    loc.Position.Y)
                            {
                                Enemies.RemoveAt(i);
                            }
                        }
                        unsaved = true;
                    }
                    break;
                case Enums.MenuType.Home:
                    if (loc.Section != null && loc.Position.X >= 0 &&
                        loc.Position.X < Enums.TOTAL_SECTION_X &&
                        loc.Position.Y >= 0 &&
                        loc.Position.Y < Enums.TOTAL_SECTION_Y)
                    {
                        // Home clears every layer of the tile plus any collectible and enemy on
                        // it. Only right drags and clicks reach this, through MapRightMouseDown.
                        loc.Section.Tiles[loc.Position.X, loc.Position.Y].
                            Floor = Tile.CreateFloor(
                            Enums.FloorType.Basic, new int[1]);
                        loc.Section.Tiles[loc.Position.X, loc.Position.Y].
                            Block = Tile.CreateBlock(
                            Enums.BlockType.Empty, new int[1]);
                        loc.Section.Tiles[loc.Position.X, loc.Position.Y].
                            Oil = new TileOil(Enums.OilType.None);
                        loc.Section.Tiles[loc.Position.X, loc.Position.Y].
                            FireIntensity = -1;
                        // Reverse loops keep indexes valid while removing.
                        for (int i = Collectibles.Count - 1; i >= 0; i--)
                        {
                            if (Collectibles[i].Location.Section == loc.Section &&
                                Collectibles[i].Location.Position.X ==
                                    loc.Position.X &&
                                Collectibles[i].Location.Position.Y ==
                                    loc.Position.Y)
                            {
                                Collectibles.RemoveAt(i);
                            }
                        }
                        for (int i = Enemies.Count - 1; i >= 0; i--)
                        {
                            if (Enemies[i].Location.Section == loc.Section &&
                                Enemies[i].Location.Position.X ==
                                    loc.Position.X &&
                                Enemies[i].Location.Position.Y ==
                                    loc.Position.Y)
                            {
                                Enemies.RemoveAt(i);
                            }
                        }
                        unsaved = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Hit-tests the button strip and returns the menu choice under the cursor, or -1. The
        /// strip is 32 pixels tall, y 680 to 711. Gaps between buttons return -1, so x 50 (between
        /// slot 0 ending at 47 and slot 1 starting at 64) hits nothing.
        /// </summary>
        private int GetMenuButtonClicked()
        {
            if (Mouse.GetState().Y >= 680 &&
                Mouse.GetState().Y < 712)
            {
                // Only slots that actually hold a choice are tested: at most getTotalSpace slots,
                // and fewer in short menus.
                int total = Math.Min(getTotalSpace(),
                    totalChoices);
                for (int i = 0; i < total; i++)
                {
                    if (Mouse.GetState().X >=
                        menuSpaceX * (1 + i) + 32 * (i) &&
                        Mouse.GetState().X <
                        menuSpaceX * (1 + i) + 32 * (i + 1))
                    {
                        // Converts the slot to a choice through the scroll rotation. In the
                        // 11-choice Home menu with scrollIndex 0, x 70 is slot 1 and returns 1.
                        return (i + scrollIndex) % total;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Runs the choice for the current menu. In every menu, the last choice or the only one
        /// returns to Home. Home's choices 0 to 10 open the tools, save, or open Exit. Tool menus
        /// store the picked index in selectedMenuIcon. Ground and Block also rebuild their example
        /// brush.
        /// </summary>
        private void MenuClicked(int menuButton)
        {
            switch (menuType)
            {
                case Enums.MenuType.Home:
                    // These indexes must match the order DrawHomeMenu draws from the button sheet,
                    // and the 11 choices GoToMenu gives Home.
                    switch (menuButton)
                    {
                        case 0:
                            GoToMenu(Enums.MenuType.Ground);
                            break;
                        case 1:
                            GoToMenu(Enums.MenuType.Block);
                            break;
                        case 2:
                            GoToMenu(Enums.MenuType.Oil);
                            break;
                        case 3:
                            GoToMenu(Enums.MenuType.Fire);
                            break;
                        case 4:
                            GoToMenu(Enums.MenuType.Player);
                            break;
                        case 5:
                            GoToMenu(Enums.MenuType.Collectible);
                            break;
                        case 6:
                            GoToMenu(Enums.MenuType.Enemy);
                            break;
                        case 7:
                            GoToMenu(Enums.MenuType.Delete);
                            break;
                        case 8:
                            GoToMenu(Enums.MenuType.New);
                            break;
                        case 9:
                            // Any exception from saving or deleting replays is swallowed, so a
                            // failed save leaves unsaved true and the editor keeps running.
                            try
                            {
                                // Save only replaces the level file after the whole temporary copy
                                // is written.
                                Save();
                                // Replays are deleted only after Save returns without an
                                // exception.
                                DeleteAllReplays();
                                // Reached only when both calls succeed.
                                unsaved = false;
                            }
                            catch (Exception) { }
                            break;
                        case 10:
                            GoToMenu(Enums.MenuType.Exit);
                            break;
                    }
                    break;
                case Enums.MenuType.Ground:
                    // The Ground menu has one more choice than FloorType names, so the last index,
                    // equal to the name count, is the Home button.
                    if (menuButton == totalChoices - 1)
                        GoToMenu(Enums.MenuType.Home);
                    else
                    {
                        // Ground indexes cast straight to FloorType, so every floor value,
                        // including 0, can be picked.
                        selectedMenuIcon = menuButton;
                        floorDataIndex = 0;
                        // Picking a floor restarts the data index at 0, because the new type's
                        // Data may be shorter.
                        exampleFloor = Tile.CreateFloor(
                            (Enums.FloorType)selectedMenuIcon, new int[] { });
                    }
                    break;
                case Enums.MenuType.Block:
                    if (menuButton == totalChoices - 1)
                        GoToMenu(Enums.MenuType.Home);
                    else
                    {
                        // Block indexes are shifted by one, so value 0 is never offered; the last
                        // of the name-count choices is Home.
                        selectedMenuIcon = menuButton;
                        blockDataIndex = 0;
                        exampleBlock = Tile.CreateBlock(
                            (Enums.BlockType)selectedMenuIcon + 1, new int[] { });
                    }
                    break;
                case Enums.MenuType.Oil:
                    // Oil choices are kept as an index; PlaceElement and the brush add one when
                    // casting.
                    if (menuButton == totalChoices - 1)
                        GoToMenu(Enums.MenuType.Home);
                    else
                        selectedMenuIcon = menuButton;
                    break;
                case Enums.MenuType.Fire:
                    // Fire has a single button, so choice 0 is the way back.
                    if (menuButton == 0)
                        GoToMenu(Enums.MenuType.Home);
                    break;
                case Enums.MenuType.Player:
                    if (menuButton == 0)
                        GoToMenu(Enums.MenuType.Home);
                    break;
                case Enums.MenuType.Collectible:
                    if (menuButton == totalChoices - 1)
                        GoToMenu(Enums.MenuType.Home);
                    else
                        selectedMenuIcon = menuButton;
                    break;
                case Enums.MenuType.Enemy:
                    if (menuButton == totalChoices - 1)
                        GoToMenu(Enums.MenuType.Home);
                    else
                        selectedMenuIcon = menuButton;
                    break;
                case Enums.MenuType.Delete:
                    if (menuButton == 0)
                        GoToMenu(Enums.MenuType.Home);
                    break;
                case Enums.MenuType.New:
                    if (menuButton == 0)
                        GoToMenu(Enums.MenuType.Home);
                    break;
                // Exit has two choices: 0 leaves the editor and 1, the last, returns Home.
                case Enums.MenuType.Exit:
                    if (menuButton == totalChoices - 1)
                        GoToMenu(Enums.MenuType.Home);
                    else
                    {
                        // Switching the global scene leaves without saving; the Exit menu text
                        // warns when unsaved is set.
                        var scene = new SplashScene();
                        Globals.CurrentScene = scene;
                    }
                    break;
            }
        }

        private void GoToMenu(Enums.MenuType menu)
        {
            // Each branch sets menuType, totalChoices, scrollIndex and selectedMenuIcon, and keeps
            // only the example brush its tool uses. An unlisted menu type leaves all state
            // untouched.
            switch (menu)
            {
                case Enums.MenuType.Home:
                    menuType = Enums.MenuType.Home;
                    // Home has 11 choices, numbered 0 to 10 as MenuClicked handles them. -1 means
                    // no button is highlighted.
                    totalChoices = 11;
                    scrollIndex = 0;
                    selectedMenuIcon = -1;
                    exampleBlock = null;
                    exampleFloor = null;
                    break;
                case Enums.MenuType.New:
                    menuType = Enums.MenuType.New;
                    totalChoices = 1;
                    scrollIndex = 0;
                    selectedMenuIcon = -1;
                    exampleBlock = null;
                    exampleFloor = null;
                    break;
                case Enums.MenuType.Delete:
                    menuType = Enums.MenuType.Delete;
                    totalChoices = 1;
                    scrollIndex = 0;
                    selectedMenuIcon = -1;
                    exampleBlock = null;
                    exampleFloor = null;
                    break;
                case Enums.MenuType.Enemy:
                    menuType = Enums.MenuType.Enemy;
                    // Enemy choices count every EnemyType name: all but the last are enemy values
                    // shifted by one, and the last is Home.
                    totalChoices = Enum.GetNames(typeof(Enums.EnemyType)).Count();
                    scrollIndex = 0;
                    selectedMenuIcon = 0;
                    exampleBlock = null;
                    exampleFloor = null;
                    break;
                case Enums.MenuType.Collectible:
                    menuType = Enums.MenuType.Collectible;
                    totalChoices = Enum.GetNames(typeof(Enums.CollectibleType)).Count();
                    scrollIndex = 0;
                    selectedMenuIcon = 0;
                    exampleBlock = null;
                    exampleFloor = null;
                    break;
                case Enums.MenuType.Player:
                    menuType = Enums.MenuType.Player;
                    totalChoices = 1;
                    scrollIndex = 0;
                    selectedMenuIcon = -1;
                    exampleBlock = null;
                    exampleFloor = null;
                    break;
                case Enums.MenuType.Fire:
                    menuType = Enums.MenuType.Fire;
                    totalChoices = 1;
                    scrollIndex = 0;
                    selectedMenuIcon = -1;
                    exampleBlock = null;
                    exampleFloor = null;
                    break;
                case Enums.MenuType.Oil:
                    menuType = Enums.MenuType.Oil;
                    // Oil follows the same count scheme as Enemy.
                    totalChoices = Enum.GetNames(typeof(Enums.OilType)).Count();
                    scrollIndex = 0;
                    selectedMenuIcon = 0;
                    exampleBlock = null;
                    exampleFloor = null;
                    break;
                case Enums.MenuType.Block:
                    menuType = Enums.MenuType.Block;
                    // The Block menu starts with choice 0 selected, so the brush is block value 1
                    // with a single data value.
                    totalChoices = Enum.GetNames(typeof(Enums.BlockType)).Count();
                    scrollIndex = 0;
                    selectedMenuIcon = 0;
                    blockDataIndex = 0;
                    // A Block brush must exist whenever menuType is Block, because the menu text
                    // reads exampleBlock.Data at blockDataIndex without a null check.
                    this.exampleBlock = Tile.CreateBlock(
                        (Enums.BlockType)selectedMenuIcon + 1, new int[1]);
                    exampleFloor = null;
                    break;
                case Enums.MenuType.Ground:
                    menuType = Enums.MenuType.Ground;
                    // One extra choice beyond the FloorType names holds the Home button, since
                    // floor values are not shifted.
                    totalChoices = Enum.GetNames(typeof(Enums.FloorType)).Count() + 1;
                    scrollIndex = 0;
                    selectedMenuIcon = 0;
                    floorDataIndex = 0;
                    exampleBlock = null;
                    // Ground starts with floor value 0 and a single data value; the menu text
                    // reads this brush without a null check.
                    this.exampleFloor = Tile.CreateFloor(
                        (Enums.FloorType)selectedMenuIcon, new int[1]);
                    break;
                // Exit has two choices: leave or go back Home.
                case Enums.MenuType.Exit:
                    menuType = Enums.MenuType.Exit;
                    totalChoices = 2;
                    scrollIndex = 0;
                    selectedMenuIcon = -1;
                    exampleBlock = null;
                    exampleFloor = null;
                    break;
            }
        }

        /// <summary>
        /// Picks the sprite and source rectangle for the half-transparent preview under the cursor
        /// from the active tool. Menus with no map action give a null brush, so no preview is
        /// drawn. While the right button is held, any non-null brush becomes the delete mark to
        /// show erasing.
        /// </summary>
        public void GetCurrentBrush(out Texture2D brush, out Rectangle drawRec)
        {
            switch (menuType)
            {
                // Ground and Block previews use the example brush's own type and animation, so the
                // preview changes as soon as a new type is picked.
                case Enums.MenuType.Ground:
                    brush = Textures.GetGroundSheet(
                        exampleFloor.FloorType, exampleFloor.Animation);
                    drawRec = Textures.GetFrameRectangle(
                        brush, 0, Enums.Direction.None);
                    break;
                case Enums.MenuType.Block:
                    brush = Textures.GetTileSheet(
                        exampleBlock.BlockType, exampleBlock.Animation);
                    drawRec = Textures.GetFrameRectangle(
                        brush, 0, Enums.Direction.None);
                    break;
                // Oil, Collectible and Enemy add one to the selected index, as placement does.
                case Enums.MenuType.Oil:
                    brush = Textures.GetOilSheet(
                        (Enums.OilType)selectedMenuIcon + 1, false);
                    drawRec = Textures.GetFrameRectangle(
                        brush, 3, Enums.Direction.None);
                    break;
                case Enums.MenuType.Fire:
                    brush = Textures.GetFireSheet(4, false);
                    drawRec = Textures.GetFrameRectangle(
                        brush, 0, Enums.Direction.None);
                    break;
                case Enums.MenuType.Player:
                    brush = Textures.GetPlayerSheet(Enums.PlayerAction.Idle, Enums.OilType.Normal);
                    drawRec = Textures.GetFrameRectangle(
                        brush, 0, Enums.Direction.Down);
                    break;
                case Enums.MenuType.Collectible:
                    brush = Textures.GetCollectibleSheet(
                        (Enums.CollectibleType)selectedMenuIcon + 1);
                    drawRec = Textures.GetFrameRectangle(
                        brush, 0, Enums.Direction.None);
                    break;
                case Enums.MenuType.Enemy:
                    brush = Textures.GetEnemySheet(
                        (Enums.EnemyType)selectedMenuIcon + 1,
                        Enums.EnemyAction.Idle);
                    drawRec = Textures.GetFrameRectangle(
                        brush, 0, Enums.Direction.Down);
                    break;
                // Home has no placement, so its empty rectangle is only replaced when the right
                // button is held.
                case Enums.MenuType.Home:
                    brush = Textures.DeleteMark;
                    drawRec = new Rectangle();
                    break;
                // Delete, New and Exit have no preview.
                default:
                    brush = null;
                    drawRec = new Rectangle();
                    break;
            }

            // A null brush stays null even with the right button down, so menus without map
            // actions never preview erasing.
            if (brush != null)
            {
                if (Mouse.GetState().RightButton == ButtonState.Pressed)
                {
                    brush = Textures.DeleteMark;
                    drawRec =
                        Textures.GetFrameRectangle(brush, 0, Enums.Direction.None);
                }
            }
        }

        /// <summary>
        /// Converts a screen pixel to a tile. The pixel is clamped to the screen, offset by the
        /// camera corner, and floored by the tile size, then moved one step into a neighbor section
        /// if needed. If the corner's x is -100 and the cursor's x is 20, -80 / TILE_WIDTH floors
        /// to -1, which lands in the last column of the left neighbor.
        /// </summary>
        public Location ScreenToLocation(int x, int y)
        {
            // Clamping keeps off-window mouse values from producing coordinates more than a screen
            // away.
            if (x < 0) x = 0;
            if (y < 0) y = 0;
            if (x > Enums.SCREEN_X) x = Enums.SCREEN_X;
            if (y > Enums.SCREEN_Y) y = Enums.SCREEN_Y;

            // The corner is in the ghost's section, so tile coordinates are relative to that
            // section and may be negative.
            SectionPoint corner = GetCameraCorner();

            // Math.Floor on a double rounds negative offsets down. Integer division would round
            // -0.5 tiles to 0 and pick the wrong tile.
            Location loc = new Location(corner.Section,
                (int)Math.Floor(((double)corner.Position.X + x) / Enums.TILE_WIDTH),
                (int)Math.Floor(((double)corner.Position.Y + y) / Enums.TILE_LENGTH));

            // A result outside every existing section has a null Section, which callers test
            // before use.
            AdjustOutOfRangeLocation(loc);
            return loc;
        }

        /// <summary>
        /// Same conversion as ScreenToLocation but without moving into a neighbor. It reports which
        /// of the eight areas around the camera section the pixel is in, or None when inside.
        /// PlaceElement's New branch uses the result as the neighbor slot to fill.
        /// </summary>
        public Enums.Direction GetOffsetDirection(int x, int y)
        {
            if (x < 0) x = 0;
            if (y < 0) y = 0;
            if (x > Enums.SCREEN_X) x = Enums.SCREEN_X;
            if (y > Enums.SCREEN_Y) y = Enums.SCREEN_Y;

            SectionPoint corner = GetCameraCorner();

            Location loc = new Location(corner.Section,
                (int)Math.Floor(((double)corner.Position.X + x) / Enums.TILE_WIDTH),
                (int)Math.Floor(((double)corner.Position.Y + y) / Enums.TILE_LENGTH));

            // Inside the row band, only the column decides: left, right, or inside.
            if (loc.Position.Y >= 0 && loc.Position.Y < Enums.TOTAL_SECTION_Y)
            {
                if (loc.Position.X < 0)
                    return Enums.Direction.Left;
                else if (loc.Position.X >= Enums.TOTAL_SECTION_X)
                    return Enums.Direction.Right;
                else
                    return Enums.Direction.None;
            }
            else if (loc.Position.X >= 0 && loc.Position.X < Enums.TOTAL_SECTION_X)
            {
                if (loc.Position.Y < 0)
                    return Enums.Direction.Up;
                else if (loc.Position.Y >= Enums.TOTAL_SECTION_Y)
                    return Enums.Direction.Down;
                else
                    return Enums.Direction.None;
            }
            else if (loc.Position.X < 0 && loc.Position.Y < 0)
            {
                // Both coordinates out of range give the diagonal areas.
                return Enums.Direction.UpLeft;
            }
            else if (loc.Position.X >= Enums.TOTAL_SECTION_X && loc.Position.Y < 0)
            {
                return Enums.Direction.UpRight;
            }
            else if (loc.Position.X < 0 && loc.Position.Y >= Enums.TOTAL_SECTION_Y)
            {
                return Enums.Direction.DownLeft;
            }
            else if (loc.Position.X >= Enums.TOTAL_SECTION_X && loc.Position.Y >= Enums.TOTAL_SECTION_Y)
            {
                return Enums.Direction.DownRight;
            }


            // Reached only for positions that fit none of the cases above.
            return Enums.Direction.None;
        }

        /// <summary>
        /// Decides whether a section must not be deleted. The player's start section always counts.
        /// Otherwise it walks the ring of eight neighbors and counts every change between a present
        /// and an absent neighbor at adjacent ring positions. Four or more changes mean the
        /// existing neighbors form at least two separate runs around the ring.
        /// </summary>
        public bool IsImportantSection(LevelSection section)
        {
            if (Player.Location.Section == section)
                return true;

            // Example: a section whose only neighbors are left and right has four changes (left
            // against down-left and up-left, right against up-right and down-right), so it is
            // important. A section with one neighbor has two changes and can be deleted.
            int breaks = 0;

            // For side i these are the ring pairs (side, diagonal i + 4) and (side, diagonal (i +
            // 3) % 4 + 4). Across i = 0 to 3 they cover all eight adjacent pairs once.
            for (int i = 0; i < 4; i++)
            {
                if ((section.AdjacentSegments[i] == null) !=
                    (section.AdjacentSegments[i + 4] == null))
                    breaks++;

                if ((section.AdjacentSegments[i] == null) !=
                    (section.AdjacentSegments[(i + 3) % 4 + 4] == null))
                    breaks++;
            }

            // An all-present or all-absent ring gives zero changes.
            if (breaks >= 4)
                return true;

            return false;
        }

        /// <summary>
        /// Removes a section from the level. It unlinks every neighbor's pointer back to it,
        /// removes enemies and collectibles located in it, and then drops it from LevelChunks. Its
        /// own neighbor table is left as it was.
        /// </summary>
        public void RemoveSection(LevelSection section)
        {
            // Remove relevant connection pieces to this area
            for (int i = 0; i < 8; i++)
            {
                // Each neighbor in slot i points back through the opposite slot, (i + 2) % 4 plus
                // 4 for diagonals: down 0 is cleared through up 2, and down-left 4 through
                // up-right 6.
                if (section.AdjacentSegments[i] != null)
                    section.AdjacentSegments[i].AdjacentSegments[(i + 2) % 4 + i / 4 * 4] = null;
            }

            // Remove all enemies here
            for (int j = Enemies.Count - 1; j >= 0; j--)
            {
                // Reverse iteration keeps RemoveAt from skipping entries.
                if (Enemies[j].Location.Section == section)
                {
                    Enemies.RemoveAt(j);
                }
            }

            // Remove all collectibles here
            for (int j = Collectibles.Count - 1; j >= 0; j--)
            {
                if (Collectibles[j].Location.Section == section)
                {
                    Collectibles.RemoveAt(j);
                }
            }

            // Finally, actually remove this level section.
            LevelChunks.Remove(section);
        }

        /// <summary>
        /// Starts a depth-first walk from a newly added section through existing links. It tracks
        /// each reached section's offset from the new one, and links the new section to any reached
        /// section that sits one step away.
        /// </summary>
        private void ConnectOtherSections(LevelSection section)
        {
            // One flag per section, indexed by position in LevelChunks. It is sized now, so the
            // new section must already be in the list.
            bool[] marked = new bool[LevelChunks.Count];

            int x = 0, y = 0;
            // The new section starts at offset (0, 0) as both the current and base section.
            CheckConnectionRecursion(section, section, x, y, marked);
        }

        private void CheckConnectionRecursion(LevelSection section,
            LevelSection baseSection, int x, int y, bool[] marked)
        {
            // Turns the accumulated offset into a direction relative to the base section.
            Enums.Direction dir = Extensions.DirectionFromPosition(x, y);

            // If there is a great horizontal / vertical distance between
            // this and the base, it's probably not legit / would need a lot
            // of nested-ness before this could occur.
            if (Math.Abs(x) > 1 || Math.Abs(y) > 1)
                dir = Enums.Direction.None;

            if (dir != Enums.Direction.None)
            {
                // The base gets the link in the direction of the offset, and the reached section
                // gets the opposite slot. If the new section sits left of section G, G's up
                // neighbor is at offset (1, -1), so it is linked diagonally.
                baseSection.AdjacentSegments[(int)dir] = section;
                section.AdjacentSegments[
                    ((int)dir + 2) % 4 + (int)dir / 4 * 4] = baseSection;
            }

            // Marked before recursing, so cycles in the neighbor graph stop rather than loop.
            marked[LevelChunks.IndexOf(section)] = true;

            // All eight links are followed, so sections reachable only through diagonals are also
            // visited.
            for (int i = 0; i < 8; i++)
            {
                if (section.AdjacentSegments[i] != null &&
                    !marked[LevelChunks.IndexOf(section.AdjacentSegments[i])])
                {
                    // Offsets are copied before MoveInDirection changes them by ref, so each
                    // branch starts from this section's offset.
                    int newX = x;
                    int newY = y;
                    ((Enums.Direction)i).MoveInDirection(1, ref newX, ref newY);

                    CheckConnectionRecursion(
                        section.AdjacentSegments[i], baseSection, newX, newY, marked);
                }
            }
        }

        /// <summary>
        /// Number of button slots the strip can show. The 26th slot (i = 25) spans x 1216 to 1247
        /// under the menuSpaceX layout. Scrolling, hit-testing and drawing all cap the visible
        /// buttons at this value.
        /// </summary>
        private int getTotalSpace()
        {
            return 26;
        }

        /// <summary>
        /// Draws in painter's order: map layers first, then the preview, the bar, its text and
        /// buttons, and the crosshair last, so the cursor stays on top.
        /// </summary>
        public void Draw(GameTime gameTime, GraphicsDevice graphicsDevice,
            SpriteBatch spriteBatch)
        {
            DrawTiles(gameTime, graphicsDevice, spriteBatch);
            DrawEnemies(gameTime, graphicsDevice, spriteBatch);
            DrawCollectibles(gameTime, graphicsDevice, spriteBatch);
            DrawPlayer(gameTime, graphicsDevice, spriteBatch);
            DrawBullets(gameTime, graphicsDevice, spriteBatch);
            DrawFires(gameTime, graphicsDevice, spriteBatch);
            DrawGhostTiles(gameTime, graphicsDevice, spriteBatch);
            DrawMenuBar(gameTime, graphicsDevice, spriteBatch);
            DrawMenuStrings(gameTime, graphicsDevice, spriteBatch);
            DrawMenuButtons(gameTime, graphicsDevice, spriteBatch);
            DrawMouse(gameTime, graphicsDevice, spriteBatch);
        }

        /// <summary>
        /// Visits tiles in a window around the ghost: half the screen's tiles in each direction
        /// plus 2. The coordinates can be negative or past the edge, and DrawTile resolves them
        /// into neighbor sections.
        /// </summary>
        private void DrawTiles(GameTime gameTime, GraphicsDevice graphicsDevice,
            SpriteBatch spriteBatch)
        {
            // Only Draw Tiles that can be seen from the camera (or CLOSE to being
            // seen in the case that they're at the corner) in order to save
            // performance on huge foreach loops.
            for (int j = GhostPlayer.Location.Position.Y - Enums.YTilesPerScreen / 2 - 2;
                j < GhostPlayer.Location.Position.Y + Enums.YTilesPerScreen / 2 + 2; j++)
            {
                for (int i = GhostPlayer.Location.Position.X - Enums.XTilesPerScreen / 2 - 2;
                    i < GhostPlayer.Location.Position.X + Enums.XTilesPerScreen / 2 + 2; i++)
                {
                    DrawTile(new Location(GhostPlayer.Location.Section, i, j), gameTime, graphicsDevice, spriteBatch);
                }
            }
        }

        /// <summary>
        /// Draws one tile's floor, block, oil and grid overlay at its screen position. A tile
        /// outside any section is skipped.
        /// </summary>
        private void DrawTile(Location loc, GameTime gameTime, GraphicsDevice graphicsDevice,
            SpriteBatch spriteBatch)
        {
            // Changes loc in place: coordinates past an edge become coordinates in the neighbor
            // section, or the section becomes null.
            AdjustOutOfRangeLocation(loc);
            Point pt = ToDrawnPoint(loc.ToSectionPoint());

            // Only the section needs checking here; after adjustment, in-range coordinates are
            // guaranteed for a one-step overshoot.
            if (IsLocInRange(loc))
            {

                Tile tile =
                    loc.Section.Tiles[loc.Position.X, loc.Position.Y];

                Texture2D tileSheet = Textures.GetGroundSheet(tile.Floor.FloorType,
                    tile.Floor.Animation);
                Rectangle baseRectangle = Textures.GetFrameRectangle(
                    tileSheet, 0, Enums.Direction.None);
                // Each sprite is centered in the tile cell: the offset (cell size - sprite size) /
                // 2 is negative for sprites larger than a tile, so they overhang equally on both
                // sides.
                spriteBatch.Draw(tileSheet,
                    new Vector2(pt.X + (Enums.TILE_WIDTH - baseRectangle.Width) / 2,
                        pt.Y + (Enums.TILE_LENGTH - baseRectangle.Height) / 2),
                    baseRectangle, Color.White);

                // Empty blocks draw nothing over the floor.
                if (tile.Block.BlockType != Enums.BlockType.Empty)
                {
                    tileSheet = Textures.GetTileSheet(tile.Block.BlockType,
                        tile.Block.Animation);
                    baseRectangle = Textures.GetFrameRectangle(
                        tileSheet, 0, Enums.Direction.None);
                    spriteBatch.Draw(tileSheet,
                        new Vector2(pt.X + (Enums.TILE_WIDTH - baseRectangle.Width) / 2,
                            pt.Y + (Enums.TILE_LENGTH - baseRectangle.Height) / 2),
                        baseRectangle, Color.White);
                }

                // Oil normally uses the frame given by its intensity.
                if (tile.Oil.AnimOilType != Enums.OilType.None)
                {
                    tileSheet = Textures.GetOilSheet(tile.Oil.AnimOilType, false);
                    baseRectangle = Textures.GetFrameRectangle(
                        tileSheet, tile.Oil.Intensity, Enums.Direction.None);

                    float alpha = 1f;

                    // Over a block, the alternate oil sheet's first frame replaces the intensity
                    // frame.
                    if (tile.Block.BlockType != Enums.BlockType.Empty)
                    {
                        tileSheet = Textures.GetOilSheet(
                            tile.Oil.AnimOilType, true);
                        baseRectangle = Textures.GetFrameRectangle(
                            tileSheet, 0, Enums.Direction.None);
                    }
                    else if (tile.Floor.FloorType != Enums.FloorType.Basic)
                    {
                        // Over a non-Basic floor the same sheet and intensity frame are kept,
                        // drawn at 80 percent opacity so the floor shows through.
                        tileSheet = Textures.GetOilSheet(
                            tile.Oil.AnimOilType, false);

                        alpha = 0.8f;
                    }

                    spriteBatch.Draw(tileSheet,
                        new Vector2(pt.X + (Enums.TILE_WIDTH - baseRectangle.Width) / 2,
                            pt.Y + (Enums.TILE_LENGTH - baseRectangle.Height) / 2),
                        baseRectangle, Color.White * alpha);
                }

                // The grid texture is centered like the tile sprites and drawn at half alpha.
                if (grid)
                {
                    spriteBatch.Draw(Textures.Grid,
                        new Vector2(pt.X + (Enums.TILE_WIDTH - Textures.Grid.Width) / 2,
                            pt.Y + (Enums.TILE_LENGTH - Textures.Grid.Height) / 2),
                        Color.White * 0.5f);
                }
            }
        }

        /// <summary>
        /// Shows the current brush at half alpha on every tile the release would affect: the whole
        /// drag rectangle while anchored, otherwise the single hovered tile. The rectangle math
        /// matches MapLeftMouseUp, so the preview and the result cover the same tiles.
        /// </summary>
        private void DrawGhostTiles(GameTime gameTime, GraphicsDevice graphicsDevice,
            SpriteBatch spriteBatch)
        {
            // Retrieve current texture
            Texture2D currBrush;
            Rectangle currBrushRec;
            // A null brush means the tool has no map preview.
            GetCurrentBrush(out currBrush, out currBrushRec);

            if (currBrush != null)
            {
                // Drag operation
                if (startPoint != null)
                {
                    // Figure out your options
                    Point startPos = ToDrawnPoint(startPoint.ToSectionPoint());
                    // Same floor-based offset from the anchor's drawn corner as in MapLeftMouseUp.
                    int diffX = (int)Math.Floor(
                        (((double)Mouse.GetState().X - startPos.X) / Enums.TILE_WIDTH));
                    int diffY = (int)Math.Floor(
                        (((double)Mouse.GetState().Y - startPos.Y) / Enums.TILE_LENGTH));

                    int startX = Math.Min(startPoint.Position.X,
                        startPoint.Position.X + diffX);
                    int startY = Math.Min(startPoint.Position.Y,
                        startPoint.Position.Y + diffY);
                    int endX = Math.Max(startPoint.Position.X,
                        startPoint.Position.X + diffX);
                    int endY = Math.Max(startPoint.Position.Y,
                        startPoint.Position.Y + diffY);

                    for (int i = startX; i <= endX; i++)
                    {
                        for (int j = startY; j <= endY; j++)
                        {
                            Location newLoc =
                                new Location(startPoint.Section, i, j);
                            // Cells are moved into neighbor sections before drawing, so a
                            // rectangle crossing an edge is drawn across both sections.
                            AdjustOutOfRangeLocation(newLoc);

                            Point pt = ToDrawnPoint(newLoc.ToSectionPoint());

                            // Drawn at half alpha with layer depth 0.5, using the brush's own
                            // source rectangle centered in the cell.
                            spriteBatch.Draw(currBrush,
                                new Vector2(pt.X + (Enums.TILE_WIDTH - currBrushRec.Width) / 2,
                                    pt.Y + (Enums.TILE_LENGTH - currBrushRec.Height) / 2),
                                currBrushRec, Color.White * 0.5f,
                                0, Vector2.Zero, 1, SpriteEffects.None, 0.5f);
                        }
                    }
                }
                else
                {
                    // Without a drag, the preview follows the tile under the cursor and is hidden
                    // outside any section.
                    Location ghostLocation = ScreenToLocation(
                        Mouse.GetState().X, Mouse.GetState().Y);
                    if (ghostLocation.Section != null)
                    {
                        Point pt = ToDrawnPoint(ghostLocation.ToSectionPoint());
                        spriteBatch.Draw(currBrush,
                            new Vector2(pt.X + (Enums.TILE_WIDTH - currBrushRec.Width) / 2,
                                pt.Y + (Enums.TILE_LENGTH - currBrushRec.Height) / 2),
                            currBrushRec, Color.White * 0.5f,
                            0, Vector2.Zero, 1, SpriteEffects.None, 0.5f);
                    }
                }
            }
        }

        /// <summary>
        /// Draws each enemy in a section at its first frame, facing its stored direction, so the
        /// rotation from repeated clicks is visible.
        /// </summary>
        private void DrawEnemies(GameTime gameTime, GraphicsDevice graphicsDevice,
            SpriteBatch spriteBatch)
        {
            foreach (Enemy enemy in this.Enemies)
            {
                Location loc = enemy.Location;
                // This only rejects enemies without a section or out of bounds. Which enemies
                // appear on screen is settled by ToDrawnPoint.
                if (this.IsLocInRange(loc))
                {
                    Point pt = ToDrawnPoint(enemy.GetSectionPoint());
                    Texture2D enemySheet = Textures.GetEnemySheet(enemy.EnemyType, enemy.Action);
                    Rectangle enemyRectangle = Textures.GetFrameRectangle(enemySheet, 0, enemy.Direction);
                    spriteBatch.Draw(enemySheet,
                        new Vector2(pt.X + (Enums.TILE_WIDTH - enemyRectangle.Width) / 2,
                            pt.Y + (Enums.TILE_LENGTH - enemyRectangle.Height) / 2),
                        enemyRectangle, Color.White);
                }
            }
        }

        private void DrawEnemy(Enemy enemy, GameTime gameTime,
            GraphicsDevice graphicsDevice, SpriteBatch spriteBatch)
        {
        }

        /// <summary>
        /// Draws each placed collectible with a looping animation frame.
        /// </summary>
        private void DrawCollectibles(GameTime gameTime, GraphicsDevice graphicsDevice,
            SpriteBatch spriteBatch)
        {
            foreach (Collectible col in this.Collectibles)
            {
                Location loc = col.Location;
                if (this.IsLocInRange(loc))
                {
                    Point pt = ToDrawnPoint(loc.ToSectionPoint());
                    Texture2D collectibleSheet = Textures.GetCollectibleSheet(col.CollectibleType);
                    // The frame comes from the millisecond component (0 to 999) divided by 8,
                    // modulo the frame count, so the frame changes every 8 ms and the cycle
                    // restarts each second. With 4 frames, 360 ms gives 45 % 4 = 1.
                    Rectangle collectibleRectangle = Textures.GetFrameRectangle(collectibleSheet, 
                        gameTime.TotalGameTime.Milliseconds /
                            8 %
                            Textures.GetTotalAnimFrames(
                            collectibleSheet, false), Enums.Direction.None);
                    spriteBatch.Draw(collectibleSheet,
                        new Vector2(pt.X + (Enums.TILE_WIDTH - collectibleRectangle.Width) / 2,
                                pt.Y + (Enums.TILE_LENGTH - collectibleRectangle.Height) / 2),
                        collectibleRectangle, Color.White);
                }
            }
        }

        /// <summary>
        /// Draws the real Player, the saved start point, not the ghost camera.
        /// </summary>
        private void DrawPlayer(GameTime gameTime, GraphicsDevice graphicsDevice,
            SpriteBatch spriteBatch)
        {
            Point pt = ToDrawnPoint(Player.GetSectionPoint());

            Texture2D playerImageSheet =
                Textures.GetPlayerSheet(Player.Action,
                Player.CurrentOil);
            // The frame index scales ActionTime against Globals.ActionTime across the sheet's
            // frames, the same proportion the walk timer uses.
            Rectangle playerRectangle =
                Textures.GetFrameRectangle(playerImageSheet,
                    Player.ActionTime *
                        Textures.GetTotalAnimFrames(
                        playerImageSheet, true) /
                        Globals.ActionTime,
                    Player.Direction);

            spriteBatch.Draw(playerImageSheet,
                new Vector2(pt.X + (Enums.TILE_WIDTH - playerRectangle.Width) / 2,
                    pt.Y + (Enums.TILE_LENGTH - playerRectangle.Height) / 2),
                playerRectangle, Color.White);
        }

        private void DrawBullets(GameTime gameTime, GraphicsDevice graphicsDevice,
            SpriteBatch spriteBatch)
        {

        }

        /// <summary>
        /// Two passes over the same tile window as DrawTiles: back fire sheets first, then front
        /// sheets, so every front part is drawn over every back part.
        /// </summary>
        private void DrawFires(GameTime gameTime, GraphicsDevice graphicsDevice,
            SpriteBatch spriteBatch)
        {
            // Behind people
            for (int j = GhostPlayer.Location.Position.Y - Enums.YTilesPerScreen / 2 - 2;
                j < GhostPlayer.Location.Position.Y + Enums.YTilesPerScreen / 2 + 2; j++)
            {
                for (int i = GhostPlayer.Location.Position.X - Enums.XTilesPerScreen / 2 - 2;
                    i < GhostPlayer.Location.Position.X + Enums.XTilesPerScreen / 2 + 2; i++)
                {
                    DrawFire(gameTime, new Location(GhostPlayer.Location.Section, i, j),
                        graphicsDevice, spriteBatch, true);
                }
            }

            // In front of people
            for (int j = GhostPlayer.Location.Position.Y - Enums.YTilesPerScreen / 2 - 2;
                j < GhostPlayer.Location.Position.Y + Enums.YTilesPerScreen / 2 + 2; j++)
            {
                for (int i = GhostPlayer.Location.Position.X - Enums.XTilesPerScreen / 2 - 2;
                    i < GhostPlayer.Location.Position.X + Enums.XTilesPerScreen / 2 + 2; i++)
                {
                    DrawFire(gameTime, new Location(GhostPlayer.Location.Section, i, j),
                        graphicsDevice, spriteBatch, false);
                }
            }
        }

        /// <summary>
        /// Draws one tile's fire. back chooses which sheet of the pair to use. Both sheets are
        /// sized by intensity and aligned to the bottom of the tile.
        /// </summary>
        private void DrawFire(GameTime gameTime, Location loc,
            GraphicsDevice graphicsDevice, SpriteBatch spriteBatch, bool back)
        {
            // As in DrawTile, loc is moved into a neighbor section before use.
            AdjustOutOfRangeLocation(loc);
            Point? pt = ToDrawnPoint(loc.ToSectionPoint());
            if (IsLocInRange(loc) && pt.HasValue)
            {
                Tile tile =
                    loc.Section.Tiles[loc.Position.X, loc.Position.Y];

                // -1 means no fire on the tile.
                if (tile.FireIntensity > -1)
                {
                    if (back)
                    {
                        // Intensity maps to sheets 0 to 4: the maximum gives 4 and half the
                        // maximum gives 2, under integer division. GetCurrentBrush previews sheet
                        // 4, the intensity PlaceElement sets.
                        int fireSheetIndex = tile.FireIntensity *
                            4 / Enums.MAX_FIRE_INTENSITY;
                        Texture2D fireSheet = Textures.GetFireSheet(fireSheetIndex, true);
                        SpriteEffects spriteFlip = SpriteEffects.None;

                        // The millisecond component divided by 4 changes every 4 ms, so the flame
                        // flips horizontally on alternate 4 ms steps.
                        if (gameTime.TotalGameTime.Milliseconds /
                            4 % 2 == 0)
                            spriteFlip = SpriteEffects.FlipHorizontally;

                        // The sprite's bottom is aligned with the tile's bottom edge, so taller
                        // flames rise above the tile.
                        spriteBatch.Draw(fireSheet,
                            new Vector2(pt.Value.X +
                                (Enums.TILE_WIDTH - fireSheet.Width) / 2,
                                pt.Value.Y + Enums.TILE_LENGTH - fireSheet.Height),
                            null, Color.White, 0f, Vector2.Zero,
                            1f, spriteFlip, 0f);
                    }
                    else
                    {
                        int fireSheetIndex = tile.FireIntensity *
                            4 / Enums.MAX_FIRE_INTENSITY;

                        Texture2D fireSheet = Textures.GetFireSheet(fireSheetIndex, false);
                        SpriteEffects spriteFlip = SpriteEffects.None;

                        if (gameTime.TotalGameTime.Milliseconds /
                            4 % 2 == 0)
                            spriteFlip = SpriteEffects.FlipHorizontally;

                        spriteBatch.Draw(fireSheet,
                            new Vector2(pt.Value.X +
                                (Enums.TILE_WIDTH - fireSheet.Width) / 2,
                                pt.Value.Y + Enums.TILE_LENGTH - fireSheet.Height),
                            null, Color.White, 0f, Vector2.Zero,
                            1f, spriteFlip, 0f);
                    }
                }
            }
        }

        /// <summary>
        /// Stretches the bar texture across the full screen width at the bottom, keeping its own
        /// height. The click handlers use that same height as the menu area.
        /// </summary>
        private void DrawMenuBar(GameTime gameTime, GraphicsDevice graphicsDevice,
            SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(Textures.MenuBar,
                new Rectangle(0, Enums.SCREEN_Y - Textures.MenuBar.Height,
                    Enums.SCREEN_X, Textures.MenuBar.Height),
                Color.White);
        }

        /// <summary>
        /// Writes the menu name at the left of the bar and, right-aligned, the tool's status text.
        /// Most tools show what the tile under the cursor holds and what the brush will write.
        /// Delete says whether the section under the cursor can go. Home and Exit report unsaved
        /// changes.
        /// </summary>
        private void DrawMenuStrings(GameTime gameTime, GraphicsDevice graphicsDevice,
            SpriteBatch spriteBatch)
        {
            spriteBatch.DrawString(Textures.DebugFont,
                "Menu: " + menuType,
                new Vector2(10, Enums.SCREEN_Y - Textures.MenuBar.Height + 6),
                Color.Black);

            // Tools with no case leave the text empty.
            string toDraw = "";

            // More info stuff to draw
            switch (menuType)
            {
                // The tile lookup only happens when the cursor is above the bar and over a
                // section.
                case Enums.MenuType.Oil:
                    if (Mouse.GetState().Y < Enums.SCREEN_Y - Textures.MenuBar.Height)
                    {
                        Location loc = ScreenToLocation(Mouse.GetState().X, Mouse.GetState().Y);
                        if (loc.Section != null)
                            toDraw += "Current: " +
                                loc.Section.Tiles[loc.Position.X, loc.Position.Y].
                                Oil.OilType + " / ";
                    }
                    // The brush name uses the same +1 mapping as placement.
                    toDraw += "Brush: " + (Enums.OilType)(selectedMenuIcon + 1);
                    break;
                case Enums.MenuType.Collectible:
                    if (Mouse.GetState().Y < Enums.SCREEN_Y - Textures.MenuBar.Height)
                    {
                        Location loc = ScreenToLocation(Mouse.GetState().X, Mouse.GetState().Y);
                        if (loc.Section != null)
                        {
                            // Only the first collectible whose Point position equals the cursor
                            // tile is reported; placement keeps at most one per tile.
                            foreach (Collectible col in this.Collectibles)
                            {
                                if (col.Location.Section == loc.Section &&
                                    col.Location.Position == loc.Position)
                                {
                                    toDraw += "Current: " +
                                        col.CollectibleType + " / ";
                                    break;
                                }
                            }
                        }
                    }
                    toDraw += "Brush: " + (Enums.CollectibleType)(selectedMenuIcon + 1);
                    break;
                case Enums.MenuType.Enemy:
                    if (Mouse.GetState().Y < Enums.SCREEN_Y - Textures.MenuBar.Height)
                    {
                        Location loc = ScreenToLocation(Mouse.GetState().X, Mouse.GetState().Y);
                        if (loc.Section != null)
                        {
                            foreach (Enemy ene in this.Enemies)
                            {
                                if (ene.Location.Section == loc.Section &&
                                    ene.Location.Position == loc.Position)
                                {
                                    toDraw += "Current: " +
                                        ene.EnemyType + " / ";
                                    break;
                                }
                            }
                        }
                    }
                    toDraw += "Brush: " + (Enums.EnemyType)(selectedMenuIcon + 1);
                    break;
                case Enums.MenuType.Block:
                    if (Mouse.GetState().Y < Enums.SCREEN_Y - Textures.MenuBar.Height)
                    {
                        Location loc = ScreenToLocation(Mouse.GetState().X, Mouse.GetState().Y);
                        if (loc.Section != null)
                        {
                            // A tile's Data may be shorter than the brush's, so an index past its
                            // end shows N/A instead of reading out of bounds.
                            if (blockDataIndex <
                                loc.Section.Tiles[loc.Position.X, loc.Position.Y].
                                Block.Data.Length)
                                toDraw += "Current: " +
                                    loc.Section.Tiles[loc.Position.X, loc.Position.Y].
                                    Block.BlockType + "[Data[" +
                                    loc.Section.Tiles[loc.Position.X, loc.Position.Y].
                                    Block.DataInfo[blockDataIndex] + "] : " +
                                    loc.Section.Tiles[loc.Position.X, loc.Position.Y].
                                    Block.Data[blockDataIndex] + "] / ";
                            else
                                toDraw += "Current: " +
                                    loc.Section.Tiles[loc.Position.X, loc.Position.Y].
                                    Block.BlockType + "[Data[" +
                                    blockDataIndex + "] : " + "N/A] / ";
                        }
                    }
                    // exampleBlock is not null-checked here; GoToMenu always creates it for the
                    // Block menu. DataInfo is read at the same index as Data, so it is expected to
                    // be at least as long.
                    toDraw += "Brush: " + exampleBlock.BlockType + "[Data[" +
                        exampleBlock.DataInfo[blockDataIndex] + "] : " +
                        exampleBlock.Data[blockDataIndex] + "]";
                    break;
                case Enums.MenuType.Ground:
                    if (Mouse.GetState().Y < Enums.SCREEN_Y - Textures.MenuBar.Height)
                    {
                        Location loc = ScreenToLocation(Mouse.GetState().X,
                            Mouse.GetState().Y);
                        if (loc.Section != null)
                        {
                            if (floorDataIndex <
                                loc.Section.Tiles[loc.Position.X, loc.Position.Y].
                                Floor.Data.Length)
                                toDraw += "Current: " +
                                    loc.Section.Tiles[loc.Position.X, loc.Position.Y].
                                    Floor.FloorType + "[Data[" +
                                    loc.Section.Tiles[loc.Position.X, loc.Position.Y].
                                    Floor.DataInfo[floorDataIndex] + "] : " +
                                    loc.Section.Tiles[loc.Position.X, loc.Position.Y].
                                    Floor.Data[floorDataIndex] + "] / ";
                            else
                                toDraw += "Current: " +
                                    loc.Section.Tiles[loc.Position.X, loc.Position.Y].
                                    Floor.FloorType + "[Data[" +
                                    floorDataIndex + "] : " + "N/A] / ";
                        }
                    }
                    toDraw += "Brush: " + exampleFloor.FloorType + "[Data[" +
                        exampleFloor.DataInfo[floorDataIndex] + "] : " +
                        exampleFloor.Data[floorDataIndex] + "]";
                    break;
                case Enums.MenuType.Delete:
                    if (Mouse.GetState().Y < Enums.SCREEN_Y - Textures.MenuBar.Height)
                    {
                        Location loc = ScreenToLocation(Mouse.GetState().X,
                            Mouse.GetState().Y);
                        // The same importance test that PlaceElement's Delete branch uses, so the
                        // message matches what a click would do.
                        if (loc.Section == null)
                            toDraw = "There is no section here.";
                        else if (!IsImportantSection(loc.Section))
                            toDraw = "You can delete this section.";
                        else
                            toDraw = "This section is too important to be deleted.";
                    }
                    break;
                case Enums.MenuType.Home: // Time to Save?
                    if (unsaved)
                        toDraw = "There are UNSAVED CHANGES to this level.";
                    else
                        toDraw = "There are no unsaved changes to this level.";
                    break;
                case Enums.MenuType.Exit: // Exit?
                    if (unsaved)
                        toDraw = "Are you SURE you want to quit with UNSAVED CHANGES?";
                    else
                        toDraw = "Are you SURE you want to quit?";
                    break;
            }

            // Right-aligned: the measured text width is subtracted from the screen width minus a
            // 10-pixel margin.
            spriteBatch.DrawString(Textures.DebugFont,
                toDraw,
                new Vector2(Enums.SCREEN_X - 10 -
                Textures.DebugFont.MeasureString(toDraw).X,
                Enums.SCREEN_Y - Textures.MenuBar.Height + 6),
                Color.Black);
        }

        /// <summary>
        /// Draws each visible slot through the current menu's drawing method. The selection frame
        /// goes over the slot whose choice equals selectedMenuIcon, which never matches -1.
        /// </summary>
        private void DrawMenuButtons(GameTime gameTime, GraphicsDevice graphicsDevice,
            SpriteBatch spriteBatch)
        {
            // The same visible count GetMenuButtonClicked uses, so drawn slots and clickable slots
            // stay aligned.
            int menus = Math.Min(getTotalSpace(),
                totalChoices);
            for (int i = 0; i < menus; i++)
            {
                switch (menuType)
                {
                    case Enums.MenuType.Home:
                        DrawHomeMenu(gameTime, graphicsDevice,
                            spriteBatch, i, menus);
                        break;
                    case Enums.MenuType.Ground:
                        DrawGroundMenu(gameTime, graphicsDevice,
                            spriteBatch, i, menus);
                        break;
                    case Enums.MenuType.Block:
                        DrawBlockMenu(gameTime, graphicsDevice,
                            spriteBatch, i, menus);
                        break;
                    case Enums.MenuType.Oil:
                        DrawOilMenu(gameTime, graphicsDevice,
                            spriteBatch, i, menus);
                        break;
                    case Enums.MenuType.Collectible:
                        DrawCollectibleMenu(gameTime, graphicsDevice,
                            spriteBatch, i, menus);
                        break;
                    case Enums.MenuType.Enemy:
                        DrawEnemyMenu(gameTime, graphicsDevice,
                            spriteBatch, i, menus);
                        break;
                    // These single-button menus draw only their back button in slot 0, so the loop
                    // runs just once for them.
                    case Enums.MenuType.Fire:
                    case Enums.MenuType.Player:
                    case Enums.MenuType.Delete:
                    case Enums.MenuType.New:
                        DrawOneWayMenu(gameTime, graphicsDevice,
                            spriteBatch);
                        break;
                    case Enums.MenuType.Exit:
                        DrawExitMenu(gameTime, graphicsDevice,
                            spriteBatch, i, menus);
                        break;
                }

                // The highlight uses the same slot-to-choice rotation as the click test.
                if (selectedMenuIcon == (i + scrollIndex) % menus)
                {
                    spriteBatch.Draw(Textures.MenuSelect,
                        new Vector2(
                        menuSpaceX * (1 + i) + 32 * i,
                        680),
                        Color.White);
                }
            }
        }

        /// <summary>
        /// Home's slots show button sheet frames by choice index. The final slot draws the Exit
        /// graphic instead, matching MenuClicked's last Home choice, which opens the Exit menu.
        /// </summary>
        private void DrawHomeMenu(GameTime gameTime, GraphicsDevice graphicsDevice,
            SpriteBatch spriteBatch, int index, int menus)
        {
            // Final exit button
            if (index == menus - 1)
            {
                spriteBatch.Draw(Textures.GetMenuButtonsSheet(
                    Enums.MenuType.Exit, 11),
                    new Vector2(menuSpaceX * (1 + index) + 32 * (index),
                        680),
                    Color.White);
            }
            else
            {
                // Without scrolling, the frame equals the slot index, so frames 0 to 9 line up
                // with MenuClicked's cases 0 to 9.
                spriteBatch.Draw(Textures.GetMenuButtonsSheet(
                    menuType, (index + scrollIndex) % (menus)),
                    new Vector2(menuSpaceX * (1 + index) + 32 * (index),
                        680),
                    Color.White);
            }
        }

        /// <summary>
        /// Two slots: the first draws the Exit graphic, which leaves the editor; the last draws the
        /// Home graphic, which goes back.
        /// </summary>
        private void DrawExitMenu(GameTime gameTime, GraphicsDevice graphicsDevice,
            SpriteBatch spriteBatch, int index, int menus)
        {
            // Final exit button
            if (index == menus - 1)
            {
                spriteBatch.Draw(Textures.GetMenuButtonsSheet(
                    Enums.MenuType.Home, 10),
                    new Vector2(menuSpaceX * (1 + index) + 32 * (index),
                        680),
                    Color.White);
            }
            else
            {
                spriteBatch.Draw(Textures.GetMenuButtonsSheet(
                    Enums.MenuType.Exit, 11),
                    new Vector2(menuSpaceX * (1 + index) + 32 * (index),
                        680),
                    Color.White);
            }
        }

        /// <summary>
        /// A single back-to-Home button in slot 0, at x = menuSpaceX, the left edge of slot 0.
        /// </summary>
        private void DrawOneWayMenu(GameTime gameTime, GraphicsDevice graphicsDevice,
            SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(Textures.GetMenuButtonsSheet(
                Enums.MenuType.Home, 10),
                new Vector2(
                menuSpaceX,
                680),
                Color.White);
        }

        /// <summary>
        /// Draws one enemy-menu slot. The slot whose choice is the last index becomes Home; the
        /// others show that enemy type's idle sprite for choice + 1, matching placement.
        /// </summary>
        private void DrawEnemyMenu(GameTime gameTime, GraphicsDevice graphicsDevice,
            SpriteBatch spriteBatch, int index, int menus)
        {
            int collectibles = Enum.GetNames(typeof(Enums.EnemyType)).Count();

            // Final HOME button
            if (collectibles - 1 == (index + scrollIndex) % menus)
            {
                spriteBatch.Draw(Textures.GetMenuButtonsSheet(
                    Enums.MenuType.Home, 10),
                    new Vector2(
                    menuSpaceX * (1 + index) + 32 * (index),
                    680),
                    Color.White);
            }
            else
            {
                // The button rectangle selects the icon region of the enemy sheet.
                Texture2D currentMenuIcon = Textures.GetEnemySheet(
                    (Enums.EnemyType)((index + scrollIndex) % menus + 1), 
                    Enums.EnemyAction.Idle);
                Rectangle baseRectangle = Textures.GetButtonRectangle(
                    currentMenuIcon, true);

                spriteBatch.Draw(currentMenuIcon,
                    new Vector2(
                    menuSpaceX * (1 + index) + 32 * (index),
                    680),
                    baseRectangle,
                    Color.White);
            }
        }

        /// <summary>
        /// Same scheme as DrawEnemyMenu, for collectible types.
        /// </summary>
        private void DrawCollectibleMenu(GameTime gameTime, GraphicsDevice graphicsDevice,
            SpriteBatch spriteBatch, int index, int menus)
        {
            int collectibles = Enum.GetNames(typeof(Enums.CollectibleType)).Count();

            // Final HOME button
            if (collectibles - 1 == (index + scrollIndex) % menus)
            {
                spriteBatch.Draw(Textures.GetMenuButtonsSheet(
                    Enums.MenuType.Home, 10),
                    new Vector2(
                    menuSpaceX * (1 + index) + 32 * (index),
                    680),
                    Color.White);
            }
            else
            {
                // The choice plus one gives the collectible type, the same mapping as placement
                // and the brush.
                Texture2D currentMenuIcon = Textures.GetCollectibleSheet(
                    (Enums.CollectibleType)((index + scrollIndex) % menus + 1));
                Rectangle baseRectangle = Textures.GetButtonRectangle(
                    currentMenuIcon, false);

                spriteBatch.Draw(currentMenuIcon,
                    new Vector2(
                    menuSpaceX * (1 + index) + 32 * (index),
                    680),
                    baseRectangle,
                    Color.White);
            }
        }

        /// <summary>
        /// Oil buttons come from the menu button sheet at frame choice + 1. The last choice draws
        /// Home.
        /// </summary>
        private void DrawOilMenu(GameTime gameTime, GraphicsDevice graphicsDevice,
            SpriteBatch spriteBatch, int index, int menus)
        {
            int oilTypes = Enum.GetNames(typeof(Enums.OilType)).Count();

            // Final HOME button
            if (oilTypes - 1 == (index + scrollIndex) % menus)
            {
                spriteBatch.Draw(Textures.GetMenuButtonsSheet(
                    Enums.MenuType.Home, 10),
                    new Vector2(
                    menuSpaceX * (1 + index) + 32 * (index),
                    680),
                    Color.White);
            }
            else
            {
                // The frame is the oil value itself, since choice 0 is oil value 1.
                spriteBatch.Draw(Textures.GetMenuButtonsSheet(
                    menuType, ((index + scrollIndex) % menus) + 1),
                    new Vector2(
                    menuSpaceX * (1 + index) + 32 * (index),
                    680),
                    Color.White);
            }
        }

        /// <summary>
        /// Block buttons show the block type's tile sheet at animation 0, using choice + 1 like
        /// exampleBlock.
        /// </summary>
        private void DrawBlockMenu(GameTime gameTime, GraphicsDevice graphicsDevice,
            SpriteBatch spriteBatch, int index, int menus)
        {
            int blockTypes = Enum.GetNames(typeof(Enums.BlockType)).Count();

            // Final HOME button
            if (blockTypes - 1 == (index + scrollIndex) % menus)
            {
                spriteBatch.Draw(Textures.GetMenuButtonsSheet(
                    Enums.MenuType.Home, 10),
                    new Vector2(
                    menuSpaceX * (1 + index) + 32 * (index),
                    680),
                    Color.White);
            }
            else
            {
                Texture2D currentMenuIcon = Textures.GetTileSheet(
                    (Enums.BlockType)((index + scrollIndex) % menus + 1), 0);
                Rectangle baseRectangle = Textures.GetButtonRectangle(
                    currentMenuIcon, false);

                spriteBatch.Draw(currentMenuIcon,
                    new Vector2(
                    menuSpaceX * (1 + index) + 32 * (index),
                    680),
                    baseRectangle,
                    Color.White);
            }
        }

        /// <summary>
        /// Ground has one extra choice, so Home is at the choice equal to the FloorType name count,
        /// not at count - 1.
        /// </summary>
        private void DrawGroundMenu(GameTime gameTime, GraphicsDevice graphicsDevice,
            SpriteBatch spriteBatch, int index, int menus)
        {
            int floorTypes = Enum.GetNames(typeof(Enums.FloorType)).Count();

            // Final HOME button
            if (floorTypes == (index + scrollIndex) % menus)
            {
                spriteBatch.Draw(Textures.GetMenuButtonsSheet(
                    Enums.MenuType.Home, 10),
                    new Vector2(
                    menuSpaceX * (1 + index) + 32 * (index),
                    680),
                    Color.White);
            }
            else
            {
                // Floor choices cast without an offset, the same mapping MenuClicked uses.
                Texture2D currentMenuIcon = Textures.GetGroundSheet(
                    (Enums.FloorType)((index + scrollIndex) % menus), 0);
                Rectangle baseRectangle = Textures.GetButtonRectangle(
                    currentMenuIcon, false);

                spriteBatch.Draw(currentMenuIcon,
                    new Vector2(
                    menuSpaceX * (1 + index) + 32 * (index),
                    680),
                    baseRectangle,
                    Color.White);
            }
        }

        /// <summary>
        /// Centers the crosshair texture on the cursor.
        /// </summary>
        private void DrawMouse(GameTime gameTime, GraphicsDevice graphicsDevice,
            SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(Textures.Crosshairs,
                new Vector2(Mouse.GetState().X - Textures.Crosshairs.Width / 2,
                    Mouse.GetState().Y - Textures.Crosshairs.Height / 2),
                    Color.White);
        }

        /// <summary>
        /// Changes loc in place when its position is past a section edge. The overshot coordinate
        /// wraps by adding the section size and taking the remainder, and Section becomes that
        /// neighbor, which may be null. With a section 20 tiles wide, X = -1 becomes 19 in the left
        /// neighbor and X = 20 becomes 0 in the right one. The wrap is correct for overshoots
        /// smaller than one section, and Section must be non-null whenever a coordinate is out of
        /// range.
        /// </summary>
        private void AdjustOutOfRangeLocation(Location loc)
        {
            // LEVEL SECTION ADJUSTMENTS
            if (loc.Position.Y >= 0 && loc.Position.Y < Enums.TOTAL_SECTION_Y)
            {
                // Row in range, column out of range: a left or right neighbor, slots 1 and 3.
                if (loc.Position.X < 0)
                {
                    loc.Position = new Point((loc.Position.X + Enums.TOTAL_SECTION_X) % Enums.TOTAL_SECTION_X, loc.Position.Y);
                    loc.Section = loc.Section.AdjacentSegments[1];
                }
                else if (loc.Position.X >= Enums.TOTAL_SECTION_X)
                {
                    loc.Position = new Point((loc.Position.X + Enums.TOTAL_SECTION_X) % Enums.TOTAL_SECTION_X, loc.Position.Y);
                    loc.Section = loc.Section.AdjacentSegments[3];
                }
            }
            else if (loc.Position.X >= 0 && loc.Position.X < Enums.TOTAL_SECTION_X)
            {
                // Column in range, row out of range: up is slot 2 and down is slot 0.
                if (loc.Position.Y < 0)
                {
                    loc.Position = new Point(loc.Position.X, (loc.Position.Y + Enums.TOTAL_SECTION_Y) % Enums.TOTAL_SECTION_Y);
                    loc.Section = loc.Section.AdjacentSegments[2];
                }
                else if (loc.Position.Y >= Enums.TOTAL_SECTION_Y)
                {
                    loc.Position = new Point(loc.Position.X, (loc.Position.Y + Enums.TOTAL_SECTION_Y) % Enums.TOTAL_SECTION_Y);
                    loc.Section = loc.Section.AdjacentSegments[0];
                }
            }
            else
            {
                // Corners
                if (loc.Position.X < 0 && loc.Position.Y < 0)
                {
                    // Both coordinates out: the diagonal slots, 5 up-left, 6 up-right, 4 down-left
                    // and 7 down-right.
                    loc.Position = new Point((loc.Position.X + Enums.TOTAL_SECTION_X) % Enums.TOTAL_SECTION_X,
                        (loc.Position.Y + Enums.TOTAL_SECTION_Y) % Enums.TOTAL_SECTION_Y);
                    loc.Section = loc.Section.AdjacentSegments[5];
                }
                else if (loc.Position.X >= Enums.TOTAL_SECTION_X && loc.Position.Y < 0)
                {
                    loc.Position = new Point((loc.Position.X + Enums.TOTAL_SECTION_X) % Enums.TOTAL_SECTION_X,
                        (loc.Position.Y + Enums.TOTAL_SECTION_Y) % Enums.TOTAL_SECTION_Y);
                    loc.Section = loc.Section.AdjacentSegments[6];
                }
                else if (loc.Position.X < 0 && loc.Position.Y >= Enums.TOTAL_SECTION_Y)
                {
                    loc.Position = new Point((loc.Position.X + Enums.TOTAL_SECTION_X) % Enums.TOTAL_SECTION_X,
                        (loc.Position.Y + Enums.TOTAL_SECTION_Y) % Enums.TOTAL_SECTION_Y);
                    loc.Section = loc.Section.AdjacentSegments[4];
                }
                else if (loc.Position.X >= Enums.TOTAL_SECTION_X && loc.Position.Y >= Enums.TOTAL_SECTION_Y)
                {
                    loc.Position = new Point((loc.Position.X + Enums.TOTAL_SECTION_X) % Enums.TOTAL_SECTION_X,
                        (loc.Position.Y + Enums.TOTAL_SECTION_Y) % Enums.TOTAL_SECTION_Y);
                    loc.Section = loc.Section.AdjacentSegments[7];
                }
            }
        }

        /// <summary>
        /// True only for a non-null section with both coordinates inside it. It does not move
        /// anything into a neighbor section.
        /// </summary>
        private bool IsLocInRange(Location loc)
        {
            if (loc.Section == null)
                return false;

            if (loc.Position.X < 0)
                return false;

            if (loc.Position.Y < 0)
                return false;

            if (loc.Position.X >= Enums.TOTAL_SECTION_X)
                return false;

            if (loc.Position.Y >= Enums.TOTAL_SECTION_Y)
                return false;

            return true;
        }

        /// <summary>
        /// Compares tile coordinates only, ignoring which section each location is in. It returns
        /// true when both axes are within half a screen plus 2 tiles, the same margin the draw
        /// loops use.
        /// </summary>
        private bool CanPlayerSeeObject(Location loc1, Location loc2)
        {
            // Make sure these locations are within a certain distance
            if (Math.Abs(loc1.Position.X - loc2.Position.X) >
                Enums.XTilesPerScreen / 2 + 2)
                return false;
            if (Math.Abs(loc1.Position.Y - loc2.Position.Y) >
                Enums.YTilesPerScreen / 2 + 2)
                return false;

            return true;
        }

        /// <summary>
        /// Converts a pixel point inside some section into screen pixels. A point in the ghost's
        /// section is offset by the camera corner only. A point in a direct neighbor is first
        /// shifted by one section's pixel size toward that neighbor. Any other section returns a
        /// fixed point.
        /// </summary>
        private Point ToDrawnPoint(SectionPoint sectionPoint)
        {
            int pieceX = 0;
            int pieceY = 0;

            // If not all on same level piece, path it.
            if (GhostPlayer.Location.Section !=
                sectionPoint.Section)
            {
                // Only the ghost section's eight neighbors can be placed. The slot index found
                // here is turned back into a direction to get the shift.
                int dirIndex = Array.IndexOf
                    (GhostPlayer.Location.Section.AdjacentSegments, sectionPoint.Section);
                if (dirIndex == -1)
                    return new Point(640, 640); // Offscreen anyway

                ((Enums.Direction)dirIndex).MoveInDirection(1, ref pieceX, ref pieceY);
            }

            // Offset by the x/y of the level piece times the number of tiles there
            // times the size of each tile.
            pieceX = pieceX * Enums.TOTAL_SECTION_X * Enums.TILE_WIDTH -
                GetCameraCorner().Position.X + sectionPoint.Position.X;

            // Example: a point in the right neighbor (slot 3) at pixel x 10 gives TOTAL_SECTION_X
            // * TILE_WIDTH - corner.X + 10.
            pieceY = pieceY * Enums.TOTAL_SECTION_Y * Enums.TILE_LENGTH -
                GetCameraCorner().Position.Y + sectionPoint.Position.Y;

            return new Point(pieceX, pieceY);
        }

        /// <summary>
        /// Returns the pixel point, in the ghost's section, of the screen's top-left corner. It is
        /// the ghost's pixel position minus 640 horizontally and 360 vertically. It may be
        /// negative, which is why ScreenToLocation and the drawing code go through the neighbor
        /// logic.
        /// </summary>
        private SectionPoint GetCameraCorner()
        {
            // Get the pixel-based coordinates to draw the center of the screen.
            SectionPoint rtnPt = GhostPlayer.GetSectionPoint();

            int resultX = rtnPt.Position.X;
            int resultY = rtnPt.Position.Y;

            // Subtract X, Y of half of the screen
            resultX -= 640;
            // These fixed offsets decide where the ghost appears on screen.
            resultY -= 360;

            rtnPt.Position = new Point(resultX, resultY);

            return rtnPt;
        }

        /// <summary>
        /// Recursively deletes the Replays folder for this level number when it exists. MenuClicked
        /// calls it right after a successful Save.
        /// </summary>
        public void DeleteAllReplays()
        {
            if (Directory.Exists("Replays" + Path.DirectorySeparatorChar + LevelNum + Path.DirectorySeparatorChar))
                Directory.Delete("Replays" + Path.DirectorySeparatorChar + LevelNum + Path.DirectorySeparatorChar, true);
        }

        /// <summary>
        /// Writes the level as pipe-separated text lines. The order is: a header, one line per
        /// tile, one neighbor line per section, the player's start, then one line per enemy and per
        /// collectible. Section references are written as indexes into LevelChunks, so the list
        /// order defines them. The text goes to a .tmp file first and replaces the level file only
        /// after the temporary file is complete.
        /// </summary>
        public void Save()
        {
            // The level's file name is its number, under Data/Levels, with the platform's path
            // separator.
            string filePath = "Data" + Path.DirectorySeparatorChar + "Levels" + Path.DirectorySeparatorChar + LevelNum + ".txt";

            // Creates the folder on the first save, since File.Create would fail without it.
            if (!Directory.Exists("Data" + Path.DirectorySeparatorChar + "Levels" + Path.DirectorySeparatorChar))
                Directory.CreateDirectory("Data" + Path.DirectorySeparatorChar + "Levels" + Path.DirectorySeparatorChar);

            // If writing throws, the finally block and the using blocks close the file and the
            // exception propagates before File.Move, so the existing level file stays unchanged.
            using (FileStream fs = File.Create(filePath + ".tmp"))
            using (StreamWriter output = new StreamWriter(fs))
            {
                // The header gives name, music, then the counts of sections, enemies and
                // collectibles that precede their lists.
                try
                {
                    // First output flags that are needed before we 
                    // generate the level.
                    output.WriteLine(LevelName + "|" + LevelMusic + "|" +
                        LevelChunks.Count() + "|" + Enemies.Count + "|" + 
                        Collectibles.Count + "|");

                    // Do building data for each segment in the level
                    foreach (LevelSection section in LevelChunks)
                    {
                        // Tiles are written row by row: j is the outer loop over rows and i runs
                        // over columns. The reader must use the same order.
                        for (int j = 0; j < Enums.TOTAL_SECTION_Y; j++)
                        {
                            for (int i = 0; i < Enums.TOTAL_SECTION_X; i++)
                            {
                                string blockStr = "";
                                for (int k = 0; k < section.Tiles[i, j].Block.Data.Length; k++)
                                {
                                    blockStr += section.Tiles[i, j].Block.Data[k];
                                    if (k < section.Tiles[i, j].Block.Data.Length - 1)
                                        blockStr += ";";
                                }

                                string floorStr = "";
                                for (int k = 0; k < section.Tiles[i, j].Floor.Data.Length; k++)
                                {
                                    floorStr += section.Tiles[i, j].Floor.Data[k];
                                    if (k < section.Tiles[i, j].Floor.Data.Length - 1)
                                        floorStr += ";";
                                }

                                // A tile line is floor type|floor data|oil type|block type|block
                                // data|fire|, with data values joined by ';'. Floor 2 with data
                                // {3, 0}, oil 0, block 0 with data {0} and no fire gives
                                // 2|3;0|0|0|0|-1|.
                                output.WriteLine(((int)section.Tiles[i, j].Floor.FloorType) + "|" +
                                    floorStr + "|" +
                                    ((int)section.Tiles[i, j].Oil.OilType) + "|" +
                                    ((int)section.Tiles[i, j].Block.BlockType) + "|" +
                                    blockStr + "|" + section.Tiles[i, j].FireIntensity + "|");
                            }
                        }
                    }

                    // Neighbor lines follow all tile data, in the same section order. Each holds
                    // eight indexes in the direction-slot order used throughout.
                    foreach (LevelSection section in LevelChunks)
                    {
                        string str = "";
                        // IndexOf returns -1 for an empty slot, so a missing neighbor is written
                        // as -1.
                        for (int i = 0; i < 8; i++)
                            str += LevelChunks.IndexOf(section.AdjacentSegments[i]) + "|";
                        output.WriteLine(str);
                    }

                    // Player location data
                    output.WriteLine(LevelChunks.IndexOf(Player.Location.Section) + "|" +
                        Player.Location.Position.X + "|" + Player.Location.Position.Y + "|");

                    // Enemy location data
                    foreach (Enemy enemy in Enemies)
                    {
                        // Enemy line: type|section index|x|y|direction|.
                        output.WriteLine((int)enemy.EnemyType + "|" +
                            LevelChunks.IndexOf(enemy.Location.Section) + "|" +
                            enemy.Location.Position.X + "|" +
                            enemy.Location.Position.Y + "|" +
                            (int)enemy.Direction + "|");
                    }

                    // Collectible location data
                    foreach (Collectible collectible in Collectibles)
                    {
                        // Collectible line: type|section index|x|y|.
                        output.WriteLine((int)collectible.CollectibleType + "|" +
                            LevelChunks.IndexOf(collectible.Location.Section) + "|" +
                            collectible.Location.Position.X + "|" +
                            collectible.Location.Position.Y + "|");
                    }
                }
                finally
                {
                    // Closing flushes the writer before the file is moved.
                    output.Close();
                }
            }
            // Overwrites the previous level file with the finished temporary file in one move.
            File.Move(filePath + ".tmp", filePath, true);
        }

        /// <summary>
        /// Loads the level through the base class, then builds the ghost camera at the player's
        /// start, so Process and Draw have a GhostPlayer.
        /// </summary>
        public override void Load(int levelNum)
        {
            // Must run first, because the next lines read Player's location, which the base load
            // sets.
            base.Load(levelNum);

            this.GhostPlayer = new Player();
            // The ghost shares the player's section object, so both refer to the same LevelSection
            // when checked by reference.
            this.GhostPlayer.Location.Section = this.Player.Location.Section;
            this.GhostPlayer.Location.Position = this.Player.Location.Position;
        }
    }
}
