/*
 * Holds an enemy's tile location, kind, current action with its elapsed tick count, and facing
 * direction, and turns these into a finer position for the current tick. GetSectionPoint starts
 * from the location's section point. While the enemy is walking or jumping, it shifts that point
 * toward Direction in proportion to ActionTime, so a caller sees the enemy part of the way between
 * tiles. Action and ActionTime are set from outside this class, which only reads them.
 */
using System;
using OilGame.Scenes;
using static OilGame.Enums;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace OilGame
{
    public class Enemy
    {
        #region Properties

        public Location Location { get; set; }
        public Location SpawnerLocation { get; set; }

        public EnemyType EnemyType { get; set; }

        /// <summary>
        /// What's the enemy doing on the current tick?
        /// </summary>
        public EnemyAction Action { get; set; }

        /// <summary>
        /// A counter to discern how long the enemy has performed its action. 
        /// </summary>
        public int ActionTime { get; set; }

        /// <summary>
        /// Only relevant for walking and jumping. Shows direction enemy is 'facing'
        /// </summary>
        public Direction Direction { get; set; }

        public Decision Decision { get; set; }

        /// <summary>
        /// Motion of the enemy
        /// </summary>
        public int AnimationTime { get; set; }

        public bool IsKillable { get { return true; } }

        #endregion Properties

        public Enemy(EnemyType type)
        {
            this.Location = new Location();
            this.EnemyType = type;
        }

        public Enemy(EnemyType type, LevelSection section, int x, int y, Direction dir)
        {
            this.Location = new Location(section, x, y);
            this.EnemyType = type;
            this.Direction = dir;
        }

        /// <summary>
        /// Works like the previous constructor but also records the starting tile as
        /// SpawnerLocation, which the other constructors leave unset.
        /// </summary>
        public Enemy(EnemyType type, LevelSection section, int x, int y, Direction dir, bool fromSpawner)
        {
            this.Location = new Location(section, x, y);
            this.EnemyType = type;
            this.Direction = dir;
            this.SpawnerLocation = new Location(section, x, y);
        }

        /// <summary>
        /// Converts section and position of Location into a SectionPoint,
        /// which takes into account subtile coords.
        /// </summary>
        public SectionPoint GetSectionPoint()
        {
            SectionPoint sp = this.Location.ToSectionPoint();
            int x = sp.Position.X;
            int y = sp.Position.Y;
            // A walk moves at most 32 units. The offset is 32 * ActionTime / (2 *
            // Globals.ActionTime) with integer division, so if Globals.ActionTime were 10, an
            // ActionTime of 5 gives 160 / 20 = 8 and an ActionTime of 20 gives the full 32.
            if (this.Action == EnemyAction.Walk)
            {
                if (this.Direction == Direction.Up || this.Direction == Direction.Left)
                {
                    Extensions.MoveInDirection(this.Direction, (32 * this.ActionTime / (Globals.ActionTime * 2)), ref x, ref y);
                }
                else
                {
                    Extensions.MoveInDirection(this.Direction, (32 * this.ActionTime / (Globals.ActionTime * 2)), ref x, ref y);
                }
            }
            else if (this.Action == EnemyAction.Jump)
            {
                // A jump covers jumpLen times the walking distance over the same time. With the
                // same numbers as above, an ActionTime of 5 gives 320 / 20 = 16.
                int jumpLen = 2;
                if (this.Direction == Direction.Up || this.Direction == Direction.Left)
                {
                    Extensions.MoveInDirection(this.Direction, (32 * jumpLen * this.ActionTime / (Globals.ActionTime * 2)), ref x, ref y);
                }
                else
                {
                    Extensions.MoveInDirection(this.Direction, (32 * jumpLen * this.ActionTime / (Globals.ActionTime * 2)), ref x, ref y);
                }
            }
            // Point is a value type, so the shifted x and y count only once they are written back
            // into sp. Any other action returns the unshifted point.
            sp.Position = new Point(x, y);
            return sp;
        }
    }
}
