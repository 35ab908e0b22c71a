using System;
using System.IO;
using Microsoft.Xna.Framework.Input;
using OilGame.Scenes;
using Xunit;

namespace OilGame.Tests
{
    /// <summary>
    /// Starts each test with no stats in memory, and removes the ProfileData and Replays it wrote.
    /// </summary>
    [Collection("Game")]
    public abstract class StageTest : IDisposable
    {
        protected StageTest()
        {
            Globals.Replays = false;
            ForgetStats();
        }

        protected static void ForgetStats()
        {
            // Array.Clear zeroes the elements but keeps each array's length, so per-level indices
            // stay valid.
            Array.Clear(Globals.attempts);
            Array.Clear(Globals.numberOfWins);
            Array.Clear(Globals.bestTime);
            Array.Clear(Globals.totalPoints);
            Array.Clear(Globals.timePlayed);
            Array.Clear(Globals.hasOpened);
        }

        /// <summary>
        /// Enter on stage 1 of the Play Level menu, then the frames up to "GO!".
        /// </summary>
        protected static PlayableLevel StartStage1()
        {
            Globals.CurrentLevel = 1;
            Drive.Press(new PlayMenuScene(), Keys.Enter);
            PlayableLevel level = Assert.IsType<PlayableLevel>(Globals.NextScene);
            // Cleared after the type check, so a later look at NextScene sees only scenes
            // requested from here on.
            Globals.NextScene = null;
            Drive.Until(level, () => level.GamePhase == Enums.GamePhase.Play);
            return level;
        }

        protected static Tile TileAt(PlayableLevel level, int x, int y)
        {
            return level.LevelChunks[0].Tiles[x, y];
        }

        public virtual void Dispose()
        {
            // Paths are relative to the working directory, and the recursive delete also removes
            // any files inside them.
            foreach (string dir in new[] { "ProfileData", "Replays" })
            {
                if (Directory.Exists(dir))
                    Directory.Delete(dir, true);
            }
        }
    }
}
