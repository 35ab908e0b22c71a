/*
 * Runs a replay browser menu in which Up and Down step through level numbers 1 to 75, and Left and
 * Right step through the saved replay files found under a per-level "Replays" subfolder. Process
 * handles one key per frame and updates the shared fields (flag, index, file list and parsed
 * timestamp). Draw re-reads the folder on every frame through chooseLevel, so the list and flag
 * are refreshed there as well as on level changes. Confirm hands the level number and replay index
 * to a new PlayableLevel, and Cancel returns to the play menu.
 */
using Microsoft.Xna.Framework;

namespace OilGame.Scenes
{
    using System;
    using System.IO;
    using System.Linq.Expressions;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Media;

    /// <summary>
    /// Menu scene for browsing and watching saved replays
    /// </summary>
    public class ReplayMenuScene : IScene
    {
        /// <summary>
        /// True only after chooseLevel has found at least one file for the current level; Confirm,
        /// Left and Right do nothing while it is false.
        /// </summary>
        private bool choosingReplays;
        /// <summary>
        /// Index into replays; kept between chooseLevel calls, so the selection survives Draw's
        /// per-frame reload.
        /// </summary>
        private int replayChoice;
        private string[] replays;
        /// <summary>
        /// Timestamp parsed from the selected replay's file name, shown by Draw.
        /// </summary>
        private DateTime time;


        /// <summary>
        /// Constructor for the ReplayMenuScene class
        /// </summary>
        public ReplayMenuScene()
        {
            choosingReplays = false;
            replayChoice = 0;
            replays = null;
            MediaPlayer.Volume = .8f;
            // Starts the title song only when nothing is playing, so entering this menu from
            // another menu does not restart the music.
            if (MediaPlayer.State != MediaState.Playing)
            {
                MediaPlayer.Play(Audio.GetSong((int)Enums.Song.Title));
                MediaPlayer.IsRepeating = true;
            }
        }


        /// <summary>
        /// Allows the game to process.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public void Process(GameTime gameTime)
        {
            #region Input

            // Check for view replays or level select
            if (Globals.IsKeyPressed(Enums.Decision.Confirm))
            {
                // Confirm is ignored until a replay list has been loaded.
                if (choosingReplays)
                {
                    moveToReplayLevel();
                }
            }


            else if (Globals.IsKeyPressed(Enums.Decision.Right))
            {
                if (choosingReplays)
                {
                    // Right moves toward index 0 and stops there.
                    if (replayChoice > 0)
                    {
                        replayChoice--;
                        setReplayName();
                    }
                }
            }


            // Check for level change
            else if (Globals.IsKeyPressed(Enums.Decision.Down))
            {
                // Clears the list before switching levels so a stale index or file list from the
                // old level is never used.
                if (choosingReplays)
                {
                    choosingReplays = false;
                    replayChoice = 0;
                    replays = null;
                }

                // Level number is clamped at 1 on the way down.
                if (Globals.CurrentLevel > 1)
                {
                    Globals.CurrentLevel--;
                }

                // Folders that don't exist are skipped here; chooseLevel would otherwise throw
                // from Directory.GetFiles.
                if (Directory.Exists("Replays" + Path.DirectorySeparatorChar + Globals.CurrentLevel + Path.DirectorySeparatorChar))
                {
                    chooseLevel();
                }
            }



            // Check for replay change
            else if (Globals.IsKeyPressed(Enums.Decision.Left))
            {
                if (choosingReplays)
                {
                    // Left moves toward the last file and stops there.
                    if (replayChoice < replays.Length - 1)
                    {
                        replayChoice++;
                        setReplayName();
                    }
                }
            }


            // Check for level change
            else if (Globals.IsKeyPressed(Enums.Decision.Up))
            {
                if (choosingReplays)
                {
                    choosingReplays = false;
                    replayChoice = 0;
                    replays = null;
                }

                // Level number is clamped at 75 on the way up.
                if (Globals.CurrentLevel < 75)
                {
                    Globals.CurrentLevel++;
                }
                if (Directory.Exists("Replays" + Path.DirectorySeparatorChar + Globals.CurrentLevel + Path.DirectorySeparatorChar))
                {
                    chooseLevel();
                }

            }


            // Back to Play Menu
            else if (Globals.IsKeyPressed(Enums.Decision.Cancel))
            {
                moveToPlayMenuScene();
            }


            #endregion
        }



