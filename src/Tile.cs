/*
 * One grid cell of a level section, combining a floor, a block, a fire intensity and the oil lying
 * on it. The static factories turn stored type codes and data arrays into concrete block and floor
 * objects. Each concrete class fills its own defaults for missing data values. GetOilIgnitionTime
 * gives each oil type a fire rate derived from the maximum fire intensity and the action time.
 */
using Microsoft.Xna.Framework;

namespace OilGame
{
    public class Tile
    {
        public Floors.IFloor Floor { get; set; }
        public Blocks.IBlock Block { get; set; }
        public int FireIntensity { get; set; }  // -1 indicates there is no fire
        public TileOil Oil { get; set; }

        /// <summary>
        /// A blank tile has an empty block, a basic floor, no fire and no oil.
        /// </summary>
        public Tile()
        {
            Block = new Blocks.EmptyBlock(new int[] { 0 });
            Floor = new Floors.BasicFloor(new int[] { 0 });
            FireIntensity = -1;
            Oil = new TileOil();
        }
        public Tile(Enums.FloorType floorType, int[] floorData, Enums.BlockType blockType, int[] blockData, Enums.OilType oilType, int fireStage)
        {
            Floor = CreateFloor(floorType, floorData);
            Block = CreateBlock(blockType, blockData);
            // Any non-negative stage starts the fire at full MAX_FIRE_INTENSITY, so the stage's
            // own value is not kept. A negative stage means no fire.
            if (fireStage >= 0)
                FireIntensity = Enums.MAX_FIRE_INTENSITY;
            else
                FireIntensity = -1;
            Oil = new TileOil(oilType);
        }

        /// <summary>
        /// Unknown block codes fall back to EmptyBlock, so a bad code loads as an empty tile rather
        /// than failing.
        /// </summary>
        public static Blocks.IBlock CreateBlock(Enums.BlockType blockType, int[] data)
        {
            switch (blockType)
            {
                case Enums.BlockType.Empty:
                    return new Blocks.EmptyBlock(data);
                case Enums.BlockType.Basic:
                    return new Blocks.BasicBlock(data);
                case Enums.BlockType.Indestructible:
                    return new Blocks.IndestructibleBlock(data);
                case Enums.BlockType.OilTrap:
                    return new Blocks.OilTrapBlock(data);
                case Enums.BlockType.EnemySpawner:
                    return new Blocks.EnemySpawnerBlock(data);
                case Enums.BlockType.Burnable:
                    return new Blocks.BurnableBlock(data);
                case Enums.BlockType.Lighter:
                    return new Blocks.LighterBlock(data);
                case Enums.BlockType.Torch:
                    return new Blocks.TorchBlock(data);
                case Enums.BlockType.Total:
                    return new Blocks.TotalBlock(data);
                case Enums.BlockType.OneSide:
                    return new Blocks.OneSideBlock(data);
                case Enums.BlockType.Pipe:
                    return new Blocks.PipeBlock(data);
                case Enums.BlockType.ArrowTrap:
                    return new Blocks.ArrowTrapBlock(data);
                case Enums.BlockType.Timed:
                    return new Blocks.TimedBlock(data);
                case Enums.BlockType.Regenerator:
                    return new Blocks.RegeneratorBlock(data);
                case Enums.BlockType.ExplosionOnly:
                    return new Blocks.ExplosionOnlyBlock(data);
                case Enums.BlockType.Explosion:
                    return new Blocks.ExplosionBlock(data);
                case Enums.BlockType.Alchemic:
                    return new Blocks.AlchemicBlock(data);
                case Enums.BlockType.Fireworks:
                    return new Blocks.FireworksBlock(data);
                case Enums.BlockType.Win:
                    return new Blocks.WinBlock(data);
                case Enums.BlockType.TorchRemoved:
                    return new Blocks.TorchRemovedBlock(data);
                case Enums.BlockType.SectionLock:
                    return new Blocks.SectionLockBlock(data);
                case Enums.BlockType.Cannon:
                    return new Blocks.CannonBlock(data);
                default:
                    return new Blocks.EmptyBlock(data);
            }
        }

        /// <summary>
        /// Unknown floor codes fall back to BasicFloor.
        /// </summary>
        public static Floors.IFloor CreateFloor(Enums.FloorType floorType, int[] data)
        {
            switch (floorType)
            {
                case Enums.FloorType.Basic:
                    return new Floors.BasicFloor(data);
                case Enums.FloorType.NonFlammable:
                    return new Floors.NonFlammableFloor(data);
                case Enums.FloorType.RetainFire:
                    return new Floors.RetainFireFloor(data);
                case Enums.FloorType.Spiked:
                    return new Floors.SpikedFloor(data);
                case Enums.FloorType.HintBox:
                    return new Floors.HintBoxFloor(data);
                case Enums.FloorType.OilGeyser:
                    return new Floors.OilGeyserFloor(data);
                case Enums.FloorType.ForceDirection:
                    return new Floors.ForceDirectionFloor(data);
                case Enums.FloorType.StopDirection:
                    return new Floors.StopDirectionFloor(data);
                default:
                    return new Floors.BasicFloor(data);
            }
        }

        /// <summary>
        /// Rates scale with MAX_FIRE_INTENSITY / ActionTime: Fast gets 1x, SuperFast 5/4, SemiFast
        /// 3/4, Normal 1/2, Slow 1/4 and SuperSlow 1/8. Instant gets the full intensity undivided.
        /// Division runs left to right and truncates, so a base of 10 gives SemiFast 7 and
        /// SuperSlow 1.
        /// </summary>
        public static int GetOilIgnitionTime(Enums.OilType oilType)
        {
            switch (oilType)
            {
                case Enums.OilType.Normal:
                    return Enums.MAX_FIRE_INTENSITY / Globals.ActionTime / 2;
                case Enums.OilType.Fast:
                    return Enums.MAX_FIRE_INTENSITY / Globals.ActionTime;
                case Enums.OilType.SemiFast:
                    return Enums.MAX_FIRE_INTENSITY / Globals.ActionTime * 3 / 4;
                case Enums.OilType.Slow:
                    return Enums.MAX_FIRE_INTENSITY / Globals.ActionTime / 4;
                case Enums.OilType.SuperFast:
                    return Enums.MAX_FIRE_INTENSITY / Globals.ActionTime * 5 / 4;
                case Enums.OilType.SuperSlow:
                    return Enums.MAX_FIRE_INTENSITY / Globals.ActionTime / 8;
                case Enums.OilType.Instant:
                    return Enums.MAX_FIRE_INTENSITY;
            }
            // Oil types without a case, such as None, give a rate of 0.
            return 0;
        }
    }
}
