using Microsoft.Xna.Framework;


namespace OilGame
{
    public class Location
    {
        public LevelSection Section { get; set; }
        public Point Position { get; set; }
        public Point LocFraction { get; set; }

        public Location()
        {
            Section = new LevelSection();
            Position = new Point();
            LocFraction = new Point();
        }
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
        public SectionPoint ToSectionPoint()
        {
            SectionPoint sPoint = new SectionPoint();
            sPoint.Section = Section;
            int x = 0;
            int y = 0;

            x += Position.X * 32;
            y += Position.Y * 32;
            x += LocFraction.X * 32 / 4;
            y += LocFraction.Y * 32 / 4;
            
  
            sPoint.Position = new Point(x,y);
            return sPoint;
        }
    }
}
