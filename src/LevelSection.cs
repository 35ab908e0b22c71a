/*
 * One TOTAL_SECTION_X by TOTAL_SECTION_Y grid of tiles with eight neighbour slots; a null slot
 * means no section lies that way.
 */
using Microsoft.Xna.Framework;

namespace OilGame
{
    public class LevelSection
    {
        public LevelSection[] AdjacentSegments { get; set; }

        public Tile[,] Tiles { get; set; }

        public LevelSection ()
        {
            AdjacentSegments = new LevelSection[8];
            Tiles = new Tile[Enums.TOTAL_SECTION_X, Enums.TOTAL_SECTION_Y];
        }
    }
}
