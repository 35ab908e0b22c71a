/*
 * A flammable tile that burns away and later grows back. It starts with 200 fuel points and blocks
 * the player; ProcessTile watches for fuel reaching zero, then opens the tile, counts calls and
 * restores it once the count reaches 800. The blocksPlayer and ignitionTime fields are switched
 * together with the fuel, so IgnitionTime, BlocksPlayer and Animation all follow the burnt or
 * intact state.
 */
using OilGame.Scenes;
using Microsoft.Xna.Framework;

namespace OilGame.Blocks
{
    public class RegeneratorBlock : IBlock
    {
        /// <summary>
        /// Counts ProcessTile calls made while the block is burnt out and no longer blocking the
        /// player.
        /// </summary>
        private int regenTimer = 0;

        private int ignitionTime = 20;
        private bool blocksPlayer = true;

        public Enums.BlockType BlockType
        {
            get
            {
                return Enums.BlockType.Regenerator;
            }
        }

        public int IgnitionTime
        {
            get { return ignitionTime; }
        }

        public int MaxFuelPoints
        {
            get { return 200; }
        }

        public bool BlocksPlayer
        {
            get { return blocksPlayer; }
        }

        public bool Explodable
        {
            get { return true; }
        }

        public Enums.Direction FlammableDirection
        {
            get
            {
                return Enums.Direction.None;
            }
        }

        public int FuelPoints
        {
            get;
            set;
        }

        public int[] Data
        {
            get;
            set;
        }

        public string[] DataInfo
        {
            get;
            set;
        }

        /// <summary>
        /// Animation 1 is shown while intact and 0 once burnt out; the frame within it comes from
        /// AnimFrame.
        /// </summary>
        public int Animation
        {
            get
            {
                if (blocksPlayer)
                    return 1;
                else
                    return 0;
            }
        }

        public int AnimFrame
        {
            get;
            set;
        }

        public RegeneratorBlock(int[] data)
        {
            Data = new int[1];
            for (int i = 0; i < Data.Length; i++)
            {
                if (i < data.Length)
                {
                    Data[i] = data[i];
                }
            }
            DataInfo = new string[] { "Type" };
            FuelPoints = MaxFuelPoints;
        }

        public void ProcessTile(GameTime gameTime, PlayableLevel level, Location loc)
        {
            // Only an exhausted block does anything here; FuelPoints is lowered by other code, and
            // exactly zero is required.
            if (FuelPoints == 0)
            {
                // The first call after fuel runs out only switches the block open and returns, so
                // the timer starts counting on the next call.
                if (blocksPlayer)
                {
                    blocksPlayer = false;
                    ignitionTime = 0;
                    AnimFrame = 3;
                    return;
                }
                else
                {
                    regenTimer++;
                }
                

                // Regrowth follows the timer: frame 2 from 600, frame 1 from 780, frame 0 from
                // 790, and at 800 the block is restored with full fuel and ignition time 20.
                if (regenTimer >= 800)
                {
                    // Regrowth waits while the level's running-to tile holds this very block; the
                    // timer stays at 800 or more, so the check repeats on each call until that
                    // changes.
                    if (level.GetRunningToTile() != null && level.GetRunningToTile().Block == this)
                    { return; }
                    blocksPlayer = true;
                    FuelPoints = MaxFuelPoints;
                    regenTimer = 0;
                    AnimFrame = 0;
                    ignitionTime = 20;
                }
                else if (regenTimer >= 790)
                {
                    AnimFrame = 0;
                }
                else if (regenTimer >= 780)
                {
                    AnimFrame = 1;
                }
                else if (regenTimer >= 600)
                {
                    AnimFrame = 2;
                }
            }
        }
    }
}
