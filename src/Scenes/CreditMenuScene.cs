/*
 * Shows pages of game credits on a black screen, timed by a counter that Process raises by one
 * each call and Draw reads to pick a page. Each 400-count span of the counter selects one page of
 * a heading and names; once the counter passes 3600 the scene hands over to the splash scene. The
 * player can jump pages with Left and Right, go to the play menu with Enter, or leave with Escape.
 * Scene changes are requested by setting Globals.NextScene, not by switching directly.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace OilGame.Scenes
{
    class CreditMenuScene : IScene
    {
        /// <summary>
        /// Shared by Process and Draw: it drives both page selection and the blink of the prompt; 0
        /// to 399 is the first page, and each further 400 is the next page.
        /// </summary>
        private int changeString = 0;

        public void Process(GameTime gameTime)
        {
            // Raised before input is handled, so the counter moves on every call, including the
            // call on which a page jump happens.
            changeString++;
            KeyboardState ks = Globals.KeyboardState;
            // Enter acts only on the frame it goes down, compared with the previous keyboard
            // state, so holding it does not fire again.
            if (ks.IsKeyDown(Keys.Enter) && !Globals.OldKeyboardState.IsKeyDown(Keys.Enter))
            {
                moveToPlayMenuScene();
                // The sound plays after NextScene is set, and the return skips the page-jump
                // checks for this call.
                Audio.DebugSFX.Play();
                return;
            }

            // Escape is edge-triggered in the same way and returns to the splash scene with no
            // sound.
            if (ks.IsKeyDown(Keys.Escape))
            {
                if (!Globals.OldKeyboardState.IsKeyDown(Keys.Escape))
                {
                    moveToSplashScene();
                    return;
                }
            }

            // The bounds catch both the natural end and page jumps. Example: at 150, Left gives
            // -250; on the next call the increment makes it -249, which is below zero, so the
            // scene exits. Right from 3300 gives 3700, which is past 3600 on the next call.
            if (changeString > 3600 || changeString < 0)
            {
                moveToSplashScene();
                return;
            }

            // A step of 400 moves exactly one page and keeps the position within the page; if both
            // directions report pressed, Right wins.
            if (Globals.IsKeyPressed(Enums.Decision.Right))
            {
                changeString = changeString + 400;
            }
            else if (Globals.IsKeyPressed(Enums.Decision.Left))
            {
                changeString = changeString - 400;
            }
        }
        /// <summary>
        /// Each helper builds a new scene object and stores it in Globals.NextScene; the switch
        /// itself happens outside this class.
        /// </summary>
        private void moveToPlayMenuScene()
        {
            PlayMenuScene playMenuScene = new PlayMenuScene();
            Globals.NextScene = playMenuScene;
        }
        private void moveToSplashScene()
        {
            SplashScene splashScene = new SplashScene();
            Globals.NextScene = splashScene;
        }

        public void Draw(GameTime gameTime, GraphicsDevice graphicsDevice, SpriteBatch spriteBatch)
        {
            graphicsDevice.Clear(Color.Black);
            Rectangle sourceScreenRec = new Rectangle(0, 0, Enums.SCREEN_X, Enums.SCREEN_Y);

            // Each string is centred on x 640 by subtracting half its measured width; y is a fixed
            // pixel row.
            spriteBatch.DrawString(Textures.DebugFontBig, "Credits", new Vector2(640 - (Textures.DebugFontBig.MeasureString("Credits").X / 2), 30), Color.White);
            // Prompt gray level: twice the counter modulo 200 ramps from 0 up to 198 and drops
            // back, repeating every 100 calls. For example, counter 130 gives 260 % 200 = 60.
            int x = changeString * 2 % 200;
            spriteBatch.DrawString(Textures.DebugFontBig, "Press Enter to Continue", new Vector2(640 - (Textures.DebugFontBig.MeasureString("Press Enter to Continue").X / 2), 660), new Color(x, x, x));
            // Pages are chosen by 400-wide ranges. The lower bounds in the else-if chain repeat
            // what earlier branches already exclude. A negative counter, left by a Left press
            // before the next Process exits, falls into this first page.
            if (changeString < 400)
            {
                spriteBatch.DrawString(Textures.DebugFontBig, "Creative Director", new Vector2(640 - (Textures.DebugFontBig.MeasureString("Creative Director").X / 2), 300), Color.Yellow);
                spriteBatch.DrawString(Textures.DebugFontBig, "Alex Carter", new Vector2(640 - (Textures.DebugFontBig.MeasureString("Alex Carter").X / 2), 350), Color.GhostWhite);
            }
            else if (changeString >= 400 && changeString < 800)
            {
                // Every page uses the same layout: a coloured heading, then names in GhostWhite 50
                // pixels apart; only the rows and the heading colour change.
                spriteBatch.DrawString(Textures.DebugFontBig, "Producer", new Vector2(640 - (Textures.DebugFontBig.MeasureString("Producer").X / 2), 300), Color.Orange);
                spriteBatch.DrawString(Textures.DebugFontBig, "Morgan Blake", new Vector2(640 - (Textures.DebugFontBig.MeasureString("Morgan Blake").X / 2), 350), Color.GhostWhite);
            }
            else if (changeString >= 800 && changeString < 1200)
            {
                spriteBatch.DrawString(Textures.DebugFontBig, "Designers", new Vector2(640 - (Textures.DebugFontBig.MeasureString("Designers").X / 2), 250), Color.Red);
                spriteBatch.DrawString(Textures.DebugFontBig, "Casey Rowan", new Vector2(640 - (Textures.DebugFontBig.MeasureString("Casey Rowan").X / 2), 300), Color.GhostWhite);
                spriteBatch.DrawString(Textures.DebugFontBig, "Jordan Hale", new Vector2(640 - (Textures.DebugFontBig.MeasureString("Jordan Hale").X / 2), 350), Color.GhostWhite);
                spriteBatch.DrawString(Textures.DebugFontBig, "Riley Dunn", new Vector2(640 - (Textures.DebugFontBig.MeasureString("Riley Dunn").X / 2), 400), Color.GhostWhite);
            }
            else if (changeString >= 1200 && changeString < 1600)
            {
                // The longest page starts higher, at y 100, so its ten names at 50-pixel steps end
                // at 550, above the prompt at 660.
                spriteBatch.DrawString(Textures.DebugFontBig, "Programmers", new Vector2(640 - (Textures.DebugFontBig.MeasureString("Programmers").X / 2), 100), Color.Yellow);
                spriteBatch.DrawString(Textures.DebugFontBig, "Avery Stone", new Vector2(640 - (Textures.DebugFontBig.MeasureString("Avery Stone").X / 2), 150), Color.GhostWhite);
                spriteBatch.DrawString(Textures.DebugFontBig, "Quinn Harper", new Vector2(640 - (Textures.DebugFontBig.MeasureString("Quinn Harper").X / 2), 200), Color.GhostWhite);
                spriteBatch.DrawString(Textures.DebugFontBig, "Taylor Brooks", new Vector2(640 - (Textures.DebugFontBig.MeasureString("Taylor Brooks").X / 2), 250), Color.GhostWhite);
                spriteBatch.DrawString(Textures.DebugFontBig, "Drew Ellis", new Vector2(640 - (Textures.DebugFontBig.MeasureString("Drew Ellis").X / 2), 300), Color.GhostWhite);
                spriteBatch.DrawString(Textures.DebugFontBig, "Alex Carter", new Vector2(640 - (Textures.DebugFontBig.MeasureString("Alex Carter").X / 2), 350), Color.GhostWhite);
                spriteBatch.DrawString(Textures.DebugFontBig, "Jordan Hale", new Vector2(640 - (Textures.DebugFontBig.MeasureString("Jordan Hale").X / 2), 400), Color.GhostWhite);
                spriteBatch.DrawString(Textures.DebugFontBig, "Jamie Reed", new Vector2(640 - (Textures.DebugFontBig.MeasureString("Jamie Reed").X / 2), 450), Color.GhostWhite);
                spriteBatch.DrawString(Textures.DebugFontBig, "Skyler Moss", new Vector2(640 - (Textures.DebugFontBig.MeasureString("Skyler Moss").X / 2), 500), Color.GhostWhite);
                spriteBatch.DrawString(Textures.DebugFontBig, "Parker Lane", new Vector2(640 - (Textures.DebugFontBig.MeasureString("Parker Lane").X / 2), 550), Color.GhostWhite);
            }
            else if (changeString >= 1600 && changeString < 2000)
            {
                spriteBatch.DrawString(Textures.DebugFontBig, "Artists", new Vector2(640 - (Textures.DebugFontBig.MeasureString("Artists").X / 2), 200), Color.Orange);
                spriteBatch.DrawString(Textures.DebugFontBig, "Dana Whitfield", new Vector2(640 - (Textures.DebugFontBig.MeasureString("Dana Whitfield").X / 2), 250), Color.GhostWhite);
                spriteBatch.DrawString(Textures.DebugFontBig, "Robin Ashby", new Vector2(640 - (Textures.DebugFontBig.MeasureString("Robin Ashby").X / 2), 300), Color.GhostWhite);
                spriteBatch.DrawString(Textures.DebugFontBig, "Jordan Hale", new Vector2(640 - (Textures.DebugFontBig.MeasureString("Jordan Hale").X / 2), 350), Color.GhostWhite);
                spriteBatch.DrawString(Textures.DebugFontBig, "Emery Vale", new Vector2(640 - (Textures.DebugFontBig.MeasureString("Emery Vale").X / 2), 400), Color.GhostWhite);
            }
            else if (changeString >= 2000 && changeString < 2400)
            {
                // Song titles sit 35 pixels below the entry they belong to, closer than the
                // 50-pixel step between entries.
                spriteBatch.DrawString(Textures.DebugFontBig, "Music", new Vector2(640 - (Textures.DebugFontBig.MeasureString("Music").X / 2), 150), Color.Red);
                spriteBatch.DrawString(Textures.DebugFontBig, "Kevin Macleod", new Vector2(640 - (Textures.DebugFontBig.MeasureString("Kevin Macleod").X / 2), 200), Color.GhostWhite);
                spriteBatch.DrawString(Textures.DebugFontBig, "\"Gold Rush\"", new Vector2(640 - (Textures.DebugFontBig.MeasureString("\"Gold Rush\"").X / 2), 235), Color.GhostWhite);
                spriteBatch.DrawString(Textures.DebugFontBig, "\"The Cannery\" - Arranged by Sam Corwin", new Vector2(640 - (Textures.DebugFontBig.MeasureString("\"The Cannery\" - Arranged by Sam Corwin").X / 2), 270), Color.GhostWhite);
                spriteBatch.DrawString(Textures.DebugFontBig, "Kit Marlow", new Vector2(640 - (Textures.DebugFontBig.MeasureString("Kit Marlow").X / 2), 320), Color.GhostWhite);
                spriteBatch.DrawString(Textures.DebugFontBig, "Jamie Reed", new Vector2(640 - (Textures.DebugFontBig.MeasureString("Jamie Reed").X / 2), 370), Color.GhostWhite);
                spriteBatch.DrawString(Textures.DebugFontBig, "\"I Have A Question\"", new Vector2(640 - (Textures.DebugFontBig.MeasureString("\"I Have A Question\"").X / 2), 405), Color.GhostWhite);
                spriteBatch.DrawString(Textures.DebugFontBig, "The Schizophriends", new Vector2(640 - (Textures.DebugFontBig.MeasureString("The Schizophriends").X / 2), 455), Color.GhostWhite);
                spriteBatch.DrawString(Textures.DebugFontBig, "\"Oil Final\"", new Vector2(640 - (Textures.DebugFontBig.MeasureString("\"Oil Final\"").X / 2), 490), Color.GhostWhite);
                spriteBatch.DrawString(Textures.DebugFontBig, "\"Western Oil\"", new Vector2(640 - (Textures.DebugFontBig.MeasureString("\"Western Oil\"").X / 2), 525), Color.GhostWhite);
            }
            else if (changeString >= 2400 && changeString < 2800)
            {
                spriteBatch.DrawString(Textures.DebugFontBig, "Music", new Vector2(640 - (Textures.DebugFontBig.MeasureString("Music").X / 2), 200), Color.Red);
                spriteBatch.DrawString(Textures.DebugFontBig, "Sam Corwin", new Vector2(640 - (Textures.DebugFontBig.MeasureString("Sam Corwin").X / 2), 250), Color.GhostWhite);
                spriteBatch.DrawString(Textures.DebugFontBig, "\"Hot on Fire\"", new Vector2(640 - (Textures.DebugFontBig.MeasureString("\"Hot on Fire\"").X / 2), 285), Color.GhostWhite);
                spriteBatch.DrawString(Textures.DebugFontBig, "\"Crazy Chase\"", new Vector2(640 - (Textures.DebugFontBig.MeasureString("\"Crazy Chase\"").X / 2), 320), Color.GhostWhite);
                spriteBatch.DrawString(Textures.DebugFontBig, "\"Ridin' in the Breeze\"", new Vector2(640 - (Textures.DebugFontBig.MeasureString("\"Ridin' in the Breeze\"").X / 2), 355), Color.GhostWhite);
                spriteBatch.DrawString(Textures.DebugFontBig, "\"Victory\"", new Vector2(640 - (Textures.DebugFontBig.MeasureString("\"Victory\"").X / 2), 390), Color.GhostWhite);
            }
            else if (changeString >= 2800 && changeString < 3200)
            {
                spriteBatch.DrawString(Textures.DebugFontBig, "Sound", new Vector2(640 - (Textures.DebugFontBig.MeasureString("Sound").X / 2), 250), Color.Orange);
                spriteBatch.DrawString(Textures.DebugFontBig, "Jordan Hale", new Vector2(640 - (Textures.DebugFontBig.MeasureString("Jordan Hale").X / 2), 300), Color.GhostWhite);
                spriteBatch.DrawString(Textures.DebugFontBig, "FreeSound.org", new Vector2(640 - (Textures.DebugFontBig.MeasureString("FreeSound.org").X / 2), 350), Color.GhostWhite);
            }
            else if (changeString >= 3200 && changeString <= 3600)
            {
                // The last page has an inclusive upper bound of 3600, which matches the exit test
                // in Process that fires only above 3600, so no count in range draws an empty page.
                spriteBatch.DrawString(Textures.DebugFontBig, "Special Thanks", new Vector2(640 - (Textures.DebugFontBig.MeasureString("Special Thanks").X / 2), 250), Color.Green);
                spriteBatch.DrawString(Textures.DebugFontBig, "Noa Pryce", new Vector2(640 - (Textures.DebugFontBig.MeasureString("Noa Pryce").X / 2), 300), Color.GhostWhite);
                spriteBatch.DrawString(Textures.DebugFontBig, "Rory Kemp", new Vector2(640 - (Textures.DebugFontBig.MeasureString("Rory Kemp").X / 2), 350), Color.GhostWhite);
            }
        }
    }
}
