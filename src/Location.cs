/*
 * A position within a level section, made of a tile coordinate plus a sub-tile fraction counted in
 * TILE_PIECES steps. ToSectionPoint turns it into a pixel point inside the section.
 */
using Microsoft.Xna.Framework;


namespace OilGame
{
    public class Location
    {
        public LevelSection Section { get; set; }
        public Point Position { get; set; }
        public Point LocFraction { get; set; }

        /// <summary>
        /// The parameterless constructor gives the location its own new, separate LevelSection.
        /// </summary>
        public Location()
        {
            Section = new LevelSection();
            Position = new Point();
            LocFraction = new Point();
        }
        /// <summary>
        /// This overload leaves LocFraction at (0,0), the tile's top-left corner.
        /// </summary>
        public Location(LevelSection section, int x, int y)
        {
            Section = section;
            Position = new Point(x, y);
        }
        public Location(LevelSection section, int x, int y, int fracX, int fracY)
        {
            Section = section;
            Position = new Point(x, y);
            LocFraction = new Point(fracX, fracY);
        }
        /// <summary>
        /// For Position (2,3) and LocFraction (1,0), x = 2 * TILE_WIDTH + TILE_WIDTH / TILE_PIECES
        /// and y = 3 * TILE_LENGTH. The code multiplies before dividing, so only the final integer
        /// division truncates.
        /// </summary>
        public SectionPoint ToSectionPoint()
        {
            SectionPoint sPoint = new SectionPoint();
            sPoint.Section = Section;
            int x = 0;
            int y = 0;

            x += Position.X * Enums.TILE_WIDTH;
            y += Position.Y * Enums.TILE_LENGTH;
            x += LocFraction.X * Enums.TILE_WIDTH / Enums.TILE_PIECES;
            y += LocFraction.Y * Enums.TILE_LENGTH / Enums.TILE_PIECES;
            
  
            sPoint.Position = new Point(x,y);
            return sPoint;
        }
    }
}
