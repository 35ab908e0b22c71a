/*
 * Drives the title, credits, play and replay menus one key press at a time and checks which scene
 * lands in Globals.NextScene and how Globals.CurrentLevel moves. Membership of the "Game"
 * collection shares GameFixture, so Game1 has run one frame before these scenes are built.
 */
using Microsoft.Xna.Framework.Input;
using OilGame.Scenes;
using Xunit;

namespace OilGame.Tests
{
    [Collection("Game")]
    public class MenuTests
    {
        [Fact]
        public void TitleEnterOpensPlayMenuAndSpaceOpensEditMenuOnLevel60()
        {
            // Space on the title moves CurrentLevel to 60 whatever it was.
            Globals.CurrentLevel = 1;
            Drive.Press(new SplashScene(), Keys.Enter);
            Assert.IsType<PlayMenuScene>(Globals.NextScene);

            Drive.Press(new SplashScene(), Keys.Space);
            Assert.IsType<EditMenuScene>(Globals.NextScene);
            Assert.Equal(60, Globals.CurrentLevel);
        }

        [Fact]
        public void TitleGoesToCreditsAfter500Frames()
        {
            SplashScene title = new SplashScene();
            Globals.NextScene = null;
            // Frame 499 still leaves NextScene null; frame 500 opens the credits.
            for (int i = 0; i < 499; i++)
                Drive.Frame(title);
            Assert.Null(Globals.NextScene);
            Drive.Frame(title);
            Assert.IsType<CreditMenuScene>(Globals.NextScene);
        }

        [Fact]
        public void CreditsEnterOpensPlayMenuAndEscReturnsToTitle()
        {
            Drive.Press(new CreditMenuScene(), Keys.Enter);
            Assert.IsType<PlayMenuScene>(Globals.NextScene);

            Drive.Press(new CreditMenuScene(), Keys.Escape);
            Assert.IsType<SplashScene>(Globals.NextScene);
        }

        [Fact]
        public void CreditsPagingBeforeTheFirstPageReturnsToTitle()
        {
            CreditMenuScene credits = new CreditMenuScene();
            Globals.NextScene = null;
            Drive.Press(credits, Keys.Right);
            // An empty Frame after each Press releases the key before the next check.
            Drive.Frame(credits);
            Assert.Null(Globals.NextScene);

            // From the second page, two Lefts step to the first page and then before it, which
            // returns to the title.
            Drive.Press(credits, Keys.Left);
            Drive.Press(credits, Keys.Left);
            Drive.Frame(credits);
            Assert.IsType<SplashScene>(Globals.NextScene);
        }

        [Fact]
        public void PlayMenuMovesWithinStages1To75()
        {
            Globals.CurrentLevel = 1;
            PlayMenuScene menu = new PlayMenuScene();
            Drive.Press(menu, Keys.Up);
            Assert.Equal(1, Globals.CurrentLevel);
            Drive.Press(menu, Keys.Down);
            Assert.Equal(2, Globals.CurrentLevel);
            // Right adds 10 (2 to 12) and Left subtracts 10 (12 to 2). A second Left would go
            // below 1, so it stops at 1; likewise, Right from 70 stops at 75.
            Drive.Press(menu, Keys.Right);
            Assert.Equal(12, Globals.CurrentLevel);
            Drive.Press(menu, Keys.Left);
            Drive.Press(menu, Keys.Left);
            Assert.Equal(1, Globals.CurrentLevel);

            Globals.CurrentLevel = 70;
            Drive.Press(menu, Keys.Right);
            Assert.Equal(75, Globals.CurrentLevel);
            Drive.Press(menu, Keys.Down);
            Assert.Equal(75, Globals.CurrentLevel);
            // The level is a static, so it is restored for later tests.
            Globals.CurrentLevel = 1;
        }

        [Fact]
        public void PlayMenuRTogglesReplaysTabOpensReplayMenuEscReturnsToTitle()
        {
            PlayMenuScene menu = new PlayMenuScene();
            bool before = Globals.Replays;
            Drive.Press(menu, Keys.R);
            Assert.Equal(!before, Globals.Replays);
            Drive.Press(menu, Keys.R);
            // Two presses of R restore Globals.Replays, so the test leaves the shared flag as it
            // found it.
            Assert.Equal(before, Globals.Replays);

            Drive.Press(menu, Keys.Tab);
            Assert.IsType<ReplayMenuScene>(Globals.NextScene);
            Drive.Press(menu, Keys.Escape);
            Assert.IsType<SplashScene>(Globals.NextScene);
        }
    }
}
