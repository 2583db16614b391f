// Runs the real game, frame by frame, under the display that the tests are given (Xvfb in CI).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using MahjongMoves;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

// The tests run one at a time: each opens the game's window and GL context and draws into it.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MahjongMoves.Tests
{
    /// <summary>
    /// The game as Program starts it, but stepped by the tests with game time of their choosing.
    /// </summary>
    public class SteppedGame : JalsaDexGame
    {
        TimeSpan total;
        IntPtr pad;

        [DllImport("libSDL2-2.0.so.0")] static extern int SDL_JoystickAttachVirtual(int type, int axes, int buttons, int hats);
        [DllImport("libSDL2-2.0.so.0")] static extern IntPtr SDL_JoystickOpen(int index);
        [DllImport("libSDL2-2.0.so.0")] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
        [DllImport("libSDL2-2.0.so.0")] static extern void SDL_JoystickUpdate();

        public ScreenManager Screens { get { return Components.OfType<ScreenManager>().Single(); } }

        public void Step(double seconds = 0.05, int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                TimeSpan elapsed = TimeSpan.FromSeconds(seconds);
                total += elapsed;
                GameTime gameTime = new GameTime(total, elapsed);
                Update(gameTime);
                Draw(gameTime);
            }
        }

        /// <summary>
        /// Holds the keys down for one frame, then lets them go for one.
        /// </summary>
        public void Press(params Keys[] pressed)
        {
            List<Keys> keys = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            foreach (Keys key in pressed)
            {
                keys.Add(key);
                Step();
                keys.Remove(key);
                Step();
            }
        }

        /// <summary>
        /// Holds the left stick of an SDL virtual gamepad, plugged in on first use, right by x.
        /// </summary>
        public void HoldLeftStick(float x)
        {
            if (pad == IntPtr.Zero)
            {
                int index = SDL_JoystickAttachVirtual(1, 6, 15, 1);
                typeof(GamePad).GetMethod("AddDevice", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { index });
                pad = SDL_JoystickOpen(index);
            }
            SDL_JoystickSetVirtualAxis(pad, 0, (short)(x * short.MaxValue));
            SDL_JoystickUpdate();
        }

        public T Top<T>() where T : GameScreen
        {
            return Screens.GetScreens().OfType<T>().LastOrDefault();
        }

        /// <summary>
        /// Whether Exit has been asked for; the flag is cleared so the tests can go on.
        /// </summary>
        public bool TakeExitRequest()
        {
            FieldInfo flag = typeof(Game).GetField("_shouldExit", BindingFlags.NonPublic | BindingFlags.Instance);
            bool asked = (bool)flag.GetValue(this);
            flag.SetValue(this, false);
            return asked;
        }
    }

    public static class Private
    {
        public static T Get<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public).GetValue(target);
        }
    }

    /// <summary>
    /// A new game for each test, saving into a folder of its own.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly SteppedGame game;
        protected readonly string saves;
        protected const string TileNames = "content/textures/mahjong/oldtiles/mytilenames.txt";

        /// <summary>
        /// Where the game's .sav files go.
        /// </summary>
        protected string SavedGames { get { return Path.Combine(saves, "MahjongMoves", "SavedGames", "MahjongMoves"); } }

        protected GameTest()
        {
            saves = Path.Combine(Path.GetTempPath(), "mahjong-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", saves);
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            game = new SteppedGame();
            // The mouse rests off the board.
            Mouse.SetPosition(0, 0);
            // What a new process would start with.
            WorldRules.storageDeviceRequested = false;
            WorldRules.moveTimerOn = false;
            WorldRules.startingLayout = WorldRules.currentLayout = 0;
            WorldRules.layoutChangeMode = WorldRules.tilesetChangeMode = 0;
            WorldRules.musicVolume = WorldRules.sfxVolume = 0.5f;
            WorldRules.mouseSpeed = 4;
            WorldRules.currentSaveSlot = 0;
            game.RunOneFrame();
        }

        /// <summary>
        /// A field of the given tiles "X Y Z Face", read from a layout file by the game's generator.
        /// </summary>
        internal Field Layout(params string[] tiles)
        {
            string layout = Path.Combine(Directory.CreateDirectory(saves).FullName, "test.lay");
            File.WriteAllLines(layout, tiles.Select(t => t.Substring(0, t.LastIndexOf(' '))));
            Field field = new Field(new ReverseGenerator(layout, TileNames, false));
            for (int i = 0; i < tiles.Length; i++)
                field.Tiles[i].Face = tiles[i][tiles[i].Length - 1];
            return field;
        }

        /// <summary>
        /// From the splash screen through the storage screen to the main menu.
        /// </summary>
        protected void ToMainMenu()
        {
            game.Step(0.1, 15);
            game.Press(Keys.Enter);
            game.Step(0.1, 90);
        }

        public void Dispose()
        {
            game.Dispose();
            if (Directory.Exists(saves))
                Directory.Delete(saves, true);
        }
    }
}
