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
            Tiles = new Tile[20, 20];
        }
    }
}
