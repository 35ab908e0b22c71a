/*
 * A game-over screen on a red background that waits for the player. Enter, taken only on the frame
 * it goes down, sets a new splash scene as the next scene, and Escape ends the process at once.
 * Draw shows the prompts and appends Globals.CurrentLevel to the return line.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace OilGame.Scenes
{
    class GameOverScene : IScene
    {
        public void Process(GameTime gameTime)
        {
            KeyboardState ks = Globals.KeyboardState;
            if (ks.IsKeyDown(Keys.Enter) && !Globals.OldKeyboardState.IsKeyDown(Keys.Enter))
            {
                moveToSplash();
                return;
            }
            // Escape is edge-triggered like Enter, but it is checked only when Enter did not
            // already return on this call.
            if (ks.IsKeyDown(Keys.Escape))
            {
                if (!Globals.OldKeyboardState.IsKeyDown(Keys.Escape))
                {
                    moveToQuit();
                }
            }
        }
        private void moveToSplash()
        {
            SplashScene splashScene = new SplashScene();
            Globals.NextScene = splashScene;
        }
        private void moveToQuit()
        {
            // Ends the whole process at once with exit code 0, without passing back through the
            // scene loop.
            System.Environment.Exit(0);
        }
        public void Draw(GameTime gameTime, GraphicsDevice graphicsDevice, SpriteBatch spriteBatch)
        {
            graphicsDevice.Clear(Color.Red);

            spriteBatch.DrawString(Textures.DebugFont, "Game Over", new Vector2(100, 20), Color.White);
            spriteBatch.DrawString(Textures.DebugFont, "Press Enter to return to menu " + Globals.CurrentLevel + ".", new Vector2(100, 100), Color.White);
            spriteBatch.DrawString(Textures.DebugFont, "Press ESC to quit", new Vector2(100, 200), Color.White);
        }
    }
}
