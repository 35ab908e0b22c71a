/*
 * Exercises the level editor end to end on level 60: renaming and icon keys on the edit menu,
 * placing and saving elements through EditableLevel, reloading the saved file, and adding a
 * neighbouring section. Key input goes through Drive, so each step runs through a scene's Process.
 * The editor's non-public handlers are reached by reflection through Private and Call. Tests write
 * Names.txt, 60.txt and its temporary file on disk, so each test relies on Dispose having deleted
 * what the previous one left.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework.Input;
using OilGame.Scenes;
using Xunit;

namespace OilGame.Tests
{
    public class EditorTests : StageTest
    {
        /// <summary>
        /// Two lines per level: level 60's name is read at index 120 (60 × 2) and its icon at index
        /// 121.
        /// </summary>
        private static readonly string Names = Path.Combine("Data", "Levels", "Names.txt");
        private static readonly string Level60 = Path.Combine("Data", "Levels", "60.txt");

        public EditorTests()
        {
            // Set before any scene is built, so the edit menu, the editor and the play menu all
            // start on level 60.
            Globals.CurrentLevel = 60;
        }

        public override void Dispose()
        {
            // File.Delete does not throw when the file is absent, so each test can leave any
            // subset of these files.
            File.Delete(Names);
            File.Delete(Level60);
            // Deleting this path removes the symbolic link made by the failed-save test, not the
            // device it points at.
            File.Delete(Level60 + ".tmp");
            base.Dispose();
        }

        private static T Private<T>(object scene, string field)
        {
            // GetField returns null for a name that is not a non-public instance field, so a
            // renamed field surfaces here as a NullReferenceException.
            return (T)scene.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scene);
        }

        private static void Call(EditableLevel editor, string method, object argument)
        {
            // The argument is boxed into the parameter array; an exception thrown inside the
            // handler arrives wrapped in a TargetInvocationException.
            typeof(EditableLevel).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(editor, new[] { argument });
        }

        /// <summary>
        /// Types a word on the on-screen letters: each step is the keys to press before Enter.
        /// </summary>
        private static void Type(EditMenuScene menu, params Keys[][] steps)
        {
            // The cursor is not reset between steps, so each step moves relative to where the
            // previous one left it; an empty step just presses Enter on the current letter.
            foreach (Keys[] step in steps)
            {
                foreach (Keys key in step)
                    Drive.Press(menu, key);
                Drive.Press(menu, Keys.Enter);
            }
        }

        private static Keys[] Times(Keys key, int count)
        {
            // Times(key, 0) gives an empty step.
            Keys[] keys = new Keys[count];
            Array.Fill(keys, key);
            return keys;
        }

        [Fact]
        public void RenamingSavesTheNameForThePlayMenuAndCancelKeepsIt()
        {
            EditMenuScene menu = new EditMenuScene();
            // Space opens the word-input screen, which the menu holds in wordInput until OK or
            // Escape clears it.
            Drive.Press(menu, Keys.Space);
            Assert.NotNull(Private<WordInputScreen>(menu, "wordInput"));
            // A, then b (5 right), then c, then BACK (7 down, 4 right), then OK (2 right).
            Type(menu, new Keys[0], Times(Keys.Right, 5), Times(Keys.Right, 1), new[] { Keys.Down, Keys.Down, Keys.Down, Keys.Down,
                Keys.Down, Keys.Down, Keys.Down, Keys.Right, Keys.Right, Keys.Right, Keys.Right }, Times(Keys.Right, 2));
            Assert.Null(Private<WordInputScreen>(menu, "wordInput"));
            // Choosing OK writes the name at once, and a new PlayMenuScene reads it back from the
            // file.
            Assert.Equal("Ab", File.ReadAllLines(Names)[120]);
            // The play menu's entry for level 60 holds the name with a leading space.
            Assert.Equal(" Ab", Private<string[]>(new PlayMenuScene(), "levelNames")[60]);

            Drive.Press(menu, Keys.Space);
            // Enter on the first letter changes the typed word; Escape then discards it. Both the
            // file and a freshly built edit menu still show "Ab", so a cancel writes nothing.
            Type(menu, new Keys[0]);
            Drive.Press(menu, Keys.Escape);
            Assert.Null(Private<WordInputScreen>(menu, "wordInput"));
            Assert.Equal("Ab", File.ReadAllLines(Names)[120]);
            Assert.Equal("Ab", Private<string[]>(new EditMenuScene(), "levelNames")[60]);
        }

        [Fact]
        public void PCyclesTheLevelIconThroughTen()
        {
            EditMenuScene menu = new EditMenuScene();
            // The first press moves the icon from 0 to 1, and nine more wrap it back to 0, so the
            // icon takes ten values, 0 to 9.
            Drive.Press(menu, Keys.P);
            Assert.Equal("1", File.ReadAllLines(Names)[121]);
            for (int i = 0; i < 9; i++)
                Drive.Press(menu, Keys.P);
            Assert.Equal("0", File.ReadAllLines(Names)[121]);
        }

        [Fact]
        public void ALevelEditedAndSavedLoadsBackAndPlaysFromThePlayMenu()
        {
            // Enter on the edit menu hands the editor to Globals.NextScene rather than switching
            // scenes directly.
            Drive.Press(new EditMenuScene(), Keys.Enter);
            EditableLevel editor = Assert.IsType<EditableLevel>(Globals.NextScene);
            Assert.Equal(60, editor.LevelNum);

            Call(editor, "MenuClicked", 1);                                  // Block
            // The block submenu's index is the block type's value minus one.
            Call(editor, "MenuClicked", (int)Enums.BlockType.Torch - 1);      // Torch
            // Each Frame after a Press reports the key as released, so the next Press counts as a
            // fresh press. The saved torch data { 0, 1, 0 } at 3,4 is checked after reload.
            Drive.Press(editor, Keys.D);
            Drive.Frame(editor);
            Drive.Press(editor, Keys.W);
            Drive.Frame(editor);                                            // MaxTime 1
            Call(editor, "MapLeftMouseUp", new Location(editor.LevelChunks[0], 3, 4));
            Call(editor, "MenuClicked", 22);                                 // back Home
            Call(editor, "MenuClicked", 0);                                  // Ground
            // On the ground submenu the index equals the floor type's value.
            Call(editor, "MenuClicked", (int)Enums.FloorType.Spiked);
            Call(editor, "MapLeftMouseUp", new Location(editor.LevelChunks[0], 6, 6));
            // Each of these menus is used without choosing from it; the reload shows what the
            // defaults place: SuperSlow oil, fire at 800, a Point collectible and a Patroller
            // enemy.
            Call(editor, "GoToMenu", Enums.MenuType.Oil);
            Call(editor, "MapLeftMouseUp", new Location(editor.LevelChunks[0], 7, 7));
            Call(editor, "GoToMenu", Enums.MenuType.Fire);
            Call(editor, "MapLeftMouseUp", new Location(editor.LevelChunks[0], 8, 8));
            Call(editor, "GoToMenu", Enums.MenuType.Player);
            Call(editor, "MapLeftMouseUp", new Location(editor.LevelChunks[0], 2, 2));
            Call(editor, "GoToMenu", Enums.MenuType.Collectible);
            Call(editor, "MapLeftMouseUp", new Location(editor.LevelChunks[0], 9, 9));
            Call(editor, "GoToMenu", Enums.MenuType.Enemy);
            Call(editor, "MapLeftMouseUp", new Location(editor.LevelChunks[0], 10, 10));
            Call(editor, "GoToMenu", Enums.MenuType.Home);

            Directory.CreateDirectory(Path.Combine("Replays", "60"));
            // An empty file is enough to make the replay folder exist.
            File.WriteAllText(Path.Combine("Replays", "60", "2026-1-1-0-0-0-0.txt"), "");
            Call(editor, "MenuClicked", 9);                                  // Save
            // A successful save deletes level 60's replay folder.
            Assert.False(Directory.Exists(Path.Combine("Replays", "60")));
            Assert.True(File.Exists(Level60));

            BasicLevel saved = new BasicLevel();
            saved.Load(60);
            Assert.True(saved.Loaded);
            // Assert.Equal on the Data arrays compares contents, so all 400 tiles of the first
            // section must round-trip field by field.
            for (int x = 0; x < 20; x++)
            {
                for (int y = 0; y < 20; y++)
                {
                    Tile before = editor.LevelChunks[0].Tiles[x, y];
                    Tile after = saved.LevelChunks[0].Tiles[x, y];
                    Assert.Equal(before.Floor.FloorType, after.Floor.FloorType);
                    Assert.Equal(before.Floor.Data, after.Floor.Data);
                    Assert.Equal(before.Block.BlockType, after.Block.BlockType);
                    Assert.Equal(before.Block.Data, after.Block.Data);
                    Assert.Equal(before.Oil.OilType, after.Oil.OilType);
                    Assert.Equal(before.FireIntensity, after.FireIntensity);
                }
            }
            Assert.Equal(new[] { 0, 1, 0 }, saved.LevelChunks[0].Tiles[3, 4].Block.Data);
            Assert.Equal(Enums.FloorType.Spiked, saved.LevelChunks[0].Tiles[6, 6].Floor.FloorType);
            Assert.Equal(Enums.OilType.SuperSlow, saved.LevelChunks[0].Tiles[7, 7].Oil.OilType);
            Assert.Equal(800, saved.LevelChunks[0].Tiles[8, 8].FireIntensity);
            Assert.Equal(new Microsoft.Xna.Framework.Point(2, 2), saved.Player.Location.Position);
            Collectible point = Assert.Single(saved.Collectibles);
            Assert.Equal(Enums.CollectibleType.Point, point.CollectibleType);
            Assert.Equal(new Microsoft.Xna.Framework.Point(9, 9), point.Location.Position);
            Enemy enemy = Assert.Single(saved.Enemies);
            Assert.Equal(Enums.EnemyType.Patroller, enemy.EnemyType);
            Assert.Equal(new Microsoft.Xna.Framework.Point(10, 10), enemy.Location.Position);

            Call(editor, "MenuClicked", 10);
            Call(editor, "MenuClicked", 0);                                  // Exit
            // Exit replaces Globals.CurrentScene itself, not only NextScene.
            Assert.IsType<SplashScene>(Globals.CurrentScene);

            PlayMenuScene menu = new PlayMenuScene();
            // A level saved from the editor is unlocked in a new play menu and opens as a
            // PlayableLevel with the placed torch.
            Assert.False(Globals.levelLocks[60].getIsLocked());
            Drive.Press(menu, Keys.Enter);
            PlayableLevel level = Assert.IsType<PlayableLevel>(Globals.NextScene);
            Assert.Equal(Enums.BlockType.Torch, level.LevelChunks[0].Tiles[3, 4].Block.BlockType);
        }

        [Fact]
        public void ASaveThatCannotBeWrittenKeepsTheLevelItsReplaysAndItsUnsavedChanges()
        {
            File.WriteAllText(Level60, "saved before");
            Drive.Press(new EditMenuScene(), Keys.Enter);
            EditableLevel editor = Assert.IsType<EditableLevel>(Globals.NextScene);
            Call(editor, "GoToMenu", Enums.MenuType.Player);
            Call(editor, "MapLeftMouseUp", new Location(editor.LevelChunks[0], 2, 2));
            Call(editor, "GoToMenu", Enums.MenuType.Home);
            Directory.CreateDirectory(Path.Combine("Replays", "60"));
            // The temporary path points at /dev/full, where every write fails, so the save fails
            // at its temporary file.
            File.CreateSymbolicLink(Level60 + ".tmp", "/dev/full");             // a full disk

            Call(editor, "MenuClicked", 9);                                  // Save
            // After the failed write, the editor still marks the level unsaved, the replay folder
            // survives and 60.txt keeps its old text. Replays are removed and the level replaced
            // only once the temporary file is written.
            Assert.True(Private<bool>(editor, "unsaved"));
            Assert.True(Directory.Exists(Path.Combine("Replays", "60")));
            Assert.Equal("saved before", File.ReadAllText(Level60));
        }

        [Fact]
        public void ANewSectionBesideAnotherIsLinkedBothWays()
        {
            Drive.Press(new EditMenuScene(), Keys.Enter);
            EditableLevel editor = Assert.IsType<EditableLevel>(Globals.NextScene);
            LevelSection first = editor.LevelChunks[0];

            // Menu index 8 arms placing a new section; the next PlaceElement adds it.
            Call(editor, "MenuClicked", 8);                                  // New section
            Mouse.SetPosition(560, 400);                                     // left of the section
            // SpinUntil polls for up to 2000 ms until Mouse.GetState reports the new position, so
            // the mouse is in place before PlaceElement runs. A timeout returns false and is not
            // asserted.
            SpinWait.SpinUntil(() => Mouse.GetState().X == 560 && Mouse.GetState().Y == 400, 2000);
            Call(editor, "PlaceElement", editor.ScreenToLocation(560, 400));

            Assert.Equal(2, editor.LevelChunks.Count);
            LevelSection left = editor.LevelChunks[1];
            // AdjacentSegments is indexed by Direction, and both sections must point at each
            // other.
            Assert.Same(left, first.AdjacentSegments[(int)Enums.Direction.Left]);
            Assert.Same(first, left.AdjacentSegments[(int)Enums.Direction.Right]);
        }
    }
}
