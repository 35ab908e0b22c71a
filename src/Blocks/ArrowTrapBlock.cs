/*
 * A wall block that fires arrow projectiles into the level on a repeating countdown and removes
 * itself once its fuel points run out. Its Data slots are Direction, Durable, Speed, Distance and
 * Offset. The Durable slot sets how much fuel it has, how long it takes to ignite and whether it
 * can be exploded.
 */
using Microsoft.Xna.Framework;

namespace OilGame.Blocks
{
    public class ArrowTrapBlock : IBlock
    {
        public Enums.BlockType BlockType
        {
            get
            {
                return Enums.BlockType.ArrowTrap;
            }
        }
        public int IgnitionTime
        {
            get
            {
                // A Durable value of 0 gives an ignition time of 20. Any other value gives 0.
                if (Data[1] == 0)
                    return 20;
                return 0;
            }
        }
        public int MaxFuelPoints
        {
            get
            {
                // Durable 0 starts the block with 200 fuel points. Any other value gives it 1.
                if (Data[1] == 0)
                    return 200;
                return 1;
            }
        }
        public bool BlocksPlayer
        {
            get { return true; }
        }
        public bool Explodable
        {
            get
            {
                // Explosions affect Durable values below 2, which includes negatives. The default
                // of 2 resists them.
                return Data[1] < 2;
            }
        }
        public Enums.Direction FlammableDirection
        {
            get { return Enums.Direction.None; }
        }
        public int FuelPoints { get; set; }
        public int[] Data { get; set; }
        public string[] DataInfo { get; set; }

        public int Animation { get { return Data[0]; } }
        public int AnimFrame { get; set; }

        private int waitTime;

        public ArrowTrapBlock(int[] data)
        {
            // Per-slot defaults are direction 0, durable 2, speed 8, distance 10 and offset 0.
            // Supplied values overwrite the leading slots. Extra values are ignored, and a short
            // array keeps the remaining defaults.
            Data = new int[] { 0, 2, 8, 10, 0 };
            for (int i = 0; i < Data.Length; i++)
            {
                if (i < data.Length)
                {
                    Data[i] = data[i];
                }
            }
            DataInfo = new string[] { "Direction", "Durable", "Speed", "Distance", "Offset" };

            // This must come after the copy, because MaxFuelPoints reads Data[1].
            FuelPoints = MaxFuelPoints;
            // Offset delays the first shot. waitTime drops by one on each ProcessTile call.
            waitTime = Data[4];
        }

        public void ProcessTile(GameTime gameTime, Scenes.PlayableLevel level, Location loc)
        {
            // With offset 0 the first call takes waitTime to -1 and fires at once. After that it
            // reloads to ActionTime * Speed calls, so speed 8 means 8 * ActionTime calls between
            // arrows.
            waitTime--;
            if (waitTime <= 0)
            {
                // The arrow starts on this tile and heads in the Direction slot. It receives
                // Distance (Projectile stores it times four as its range), frame speed 8 and
                // ActionTime as its movement time.
                level.Bullets.Add(new Projectile(Enums.ProjectileType.Arrow,
                    loc.Section, loc.Position.X, loc.Position.Y, (Enums.Direction)Data[0], Data[3], 8, Globals.ActionTime));
                waitTime = Globals.ActionTime * Data[2];
            }
            
            // The fuel check runs after firing, so a trap can still shoot on the same call in
            // which it is replaced by an empty block.
            if (FuelPoints <= 0)
               loc.Section.Tiles[loc.Position.X, loc.Position.Y].Block = new EmptyBlock(new int[] { 0 });
        }
    }
}
