/*
 * An on-screen keyboard: a 13-by-8 character grid stored as letters[column, row], which the player
 * walks with directional decisions and confirms cell by cell to build Word. Process runs once per
 * frame to move the cursor or edit Word, and Draw renders Word, the grid and the cursor from the
 * same xPos and yPos. Done becomes true on OK or cancel, and cancel also sets Word to null.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace OilGame
{
    public class WordInputScreen
    {
        public String Word { get; set; }
        public bool Done { get; set; }
        private int xPos;
        private int yPos;
        /// <summary>
        /// Columns 0-3 hold uppercase, 4-7 lowercase and 8-12 symbols on rows 0-6; row 7 holds
        /// digits in columns 0-9 and the BACK, CANCEL and OK buttons in columns 10-12, whose stored
        /// spaces are never typed.
        /// </summary>
        private int[,] letters;

        public WordInputScreen()
        {
            Word = "";
            Done = false;
            xPos = 0;
            yPos = 0;
            letters = new int[13, 8];
            // Initialize all letters to space
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 13; j++)
                {
                    letters[j, i] = ' ';
                }
            }
            // Add letters to the letters array
            for (int row = 0; row < 7; row++)
            {
                // Row r gets four letters starting at 4r; row 6 has only 26 - 24 = 2 left, so it
                // holds Y and Z (and y, z), and the Min keeps the loop from running past Z.
                for (int col = 0; col < (int)MathHelper.Min(4, ('Z' - 'A' + 1) - 4 * row); col++)
                {
                    letters[col, row] = 'A' + 4 * row + col;         // Upppercase Letters
                    letters[col + 4, row] = 'a' + 4 * row + col;     // Lowercase Letters
                }
            }
            // Add numbers to the letters array
            for (int col = 0; col < 10; col++)
            {
                letters[col, 7] = '0' + col;                        // Numbers
            }
            // Add symbols to the letters array
            for (int row = 0; row < 7; row++)
            {
                // k = row * 5 + col runs 0..34 over the five symbol columns, and each range adds k
                // to a base so punctuation follows in ASCII order: k 0-14 from '!' give '!'..'/',
                // 15-21 from '+' give ':'..'@', 22-27 from 'E' give '['..'`', and 28-31 from '_'
                // give '{'..'~'. k 32-34 keep j at 0 and stay spaces. E.g. row 3, col 0 is k 15,
                // and '+' + 15 = ':'.
                for (int col = 0; col < 5; col++)
                {
                    int j = 0;
                    if (row * 5 + col <= 14) { j = '!'; }
                    else if (row * 5 + col <= 21) { j = '+'; }
                    else if (row * 5 + col <= 27) { j = 'E'; }
                    else if (row * 5 + col <= 31) { j = '_'; }

                    if (j > 0)
                    {
                        letters[col + 8, row] = j + 5 * row + col;       // Symbols
                    }
                }
            }
        }

        public void Process()
        {
            // Only the first decision found this frame is handled, checked in the order shown.
            if (Globals.IsKeyPressed(Enums.Decision.Down))
            {
                yPos = (yPos + 1) % 8;
            }
            else if (Globals.IsKeyPressed(Enums.Decision.Up))
            {
                // Adding 7 and taking mod 8 steps up with wrap, so row 0 goes to row 7; column
                // moves do the same with 12 and 13.
                yPos = (yPos + 7) % 8;
            }
            else if (Globals.IsKeyPressed(Enums.Decision.Right))
            {
                xPos = (xPos + 1) % 13;
            }
            else if (Globals.IsKeyPressed(Enums.Decision.Left))
            {
                xPos = (xPos + 12) % 13;
            }
            else if (Globals.IsKeyPressed(Enums.Decision.Confirm))
            {
                // True for every cell except the three buttons on row 7, columns 10 to 12.
                if (xPos < 10 || yPos < 7)
                {
                    Word = Word + (char)letters[xPos, yPos];
                }
                else if (xPos == 10)
                {
                    if (Word.Length > 0)
                    {
                        Word = Word.Remove(Word.Length - 1);
                    }
                }
                else if (xPos == 11)
                {
                    Word = null;
                    Done = true;
                }
                else if (xPos == 12)
                {
                    Done = true;
                }
            }
            else if (Globals.IsKeyPressed(Enums.Decision.Cancel))
            {
                Word = null;
                Done = true;
            }
            else
            {
                // Check for Backspace keystroke
                KeyboardState kS = Globals.KeyboardState;
                // Keyboard Backspace is checked only when no decision fired, and it acts once per
                // press: the key must be down now and up in the previous state.
                if (kS.IsKeyDown(Keys.Back))
                {
                    if (!Globals.OldKeyboardState.IsKeyDown(Keys.Back))
                    {
                        if (Word.Length > 0) { Word = Word.Remove(Word.Length - 1); }
                    }
                }
            }
        }

        public void Draw(GameTime gameTime, GraphicsDevice graphicsDevice, SpriteBatch spriteBatch)
        {
            if (Word != null)
            {
                spriteBatch.DrawString(Textures.DebugFont, Word, new Vector2(200, 200), Color.White);
                // The cursor sprite is mirrored and placed right after the measured text width,
                // marking where the next character goes.
                spriteBatch.Draw(Textures.MenuCursor, new Vector2(200 + Textures.DebugFont.MeasureString(Word).X, 200), null, Color.White,
                    0f, Vector2.Zero, 1f, SpriteEffects.FlipHorizontally, 0f);
            }

            for (int col = 0; col < 13; col++)
            {
                for (int row = 0; row < 8; row++)
                {
                    Color c = Color.White;
                    if (col == xPos && row == yPos)
                    {
                        c = Color.Red;
                    }
                    // Cells sit 32 px apart from (300, 300); the button labels are wider than one
                    // cell, so CANCEL shifts 32 px right and OK 96 px right, e.g. OK sits at x =
                    // 300 + 12 * 32 + 96 = 780.
                    if (col < 10 || row < 7)
                    {
                        spriteBatch.DrawString(Textures.DebugFont, "" + (char)letters[col, row],
                            new Vector2(300 + col * 32, 300 + row * 32), c);
                    }
                    else if (col == 10)
                    {
                        spriteBatch.DrawString(Textures.DebugFont, "BACK",
                            new Vector2(300 + col * 32, 300 + row * 32), c);
                    }
                    else if (col == 11)
                    {
                        spriteBatch.DrawString(Textures.DebugFont, "CANCEL",
                            new Vector2(300 + col * 32 + 32, 300 + row * 32), c);
                    }
                    else if (col == 12)
                    {
                        spriteBatch.DrawString(Textures.DebugFont, "OK",
                            new Vector2(300 + col * 32 + 96, 300 + row * 32), c);
                    }
                }
            }

            // The cursor is drawn 11 px left of the cell's x, with the same button offsets as the
            // labels, e.g. cell (2, 1) puts it at (353, 332).
            if (xPos < 10 || yPos < 7)
            {
                spriteBatch.Draw(Textures.MenuCursor, new Vector2(300 + xPos * 32 - 11, 300 + yPos * 32), Color.White);
            }
            else if (xPos == 10)
            {
                spriteBatch.Draw(Textures.MenuCursor, new Vector2(300 + xPos * 32 - 11, 300 + yPos * 32), Color.White);
            }
            else if (xPos == 11)
            {
                spriteBatch.Draw(Textures.MenuCursor, new Vector2(300 + xPos * 32 + 32 - 11, 300 + yPos * 32), Color.White);
            }
            else if (xPos == 12)
            {
                spriteBatch.Draw(Textures.MenuCursor, new Vector2(300 + xPos * 32 + 96 - 11, 300 + yPos * 32), Color.White);
            }
        }
    }
}
