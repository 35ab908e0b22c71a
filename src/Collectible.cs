/*
 * Pairs a collectible type with a location and an animation frame counter that starts at 0.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using OilGame.Scenes;

namespace OilGame
{
    public class Collectible
    {
        public Location Location { get; set; }

        public Enums.CollectibleType CollectibleType { get; set; }

        public int AnimFrame { get; set; }
        
        /// <summary>
        /// Uses a default Location when the section and coordinates are not yet known.
        /// </summary>
        public Collectible (Enums.CollectibleType type)
        {
            Location = new Location ();
            CollectibleType = type;
        }

        public Collectible (Enums.CollectibleType type, LevelSection section, int x, int y)
        {
            Location = new Location (section, x, y);
            CollectibleType = type;
        }
    }
}
