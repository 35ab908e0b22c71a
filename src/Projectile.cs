/*
 * A moving projectile that starts on a tile and is drawn offset along its direction in proportion
 * to its elapsed time. LastingRange, CurrentRange and CurrentTime are left for the level update
 * code to advance.
 */
using Microsoft.Xna.Framework;

namespace OilGame
{
    public class Projectile
    {
        public Location Location { get; set; }
        public Enums.ProjectileType ProjectileType { get; set; }
        public int LastingRange { get; set; }
        public int CurrentRange { get; set; }
        public int CurrentTime { get; set; }
        public Enums.Direction Direction { get; set; }
        public int FrameSpeed { get; set; }
        public int ActionTime { get; set; }

        public Projectile(Enums.ProjectileType type, LevelSection section, int x, int y, Enums.Direction dir, int time, int newFrameSpeed, int movementTime)
        {
            ProjectileType = type;
            Location = new Location(section, x, y);
            Direction = dir;
            // The range is four times the given value. The arrow trap's default Distance of 10
            // gives 40.
            LastingRange = time*4;
            FrameSpeed = newFrameSpeed;
            ActionTime = movementTime;
        }

        public SectionPoint GetSectionPoint()
        {
            SectionPoint sPoint = Location.ToSectionPoint();

            int ax = sPoint.Position.X;
            int ay = sPoint.Position.Y;

            // The offset grows by 32 pixels per ActionTime ticks. With CurrentTime at half of
            // ActionTime it is 16 pixels. ActionTime must not be 0, because it is the divisor.
            Extensions.MoveInDirection(Direction, 32 * CurrentTime/ActionTime, ref ax, ref ay);

            sPoint.Position = new Point(ax, ay);
            return sPoint;
        }
    }
}
