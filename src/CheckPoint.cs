/*
 * Holds the location of a checkpoint, set once through the constructor.
 */
using Microsoft.Xna.Framework.Graphics;
using OilGame.Scenes;

namespace OilGame
{
    public class CheckPoint
    {
        public Location Location;

        public CheckPoint (Location loc)
        {
            this.Location = loc;
        }

    }
}
