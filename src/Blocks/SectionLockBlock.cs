/*
 * Defines a fixed, non-explodable barrier that stays in place until the level reports an enemy
 * kill and no enemy is left in the barrier's own section. At that point ProcessTile clears the
 * tile to an empty block and queues a crumble effect at the same spot, so each lock opens for its
 * own section rather than for the whole level.
 */
using Microsoft.Xna.Framework;
using OilGame.Scenes;

namespace OilGame.Blocks
{
    public class SectionLockBlock : IBlock
    {
        public Enums.BlockType BlockType {
            get {
                return Enums.BlockType.SectionLock;
            }
        }

        public int IgnitionTime {
            get {
                return 0;
            }
        }

        public int MaxFuelPoints {
            get {
                return 0;
            }
        }

        public bool BlocksPlayer {
            get {
                return true;
            }
        }

        public bool Explodable {
            get {
                return false;
            }
        }

        public Enums.Direction FlammableDirection {
            get {
                return Enums.Direction.None;
            }
        }

        public int FuelPoints { get; set; }

        public int[] Data { get; set; }

        public string[] DataInfo { get; set; }

        public int Animation {
            get {
                return Data [0];
            }
        }
		
        public int AnimFrame { get; set; }

        /// <summary>
        /// Keeps only the first data value, which Animation returns; an empty array leaves it at 0.
        /// </summary>
        public SectionLockBlock (int[] data)
        {
            Data = new int[1];
            for (int i = 0; i < Data.Length; i++) {
                if (i < data.Length) {
                    Data [i] = data [i];
                }
            }
            DataInfo = new string[]{ "Type" };
        }
        

        public void ProcessTile (GameTime gameTime, Scenes.PlayableLevel level, Location loc)
        {
            // The section scan runs only on updates where EnemyKilled is set.
            if(level.EnemyKilled) {
            	bool open = true;
                // Any enemy located in this section keeps the lock shut; for example, with one
                // enemy left elsewhere and none here, the lock opens.
                foreach (var enemy in level.Enemies) {
                    if(enemy.Location.Section == loc.Section) {
            			open = false;
                        break;
                	}
                }
				if(open) {
					Tile curTile = loc.Section.Tiles [loc.Position.X, loc.Position.Y];
                    curTile.Block = new EmptyBlock (new int[]{ 0 });
                    level.Effects.Add (new Effect (Enums.EffectType.Crumble, loc.Section, loc.Position.X, loc.Position.Y, Globals.ActionTime * 3, Globals.ActionTime * 15, 0));
				}
            }
        }
    }
}
