// Stand-in for the Xbox 360 controller, which this machine does not have: an SDL virtual game
// controller, which MonoGame lists as a gamepad (PlayerIndex.One when no real pad is plugged in),
// whose buttons follow the keyboard: the arrow keys are the D-pad, the A, B, X and Y keys the
// buttons of the same names, Enter is Start and Backspace is Back.
using System;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace XnaStubs
{
    public class VirtualGamePad : GameComponent
    {
        // The library that MonoGame loads: the same file, so the same SDL.
        const string Sdl = "libSDL2-2.0.so.0";

        [DllImport(Sdl)]
        static extern int SDL_JoystickAttachVirtual(int type, int axes, int buttons, int hats);

        [DllImport(Sdl)]
        static extern IntPtr SDL_JoystickOpen(int deviceIndex);

        [DllImport(Sdl)]
        static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

        [DllImport(Sdl)]
        static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);

        // SDL's buttons of a virtual game controller, in its own order, and the keys that press them.
        static readonly Buttons[] buttons =
        {
            Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton, Buttons.Start,
            Buttons.LeftStick, Buttons.RightStick, Buttons.LeftShoulder, Buttons.RightShoulder,
            Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight,
        };
        static readonly Keys[] keys =
        {
            Keys.A, Keys.B, Keys.X, Keys.Y, Keys.Back, Keys.None, Keys.Enter,
            Keys.None, Keys.None, Keys.None, Keys.None,
            Keys.Up, Keys.Down, Keys.Left, Keys.Right,
        };

        // One pad is plugged in for the whole process, whichever game of it is running.
        static IntPtr joystick;
        readonly bool[] pressed = new bool[buttons.Length];

        public VirtualGamePad(Game game) : base(game)
        {
            // Every button is let go when the game exits.
            game.Exiting += (sender, args) => Set(i => false);
        }

        public override void Initialize()
        {
            if (joystick == IntPtr.Zero)
            {
                // Type 1 is a game controller; six axes (sticks and triggers), no hats.
                joystick = SDL_JoystickOpen(SDL_JoystickAttachVirtual(1, 6, buttons.Length, 0));
                // The triggers, axes 4 and 5, rest at the bottom of their range; at 0 they read
                // half pulled.
                SDL_JoystickSetVirtualAxis(joystick, 4, short.MinValue);
                SDL_JoystickSetVirtualAxis(joystick, 5, short.MinValue);
            }
            base.Initialize();
        }

        /// <summary>
        /// Holds a button down, or lets it go, as a key would.
        /// </summary>
        public void Press(Buttons button, bool down)
        {
            pressed[Array.IndexOf(buttons, button)] = down;
        }

        public override void Update(GameTime gameTime)
        {
            KeyboardState keyboard = Keyboard.GetState();
            Set(i => pressed[i] || (keys[i] != Keys.None && keyboard.IsKeyDown(keys[i])));
            base.Update(gameTime);
        }

        void Set(Func<int, bool> down)
        {
            for (int i = 0; i < buttons.Length; i++)
            {
                SDL_JoystickSetVirtualButton(joystick, i, (byte)(down(i) ? 1 : 0));
            }
        }
    }
}
