/*
 * Declares a scene's two duties: updating its state, and drawing itself with the supplied graphics
 * device and sprite batch.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace OilGame.Scenes {
    public interface IScene {
        void Process(GameTime gameTime);
        void Draw(GameTime gameTime, GraphicsDevice graphicsDevice, SpriteBatch spriteBatch);
    }
}
