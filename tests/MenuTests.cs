/*
 * Walks the menus from the splash screen and checks the screen stack, each screen's state, the
 * text in private message fields and the WorldRules values a choice leaves behind. Entries are
 * reached by counting Up and Down presses from where the main menu opens, and Step calls between
 * presses let screens finish their transitions. StartTests writes an options file before the first
 * frame so that loading it can be checked. SoundTests reads the audio engine's category volumes
 * through reflection.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using MahjongMoves;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace MahjongMoves.Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void SplashLeadsThroughTheStorageScreenToTheMainMenu()
        {
            // Written before the splash is passed, so the storage screen loads these options into
            // WorldRules.
            File.WriteAllText(Path.Combine(Directory.CreateDirectory(SavedGames).FullName, "GameOptions.sav"),
                "<MajGameSettingsData><moveTimerOn>true</moveTimerOn><startingLayout>2</startingLayout><musicVolume>0.3</musicVolume></MajGameSettingsData>");
            game.Step(0.1, 15);
            // The stack lists screens from bottom to top, the splash being on top.
            Assert.Equal(new[] { typeof(BackgroundScreen), typeof(MainMenuScreen), typeof(SplashMenuScreen) },
                         game.Screens.GetScreens().Select(s => s.GetType()));

            game.Press(Keys.Enter);
            // Enter on the splash brings the storage screen.
            Assert.NotNull(game.Top<DontForgetToRateScreen>());

            // After nine seconds the storage screen is gone and the main menu has the input.
            game.Step(0.1, 90);
            Assert.Equal(new[] { typeof(BackgroundScreen), typeof(MainMenuScreen) }, game.Screens.GetScreens().Select(s => s.GetType()));
            Assert.Equal(ScreenState.Active, game.Top<MainMenuScreen>().ScreenState);
            Assert.True(WorldRules.moveTimerOn);
            Assert.Equal(2, WorldRules.currentLayout);
            Assert.Equal(0.3f, WorldRules.musicVolume);
        }
    }

    public class MainMenuTests : GameTest
    {
        [Fact]
        public void ExitAsksThenTheClosingScreenEndsTheGame()
        {
            ToMainMenu();
            // One Up from where the menu opens selects Exit, which first asks in a message box.
            game.Press(Keys.Up, Keys.Enter);
            Assert.NotNull(game.Top<MessageBoxScreen>());

            game.Press(Keys.Enter);
            Assert.NotNull(game.Top<DontForgetToRateScreen>());
            // Confirming shows the closing screen but does not ask to exit yet; that comes only
            // after its nine seconds.
            Assert.False(game.TakeExitRequest());

            game.Step(0.1, 90);
            Assert.True(game.TakeExitRequest());
        }

        [Fact]
        public void CancelAsksInAPopupThatTransitionsOnAndOffAndNoKeepsTheGame()
        {
            ToMainMenu();
            MainMenuScreen menu = game.Top<MainMenuScreen>();
            game.Press(Keys.Escape);
            MessageBoxScreen popup = game.Top<MessageBoxScreen>();
            // On its first frame the popup is still fading in, so its alpha is between 1 and 254.
            Assert.Equal(ScreenState.TransitionOn, popup.ScreenState);
            Assert.InRange(popup.TransitionAlpha, 1, 254);
            game.Step(0.1, 3);
            Assert.Equal(ScreenState.Active, popup.ScreenState);
            Assert.Equal(255, popup.TransitionAlpha);
            // The prompts are drawn in the orange-red at two thirds strength.
            Color[] screen = new Color[1280 * 720];
            game.GraphicsDevice.GetBackBufferData(screen);
            Assert.Contains(new Color(170, 46, 0), screen);
            Assert.Equal(ScreenState.Active, menu.ScreenState);
            // The menu keeps the Active state but is not active while the popup is above it.
            Assert.False(menu.IsActive);

            // Escape answers no: the popup fades out and is removed only once its transition ends.
            game.Press(Keys.Escape);
            Assert.Equal(ScreenState.TransitionOff, popup.ScreenState);
            Assert.Contains(popup, game.Screens.GetScreens());
            game.Step(0.1, 3);
            Assert.DoesNotContain(popup, game.Screens.GetScreens());
            Assert.Null(game.Top<DontForgetToRateScreen>());
            Assert.False(game.TakeExitRequest());
        }
    }

    public class HowToPlayTests : GameTest
    {
        [Fact]
        public void ExplanationThenTopicsEachWithItsDescription()
        {
            ToMainMenu();
            game.Press(Keys.Down, Keys.Down, Keys.Enter);
            HowToPlayMenuScreen screen = game.Top<HowToPlayMenuScreen>();
            game.Step(0.1, 15);
            // The first message shown is the gameplay explanation.
            Assert.Equal(WorldRules.gameplayExplanation, Private.Get<string>(screen, "message"));

            game.Press(Keys.Enter);
            // Past the explanation, the fourth topic shows the fourth icon description.
            game.Press(Keys.Down, Keys.Down, Keys.Down, Keys.Enter);
            Assert.Equal(WorldRules.iconDescription[3], Private.Get<string>(screen, "message"));

            game.Press(Keys.Escape);
            game.Step(0.1, 15);
            Assert.Null(game.Top<HowToPlayMenuScreen>());
        }
    }

    public class CreditsTests : GameTest
    {
        [Fact]
        public void CreditsOpenAndSelectGoesBack()
        {
            ToMainMenu();
            MainMenuScreen menu = game.Top<MainMenuScreen>();
            game.Press(Keys.Down, Keys.Down, Keys.Down, Keys.Enter);
            Assert.NotNull(game.Top<CreditsScreen>());
            game.Step(0.1, 15);
            // Opening the credits also switches the background, and the main menu beneath is
            // hidden.
            Assert.Equal(BackgroundScreen.BGScreen.credits, BackgroundScreen.currentBGScreen);
            Assert.Equal(ScreenState.Hidden, menu.ScreenState);

            game.Press(Keys.Enter);
            game.Step(0.1, 10);
            Assert.Null(game.Top<CreditsScreen>());
            Assert.Equal(ScreenState.Active, game.Top<MainMenuScreen>().ScreenState);
        }
    }

    public class OtherGamesTests : GameTest
    {
        [Fact]
        public void ThreePreviewPagesInTurnThenCancel()
        {
            ToMainMenu();
            game.Press(Keys.Up, Keys.Up, Keys.Up, Keys.Enter);
            AlsoAvailableScreen screen = game.Top<AlsoAvailableScreen>();
            game.Step(0.1, 15);

            int[] pages = new int[4];
            for (int i = 0; i < 4; i++)
            {
                // Reads the page before each Enter: three pages, after which Enter comes back to
                // the first.
                pages[i] = Private.Get<int>(screen, "pageNumber");
                game.Press(Keys.Enter);
            }
            Assert.Equal(new[] { 0, 1, 2, 0 }, pages);

            game.Press(Keys.Escape);
            game.Step(0.1, 15);
            Assert.Null(game.Top<AlsoAvailableScreen>());
        }
    }

    public class GetMoreTests : GameTest
    {
        [Fact]
        public void TrialMessageThenNoPurchaseRightsThenBack()
        {
            ToMainMenu();
            game.Press(Keys.Up, Keys.Up, Keys.Enter);
            PurchaseScreenvideoMessageBox screen = game.Top<PurchaseScreenvideoMessageBox>();
            game.Step(0.1, 10);
            Assert.Equal("Support Indie Game Development", Private.Get<string>(screen, "message"));

            // X tries to buy and gets a message containing "no purchase rights".
            game.Press(Keys.X);
            Assert.Contains("no purchase rights", Private.Get<string>(screen, "message"));

            game.Press(Keys.Escape);
            game.Step(0.1, 15);
            Assert.Null(game.Top<PurchaseScreenvideoMessageBox>());
        }
    }

    public class SoundTests : BoardTest
    {
        static float CategoryVolume(string name)
        {
            // Goes through the static audioManager to its AudioEngine, then reads the first value
            // of the category's private _volume array.
            object manager = typeof(AudioManager).GetField("audioManager", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            AudioCategory category = Private.Get<AudioEngine>(manager, "audioEngine").GetCategory(name);
            return ((float[])typeof(AudioCategory).GetField("_volume", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(category))[0];
        }

        [Fact]
        public void TheGameMusicPlaysUntilQuitAndTheOptionsVolumesSetTheirCategories()
        {
            Open(0);
            Assert.True(WorldRules.gameBGMusic.IsPlaying);
            Quit();
            Assert.False(WorldRules.gameBGMusic.IsPlaying);

            // Opens the options screen from the new main menu.
            game.Press(Keys.Down, Keys.Enter);
            game.Step(0.1, 15);
            game.Press(Keys.Up, Keys.Left, Keys.Left, Keys.Up, Keys.Right);
            // Both volumes start at 0.5: the Right raises music to 0.6 and the two Lefts lower
            // sound effects, the Default category, to 0.3, so each press moves a volume by 0.1.
            Assert.Equal(0.6f, CategoryVolume("Music"), 3);
            Assert.Equal(0.3f, CategoryVolume("Default"), 3);
        }
    }
}
