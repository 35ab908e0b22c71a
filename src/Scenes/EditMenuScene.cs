/*
 * A menu for browsing the editable levels 55 to 75, renaming them, cycling their icons and opening
 * one in the level editor. Names and icons are loaded from Data/Levels/Names.txt into two parallel
 * arrays, and the whole file is rewritten after each change. While a WordInputScreen is open,
 * Process and Draw hand all work to it. Draw lists ten rows starting at scrollIndex and colours
 * each by whether its level file exists. The level-swapping paths run only when oldPos is not -1,
 * and the constructor sets it to -1.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.IO;
using Microsoft.Xna.Framework.Media;

namespace OilGame.Scenes
{
    class EditMenuScene : IScene
    {
        /// <summary>
        /// levelNames and levelIcons are indexed by level number and sized to MAX_LEVELS.
        /// </summary>
        private string[] levelNames;
        private int[] levelIcons;
        private WordInputScreen wordInput;
        /// <summary>
        /// The level shown in the top visible row. AdjustScrolling keeps it between 55 and 66, so
        /// the ten rows never go past 75.
        /// </summary>
        private int scrollIndex;
        /// <summary>
        /// -1 means no level is being moved. Any other value makes Up and Down swap the entries
        /// with the neighbouring level and draws the current row in yellow.
        /// </summary>
        private int oldPos;
        /// <summary>
        /// A relative path, resolved against the working directory.
        /// </summary>
        private string prependPath = "Data" + Path.DirectorySeparatorChar;

        public EditMenuScene()
        {
            // This is set before loading, so AdjustScrolling and Draw see the no-move state from
            // the first frame.
            oldPos = -1;
            LoadLevelNames();
            AdjustScrolling();
        }
        public void Process(GameTime gameTime)
        {
            // A non-null wordInput means a rename is in progress, and menu keys are ignored until
            // it finishes.
            if (wordInput == null)
            {
                KeyboardState keyboardState = Globals.KeyboardState;
                // Checking the previous frame's state means holding Enter triggers only once.
                if (keyboardState.IsKeyDown(Keys.Enter) && !Globals.OldKeyboardState.IsKeyDown(Keys.Enter))
                {
                    // The editor scene is created and loaded before the music stops.
                    moveToEditableScene();
                    MediaPlayer.Stop();

                }
                else
                {
                    if (Globals.IsKeyPressed(Enums.Decision.Up))
                    {
                        // Up stops at level 55, the first editable level.
                        if (Globals.CurrentLevel > 55)
                        {
                            Globals.CurrentLevel--;
                            if (oldPos != -1)
                            {
                                // This passes the index the cursor just left, so that entry swaps
                                // with the new one and the moved level travels with the cursor.
                                MoveLevelNames(Globals.CurrentLevel + 1);
                            }
                            AdjustScrolling();
                        }
                    }
                    else if (Globals.IsKeyPressed(Enums.Decision.Left))
                    {
                        // Left jumps back ten levels when the result stays above 54, and otherwise
                        // clamps to 55. From 70 it goes to 60. From 60 it goes to 55, because 50
                        // is not above 54.
                        if (Globals.CurrentLevel - 10 > 54)
                        {
                            Globals.CurrentLevel -= 10;
                            AdjustScrolling();
                        }
                        else
                        {
                            Globals.CurrentLevel = 55;
                            AdjustScrolling();
                        }
                    }
                    else if (Globals.IsKeyPressed(Enums.Decision.Right))
                    {
                        // Right jumps forward ten while the result stays below MAX_LEVELS, and
                        // otherwise lands on 75.
                        if (Globals.CurrentLevel + 10 < Globals.MAX_LEVELS)
                        {
                            Globals.CurrentLevel += 10;
                            AdjustScrolling();
                        }
                        else
                        {
                            Globals.CurrentLevel = 75;
                            AdjustScrolling();
                        }
                    }
                    else if (Globals.IsKeyPressed(Enums.Decision.Down))
                    {
                        // Down stops at level 75, the last editable level.
                        if (Globals.CurrentLevel < 75)
                        {
                            Globals.CurrentLevel++;
                            if (oldPos != -1)
                            {
                                MoveLevelNames(Globals.CurrentLevel - 1);
                            }
                            AdjustScrolling();
                        }
                    }
                    else if (Globals.IsKeyPressed(Enums.Decision.Cancel))
                    {
                        moveToSplashScene();
                    }
                    else if (Globals.KeyboardState.IsKeyDown(Keys.Space) && !Globals.OldKeyboardState.IsKeyDown(Keys.Space))
                    {
                        // Opens the rename prompt. From the next frame on, it receives the input.
                        wordInput = new WordInputScreen();
                    }
                    else if (Globals.KeyboardState.IsKeyDown(Keys.P) && !Globals.OldKeyboardState.IsKeyDown(Keys.P))
                    {
                        // Cycles the icon through 0 to 9, so 9 wraps to 0, and saves at once.
                        levelIcons[Globals.CurrentLevel] = (levelIcons[Globals.CurrentLevel] + 1) % 10;
                        SaveLevelNames();
                    }
                }
            }
            else
            {
                wordInput.Process();

                if (wordInput.Done)
                {
                    // A null Word keeps the old name. The prompt closes either way.
                    if (wordInput.Word != null)
                    {
                        levelNames[Globals.CurrentLevel] = wordInput.Word;
                        SaveLevelNames();
                    }
                    wordInput = null;
                }
            }
        }
        private void moveToEditableScene()
        {
            // The new scene is registered as next before its level is loaded.
            EditableLevel nextScene = new EditableLevel();
            Globals.NextScene = nextScene;
            nextScene.Load(Globals.CurrentLevel);
        }

        private void moveToSplashScene()
        {
            SplashScene nextScene = new SplashScene();
            Globals.NextScene = nextScene;
        }

        private void moveToQuit()
        {
            Environment.Exit(0);
        }

        /// <summary>
        /// Scrolls so the cursor stays between rows 2 and 7 of the ten visible rows, then clamps.
        /// From scrollIndex 55, moving to level 70 gives 70 - 7 = 63. Level 75 gives 68, which is
        /// clamped to 66, putting the cursor on row 9.
        /// </summary>
        private void AdjustScrolling()
        {
            if (Globals.CurrentLevel > scrollIndex + 7)
                scrollIndex = Globals.CurrentLevel - 7;
            else if (Globals.CurrentLevel < scrollIndex + 2)
                scrollIndex = Globals.CurrentLevel - 2;
            if (scrollIndex < 55)
            {
                scrollIndex = 55;
            }
            else if (scrollIndex > 66)
            {
                scrollIndex = 66;
            }
        }

        private void MoveLevelNames(int pos)
        {
            // Swaps name and icon between pos and the current level.
            string tempName = levelNames[pos];
            int tempIcon = levelIcons[pos];
            levelNames[pos] = levelNames[Globals.CurrentLevel];
            levelIcons[pos] = levelIcons[Globals.CurrentLevel];
            levelNames[Globals.CurrentLevel] = tempName;
            levelIcons[Globals.CurrentLevel] = tempIcon;
        }

        /// <summary>
        /// Moves the lock file of level oldPos to the current level and shifts every file in
        /// between by one. The source is parked under a TEMP name first, so the shift cannot
        /// collide with it. For oldPos 57 and current level 60, the order is 57 to TEMP, then 58 to
        /// 57, 59 to 58 and 60 to 59, and finally TEMP to 60.
        /// </summary>
        private void MoveLevelLockContent()
        {
            if (System.IO.File.Exists(prependPath + "LevelLock" + Path.DirectorySeparatorChar + oldPos + ".txt"))
            {
                string sourceFile = prependPath + "LevelLock" + Path.DirectorySeparatorChar + oldPos + ".txt";
                System.IO.File.Move(sourceFile, prependPath + "LevelLock" + Path.DirectorySeparatorChar + oldPos + "TEMPLevelLock.txt");
            }

            if (Globals.CurrentLevel > oldPos)
            {
                for (int i = oldPos; i < Globals.CurrentLevel; i++)
                {
                    // Each destination was emptied by the previous step, so Move does not meet an
                    // existing file. When a neighbour has no file, the destination is deleted so
                    // that no stale lock is left behind.
                    if (System.IO.File.Exists(prependPath + "LevelLock" + Path.DirectorySeparatorChar + (i + 1) + ".txt"))
                    {
                        string sourceFile = prependPath + "LevelLock" + Path.DirectorySeparatorChar + (i + 1) + ".txt";
                        System.IO.File.Move(sourceFile, prependPath + "LevelLock" + Path.DirectorySeparatorChar + i + ".txt");
                    }
                    else
                    {
                        System.IO.File.Delete(prependPath + "LevelLock" + Path.DirectorySeparatorChar + i + ".txt");
                    }
                }
            }
            else if (Globals.CurrentLevel < oldPos)
            {
                for (int i = oldPos; i > Globals.CurrentLevel; i--)
                {
                    if (System.IO.File.Exists(prependPath + "LevelLock" + Path.DirectorySeparatorChar + (i - 1) + ".txt"))
                    {
                        string sourceFile = prependPath + "LevelLock" + Path.DirectorySeparatorChar + (i - 1) + ".txt";
                        System.IO.File.Move(sourceFile, prependPath + "LevelLock" + Path.DirectorySeparatorChar + i + ".txt");
                    }
                    else
                    {
                        System.IO.File.Delete(prependPath + "LevelLock" + Path.DirectorySeparatorChar + i + ".txt");
                    }
                }
            }
            // The parked file lands on the current level's number.
            if (System.IO.File.Exists(prependPath + "LevelLock" + Path.DirectorySeparatorChar + oldPos + "TEMPLevelLock.txt"))
            {
                string sourceFile = prependPath + "LevelLock" + Path.DirectorySeparatorChar + oldPos + "TEMPLevelLock.txt";
                System.IO.File.Move(sourceFile, prependPath + "LevelLock" + Path.DirectorySeparatorChar + Globals.CurrentLevel + ".txt");
            }
        }

        /// <summary>
        /// The same shift as MoveLevelLockContent, applied to the level files under Levels with a
        /// TEMP suffix.
        /// </summary>
        private void MoveFileContent()
        {
            if (System.IO.File.Exists(prependPath + "Levels" + Path.DirectorySeparatorChar + oldPos + ".txt"))
            {
                string sourceFile = prependPath + "Levels" + Path.DirectorySeparatorChar + oldPos + ".txt";
                System.IO.File.Move(sourceFile, prependPath + "Levels" + Path.DirectorySeparatorChar + oldPos + "TEMP.txt");
            }

            if (Globals.CurrentLevel > oldPos)
            {
                for (int i = oldPos; i < Globals.CurrentLevel; i++)
                {
                    if (System.IO.File.Exists(prependPath + "Levels" + Path.DirectorySeparatorChar + (i + 1) + ".txt"))
                    {
                        string sourceFile = prependPath + "Levels" + Path.DirectorySeparatorChar + (i + 1) + ".txt";
                        System.IO.File.Move(sourceFile, prependPath + "Levels" + Path.DirectorySeparatorChar + i + ".txt");
                    }
                    else
                    {
                        System.IO.File.Delete(prependPath + "Levels" + Path.DirectorySeparatorChar + i + ".txt");
                    }
                }
            }
            else if (Globals.CurrentLevel < oldPos)
            {
                for (int i = oldPos; i > Globals.CurrentLevel; i--)
                {
                    if (System.IO.File.Exists(prependPath + "Levels" + Path.DirectorySeparatorChar + (i - 1) + ".txt"))
                    {
                        string sourceFile = prependPath + "Levels" + Path.DirectorySeparatorChar + (i - 1) + ".txt";
                        System.IO.File.Move(sourceFile, prependPath + "Levels" + Path.DirectorySeparatorChar + i + ".txt");
                    }
                    else
                    {
                        System.IO.File.Delete(prependPath + "Levels" + Path.DirectorySeparatorChar + i + ".txt");
                    }
                }
            }
            if (System.IO.File.Exists(prependPath + "Levels" + Path.DirectorySeparatorChar + oldPos + "TEMP.txt"))
            {
                string sourceFile = prependPath + "Levels" + Path.DirectorySeparatorChar + oldPos + "TEMP.txt";
                System.IO.File.Move(sourceFile, prependPath + "Levels" + Path.DirectorySeparatorChar + Globals.CurrentLevel + ".txt");
            }
        }

        /// <summary>
        /// Names.txt holds two lines per level, the name then the icon number, for MAX_LEVELS
        /// levels in order.
        /// </summary>
        private void LoadLevelNames()
        {
            levelNames = new string[Globals.MAX_LEVELS];
            levelIcons = new int[Globals.MAX_LEVELS];
            for (int i = 0; i < Globals.MAX_LEVELS; i++)
            {
                // Names start blank, so levels missing from the file are drawn as just "Stage N:".
                levelNames[i] = "";
            }
            string path = prependPath + "Levels" + Path.DirectorySeparatorChar + "Names.txt";
            if (System.IO.File.Exists(path))
            {
                using (StreamReader streamReader = new StreamReader(path))
                {
                    // Any exception while reading stops the loop. Levels not yet read keep their
                    // blank name and icon 0.
                    try
                    {
                        for (int i = 0; i < Globals.MAX_LEVELS; i++)
                        {
                            string levelName = streamReader.ReadLine();
                            if (levelName != null)
                            {
                                levelNames[i] = levelName;
                            }
                            levelIcons[i] = streamReader.ReadLine().ToInt();
                        }
                    }
                    catch (Exception) { }
                }
            }
        }
        /// <summary>
        /// Rewrites the whole file with two lines per level. File.Create truncates any earlier
        /// contents.
        /// </summary>
        private void SaveLevelNames()
        {
            string path = prependPath + "Levels" + Path.DirectorySeparatorChar + "Names.txt";
            // Creates the Levels folder first, because File.Create fails if the directory is
            // missing.
            if (!Directory.Exists(prependPath + "Levels" + Path.DirectorySeparatorChar))
            {
                Directory.CreateDirectory(prependPath + "Levels" + Path.DirectorySeparatorChar);
            }
            using (FileStream fs = File.Create(path))
            {
                StreamWriter writer = new StreamWriter(fs);
                for (int i = 0; i < Globals.MAX_LEVELS; i++)
                {
                    writer.WriteLine(levelNames[i]);
                    writer.WriteLine(levelIcons[i]);
                }
                // Closing the writer flushes the buffered lines before the stream is disposed.
                writer.Close();
            }
        }

        public void Draw(GameTime gameTime, GraphicsDevice graphicsDevice, SpriteBatch spriteBatch)
        {
            graphicsDevice.Clear(Color.Teal);
            if (wordInput == null)
            {
                spriteBatch.Draw(Textures.MenuBackgroundTexture2, Vector2.Zero, Color.White);
                spriteBatch.Draw(Textures.LevelBackgroundTexture, new Vector2(60, 100+10), Color.White);
                spriteBatch.Draw(Textures.TitleBackgroundTexture, new Vector2(60, 10), Color.White);
                spriteBatch.Draw(Textures.InfoBackgroundTexture, new Vector2(40, 570), Color.White);
                spriteBatch.DrawString(Textures.DebugFontHuge, "Edit Level Menu", new Vector2(125, 25), Color.Blue);
                // The row colour is yellow for the level being moved, white when its level file
                // exists and red when it does not. The path built here matches prependPath.
                for (int i = 0; i < 10; i++)
                {
                    string file = "Data" + Path.DirectorySeparatorChar + "Levels" + Path.DirectorySeparatorChar + (scrollIndex + i) + ".txt";
                    if (oldPos != -1 && scrollIndex + i == Globals.CurrentLevel)
                    {
                        spriteBatch.DrawString(Textures.DebugFontBig, "Stage " + (scrollIndex + i) + ":" + levelNames[scrollIndex + i], new Vector2(100, 140 + 40 * i), Color.Yellow);
                    }
                    else if (System.IO.File.Exists(file))
                    {
                        spriteBatch.DrawString(Textures.DebugFontBig, "Stage " + (scrollIndex + i) + ":" + levelNames[scrollIndex + i], new Vector2(100, 140 + 40 * i), Color.White);
                    }
                    else
                    {
                        spriteBatch.DrawString(Textures.DebugFontBig, "Stage " + (scrollIndex + i) + ":" + levelNames[scrollIndex + i], new Vector2(100, 140 + 40 * i), Color.Red);
                    }
                }
                // The cursor's row offset, CurrentLevel minus scrollIndex, uses the same 40-pixel
                // spacing as the rows.
                spriteBatch.Draw(Textures.MenuCursor, new Vector2(89, 140 + 40 * (Globals.CurrentLevel - scrollIndex)), Color.White);
                spriteBatch.DrawString(Textures.DebugFont, "ENTER = Edit   |   SPACE = Rename   |   P = Picture", new Vector2(80, 600), Color.White);
                spriteBatch.DrawString(Textures.DebugFont, "Press ESC to go to main menu", new Vector2(80, 630), Color.Red);
                // A preview of the selected level's icon.
                spriteBatch.Draw(Textures.GetLevelIcon(levelIcons[Globals.CurrentLevel]), new Vector2(850, 80), Color.White);
            }
            else
            {
                wordInput.Draw(gameTime, graphicsDevice, spriteBatch);
            }
        }
    }
}
