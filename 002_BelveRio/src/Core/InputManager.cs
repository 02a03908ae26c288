/*
 * Tracks player one's pad, and with SupportKeyboard the keyboard, over two frames, so callers can
 * ask whether a button is held or was pressed this frame. Each Update shifts the current states
 * into the old ones, stores the new ones, and raises a connection event when the pad's connected
 * flag flips. The checks read only these stored states, so Update must run once a frame before
 * them. Initialize seeds both frames with the same state, so nothing counts as just pressed at
 * start.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace BelveRio.Core
{
    /// <summary>
    /// Reads player one's controller once a frame and, with SupportKeyboard, the keyboard in its
    /// place: arrow keys are the left stick, A/B/X/Y those buttons, Enter Start, Escape Back, Q and
    /// E the left and right triggers.
    /// </summary>
    public class InputManager : IInputChecker
    {
        /// <summary>
        /// This array is matched by index with keyButtons: keys[i] counts as keyButtons[i], so
        /// index 4, Enter, counts as Start. Both arrays must keep the same order and length.
        /// </summary>
        private static readonly Keys[] keys = { Keys.A, Keys.B, Keys.X, Keys.Y, Keys.Enter, Keys.Escape, Keys.Q, Keys.E };
        private static readonly Buttons[] keyButtons = { Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Start, Buttons.Back, Buttons.LeftTrigger, Buttons.RightTrigger };

        private GamePadState pad;
        private GamePadState oldPad;
        private KeyboardState keyboard;
        private KeyboardState oldKeyboard;

        /// <summary>
        /// The game argument is not used. The states stay at their defaults until Initialize or
        /// Update runs.
        /// </summary>
        public InputManager(Game game)
        {
        }

        public bool SupportKeyboard { get; set; }

        public IInputChecker InputChecker
        {
            get { return this; }
        }

        public event EventHandler ControllerConnected;
        public event EventHandler ControllerDisconnected;

        public void Initialize()
        {
            pad = oldPad = GamePad.GetState(PlayerIndex.One);
            keyboard = oldKeyboard = Keyboard.GetState();
        }

        public void Update(GameTime gameTime)
        {
            Update(GamePad.GetState(PlayerIndex.One), Keyboard.GetState());
        }

        /// <summary>
        /// Takes this frame's states; raises the connection events when the pad comes or goes.
        /// </summary>
        public void Update(GamePadState padState, KeyboardState keyboardState)
        {
            oldPad = pad;
            oldKeyboard = keyboard;
            pad = padState;
            keyboard = keyboardState;

            if (pad.IsConnected != oldPad.IsConnected)
            {
                EventHandler handler = pad.IsConnected ? ControllerConnected : ControllerDisconnected;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        public bool CheckButtonPressed(Buttons button)
        {
            return IsDown(pad, keyboard, button);
        }

        public bool CheckButtonJustPressed(Buttons button)
        {
            // This is true only on the frame the button goes down. If A was down last frame and is
            // still down now, it gives false.
            return IsDown(pad, keyboard, button) && !IsDown(oldPad, oldKeyboard, button);
        }

        public Vector2 CheckLeftDirectional()
        {
            Vector2 direction = pad.ThumbSticks.Left;
            if (SupportKeyboard)
            {
                direction.X += (keyboard.IsKeyDown(Keys.Right) ? 1 : 0) - (keyboard.IsKeyDown(Keys.Left) ? 1 : 0);
                direction.Y += (keyboard.IsKeyDown(Keys.Up) ? 1 : 0) - (keyboard.IsKeyDown(Keys.Down) ? 1 : 0);
            }
            // The pad and the keys add together, so the stick at 0.6 right plus the Right key
            // gives 1.6, which is clamped on each axis to 1.
            return Vector2.Clamp(direction, -Vector2.One, Vector2.One);
        }

        private bool IsDown(GamePadState padState, KeyboardState keyState, Buttons button)
        {
            if (padState.IsButtonDown(button))
            {
                return true;
            }
            // A button with no matching key, such as a shoulder button, gives index -1 and so
            // counts only from the pad.
            int index = Array.IndexOf(keyButtons, button);
            return SupportKeyboard && index >= 0 && keyState.IsKeyDown(keys[index]);
        }
    }

    public interface IInputChecker
    {
        bool CheckButtonPressed(Buttons button);

        bool CheckButtonJustPressed(Buttons button);

        Vector2 CheckLeftDirectional();
    }
}
