/*
 * A walkable block that releases an enemy of its configured type after a delay, then stops
 * counting. It can be burned away like the arrow trap. Its Data slots are Type (enemy type, where
 * 0 disables spawning), Durable, TimeToSpawn and Direction. Once ReleasedEnemy is set the timer no
 * longer advances, so no further enemy appears unless that flag is cleared from outside.
 */
using Microsoft.Xna.Framework;
using System;

namespace OilGame.Blocks
{
    public class EnemySpawnerBlock : IBlock
    {
        /// <summary>
        /// Counts ProcessTile calls toward the spawn threshold of TimeToSpawn * ActionTime.
        /// </summary>
        private int timer;
        public Enums.BlockType BlockType
        {
            get
            {
                return Enums.BlockType.EnemySpawner;
            }
        }
        public int IgnitionTime
        {
            get
            {
                // Durable 0 gives an ignition time of 20, and any other value gives 0, as in
                // ArrowTrapBlock.
                if(Data[1] == 0)
                    return 20;
                return 0;
            }
        }
        public int MaxFuelPoints
        {
            get
            {
                if (Data[1] == 0)
                    return 200;
                return 1;
            }
        }
        public bool BlocksPlayer
        {
            // Players can walk over the spawner.
            get { return false; }
        }
        public bool Explodable
        {
            get
            {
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
        public bool ReleasedEnemy { get; set; }

        public EnemySpawnerBlock(int[] data)
        {
            // The defaults are enemy type 1, durable 0 (burnable with 200 fuel), TimeToSpawn 8 and
            // direction 0.
            Data = new int[] { 1, 0, 8, 0 };
            for (int i = 0; i < Data.Length; i++)
            {
                if (i < data.Length)
                {
                    Data[i] = data[i];
                }
            }

            DataInfo = new string[] { "Type", "Durable", "TimeToSpawn", "Direction" };

            FuelPoints = MaxFuelPoints;
            // The timer starts at TimeToSpawn rather than 0. With TimeToSpawn 8 and an ActionTime
            // of 10, the threshold is 80, so the spawn comes after 72 calls.
            timer = Data[2];
        }

        public void ProcessTile(Microsoft.Xna.Framework.GameTime gameTime, Scenes.PlayableLevel level, Location loc)
        {
            if(!ReleasedEnemy)
                timer++;
            // A Type of 0 never spawns, however long the timer runs.
            if (timer >= Data[2] * Globals.ActionTime && Data[0] > 0)
            {
                // The enemy is placed on this tile, faces the Direction slot and is flagged true
                // on creation.
                level.Enemies.Add(new Enemy((Enums.EnemyType)Data[0], loc.Section, loc.Position.X, loc.Position.Y, (Enums.Direction)Data[3], true));
                // Subtracting, rather than zeroing, keeps any overshoot and leaves the timer below
                // the threshold.
                timer -= Data[2] * Globals.ActionTime;
                ReleasedEnemy = true;
            }

            // The tile becomes empty once fuel reaches zero, even if no enemy has been released
            // yet.
            if (FuelPoints <= 0)
                loc.Section.Tiles[loc.Position.X, loc.Position.Y].Block = new EmptyBlock(new int[] { 0 });
        }
    }
}
