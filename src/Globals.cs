/*
 * Holds static state shared across the game: the current and next scene, per-level statistics
 * arrays, settings and keyboard input helpers. The input helpers look up the keys bound to a
 * Decision in Controls and compare KeyboardState against OldKeyboardState. For pressed and
 * released checks to report one-frame edges, both states must be updated every frame before any
 * query is made.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using OilGame.Scenes;

namespace OilGame
{
    public class Globals
    {
        public static IScene CurrentScene { get; set; }
        public static IScene NextScene { get; set; }

        /// <summary>
        /// Every per-level array holds indexes 0 to 75, so a level index of 76 or more throws.
        /// </summary>
        public const int MAX_LEVELS = 76;
        public static int[] numberOfWins = new int[MAX_LEVELS];
        public static bool[] hasOpened = new bool[MAX_LEVELS];
        public static int[] timePlayed = new int[MAX_LEVELS];
        public static int[] totalPoints = new int[MAX_LEVELS];
        public static int[] attempts = new int[MAX_LEVELS];
        public static int[] bestTime = new int[MAX_LEVELS];
        public static int CurrentLevel { get; set; }
        public static LevelLock[] levelLocks;

        public static bool Replays { get; set; }
        public static Enums.Difficulty DifficultySetting { get; set;}
        public static int ActionTime { get { return 8; } }

        /// <summary>
        /// Indexed by the cast Decision value, and each list holds the alternative keys bound to
        /// that command.
        /// </summary>
        public static List<Keys>[] Controls { get; set; }
        public static KeyboardState KeyboardState { get; set; }
        public static KeyboardState OldKeyboardState { get; set; }

        public static bool IsKeyDown(Enums.Decision command)
        {
            for (int i = 0; i < Controls[(int)command].Count; i++)
            {
                if (KeyboardState.IsKeyDown(Controls[(int)command][i]))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Pressing a second bound key while another bound key is already held still returns true.
        /// </summary>
        public static bool IsKeyPressed(Enums.Decision command)
        {
            for (int i = 0; i < Controls[(int)command].Count; i++)
            {
                if (KeyboardState.IsKeyDown(Controls[(int)command][i]) && !OldKeyboardState.IsKeyDown(Controls[(int)command][i]))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Releasing one of two held bound keys returns true, even though the command remains held.
        /// </summary>
        public static bool IsKeyReleased(Enums.Decision command)
        {
            for (int i = 0; i < Controls[(int)command].Count; i++)
            {
                if (!KeyboardState.IsKeyDown(Controls[(int)command][i]) && OldKeyboardState.IsKeyDown(Controls[(int)command][i]))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
