/*
 * Holds the title and choice labels for the pause menu, in a gameplay form with three choices and
 * a replay form with four. MenuChoice and AnimTime are left for the code that shows the menu to
 * set. "Quit" is at index 2 in the gameplay form and at index 3 in the replay form.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace OilGame.Scenes
{
    public class PauseMenu : IMenu
    {
        private string[] choices;
        public string Name
        {
            get { return title; }
        }
        public string[] Choices
        {
            get { return choices; }
        }
        public int MenuChoice { get; set; }
        public int AnimTime { get; set; }
        private string title;

        public PauseMenu()
        {
            title = "Game Paused";
            choices = new string[3];
            choices[0] = "Continue";
            choices[1] = "Restart";
            choices[2] = "Quit";
        }
        public PauseMenu(bool lastReplay)
        {
            title = "Replay Paused";
            choices = new string[4];
            choices[0] = "Continue";
            choices[1] = "Restart";
            // lastReplay switches the third choice to wrap back to the first replay rather than
            // advance to the next.
            if(lastReplay)
                choices[2] = "Go to First Replay";
            else
                choices[2] = "Go to Next Replay";
            choices[3] = "Quit";
        }
    }
}
