/*
 * A menu titled "Hint: " whose choices are the given strings; ToArray copies them, so later
 * changes to the list do not reach the menu.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Linq;
namespace OilGame.Scenes
{
    public class HintMenu : IMenu
    {
        public string Name {
            get {
                return "Hint: ";
            }
        }
        
        private string[] choices;
        public string[] Choices {
            get { return choices; }
        }
        
        public int MenuChoice { get; set; }
        public int AnimTime { get; set; }
        
        public HintMenu (List<string> list)
        {
            choices = list.ToArray();
        }
    }
}
