/*
 * Drives the game through key presses to check that options and high scores outlive their
 * in-memory values. Options changed on the options screen are written to GameOptions.sav on
 * leaving and restored after being reset, and the new mouse speed reaches both play and the
 * editor.
 */
using System.IO;
using System.Xml.Linq;
using MahjongMoves;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace MahjongMoves.Tests
{
    public class OptionsTests : BoardTest
    {
        [Fact]
        public void ChangedOptionsAreSavedOnLeavingAndUsedByTheNextStartAndGame()
        {
            Open(0);
            float before = StickTravel();
            // The distance the stick moves the cursor at the starting mouse speed is the baseline
            // for the later ratio checks.
            Assert.True(before > 0);
            Quit();

            game.Press(Keys.Down, Keys.Enter);
            OptionsMenuScreen options = game.Top<OptionsMenuScreen>();
            game.Step(0.1, 15);

            game.Press(Keys.Right, Keys.Down);
            game.Press(Keys.Right, Keys.Right, Keys.Right);
            Assert.Equal(0, Private.Get<int>(options, "startingLayout"));
            game.Press(Keys.Left);
            Assert.Equal(2, Private.Get<int>(options, "startingLayout"));
            Assert.EndsWith("03_Bridge.lay", Private.Get<string>(options, "LayoutFilename"));
            // Choosing a layout also loads it into the options screen's field, with one tile per
            // line of the layout file.
            Assert.Equal(File.ReadAllLines(WorldRules.LayoutPaths[2]).Length, Private.Get<Field>(options, "_field").Tiles.Count);
            // The row five below is moved one step right, and this is the Mouse Speed change
            // checked later.
            game.Press(Keys.Down, Keys.Down, Keys.Down, Keys.Down, Keys.Down, Keys.Right);

            game.Press(Keys.Escape);
            game.Step(0.1, 15);
            XElement saved = XElement.Load(Path.Combine(SavedGames, "GameOptions.sav"));
            Assert.Equal("true", saved.Element("moveTimerOn").Value);
            Assert.Equal("2", saved.Element("startingLayout").Value);

            // Other values are put back in memory, so the checks below pass only if the rating
            // screen's path, run for 90 frames, reloads them from the saved file.
            WorldRules.moveTimerOn = false;
            WorldRules.startingLayout = WorldRules.currentLayout = 0;
            WorldRules.mouseSpeed = 4;
            game.Screens.AddScreen(new DontForgetToRateScreen("", 0, 0, -1, true));
            game.Step(0.1, 90);
            Assert.True(WorldRules.moveTimerOn);
            Assert.Equal(2, WorldRules.currentLayout);

            // Mouse Speed went from 4 to 4.5; the editor takes half of it.
            Choose(Keys.Up, Keys.Enter);
            Assert.Equal(WorldRules.LayoutPaths[2], screen.LayoutFilename);
            float raised = StickTravel();
            // Travel scales with mouse speed, so it grows by 4.5/4, compared to three decimals.
            Assert.Equal(before * 4.5f / 4, raised, 3);

            Quit();
            Choose(Keys.Down, Keys.Down, Keys.Down, Keys.Down, Keys.Enter);
            Assert.Equal(PanelMode.Edit, board.Mode);
            Assert.Equal(raised / 2, StickTravel(), 3);
        }
    }

    public class HighScoreTests : GameTest
    {
        [Fact]
        public void TheDefaultTableANewScoreInPlaceSavedAndReadBack()
        {
            ToMainMenu();
            game.Press(Keys.Up, Keys.Up, Keys.Up, Keys.Up, Keys.Enter);
            game.Step(0.1, 50);
            Assert.Equal("Morgan T", WorldRules.highScores.PlayerName[0]);
            Assert.Equal(384, WorldRules.highScores.Score[7]);
            game.Press(Keys.B);
            game.Step(0.1, 20);
            Assert.Null(game.Top<HighScoreScreen3>());

            HighScoreScreen3 entry = new HighScoreScreen3("Tester", 144, 300, 2004, false);
            game.Screens.AddScreen(entry);
            game.Step(0.1, 50);
            Assert.Equal("Tester", WorldRules.highScores.PlayerName[1]);
            Assert.Equal("Casey B", WorldRules.highScores.PlayerName[2]);
            // The new score lands in row 1 and pushes the former row 1 down, and that row is the
            // one set to flash.
            Assert.Equal(1, Private.Get<int>(entry, "flashIndex"));
            game.Press(Keys.B);
            game.Step(0.1, 20);
            Assert.Null(game.Top<HighScoreScreen3>());

            // A new HighScoreData(8) replaces the in-memory table, so finding Tester again after
            // Enter shows the table was read back from disk.
            WorldRules.highScores = new WorldRules.HighScoreData(8);
            game.Press(Keys.Enter);
            game.Step(0.1, 50);
            Assert.Equal("Tester", WorldRules.highScores.PlayerName[1]);
        }
    }
}
