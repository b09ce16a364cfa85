/*
 * Keeps two snapshots of the mouse, the keyboard and player one's gamepad, the current frame's and
 * the previous one's, and answers every query by comparing them. Update must run once a frame
 * before any query, because it moves the current state into the last one and then reads the
 * devices again. It also counts the milliseconds since the left button last went down.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace artbook_fna
{
    /// <summary>
    /// Mouse buttons by number, as InputManager takes them: 0 left, 1 right, 2 middle.
    /// </summary>
    public enum MouseButtons
    {
        Left,
        Right,
        Middle,
    }

    /// <summary>
    /// Lets callers pass a plain int, as the mouse queries take, instead of the enum.
    /// </summary>
    public static class MouseButton
    {
        public const int LEFT = (int)MouseButtons.Left;
    }

    /// <summary>
    /// Mouse, keyboard and player one's gamepad, read once a frame by ScreenManager. "Click" means
    /// went down this frame; "JustReleased" went up this frame.
    /// </summary>
    public static class InputManager
    {
        static MouseState mouse, lastMouse;
        static KeyboardState keyboard, lastKeyboard;
        static GamePadState gamePad, lastGamePad;
        /// <summary>
        /// Grows by each frame's elapsed milliseconds and goes back to 0 on a left press.
        /// </summary>
        static int timeSinceLastLeftClick;

        public static void Update(GameTime gameTime)
        {
            // The shift must come before the read; otherwise both snapshots would hold the same
            // state, and no click or release would ever be seen.
            lastMouse = mouse;
            lastKeyboard = keyboard;
            lastGamePad = gamePad;
            mouse = Mouse.GetState();
            keyboard = Keyboard.GetState();
            gamePad = GamePad.GetState(PlayerIndex.One);

            // The reset comes after the addition, so on the frame of a left press this reads 0.
            timeSinceLastLeftClick += gameTime.ElapsedGameTime.Milliseconds;
            if (GetMouseClick(MouseButton.LEFT))
            {
                timeSinceLastLeftClick = 0;
            }
        }

        public static Vector2 getMousePosition
        {
            get { return new Vector2(mouse.X, mouse.Y); }
        }

        public static Vector2 getMouseDelta
        {
            // For example, X at 90 last frame and 100 now gives a delta of 10 on X.
            get { return new Vector2(mouse.X - lastMouse.X, mouse.Y - lastMouse.Y); }
        }

        public static int getMouseTimeSinceLastLeftClick
        {
            get { return timeSinceLastLeftClick; }
        }

        static bool IsDown(MouseState state, int button)
        {
            // Any number other than 0 or 1 reads the middle button.
            ButtonState buttonState = button == 0 ? state.LeftButton : button == 1 ? state.RightButton : state.MiddleButton;
            return buttonState == ButtonState.Pressed;
        }

        public static bool GetMouseClick(int button)
        {
            return IsDown(mouse, button) && !IsDown(lastMouse, button);
        }

        /// <summary>
        /// Down now and last frame, so the press frame itself does not count.
        /// </summary>
        public static bool GetMouseHeld(int button)
        {
            return IsDown(mouse, button) && IsDown(lastMouse, button);
        }

        public static bool GetMouseHeld_ThisFrame(int button)
        {
            // Unlike GetMouseHeld, this is also true on the frame the button goes down.
            return IsDown(mouse, button);
        }

        public static bool GetMouseJustReleased(int button)
        {
            return !IsDown(mouse, button) && IsDown(lastMouse, button);
        }

        public static bool GetKeyboardClick(Keys key)
        {
            return keyboard.IsKeyDown(key) && !lastKeyboard.IsKeyDown(key);
        }

        public static bool GetKeyboardHeld(Keys key)
        {
            return keyboard.IsKeyDown(key);
        }

        public static bool GetScrollwheelChanged()
        {
            return GetScrollwheelDelta() != 0;
        }

        /// <summary>
        /// The raw change since the last frame: 120 a notch.
        /// </summary>
        public static int GetScrollwheelDelta()
        {
            // The wheel value keeps adding up, so the change is the difference between the two
            // frames; 0 means no scroll.
            return mouse.ScrollWheelValue - lastMouse.ScrollWheelValue;
        }

        public static Vector2 GetGamepadStick(int stick)
        {
            // Any number other than 0 reads the right stick, and the trigger query below works the
            // same way.
            return stick == 0 ? gamePad.ThumbSticks.Left : gamePad.ThumbSticks.Right;
        }

        public static float GetGamepadTriggers(int trigger)
        {
            return trigger == 0 ? gamePad.Triggers.Left : gamePad.Triggers.Right;
        }

        public static bool GetGamepadStickClick(int stick)
        {
            Buttons button = stick == 0 ? Buttons.LeftStick : Buttons.RightStick;
            return gamePad.IsButtonDown(button) && !lastGamePad.IsButtonDown(button);
        }
    }
}
