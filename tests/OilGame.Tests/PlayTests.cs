/*
 * Plays stage 1 through whole runs: winning, dying and retrying, pausing, recording and replaying,
 * extra lives and enemies. It also covers the lock rules and the fallback for a broken level file.
 * Each test drives PlayableLevel frame by frame through Drive and waits on game phases with
 * Drive.Until, which fails after 3000 frames. Results are read from Globals, from the level's
 * menus and from the files written under ProfileData, Replays and Data.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework.Input;
using OilGame.Scenes;
using Xunit;

namespace OilGame.Tests
{
    public class PlayTests : StageTest
    {
        /// <summary>
        /// Holding Right reaches the hint; Enter dismisses it; holding Right again reaches the win.
        /// </summary>
        private static void WalkToTheWinBlock(PlayableLevel level)
        {
            Drive.Until(level, () => level.GamePhase == Enums.GamePhase.Hint, Keys.Right);
            Drive.Press(level, Keys.Enter);
            Drive.Until(level, () => level.GamePhase == Enums.GamePhase.GameWon, Keys.Right);
        }

        [Fact]
        public void WinningStage1SavesItsStatsForThePlayMenuAndOpensTheLocksItMeets()
        {
            string lockDir = Path.Combine("Data", "LevelLock");
            // The lock file is written before the play menu is built, so that menu reads level 2
            // as locked.
            Directory.CreateDirectory(lockDir);
            File.WriteAllText(Path.Combine(lockDir, "2.txt"), "1|0\n1|1|0|0\n");
            try
            {
                PlayMenuScene menu = new PlayMenuScene();
                Assert.True(Globals.levelLocks[2].getIsLocked());
                Globals.CurrentLevel = 2;
                Globals.NextScene = null;
                Drive.Press(menu, Keys.Enter);
                // Enter on a locked level opens nothing.
                Assert.Null(Globals.NextScene);

                PlayableLevel level = StartStage1();
                Drive.Until(level, () => level.GamePhase == Enums.GamePhase.Hint, Keys.Right);
                HintMenu hint = Assert.IsType<HintMenu>(level.currentMenu);
                // The hint menu's choices are the lines of stage 1's hint file.
                Assert.Equal(File.ReadAllLines(Path.Combine("Data", "Hints", "1.txt")), hint.Choices);
                Drive.Press(level, Keys.Enter);
                Drive.Until(level, () => level.GamePhase == Enums.GamePhase.GameWon, Keys.Right);
                Assert.IsType<WinMenu>(level.currentMenu);
                Assert.Equal(100, level.Player.Points);
                int time = level.IngameTime;

                Drive.Press(level, Keys.Enter);
                Drive.Until(level, () => Globals.NextScene is PlayMenuScene);
                // The profile line records the run's time twice and the 100 points, so one win
                // sets times played, times cleared and best time to 1, 1 and this time.
                Assert.Equal("1|1|1|" + time + "|100|" + time, File.ReadAllText(Path.Combine("ProfileData", "1.txt")).Trim());
                // Winning stage 1 opens the lock of level 2 that it meets.
                Assert.True(Globals.hasOpened[2]);

                // The stats text is checked on a fresh play menu built after ForgetStats, and
                // level 2 is now unlocked.
                ForgetStats();
                Globals.CurrentLevel = 1;
                menu = new PlayMenuScene();
                string shown = (string)typeof(PlayMenuScene).GetField("informationToInput", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(menu);
                Assert.Contains("Times Played:  1\n", shown);
                Assert.Contains("Times Cleared:  1\n", shown);
                Assert.Contains("Best Time:  " + time + "\n", shown);
                Assert.False(Globals.levelLocks[2].getIsLocked());
            }
            finally
            {
                // Runs even if an assertion fails, so later tests do not see the lock file.
                Directory.Delete(lockDir, true);
            }
        }

        [Fact]
        public void DeathOpensTheGameOverMenuAndRetryStartsTheStageAgain()
        {
            PlayableLevel level = StartStage1();
            // Walking up from 2,10 to y 8 leaves Normal oil on 2,9.
            Drive.Until(level, () => level.Player.Location.Position.Y == 8, Keys.Up);
            Drive.Until(level, () => level.Player.Action == Enums.PlayerAction.Idle);
            Assert.Equal(Enums.OilType.Normal, TileAt(level, 2, 9).Oil.OilType);

            // Fire set on the start tile reaches the player, ending in GameOver with Dead.
            TileAt(level, 2, 10).FireIntensity = 800;
            Drive.Until(level, () => level.GamePhase == Enums.GamePhase.GameOver);
            Assert.Equal(Enums.PlayerAction.Dead, level.Player.Action);
            Assert.Equal(new[] { "Retry", "Quit" }, Assert.IsType<GameOverMenu>(level.currentMenu).Choices);

            Drive.Press(level, Keys.Enter);
            Drive.Until(level, () => Globals.NextScene != null);
            PlayableLevel again = Assert.IsType<PlayableLevel>(Globals.NextScene);
            Assert.Equal(Enums.GamePhase.Start, again.GamePhase);
            // Retry counts a second attempt for stage 1.
            Assert.Equal(2, Globals.attempts[1]);
        }

        [Fact]
        public void EscPausesContinueGoesOnAndQuitLeavesForThePlayMenu()
        {
            PlayableLevel level = StartStage1();
            Drive.Press(level, Keys.Escape);
            Drive.Until(level, () => level.GamePhase == Enums.GamePhase.Pause);
            Assert.IsType<PauseMenu>(level.currentMenu);
            int time = level.IngameTime;
            Drive.Frame(level);
            // While paused, a frame does not advance IngameTime.
            Assert.Equal(time, level.IngameTime);

            Drive.Press(level, Keys.Enter);
            Drive.Until(level, () => level.GamePhase == Enums.GamePhase.Play);
            Assert.Null(level.currentMenu);
            Drive.Frame(level);
            // After Continue, each frame adds 1 to IngameTime.
            Assert.Equal(time + 1, level.IngameTime);

            Drive.Press(level, Keys.Escape);
            Drive.Until(level, () => level.GamePhase == Enums.GamePhase.Pause);
            // Two Downs select Quit, the third choice.
            Drive.Press(level, Keys.Down);
            Drive.Press(level, Keys.Down);
            Drive.Press(level, Keys.Enter);
            Drive.Until(level, () => Globals.NextScene != null);
            Assert.IsType<PlayMenuScene>(Globals.NextScene);
            // Quitting still writes stage 1's profile file.
            Assert.True(File.Exists(Path.Combine("ProfileData", "1.txt")));
        }

        [Fact]
        public void AFinishedRunWithReplaysOnIsListedAndPlaysBackToTheSameOutcome()
        {
            Globals.Replays = true;
            PlayableLevel level = StartStage1();
            WalkToTheWinBlock(level);
            int time = level.IngameTime;
            Drive.Press(level, Keys.Enter);
            Drive.Until(level, () => Globals.NextScene != null);
            // With replays on, a won run leaves exactly one file in Replays/1.
            string replay = Assert.Single(Directory.GetFiles(Path.Combine("Replays", "1")));

            Drive.Press(Globals.NextScene, Keys.Tab);
            ReplayMenuScene replays = Assert.IsType<ReplayMenuScene>(Globals.NextScene);
            // Down selects the listed replay; its recorded time must fall within a minute of now.
            Drive.Press(replays, Keys.Down);
            DateTime listed = (DateTime)typeof(ReplayMenuScene).GetField("time", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(replays);
            Assert.InRange(DateTime.Now - listed, TimeSpan.Zero, TimeSpan.FromMinutes(1));

            Globals.NextScene = null;
            Drive.Press(replays, Keys.Enter);
            PlayableLevel playback = Assert.IsType<PlayableLevel>(Globals.NextScene);
            Drive.Until(playback, () => playback.GamePhase == Enums.GamePhase.GameWon);
            // Playback reaches the same time and points as the live run.
            Assert.Equal(time, playback.IngameTime);
            Assert.Equal(100, playback.Player.Points);
            Assert.Equal("Go to First Replay", playback.currentMenu.Choices[1]);
        }

        [Fact]
        public void TheReplayMenuStaysWithinStages1To75AndLeavesForThePlayMenu()
        {
            Globals.CurrentLevel = 75;
            ReplayMenuScene replays = new ReplayMenuScene();
            // Up stops at 75.
            Drive.Press(replays, Keys.Up);
            Assert.Equal(75, Globals.CurrentLevel);
            Drive.Press(replays, Keys.Escape);
            Assert.IsType<PlayMenuScene>(Globals.NextScene);

            Globals.CurrentLevel = 1;
            // Down stops at 1.
            Drive.Press(replays, Keys.Down);
            Assert.Equal(1, Globals.CurrentLevel);

            Directory.CreateDirectory(Path.Combine("Replays", "2"));
            // Up moves from 1 to 2.
            Drive.Press(replays, Keys.Up);                                  // a replay folder left empty
            Assert.Equal(2, Globals.CurrentLevel);
            Globals.NextScene = null;
            // Enter on a level whose replay folder is empty opens nothing.
            Drive.Press(replays, Keys.Enter);
            Assert.Null(Globals.NextScene);
        }

        [Fact]
        public void AnExtraLifeRespawnsThePlayerAtItsCheckpointOnce()
        {
            PlayableLevel level = StartStage1();
            // The extra life sits on the start tile, 2,10.
            level.Collectibles.Add(new Collectible(Enums.CollectibleType.ExtraLife, level.LevelChunks[0], 2, 10));
            Drive.Until(level, () => level.Player.Location.Position.Y == 8, Keys.Up);
            Drive.Until(level, () => level.Player.Action == Enums.PlayerAction.Idle);
            Assert.NotNull(level.ActiveCheckPoint);

            // Fire on the player's tile with a life held starts ReloadCheckpoint rather than
            // dying.
            TileAt(level, 2, 8).FireIntensity = 800;
            Drive.Frame(level);
            Assert.Equal(Enums.GamePhase.ReloadCheckpoint, level.GamePhase);
            Drive.Until(level, () => level.GamePhase == Enums.GamePhase.Play);
            // The player returns to 2,10 and the checkpoint is used up.
            Assert.Equal(new Microsoft.Xna.Framework.Point(2, 10), level.Player.Location.Position);
            Assert.Null(level.ActiveCheckPoint);
            Drive.Frame(level);                                             // the arrival puts out the fire around it

            // With no life left, fire now leads to Dying.
            TileAt(level, 2, 10).FireIntensity = 800;
            Drive.Frame(level);
            Assert.Equal(Enums.GamePhase.Dying, level.GamePhase);
        }

        [Fact]
        public void AnEnemyThatReachesThePlayerKillsAndFireKillsAnEnemy()
        {
            PlayableLevel level = StartStage1();
            level.Enemies.Add(new Enemy(Enums.EnemyType.Patroller, level.LevelChunks[0], 10, 3, Enums.Direction.Down));
            // The first enemy stands in fire; the second walks up toward the player at 2,10.
            TileAt(level, 10, 3).FireIntensity = 800;
            level.Enemies.Add(new Enemy(Enums.EnemyType.Patroller, level.LevelChunks[0], 2, 13, Enums.Direction.Up));

            Drive.Frame(level);
            // One frame removes the burning enemy.
            Assert.Single(level.Enemies);
            Drive.Until(level, () => level.GamePhase == Enums.GamePhase.Dying);
            // The second enemy reaching the player causes BurstDeath.
            Assert.Equal(Enums.PlayerAction.BurstDeath, level.Player.Action);
        }

        [Fact]
        public void ALockOpensOnlyWhenEveryConditionIsMet()
        {
            Globals.totalPoints[3] = 300;
            Globals.numberOfWins[4] = 1;
            Globals.bestTime[5] = 500;

            // The third argument is a points threshold: met by 300 and missed by 301 when
            // totalPoints[3] is 300.
            Assert.False(new LevelLock(true, 0, 301, new Conditions[0]).CheckUnlock());
            Assert.True(new LevelLock(true, 0, 300, new Conditions[0]).CheckUnlock());

            // A completion condition needs a win on its level: level 4 has one and level 6 none.
            Assert.True(Lock(new Conditions(4, (int)Enums.CompletionType.LevelCompletion, 0, 0)).CheckUnlock());
            Assert.False(Lock(new Conditions(6, (int)Enums.CompletionType.LevelCompletion, 0, 0)).CheckUnlock());
            Assert.True(Lock(new Conditions(3, (int)Enums.CompletionType.Points, 300, 0)).CheckUnlock());
            Assert.False(Lock(new Conditions(3, (int)Enums.CompletionType.Points, 301, 0)).CheckUnlock());
            // A time condition passes when the best time is at or under its limit: 500 against 500
            // passes, 500 against 499 fails.
            Assert.True(Lock(new Conditions(5, (int)Enums.CompletionType.Time, 0, 500)).CheckUnlock());
            Assert.False(Lock(new Conditions(5, (int)Enums.CompletionType.Time, 0, 499)).CheckUnlock());

            // One unmet condition fails the whole lock.
            Assert.False(Lock(new Conditions(4, (int)Enums.CompletionType.LevelCompletion, 0, 0),
                new Conditions(5, (int)Enums.CompletionType.Time, 0, 499)).CheckUnlock());
        }

        private static LevelLock Lock(params Conditions[] conditions)
        {
            // The count passed equals the number of conditions, with a points threshold of 0.
            return new LevelLock(true, conditions.Length, 0, conditions);
        }

        [Fact]
        public void ABrokenLevelFileLoadsTheEmptyDebugLevel()
        {
            string path = Path.Combine("Data", "Levels", "74.txt");
            // A level file that cannot be read whole falls back to the Debug level.
            File.WriteAllText(path, "Broken|0|1|0|0|\n0|0|0|0|0|-1|\n");
            try
            {
                BasicLevel level = new BasicLevel();
                level.Load(74);
                Assert.Equal("Debug", level.LevelName);
                Assert.False(level.Loaded);
                Assert.Single(level.LevelChunks);
                // The fallback has one empty section; the far corner 19,19 shows it spans 20 by
                // 20.
                Assert.Equal(Enums.BlockType.Empty, level.LevelChunks[0].Tiles[19, 19].Block.BlockType);
            }
            finally
            {
                // Deleted even on failure so stage 74 is not left broken.
                File.Delete(path);
            }
        }
    }
}
