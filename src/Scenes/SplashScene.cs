/*
 * Runs the title screen. Each Process call counts a tick, starts a looping song on the first call,
 * and reacts to newly pressed keys or to a timeout by setting Globals.NextScene. The game loop
 * swaps that scene in on its next update. Draw paints the background and the key hints.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using OilGame.Blocks;

namespace OilGame.Scenes
{
    public class SplashScene : IScene
    {
        private bool started;
        private int timeSpent;

        //Heart of the scene
        public void Process(GameTime gameTime)
        {
            // Counts Process calls. The credits switch tests for exactly 500, so it fires on that
            // single tick only.
            timeSpent++;
            //Start songs
            MediaPlayer.Volume = 0.8f;
            // started becomes true at the end of the first call, so the song can only start then,
            // and only if nothing is already playing.
            if (!started && MediaPlayer.State != MediaState.Playing)
            {
                MediaPlayer.Play(Audio.GetSong(10));
                MediaPlayer.IsRepeating = true;
            }

            // Comparing against OldKeyboardState fires only on the tick the key goes down, not
            // while it is held. The else-if chain gives Enter priority over the timeout, Escape
            // and Space.
            if (Globals.KeyboardState.IsKeyDown(Keys.Enter) && !Globals.OldKeyboardState.IsKeyDown(Keys.Enter))
            {
                moveToPlayMenuScene();
                Audio.DebugSFX.Play();
            }
            else if (timeSpent == 500)
            {
                moveToCreditMenuScene();
            }
            else if (Globals.KeyboardState.IsKeyDown(Keys.Escape) && !Globals.OldKeyboardState.IsKeyDown(Keys.Escape))
            {
                moveToQuit();
            }
            else if (Globals.KeyboardState.IsKeyDown(Keys.Space) && !Globals.OldKeyboardState.IsKeyDown(Keys.Space))
            {
                // Sets the level number before the editor menu scene is created.
                Globals.CurrentLevel = 60;
                moveToEditMenuScene();
                Audio.DebugSFX.Play();
            }
            started = true;
        }

        private void moveToCreditMenuScene()
        {
            CreditMenuScene creditMenu = new CreditMenuScene();

            Globals.NextScene = creditMenu;
        }

        private void moveToPlayMenuScene()
        {
            PlayMenuScene levelPlay = new PlayMenuScene();

            Globals.NextScene = levelPlay;
        }
        private void moveToEditMenuScene()
        {
            EditMenuScene levelEditor = new EditMenuScene();

            Globals.NextScene = levelEditor;
        }

        private void moveToReplay()
        {
            ReplayMenuScene replayPlay = new ReplayMenuScene();

            Globals.NextScene = replayPlay;
        }

        private void moveToQuit()
        {
            // Ends the process at once with exit code 0.
            Environment.Exit(0);
        }

        //Code to draw the scene.
        public void Draw(GameTime gameTime, GraphicsDevice graphicsDevice, SpriteBatch spriteBatch)
        {
            graphicsDevice.Clear(Color.Black);
            Rectangle drawBackgroundTexture = new Rectangle(0, 0, Enums.SCREEN_X, Enums.SCREEN_Y);

            spriteBatch.Draw(Textures.BackgroundTexture, drawBackgroundTexture, Color.White);
            spriteBatch.DrawString(Textures.DebugFontBig, "Press Enter to go to Play Level menu.", new Vector2(780f, 100f), Color.White);
            spriteBatch.DrawString(Textures.DebugFontBig, "Press Space to go to Level Editor menu.", new Vector2(780f, 160f), Color.White);
            spriteBatch.DrawString(Textures.DebugFontBig, "Press ESC to quit", new Vector2(900f, 330f), Color.White);
        }
    }
}
