/*
 * Checks fire, block and floor rules on stage 1 by rewriting single tiles of its first section and
 * running frames until an effect shows. Frames runs a fixed count where exact timing matters, and
 * Drive.Until runs until a state appears. Counts are given in Globals.ActionTime units, so the
 * checks follow its value.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using OilGame.Scenes;
using Xunit;

namespace OilGame.Tests
{
    /// <summary>
    /// The rules of fire, blocks and floors, on stage 1 (start at 2,10) with tiles set by the test.
    /// </summary>
    public class RulesTests : StageTest
    {
        /// <summary>
        /// Runs count frames with no keys held.
        /// </summary>
        private static void Frames(PlayableLevel level, int count)
        {
            for (int i = 0; i < count; i++)
                Drive.Frame(level);
        }

        [Fact]
        public void FireSpreadsAlongOilOnlyAndBurnsOut()
        {
            PlayableLevel level = StartStage1();
            for (int x = 10; x <= 12; x++)
                TileAt(level, x, 3).Oil.OilType = Enums.OilType.Normal;
            TileAt(level, 10, 3).FireIntensity = 800;

            // Fire moves along the oiled 10 to 12 but never to the unoiled 13,3 or 10,2.
            Drive.Until(level, () => TileAt(level, 12, 3).FireIntensity == 800);
            Assert.Equal(-1, TileAt(level, 13, 3).FireIntensity);
            Assert.Equal(-1, TileAt(level, 10, 2).FireIntensity);

            // Burning out leaves intensity -1 and removes the oil.
            Drive.Until(level, () => TileAt(level, 12, 3).FireIntensity == -1);
            Assert.Equal(Enums.OilType.None, TileAt(level, 12, 3).Oil.OilType);
            Assert.Equal(-1, TileAt(level, 13, 3).FireIntensity);
        }

        [Fact]
        public void ABurningTorchLowersTheTorchRemovedBlocksOfItsColourForItsTime()
        {
            PlayableLevel level = StartStage1();
            // Torch data { 2, 5, 0 } matches TorchRemoved blocks whose first value is 2 (12,3) and
            // not 1 (13,3).
            TileAt(level, 10, 3).Block = Tile.CreateBlock(Enums.BlockType.Torch, new[] { 2, 5, 0 });
            TileAt(level, 12, 3).Block = Tile.CreateBlock(Enums.BlockType.TorchRemoved, new[] { 2, 0 });
            TileAt(level, 13, 3).Block = Tile.CreateBlock(Enums.BlockType.TorchRemoved, new[] { 1, 0 });
            Drive.Frame(level);
            // Before the torch burns, its matching block blocks the player.
            Assert.True(TileAt(level, 12, 3).Block.BlocksPlayer);

            TileAt(level, 10, 3).FireIntensity = 800;
            Drive.Frame(level);
            Assert.False(TileAt(level, 12, 3).Block.BlocksPlayer);
            Assert.True(TileAt(level, 13, 3).Block.BlocksPlayer);

            // With 5 in the torch's data, the block stays lowered for 5 × ActionTime − 1 frames
            // and rises afterward.
            Frames(level, 5 * Globals.ActionTime - 1);
            Assert.False(TileAt(level, 12, 3).Block.BlocksPlayer);
            Drive.Until(level, () => TileAt(level, 12, 3).Block.BlocksPlayer);
        }

        [Fact]
        public void ARegeneratorStopsBlockingWhenBurntAndGrowsBack()
        {
            PlayableLevel level = StartStage1();
            TileAt(level, 10, 3).Block = Tile.CreateBlock(Enums.BlockType.Regenerator, new int[1]);
            TileAt(level, 10, 3).FireIntensity = 800;

            Drive.Until(level, () => !TileAt(level, 10, 3).Block.BlocksPlayer);
            // 700 more frames after burning, the regenerator still lets the player through; it
            // blocks again later.
            Frames(level, 700);
            Assert.False(TileAt(level, 10, 3).Block.BlocksPlayer);
            Drive.Until(level, () => TileAt(level, 10, 3).Block.BlocksPlayer);
        }

        [Fact]
        public void AnExplosionBlockBurnsAwayAndSetsItsNeighboursOnFire()
        {
            PlayableLevel level = StartStage1();
            TileAt(level, 10, 3).Block = Tile.CreateBlock(Enums.BlockType.Explosion, new int[1]);
            TileAt(level, 10, 3).FireIntensity = 800;

            // Diagonal neighbours 9,2 and 11,4 catch fire, the block becomes Empty, and 12,3, two
            // tiles away, stays unlit.
            Drive.Until(level, () => TileAt(level, 9, 2).FireIntensity == 800 && TileAt(level, 11, 4).FireIntensity == 800);
            Assert.Equal(Enums.BlockType.Empty, TileAt(level, 10, 3).Block.BlockType);
            Assert.Equal(-1, TileAt(level, 12, 3).FireIntensity);
        }

        [Fact]
        public void APowerBallShootsTheCollectedOilOntoAnOilTrapButNotOntoABasicBlock()
        {
            PlayableLevel level = StartStage1();
            level.Collectibles.Add(new Collectible(Enums.CollectibleType.PowerBall, level.LevelChunks[0], 2, 10));
            level.Collectibles.Add(new Collectible(Enums.CollectibleType.FastOil, level.LevelChunks[0], 2, 10));
            TileAt(level, 2, 13).Block = Tile.CreateBlock(Enums.BlockType.OilTrap, new int[1]);
            TileAt(level, 2, 7).Block = Tile.CreateBlock(Enums.BlockType.Basic, new int[1]);
            // Both collectibles lie on the start tile, so one frame collects them.
            Drive.Frame(level);
            Assert.True(level.Player.PowerBall);

            // The first shot goes down to the oil trap at 2,13 and paints it with the collected
            // Fast oil.
            Drive.Press(level, Keys.X);
            Assert.Single(level.Bullets);
            Drive.Until(level, () => level.Bullets.Count == 0 && level.Player.Action == Enums.PlayerAction.Idle);
            Assert.Equal(Enums.OilType.Fast, TileAt(level, 2, 13).Oil.OilType);

            level.Player.Direction = Enums.Direction.Up;
            Drive.Press(level, Keys.X);
            Assert.Single(level.Bullets);
            Drive.Until(level, () => level.Bullets.Count == 0);
            // Aimed up at the basic block at 2,7, the shot leaves no oil.
            Assert.Equal(Enums.OilType.None, TileAt(level, 2, 7).Oil.OilType);
        }

        [Fact]
        public void SpikesUnderThePlayerKillOnceTheyRise()
        {
            PlayableLevel level = StartStage1();
            TileAt(level, 2, 10).Floor = Tile.CreateFloor(Enums.FloorType.Spiked, new[] { 64, 64, 0 });

            // Spikes with data { 64, 64, 0 } are harmless for 60 frames and later kill the player.
            Frames(level, 60);
            Assert.Equal(Enums.GamePhase.Play, level.GamePhase);
            Drive.Until(level, () => level.GamePhase == Enums.GamePhase.Dying);
            Assert.Equal(Enums.PlayerAction.BurstDeath, level.Player.Action);
        }

        [Fact]
        public void AForceFloorTumblesThePlayerOnToAStopFloor()
        {
            PlayableLevel level = StartStage1();
            TileAt(level, 2, 11).Floor = Tile.CreateFloor(Enums.FloorType.ForceDirection, new[] { (int)Enums.Direction.Down });
            TileAt(level, 2, 15).Floor = Tile.CreateFloor(Enums.FloorType.StopDirection, new int[1]);

            Drive.Press(level, Keys.Down);
            // One Down press onto the force floor carries the player on to 2,15, and 20 frames
            // later it is still there and idle.
            Drive.Until(level, () => level.Player.Location.Position.Y == 15 && level.Player.Location.LocFraction == Point.Zero);
            Frames(level, 20);
            Assert.Equal(new Point(2, 15), level.Player.Location.Position);
            Assert.Equal(Enums.PlayerAction.Idle, level.Player.Action);
        }

        [Fact]
        public void AnOilGeyserPutsItsOilOnItsTileEveryPeriodAfterItsOffset()
        {
            PlayableLevel level = StartStage1();
            TileAt(level, 10, 3).Floor = Tile.CreateFloor(Enums.FloorType.OilGeyser, new[] { (int)Enums.OilType.Fast, 8, 0 });
            TileAt(level, 12, 3).Floor = Tile.CreateFloor(Enums.FloorType.OilGeyser, new[] { (int)Enums.OilType.Fast, 8, 10 });

            // Oil appears after period × ActionTime − offset frames: the 12,3 geyser (offset 10)
            // is dry at 8 × ActionTime − 11 and wet one frame later.
            Frames(level, 8 * Globals.ActionTime - 11);
            Assert.Equal(Enums.OilType.None, TileAt(level, 12, 3).Oil.OilType);
            Drive.Frame(level);
            Assert.Equal(Enums.OilType.Fast, TileAt(level, 12, 3).Oil.OilType);
            // The 10,3 geyser (offset 0) is dry at 8 × ActionTime − 1 frames and wet at 8 ×
            // ActionTime.
            Frames(level, 9);
            Assert.Equal(Enums.OilType.None, TileAt(level, 10, 3).Oil.OilType);
            Drive.Frame(level);
            Assert.Equal(Enums.OilType.Fast, TileAt(level, 10, 3).Oil.OilType);
        }
    }
}
