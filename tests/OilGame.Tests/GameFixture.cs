using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using OilGame;
using OilGame.Scenes;
using Xunit;

namespace OilGame.Tests
{
    /// <summary>
    /// Starts the real Game1 for one frame, so Textures and Audio load from the built Content.
    /// </summary>
    public class GameFixture : IDisposable
    {
        public Game1 Game { get; private set; }

        public GameFixture()
        {
            // RunOneFrame initialises the game and runs one frame, which loads Textures and Audio.
            // xUnit builds one fixture for the whole collection.
            Game = new Game1();
            Game.RunOneFrame();
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }

    /// <summary>
    /// The name must match [Collection("Game")] on the test classes. Tests in one collection run
    /// one at a time, which matters because Globals is static.
    /// </summary>
    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }

    /// <summary>
    /// Drives a scene the way Game1.Update does.
    /// </summary>
    public static class Drive
    {
        public static void Frame(IScene scene, params Keys[] keys)
        {
            // Every frame carries a zero GameTime, so anything these tests time is counted in
            // Process calls.
            Globals.KeyboardState = new KeyboardState(keys);
            scene.Process(new GameTime());
            // Copying the state means a key given again in the next Frame counts as held, not as a
            // new press.
            Globals.OldKeyboardState = Globals.KeyboardState;
        }

        public static void Press(IScene scene, params Keys[] keys)
        {
            // Clearing the old state makes every given key a new press, even if the previous frame
            // held it.
            Globals.OldKeyboardState = new KeyboardState();
            Frame(scene, keys);
        }

        public static void Until(IScene scene, Func<bool> done, params Keys[] held)
        {
            // The condition is checked before each frame, so no frame runs if it already holds.
            // The cap of 3000 frames turns a condition that never comes into a failed assert.
            for (int i = 0; i < 3000 && !done(); i++)
                Frame(scene, held);
            Assert.True(done());
        }
    }
}