        private void chooseLevel()
        {
            string replayPath = "Replays" + Path.DirectorySeparatorChar + Globals.CurrentLevel + Path.DirectorySeparatorChar;

            // GetFiles returns paths that begin with replayPath, which setReplayName relies on
            // when stripping the prefix.
            replays = Directory.GetFiles(replayPath);
            // With an empty folder the flag is left as it was and no name is parsed.
            if (replays.Length == 0)
                return;
            setReplayName();

            choosingReplays = true;
        }



        private void setReplayName()
        {
            // Removes the folder prefix and splits the remaining file name on hyphens; the name
            // must start with six hyphen-separated numeric fields or the indexing below fails.
            string[] numbers = replays[replayChoice].Substring(("Replays" + Path.DirectorySeparatorChar + Globals.CurrentLevel + Path.DirectorySeparatorChar).Length).Split('-');
            // The six fields are read in order as year, month, day, hour, minute and second, in
            // local time.
            time = new DateTime(numbers[0].ToInt(), numbers[1].ToInt(), numbers[2].ToInt(), numbers[3].ToInt(), numbers[4].ToInt(), numbers[5].ToInt(), DateTimeKind.Local);
        }




        private void moveToReplayLevel()
        {
            PlayableLevel playableLevel = new PlayableLevel();
            Globals.NextScene = playableLevel;
            // The scene is assigned before it is loaded and started, and the replay is picked by
            // its index in the GetFiles order, not by path.
            playableLevel.Load(Globals.CurrentLevel);
            playableLevel.StartLevel(false);
            playableLevel.StartReplay(replayChoice);
        }



        private void moveToPlayMenuScene()
        {
            PlayMenuScene playMenu = new PlayMenuScene();
            Globals.NextScene = playMenu;
        }





        /// <summary>
        /// Allows a game component to be drawn to the screen.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public void Draw(GameTime gameTime, GraphicsDevice graphicsDevice, SpriteBatch spriteBatch)
        {
            graphicsDevice.Clear(Color.Black);

            string level = "Replays" + Path.DirectorySeparatorChar + Globals.CurrentLevel + Path.DirectorySeparatorChar;

            spriteBatch.DrawString(Textures.DebugFontHuge, "Replay Menu", new Vector2(100, 20), Color.Yellow);
            // The heading line is drawn in both branches; only a missing folder adds the red
            // notice.
            if (Directory.Exists(level))
                spriteBatch.DrawString(Textures.DebugFont, "Watch replays on level " + Globals.CurrentLevel + ":", new Vector2(100, 100), Color.White);
            else
            {
                spriteBatch.DrawString(Textures.DebugFont, "Watch replays on level " + Globals.CurrentLevel + ":", new Vector2(100, 100), Color.White);
                spriteBatch.DrawString(Textures.DebugFont, "No replays exist for level " + Globals.CurrentLevel + ":", new Vector2(100, 200), Color.Red);
            }
            if (Directory.Exists("Replays" + Path.DirectorySeparatorChar + Globals.CurrentLevel + Path.DirectorySeparatorChar))
            {
                // Amount of replays available on current level
                DirectoryInfo directoryInfo = new DirectoryInfo("Replays" + Path.DirectorySeparatorChar + Globals.CurrentLevel + Path.DirectorySeparatorChar);
                // Counts files with a separate DirectoryInfo lookup, independent of the replays
                // array.
                int amount = directoryInfo.GetFiles().Length;
                // Calling chooseLevel here reloads the file list and sets choosingReplays every
                // frame, so Draw changes state as well as rendering it.
                chooseLevel();
                spriteBatch.DrawString(Textures.DebugFont, amount + " Replays Available", new Vector2(100, 150), Color.White);
                // The timestamp shares its position with the red notice, which is safe because the
                // two sit in mutually exclusive branches.
                if (choosingReplays)
                    spriteBatch.DrawString(Textures.DebugFont, "Watch replay saved on: " + time.ToLongDateString() + " " + time.ToLongTimeString() + ".", new Vector2(100, 200), Color.White);
            }

            spriteBatch.DrawString(Textures.DebugFont, "Press UP of DOWN to change levels", new Vector2(100, 300), Color.White);
            spriteBatch.DrawString(Textures.DebugFont, "Press Left and Right to change Replay", new Vector2(100, 350), Color.White);
            spriteBatch.DrawString(Textures.DebugFont, "Press ENTER view Replay", new Vector2(100, 400), Color.White);
            spriteBatch.DrawString(Textures.DebugFont, "Press ESC to go to Level Selection Menu", new Vector2(100, 500), Color.White);
        }
    }
}
