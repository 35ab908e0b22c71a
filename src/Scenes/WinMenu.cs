/*
 * Builds the choices for the menu shown after a level or a replay ends. The level-clear
 * constructor offers to move on only when the next level's file exists and that level's lock
 * conditions are now met. The replay constructor offers restart, the next or first replay, and
 * quit. The title depends on whether the next level's file exists.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace OilGame.Scenes
{
    public class WinMenu : IMenu
    {
        /// <summary>
        /// The path is fixed when the menu is created from Globals.CurrentLevel + 1, so later level
        /// changes do not affect Name or the choices.
        /// </summary>
        string path = "Data" + System.IO.Path.DirectorySeparatorChar + "Levels" + System.IO.Path.DirectorySeparatorChar + (Globals.CurrentLevel + 1) + ".txt";
        private string[] choices;

        #region Properties

        public string Name
        {
            get { if (System.IO.File.Exists(path)) { return "Stage Cleared!"; } else {return "Game Finished!";} }
        }

        public string[] Choices
        {
            get { return choices; }
        }

        public int MenuChoice
        {
            get;
            set;
        }

        public int AnimTime
        {
            get;
            set;
        }
        #endregion Properties

        public WinMenu()
        {
            if (System.IO.File.Exists(path) && Globals.levelLocks[(Globals.CurrentLevel + 1)].CheckUnlock())
            {
                choices = new string[3];
                choices[0] = "Go to next level";
                choices[1] = "Return to Stage Select";
                choices[2] = "Retry";
            }
            else
            {
                choices = new string[2];
                choices[0] = "Return to Stage Select";
                choices[1] = "Retry";
            }
        }

        public WinMenu(bool lastReplay)
        {
                choices = new string[3];
                choices[0] = "Restart";
                if (lastReplay)
                {
                    choices[1] = "Go to First Replay";
                }
                else
                {
                    choices[1] = "Go to Next Replay";
                }
                choices[2] = "Quit";
        }

        // Has no functions to call
    }
}
