/*
 * Supplies the title and choice labels for the menu shown when the player fails, with MenuChoice
 * and AnimTime left at 0 for callers to drive.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace OilGame.Scenes
{
    public class GameOverMenu : IMenu
    {
        public string Name {
            get {
                return "Oops!";
            }
        }
        
        private string[] choices;
        public string[] Choices {
            get { return choices; }
        }
        
        public int MenuChoice { get; set; }
        public int AnimTime { get; set; }
        
        public GameOverMenu ()
        {
            choices = new string[2];
            choices[0] = "Retry";
            choices[1] = "Quit";
        }

        /// <summary>
        /// Replay variant with three entries, so Quit sits at index 2 instead of 1 as in the
        /// parameterless form.
        /// </summary>
        public GameOverMenu (bool lastReplay)
        {
            choices = new string[3];
            choices[0] = "Restart";
            if (lastReplay) {
                choices[1] = "Go to First Replay";
            } else {
                choices[1] = "Go to Next Replay";
            }
            choices[2] = "Quit";
        }
    }
}
