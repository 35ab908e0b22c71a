using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using OilGame.Scenes;
using OilGame.Blocks;

namespace OilGame
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            // KeyboardState is a struct, and a new one has no keys down. So a key already held on
            // the first active Update reads as a fresh press.
            Globals.KeyboardState = new KeyboardState();
            Globals.OldKeyboardState = new KeyboardState();
          
			//Controls are laid out in a list that can take multiple values.
            //Each index in Controls[] is a different array of controls.
            //Indexes explained below in their initialisation.
            Globals.Controls = new List<Keys>[7];
            
            //0 = Jump
            Globals.Controls[0] = new List<Keys>();
            // The array index is the action, so reordering these blocks changes what each key
            // does. Space, LeftShift, LeftControl and X are also listed under index 6, so one
            // press counts for both.
            Globals.Controls[0].Add(Keys.Space);
            Globals.Controls[0].Add(Keys.LeftShift);
            Globals.Controls[0].Add(Keys.LeftControl);
            Globals.Controls[0].Add(Keys.X);
            
            //1 = Down
            Globals.Controls[1] = new List<Keys>();
            Globals.Controls[1].Add(Keys.Down);
            Globals.Controls[1].Add(Keys.S);
            
            //2 = Left
            Globals.Controls[2] = new List<Keys>();
            Globals.Controls[2].Add(Keys.Left);
            Globals.Controls[2].Add(Keys.A);
            
            //3 = Up
            Globals.Controls[3] = new List<Keys>();
            Globals.Controls[3].Add(Keys.Up);
            Globals.Controls[3].Add(Keys.W);
            
            //4 = Right
            Globals.Controls[4] = new List<Keys>();
            Globals.Controls[4].Add(Keys.Right);
            Globals.Controls[4].Add(Keys.D);

            //5 = Escape
            Globals.Controls[5] = new List<Keys>();
            Globals.Controls[5].Add(Keys.Escape);

            //6 = Test Progress
            Globals.Controls[6] = new List<Keys>();
            Globals.Controls[6].Add(Keys.Enter);
            Globals.Controls[6].Add(Keys.Space);
            Globals.Controls[6].Add(Keys.LeftShift);
            Globals.Controls[6].Add(Keys.LeftControl);
            Globals.Controls[6].Add(Keys.X);
            
            // Scenes draw full-screen rectangles from SCREEN_X and SCREEN_Y, so the back buffer
            // has to match them.
            graphics.PreferredBackBufferWidth = Enums.SCREEN_X;
            graphics.PreferredBackBufferHeight = Enums.SCREEN_Y;
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            Globals.CurrentLevel = 1;

            SplashScene scene = new SplashScene();
            // The splash scene only becomes current at the swap in the first Update. Draw skips
            // drawing until then.
            Globals.NextScene = scene;

            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            Textures.Initialize(Content,graphics.GraphicsDevice);
            Audio.Initialize(Content);
            // Create a new SpriteBatch, which can be used to draw textures.
            
            spriteBatch = new SpriteBatch(GraphicsDevice);
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // While the window is inactive, no input is read and no scene runs. OldKeyboardState
            // is left as it was, so the game logic pauses.
            if (IsActive)
            {
                Globals.KeyboardState = Keyboard.GetState();

                //Switch scenes
                if (Globals.NextScene != null)
                {
                    // A scene set during Process only takes over on the next Update, so the
                    // outgoing scene always finishes its frame.
                    Globals.CurrentScene = Globals.NextScene;
                    Globals.NextScene = null;
                }

                //Process the current scene
                if (Globals.CurrentScene != null)
                {
                    Globals.CurrentScene.Process(gameTime);
                }

                // This is saved after Process so scenes can spot a new press by comparing
                // KeyboardState with OldKeyboardState.
                Globals.OldKeyboardState = Globals.KeyboardState;

                base.Update(gameTime);
            }
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            //Clear the graphicsdevice surface
            GraphicsDevice.Clear(Color.Black);

            if (Globals.CurrentScene != null)
            {
                spriteBatch.Begin();

                //Draw the current scene
                Globals.CurrentScene.Draw(gameTime, GraphicsDevice, spriteBatch);

                // When the window is inactive, the scene is dimmed with black at 40% opacity.
                if (!IsActive)
                    spriteBatch.Draw(Textures.Black, new Rectangle(0, 0, Enums.SCREEN_X, Enums.SCREEN_Y), Color.Black * 0.4f);

                spriteBatch.End();
            }

            base.Draw(gameTime);
        }
    }
}
