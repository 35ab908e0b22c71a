/*
 * A timed effect pinned to a tile, holding its frame time, total duration, elapsed time and hitbox
 * size for whatever code animates and expires it.
 */
using Microsoft.Xna.Framework;

namespace OilGame
{
    public class Effect
    {
        public Location Location { get; set; }
        private Enums.EffectType effectType;
        public Enums.EffectType EffectType { get { return effectType; } }
        public int LastingTime { get; set; }
        public int CurrentTime { get; set; }
        public int FrameTime { get; set; }
        public int Hitbox { get; set; }

        /// <summary>
        /// The location gets no sub-tile fraction, so it sits on the tile corner. CurrentTime
        /// starts at 0.
        /// </summary>
        public Effect(Enums.EffectType type, LevelSection section, int x, int y, int frameTime, int time, int hitbox)
        {
            effectType = type;
            Location = new Location(section, x, y);
            FrameTime = frameTime;
            LastingTime = time;
            Hitbox = hitbox;
        }

        public SectionPoint GetSectionPoint()
        {
            return Location.ToSectionPoint();
        }
    }
}
