/*
 * Turns raw keyboard and gamepad polling into one-frame actions for up to four players. Update
 * must run once per frame before any query. It shifts the current snapshots into the Last arrays
 * and polls fresh ones, and every IsNew check compares the two, so a press counts only on the
 * frame it begins. Menu-style properties accept input from any index, while the Cursor,
 * SelectPressed, MarkReady and Ship properties read only currentPlayer, which Update copies from
 * WorldRules. Stick moves become one-shot directions through NewLeftStickDirection, which keeps
 * its own per-player memory in LeftStickValue and OldLeftStickValue.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace MahjongMoves
{
    // Helper for reading input from keyboard and gamepad. This class tracks both the current and the previous state of
    // the input devices, and implements query methods for high level input actions such as "move up through the menu"
    // or "pause the game".
    public class InputState
    {
        #region Fields

        /// <summary>
        /// Number of player indices polled. Every per-player array below is indexed by
        /// (int)PlayerIndex, so each holds exactly this many slots.
        /// </summary>
        public const int MaxInputs = 4;

        /// <summary>
        /// Snapshots taken by the latest Update. The Last arrays hold the snapshots from the call
        /// before, and comparing the two is what makes a press "new".
        /// </summary>
        public readonly KeyboardState[] CurrentKeyboardStates;
        public readonly GamePadState[] CurrentGamePadStates;

        public readonly KeyboardState[] LastKeyboardStates;
        public readonly GamePadState[] LastGamePadStates;

        /// <summary>
        /// Player whose input the Cursor, SelectPressed, MarkReady and Ship properties read. It is
        /// overwritten at the start of each Update, so a value set from outside lasts only until
        /// the next call.
        /// </summary>
        public PlayerIndex currentPlayer = PlayerIndex.One;

        /// <summary>
        /// Per-player stick cell from NewLeftStickDirection, on a 3x3 grid numbered 1 to 9 with 5
        /// as the centre. Both arrays start at 5, so a resting stick fires nothing on the first
        /// frame.
        /// </summary>
        public int[] LeftStickValue = { 5, 5, 5, 5 };
        public int[] OldLeftStickValue = { 5, 5, 5, 5 };

        public int ScrollWheelCounter = 0;

        #endregion

        #region Initialization
        /// <summary>
        /// Constructs a new input state.
        /// </summary>
        public InputState()
        {
            CurrentKeyboardStates = new KeyboardState[MaxInputs];
            CurrentGamePadStates = new GamePadState[MaxInputs];

            LastKeyboardStates = new KeyboardState[MaxInputs];
            LastGamePadStates = new GamePadState[MaxInputs];
        }
        #endregion

        #region Properties

        /// <summary>
        /// Checks for a "menu left" input action.
        /// </summary>
        /// 
        public bool MenuLeft
        {
            get
            {
                return IsNewKeyPress(Keys.Left) || IsNewButtonPress(Buttons.DPadLeft) || IsNewButtonPress(Buttons.LeftThumbstickLeft);
            }
        }

        public bool MenuRight
        {
            get
            {
                return IsNewKeyPress(Keys.Right) || IsNewButtonPress(Buttons.DPadRight) || IsNewButtonPress(Buttons.LeftThumbstickRight);
            }
        }

        public bool MenuMinus
        {
            get
            {
                return IsNewKeyPress(Keys.Left) || IsNewButtonPress(Buttons.LeftShoulder);
            }
        }

        public bool MenuPlus
        {
            get
            {
                return IsNewKeyPress(Keys.Right) || IsNewButtonPress(Buttons.RightShoulder);
            }
        }

        public bool MenuUp
        {
            get
            {
                return IsNewKeyPress(Keys.Up) || IsNewButtonPress(Buttons.DPadUp) || IsNewButtonPress(Buttons.LeftThumbstickUp);
            }
        }

        public bool MenuDown
        {
            get
            {
                return IsNewKeyPress(Keys.Down) || IsNewButtonPress(Buttons.DPadDown) || IsNewButtonPress(Buttons.LeftThumbstickDown);
            }
        }

        public bool MenuSelect
        {
            get
            {
                return IsNewKeyPress(Keys.Space) || IsNewKeyPress(Keys.Enter) || IsNewButtonPress(Buttons.A) || IsNewButtonPress(Buttons.BigButton) || IsNewButtonPress(Buttons.Start);
            }
        }

        public bool MenuCancel
        {
            get
            {
                return IsNewKeyPress(Keys.Escape) || IsNewButtonPress(Buttons.B) || IsNewButtonPress(Buttons.Back);
            }
        }

        public bool PauseGame
        {
            get
            {
                return IsNewKeyPress(Keys.Escape) || IsNewButtonPress(Buttons.Back) || IsNewButtonPress(Buttons.Start);
            }
        }

        public bool Question
        {
            get
            {
                return IsNewKeyPress(Keys.OemQuestion) || IsNewButtonPress(Buttons.Y);
            }
        }

        public bool ShowAnswer
        {
            get
            {
                return IsNewKeyPress(Keys.S) || IsNewButtonPress(Buttons.RightShoulder);
            }
        }

        public bool ShowMethod
        {
            get
            {
                return IsNewKeyPress(Keys.M) || IsNewButtonPress(Buttons.LeftShoulder);
            }
        }

        public bool CursorUp
        {
            get
            {
                // Each Cursor property combines a new key press, a new D-pad press and a one-shot
                // stick move, all for currentPlayer only.
                return IsNewKeyPress(Keys.Up, currentPlayer) || IsNewButtonPress(Buttons.DPadUp, currentPlayer) || NewLeftStickDirection(currentPlayer, "Up");
            }
        }

        public bool CursorDown
        {
            get
            {
                return IsNewKeyPress(Keys.Down, currentPlayer) || IsNewButtonPress(Buttons.DPadDown, currentPlayer) || NewLeftStickDirection(currentPlayer, "Down");
            }
        }

        public bool CursorLeft
        {
            get
            {
                return IsNewKeyPress(Keys.Left, currentPlayer) || IsNewButtonPress(Buttons.DPadLeft, currentPlayer) || NewLeftStickDirection(currentPlayer, "Left");
            }
        }

        public bool CursorRight
        {
            get
            {
                return IsNewKeyPress(Keys.Right, currentPlayer) || IsNewButtonPress(Buttons.DPadRight, currentPlayer) || NewLeftStickDirection(currentPlayer, "Right");
            }
        }

        public bool SelectPressed
        {
            get
            {
                return IsNewKeyPress(Keys.Space, currentPlayer) || IsNewKeyPress(Keys.A, currentPlayer) || IsNewButtonPress(Buttons.A, currentPlayer) || IsNewButtonPress(Buttons.BigButton, currentPlayer);
            }
        }

        public bool MarkReady
        {
            get
            {
                return IsNewKeyPress(Keys.X, currentPlayer) || IsNewButtonPress(Buttons.X, currentPlayer);
            }
        }

        public bool ShipColorChangeUp
        {
            get
            {
                return IsNewKeyPress(Keys.Up, currentPlayer) || IsNewButtonPress(Buttons.RightShoulder, currentPlayer);
            }
        }

        public bool ShipColorChangeDown
        {
            get
            {
                return IsNewKeyPress(Keys.Down, currentPlayer) || IsNewButtonPress(Buttons.LeftShoulder, currentPlayer);
            }
        }

        public bool ShipModelChangeUp
        {
            get
            {
                return IsNewKeyPress(Keys.Right, currentPlayer);
            }
        }

        public bool ShipModelChangeDown
        {
            get
            {
                return IsNewKeyPress(Keys.Left, currentPlayer);
            }
        }

        public bool PlayFieldChangeUp
        {
            get
            {
                return IsNewKeyPress(Keys.W) || IsNewButtonPress(Buttons.RightThumbstickUp);
            }
        }

        public bool PlayFieldChangeDown
        {
            get
            {
                return IsNewKeyPress(Keys.S) || IsNewButtonPress(Buttons.RightThumbstickDown);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Reads the latest state of the keyboard and gamepad.
        /// </summary>
        public void Update()
        {
            // The player is chosen before polling, so every query made later in the same frame
            // sees the same currentPlayer.
            if (!WorldRules.networkedGame)
                currentPlayer = (PlayerIndex)WorldRules.currentActivePlayer;
            else
                currentPlayer = WorldRules.controllingPlayer;

            for (int i = 0; i < MaxInputs; i++)
            {
                // Copying before polling is what gives one-frame presses. Calling Update twice in
                // one frame would make Last equal Current and drop every new press.
                LastKeyboardStates[i] = CurrentKeyboardStates[i];
                LastGamePadStates[i] = CurrentGamePadStates[i];

                CurrentKeyboardStates[i] = Keyboard.GetState((PlayerIndex)i);
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);
            }
        }


        /// <summary>
        /// Helper for checking if a key was newly pressed by any player during this update.
        /// </summary>
        public bool IsNewKeyPress(Keys key)
        {
            // True if any of the four indices saw the key go from up to down since the previous
            // Update.
            for (int i = 0; i < MaxInputs; i++)
                if (IsNewKeyPress(key, (PlayerIndex)i))
                    return true;

            return false;
        }

        /// <summary>
        /// Helper for checking if a key was newly pressed by the given player during this update.
        /// </summary>
        public bool IsNewKeyPress(Keys key, PlayerIndex playerIndex)
        {
            // A key held across frames returns true only on its first frame, because after that
            // the previous snapshot also has it down.
            return (CurrentKeyboardStates[(int)playerIndex].IsKeyDown(key) && LastKeyboardStates[(int)playerIndex].IsKeyUp(key));

        }


        /// <summary>
        /// Helper for checking if a button was newly pressed by any player during this update.
        /// </summary>
        public bool IsNewButtonPress(Buttons button)
        {
            for (int i = 0; i < MaxInputs; i++)
                if (IsNewButtonPress(button, (PlayerIndex)i))
                    return true;

            return false;
        }

        /// <summary>
        /// Helper for checking if a button was newly pressed by the given player during this update.
        /// </summary>
        public bool IsNewButtonPress(Buttons button, PlayerIndex playerIndex)
        {
            return (CurrentGamePadStates[(int)playerIndex].IsButtonDown(button) && LastGamePadStates[(int)playerIndex].IsButtonUp(button));

        }

        /// <summary>
        /// Checks whether a button is currently held down by the given player.
        /// </summary>
        public bool IsButtonPress(Buttons button, PlayerIndex playerIndex)
        {
            // Unlike IsNewButtonPress, this stays true for every frame the button is held. A
            // caller can therefore find which pad is holding a button that an any-player check
            // reported.
            return (CurrentGamePadStates[(int)playerIndex].IsButtonDown(button));
        }
        /// <summary>
        /// Returns the Vector of the left thumbstick position of the current player's gamepad
        /// </summary>
        public Vector2 LeftStickPosition()
        {
            return LeftStickPos(currentPlayer);
        }
        /// <summary>
        /// Raw left-stick vector for the given pad, with each axis in -1..1 and Y positive when
        /// pushed up.
        /// </summary>
        public Vector2 LeftStickPos(PlayerIndex playerIndex)
        {
            return CurrentGamePadStates[(int)playerIndex].ThumbSticks.Left;
        }
        public float RightTriggerValue()
        {
            // Right trigger of currentPlayer's pad, from 0 when released to 1 when fully pressed.
            return CurrentGamePadStates[(int)currentPlayer].Triggers.Right;
        }
        public bool NewLeftStickDirection(PlayerIndex playerIndex, string direction)
        {
            Vector2 leftStick = LeftStickPos(playerIndex);

            // The column is ceil((X+1.05)*1.45): 1 for X below about -0.36, 3 above about 0.33,
            // and 2 between. The row is ceil((1.05-Y)*1.45-1): 0 for Y above about 0.36, 2 below
            // about -0.33, and 1 between. The cell is column + row*3, so rest gives 2+3 = 5, full
            // up 2+0 = 2, full left 1+3 = 4, full right 3+3 = 6 and full down 2+6 = 8.
            LeftStickValue[(int)playerIndex] = (int)Math.Ceiling((float)((leftStick.X + 1.05f) * 1.45f)) + (int)Math.Ceiling((float)((leftStick.Y * -1 + 1.05f) * 1.45f - 1)) * 3;

            string Value = "";

            // Diagonal cells 1, 3, 7 and 9 leave Value empty, so they never fire and never change
            // the stored cell.
            if (LeftStickValue[(int)playerIndex] == 4)
                Value = "Left";
            if (LeftStickValue[(int)playerIndex] == 6)
                Value = "Right";
            if (LeftStickValue[(int)playerIndex] == 2)
                Value = "Up";
            if (LeftStickValue[(int)playerIndex] == 8)
                Value = "Down";
            if (LeftStickValue[(int)playerIndex] == 5)
                Value = "Idle";

            // The stored cell changes only when the new cell differs and is either the asked
            // direction or the centre. Pushing up sets Old to 2 and returns true once; later
            // frames see 2 == 2 and return false until the stick passes back through the centre,
            // which resets Old to 5 and returns false. A cell for another direction is left for
            // that direction's query to consume.
            if ((Value == direction || Value == "Idle") && LeftStickValue[(int)playerIndex] != OldLeftStickValue[(int)playerIndex])
            {
                OldLeftStickValue[(int)playerIndex] = LeftStickValue[(int)playerIndex];

                if (Value == "Idle")
                    return false;
                else
                    return true;
            }

            return false;
        }
        /// <summary>
        /// Per-player forms of MenuSelect and MenuCancel; unlike MenuSelect, these leave out
        /// BigButton.
        /// </summary>
        public bool IsMenuSelect(PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.Space, playerIndex) || IsNewKeyPress(Keys.Enter, playerIndex) || IsNewButtonPress(Buttons.A, playerIndex) || IsNewButtonPress(Buttons.Start, playerIndex);
        }

        public bool IsMenuCancel(PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.Escape, playerIndex) || IsNewButtonPress(Buttons.B, playerIndex) || IsNewButtonPress(Buttons.Back, playerIndex);

        }
        public bool IsMenuPurchase(PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.X, playerIndex) || IsNewButtonPress(Buttons.X, playerIndex);

        }
        /// <summary>
        /// Keyboard joins use a fixed key per seat (Q, W, E and R for players One to Four), checked
        /// across all keyboard indices. The X button counts only on the asking player's own pad.
        /// </summary>
        public bool JoinGame(PlayerIndex playerIndex)
        {
            return ((IsNewKeyPress(Keys.Q) && playerIndex == PlayerIndex.One) || (IsNewKeyPress(Keys.W) && playerIndex == PlayerIndex.Two) || (IsNewKeyPress(Keys.E) && playerIndex == PlayerIndex.Three) || (IsNewKeyPress(Keys.R) && playerIndex == PlayerIndex.Four) || IsNewButtonPress(Buttons.X, playerIndex));
        }

        public bool LocalReady(PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.Y, playerIndex) || IsNewButtonPress(Buttons.Y, playerIndex);
        }
        #endregion
    }
}
