/*
 * Pairs a level section with a point position inside it.
 */
using Microsoft.Xna.Framework;

namespace OilGame
{
    public class SectionPoint
    {
        public LevelSection Section { get; set; }
        public Point Position { get; set; }
    }
}
