using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace OilGame.Scenes
{
    /// <summary>
    /// Keeps the paused level so it can be resumed as it was.
    /// </summary>
    class PauseScene : IScene
    {
        /// <summary>
        /// Instance/static information
        /// </summary>
        private PlayableLevel level;

        /// <summary>
        /// Constructor - set properties
        /// </summary>
        /// <param name="pl">The level to return to when unpausing.</param>
        public PauseScene(PlayableLevel pl)
        {
            this.level = pl;
        }
                  
        /// <summary>
        /// Handles all non-drawing functions - input, communication, movement and the like
        /// </summary>
        public void Process(GameTime gameTime)
        {
            KeyboardState state = Globals.KeyboardState;
            if (state.IsKeyDown(Keys.P))
            {
                // Acts only on the frame P goes from up to down, so holding P does not keep
                // switching scenes back and forth.
                if (!Globals.OldKeyboardState.IsKeyDown(Keys.P))
                {
                    moveToPlayableLevel();
                }
            }
        }

        /// <summary>
        /// Changes the scene to be a instance of a certain level.
        /// </summary>
        private void moveToPlayableLevel()
        {
            // The same level instance is resumed, so its phase is set back to Play before it
            // becomes the next scene.
            level.GamePhase = Enums.GamePhase.Play;
            Globals.NextScene = level;
        }

        /// <summary>
        /// Draws everything on the screen.
        /// </summary>
        public void Draw(GameTime gameTime, GraphicsDevice graphicsDevice, SpriteBatch spriteBatch)
        {
            graphicsDevice.Clear(Color.ForestGreen);
        }
    }
}
