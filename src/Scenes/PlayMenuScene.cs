/*
 * Runs the level-select screen. It loads level names and icons, per-level profile statistics and
 * unlock rules from text files into fields and Globals, then lets the player move a cursor over
 * the levels, toggle replays, open the replay menu or leave. The constructor's order matters:
 * profile data fills Globals.hasOpened, which CheckLevelLock reads, and the lock array must exist
 * before Process or Draw index it. Every navigation step changes Globals.CurrentLevel, then
 * recomputes the ten-row scroll window and the info text.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using System.IO;
using Microsoft.Xna.Framework.Media;

namespace OilGame.Scenes
{
    public class PlayMenuScene : IScene
    {
        /// <summary>
        /// Indexed by level number and sized MAX_LEVELS. Names default to empty strings, so Draw
        /// can append them even for levels the names file does not cover.
        /// </summary>
        private string[] levelNames;
        private int[] levelIcons;
        /// <summary>
        /// An entry is non-empty only for levels whose profile file parsed in full.
        /// RefreshLevelData and Draw use this to tell played levels from unplayed ones.
        /// </summary>
        private string[] levelData;
        /// <summary>
        /// These are sums of the saved high score and time-played fields over all profile files,
        /// shown in the header.
        /// </summary>
        private int totalScore;
        private int totalTime;

        /// <summary>
        /// The first level number shown in the ten-row list. AdjustScrolling keeps it between 1 and
        /// MAX_LEVELS - 10.
        /// </summary>
        private int scrollIndex;

        private string informationToInput = ""; // This string gets displayed to the playmenu screen
        private string prependPath = "Data" + Path.DirectorySeparatorChar;

        public PlayMenuScene()
        {
            LoadLevelNames();
            Globals.DifficultySetting = Enums.Difficulty.Normal;
            AdjustScrolling();
            // Profile data has to be loaded before CheckLevelLock runs, because that step reads
            // Globals.hasOpened for each level and then overwrites it.
            LoadLevelData();
            RefreshLevelData();
            CheckLevelLock();
        }

        private void moveToReplay()
        {
            ReplayMenuScene replay = new ReplayMenuScene();
            Globals.NextScene = replay;
        }

        public void Process(GameTime gameTime)
        {
            MediaPlayer.Volume = 0.8f;
            // The menu song is started only when nothing is playing, so music already playing is
            // not restarted each tick.
            if (MediaPlayer.State != MediaState.Playing)
            {
                MediaPlayer.Play(Audio.GetSong(11));
                MediaPlayer.IsRepeating = true;
            }

            // Each action returns right away, so at most one key is handled per tick. Confirm on a
            // locked level only plays a sound.
            if (Globals.IsKeyPressed(Enums.Decision.Confirm))
            {
                if (Globals.levelLocks[Globals.CurrentLevel].getIsLocked())
                {
                    Audio.GetSFX(8, 4).Play();
                }
                else
                {
                    moveToPlayableLevel();
                }
                return;
            }

            // Up, Down and the remaining keys are exclusive. If Up is pressed at level 1, nothing
            // else is checked that tick, not even Cancel.
            if (Globals.IsKeyPressed(Enums.Decision.Up))
            {
                if (Globals.CurrentLevel > 1)
                {
                    Globals.CurrentLevel--;
                    AdjustScrolling();
                    RefreshLevelData();
                    return;
                }
            }
            else if (Globals.IsKeyPressed(Enums.Decision.Down))
            {
                // Stepping down stops at level 75.
                if (Globals.CurrentLevel < 75)
                {
                    Globals.CurrentLevel++;
                    AdjustScrolling();
                    RefreshLevelData();
                    return;
                }
            }
            else
            {
                if (Globals.IsKeyPressed(Enums.Decision.Cancel))
                {
                    moveToSplashScene();
                    return;
                }


                if (Globals.IsKeyPressed(Enums.Decision.Left))
                {
                    // Left jumps back ten levels and clamps to 1: from level 15 it goes to 5, and
                    // from level 7 it goes to 1.
                    if (Globals.CurrentLevel - 10 > 0)
                    {
                        Globals.CurrentLevel -= 10;
                        AdjustScrolling();
                        RefreshLevelData();
                        return;
                    }
                    else
                    {
                        Globals.CurrentLevel = 1;
                        AdjustScrolling();
                        RefreshLevelData();
                        return;
                    }
                }
                else if (Globals.IsKeyPressed(Enums.Decision.Right))
                {
                    // Right jumps ahead ten while the result stays below Globals.MAX_LEVELS and
                    // otherwise sets level 75. For example, if MAX_LEVELS were 76, level 60 goes
                    // to 70 and level 70 goes to 75.
                    if (Globals.CurrentLevel + 10 < Globals.MAX_LEVELS)
                    {
                        Globals.CurrentLevel += 10;
                        AdjustScrolling();
                        RefreshLevelData();
                        return;
                    }
                    else
                    {
                        Globals.CurrentLevel = 75;
                        AdjustScrolling();
                        RefreshLevelData();
                        return;
                    }
                }

                // Tab and R are read straight from the keyboard states. Comparing this frame with
                // the previous one means a held key acts only once.
                if (Globals.KeyboardState.IsKeyDown(Keys.Tab) && !Globals.OldKeyboardState.IsKeyDown(Keys.Tab))
                {
                    moveToReplay();
                    return;
                }


                if (Globals.KeyboardState.IsKeyDown(Keys.R) && !Globals.OldKeyboardState.IsKeyDown(Keys.R))
                {
                    if (Globals.Replays == false)
                    {
                        Globals.Replays = true;
                        return;
                    }
                    else
                    {
                        Globals.Replays= false;
                        return;
                    }
                }
            }
        }

        private void RefreshLevelData()
        {
            // The text is rebuilt only for a level with loaded profile data. Otherwise the old
            // text stays, and Draw shows a not-played message instead.
            if (string.IsNullOrEmpty(levelData[Globals.CurrentLevel]) == false)
            {
                informationToInput = "";
                informationToInput = informationToInput + "Times Played:  " + Globals.attempts[Globals.CurrentLevel] + "\n\n";
                informationToInput = informationToInput + "Times Cleared:  " + Globals.numberOfWins[Globals.CurrentLevel] + "\n\n";
                informationToInput = informationToInput + "Best Time:  " + Globals.bestTime[Globals.CurrentLevel] + "\n\n";
                informationToInput = informationToInput + "Total Time:  " + Globals.timePlayed[Globals.CurrentLevel] + "\n\n";
                informationToInput = informationToInput + "High Score:  " + Globals.totalPoints[Globals.CurrentLevel];
            }
        }

        private void moveToPlayableLevel()
        {
            // The new level becomes the next scene, then it is loaded by number and started.
            // Process returns right after, so nothing else on this menu runs that tick.
            PlayableLevel level = new PlayableLevel();
            Globals.NextScene = level;
            level.Load(Globals.CurrentLevel);
            level.StartLevel(false);
        }

        private void moveToSplashScene()
        {
            SplashScene splash = new SplashScene();
            Globals.NextScene = splash;
        }

        private void AdjustScrolling()
        {
            // The window scrolls only when the cursor leaves rows 2 to 7 of the ten, which keeps a
            // margin above and below it. With scrollIndex 10, selecting 18 moves it to 11, and
            // selecting 11 moves it to 9.
            if (Globals.CurrentLevel > scrollIndex + 7)
            {
                scrollIndex = Globals.CurrentLevel - 7;
            }
            else if (Globals.CurrentLevel < scrollIndex + 2)
            {
                scrollIndex = Globals.CurrentLevel - 2;
            }

            // These clamps keep every row between 1 and MAX_LEVELS - 1, so Draw's
            // levelNames[scrollIndex + i] stays in range. Near level 1 the clamp overrides the
            // margin, letting the cursor reach the top row.
            if (scrollIndex < 1)
            {
                scrollIndex = 1;
            }
            else if (scrollIndex > (Globals.MAX_LEVELS - 10))
            {
                scrollIndex = Globals.MAX_LEVELS - 10;
            }
        }

        private void LoadLevelNames()
        {
            // default to x names, it has to be always set
            levelNames = new string[Globals.MAX_LEVELS];
            levelIcons = new int[Globals.MAX_LEVELS];

            // blank 'em out cause we can be none-inclusive of files
            for (int i = 0; i < levelNames.Length; i++)
            {
                levelNames[i] = "";
            }

            // The names file is read as pairs of lines, a name followed by an icon number, one
            // pair per level index starting at 0. If the file is missing, every name stays empty
            // and every icon stays zero.
            string path = prependPath + "Levels" + Path.DirectorySeparatorChar + "Names.txt";
            if (File.Exists(path) == false)
            {
                return;
            }

            using (StreamReader reader = new StreamReader(path))
            {
                try
                {
                    for (int i = 0; i < Globals.MAX_LEVELS; i++)
                    {
                        string name = reader.ReadLine();
                        // The leading space separates the name from the "Stage N:" prefix that
                        // Draw puts before it.
                        if (name != null) levelNames[i] = " " + name;
                        levelIcons[i] = reader.ReadLine().ToInt();
                    }
                }
                catch (Exception) 
                {
                    // A read or parse failure stops loading but keeps the pairs already read.
                    return;
                }
            }
        }

        private void LoadLevelData()
        {
            levelData = new string[Globals.MAX_LEVELS];

            totalScore = 0;
            totalTime = 0;

            for (int i = 0; i < Globals.MAX_LEVELS; i++)
            {
                // Each level index has its own profile file holding one pipe-separated line:
                // opened flag, attempts, wins, best time, high score and time played.
                if (File.Exists("ProfileData" + Path.DirectorySeparatorChar + i + ".txt"))
                {
                    using (StreamReader reader = new StreamReader("ProfileData" + Path.DirectorySeparatorChar + i + ".txt"))
                    {
                        try{
                            string[] information = reader.ReadLine().Split('|'); // Split the data that was loaded in.

                            Globals.hasOpened[i] = information[0].ToBool();
                            Globals.attempts[i] = information[1].ToInt();
                            Globals.numberOfWins[i] = information[2].ToInt();
                            Globals.bestTime[i] = information[3].ToInt();
                            Globals.totalPoints[i] = information[4].ToInt();
                            Globals.timePlayed[i] = information[5].ToInt();

                            totalScore += information[4].ToInt();
                            totalTime += information[5].ToInt();

                            // This marks the level as played and is reached only when all six
                            // fields parse. If a parse fails, the file is skipped and levelData
                            // stays null, though Globals fields assigned before the failure keep
                            // their new values.
                            levelData[i] = "Stuff";
                        }
                        catch(Exception)
                        {
                            continue;
                        }
                    }
                }
                
             
            }
        }

        private void CheckLevelLock()
        {
            Globals.levelLocks = new LevelLock[Globals.MAX_LEVELS];

            for (int i = 0; i < Globals.MAX_LEVELS; i++)
            {
                // Each level first gets a default unlocked lock, so a level with no lock file, or
                // one whose file fails to parse, stays open.
                Globals.levelLocks[i] = new LevelLock();
                if (File.Exists(prependPath +"LevelLock" + Path.DirectorySeparatorChar + i + ".txt"))
                {
                    using (StreamReader reader = new StreamReader(prependPath + "LevelLock" + Path.DirectorySeparatorChar + i + ".txt"))
                    {
                        try
                        {
                            // A lock file begins with a header line of condition count and
                            // total-score requirement. That many lines follow, each giving level,
                            // completion type, points and time, separated by pipes.
                            string currLine = reader.ReadLine();
                            bool tempIsLocked = !Globals.hasOpened[i];
                            string[] header = currLine.Split('|');
                            int tempConditionCount = header[0].ToInt();
                            int tempGlobalPoints = header[1].ToInt();
                            Conditions[] tempConditions = new Conditions[tempConditionCount];
                            for (int j = 0; j < tempConditionCount; j++)
                            {
                                currLine = reader.ReadLine();
                                string[] condition = currLine.Split('|');
                                int levelNumber = condition[0].ToInt();
                                int completionType = condition[1].ToInt();
                                int numberOfPoints = condition[2].ToInt();
                                int completionTime = condition[3].ToInt();
                                tempConditions[j] = new Conditions(levelNumber, completionType, numberOfPoints, completionTime);

                            }
                            Globals.levelLocks[i] = new LevelLock(tempIsLocked, tempConditionCount, tempGlobalPoints, tempConditions);
                            // The lock is re-checked against the loaded progress and the result is
                            // written back to hasOpened. A level whose conditions are now met
                            // opens, and one that no longer meets them is locked again.
                            Globals.hasOpened[i] = Globals.levelLocks[i].CheckUnlock();
                            Globals.levelLocks[i].isLocked = !Globals.hasOpened[i];
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                    }
                }
            }
        }

        public void Draw(GameTime gameTime, GraphicsDevice graphicsDevice, SpriteBatch spriteBatch)
        {
            graphicsDevice.Clear(Color.Black);

            spriteBatch.Draw(Textures.MenuBackgroundTexture, Vector2.Zero, Color.White);

            spriteBatch.Draw(Textures.LevelBackgroundTexture, new Vector2(60.0f, 110.0f), Color.White);
            spriteBatch.Draw(Textures.LevelBackgroundTexture, new Vector2(740.0f, 110.0f), Color.White);

            spriteBatch.Draw(Textures.TitleBackgroundTexture, new Vector2(60.0f, 10.0f), Color.White);
            spriteBatch.Draw(Textures.TitleBackgroundTexture, new Vector2(760.0f, 10.0f), Color.White);

            spriteBatch.Draw(Textures.InfoBackgroundTexture, new Vector2(40.0f, 570.0f), Color.White);

            spriteBatch.DrawString(Textures.DebugFontHuge, "Play Level Menu", new Vector2(125.0f, 25.0f), Color.Yellow);

            // The total is shown by dividing by 3600 for the first figure and taking the remainder
            // over 60 for the second. A total of 7260 shows 2 minutes and 1 second.
            spriteBatch.DrawString(Textures.DebugFont, "Total Time: ~ " + totalTime / 3600 + " Minutes " + totalTime % 3600 / 60 + " Seconds", new Vector2(825.0f, 35.0f), Color.Yellow);
            spriteBatch.DrawString(Textures.DebugFont, "Total Best Score: " + totalScore, new Vector2(825.0f, 55.0f), Color.Yellow);

            // The inner if-else belongs to the unlocked case. An unlocked level shows its
            // statistics or a not-played note, while a locked one lists its unlock conditions.
            if (!Globals.levelLocks[Globals.CurrentLevel].getIsLocked()) // Shows current level's information
                if (string.IsNullOrEmpty(levelData[Globals.CurrentLevel]) == false)
                {

                    spriteBatch.DrawString(Textures.DebugFont, informationToInput, new Vector2(800f, 300f), Color.White);
                }
                else
                {
                    spriteBatch.DrawString(Textures.DebugFont, "You have not played the level!", new Vector2(800f, 300f), Color.Red);
                }
            else // The level is locked!
            {
                spriteBatch.DrawString(Textures.DebugFont, "This level is [LOCKED]", new Vector2(800f, 320f), Color.Gray);
                spriteBatch.DrawString(Textures.DebugFont, "Conditions to Unlock:", new Vector2(800f, 370f), Color.Gray);
                // Condition lines start at y 400. They move down 30 when a total-score requirement
                // is listed first, then step 30 per condition.
                int addedSize = 400;
                if (Globals.levelLocks[Globals.CurrentLevel].globalPoints > 0)
                {
                    spriteBatch.DrawString(Textures.DebugFont, "Achieve a total score of " + Globals.levelLocks[Globals.CurrentLevel].globalPoints, new Vector2(800f, addedSize), Color.Gray);
                    addedSize += 30;
                }
                for (int i = 0; i < Globals.levelLocks[Globals.CurrentLevel].getConditionCount(); i++)
                {
                    // Any type other than Points or LevelCompletion is described as a time limit.
                    string conditionText = "Complete level " + Globals.levelLocks[Globals.CurrentLevel].getConditions(i).getLevelNumber();
                    if (Globals.levelLocks[Globals.CurrentLevel].getConditions(i).getCompletionType() == Enums.CompletionType.Points)
                    {
                        conditionText = conditionText + " with " + Globals.levelLocks[Globals.CurrentLevel].getConditions(i).getNumberOfPoints() + " points.";
                    }
                    else if (Enums.CompletionType.LevelCompletion == Globals.levelLocks[Globals.CurrentLevel].getConditions(i).getCompletionType())
                    {
                        conditionText += ".";
                    }
                    else
                    {
                        conditionText = conditionText + " below " + Globals.levelLocks[Globals.CurrentLevel].getConditions(i).getCompletionTime() + " time.";
                    }
                    spriteBatch.DrawString(Textures.DebugFont, conditionText, new Vector2(800f, addedSize + (i * 30)), Color.Gray);
                }
            }

            for (int i = 0; i < 10; i++)
            {
                string path;

                path = prependPath + "Levels" + Path.DirectorySeparatorChar + (scrollIndex + i) + ".txt";
                // A level with no file in the Levels folder is drawn in red with its name,
                // whatever its lock state. Locked levels that do have a file hide their names.
                if (File.Exists(path) != true)
                {
                    spriteBatch.DrawString(Textures.DebugFontBig, "Stage " + (scrollIndex + i) + ":" + levelNames[scrollIndex + i], new Vector2(100.0f, 140.0f + (i * 40)), Color.Red); //red
                }
                else
                {
                    if (Globals.levelLocks[scrollIndex + i].getIsLocked())
                    {
                        spriteBatch.DrawString(Textures.DebugFontBig, "Stage " + (scrollIndex + i) + ": [LOCKED]", new Vector2(100.0f, 140.0f + (i * 40)), Color.Gray); // gray
                    }
                    else
                    {
                        spriteBatch.DrawString(Textures.DebugFontBig, "Stage " + (scrollIndex + i) + ":" + levelNames[scrollIndex + i], new Vector2(100.0f, 140.0f + (i * 40)), Color.White); // white
                    }
                }

                
            }

            // The cursor row is the selected level's offset from scrollIndex, at 40 units per row
            // like the list.
            spriteBatch.Draw(Textures.MenuCursor, new Vector2(89, 140.0f + ((Globals.CurrentLevel - scrollIndex) * 40.0f)), Color.White);

            // The icon number comes from the names file and is zero for levels the file did not
            // cover.
            spriteBatch.Draw(Textures.GetLevelIcon(levelIcons[Globals.CurrentLevel]), new Vector2(800, 160), Color.White);

            spriteBatch.DrawString(Textures.DebugFont, "ENTER = Play   |   LEFT/Right = Jump 10 Levels   |   UP/DOWN = Change Level", new Vector2(80, 600), Color.White);
            spriteBatch.DrawString(Textures.DebugFont, "Press ESC to go to main menu", new Vector2(80, 630), Color.Red);
            spriteBatch.DrawString(Textures.DebugFont, "Press Tab to go to replay menu.", new Vector2(435, 660), Color.White);
            if (Globals.Replays == true)
            {
                spriteBatch.DrawString(Textures.DebugFont, "Replays are ON  (Press R to toggle)", new Vector2(80, 660), Color.White);
            }
            else
            {
                spriteBatch.DrawString(Textures.DebugFont, "Replays are OFF (Press R to toggle)", new Vector2(80, 660), Color.White);
            }
        }
    }
}
