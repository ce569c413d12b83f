namespace SymphonyEngine
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Media;

    /// <summary>
    /// Input manager.
    /// </summary>
    public class InputManager
    {
        /// <summary>
        /// Player index.
        /// </summary>
        private PlayerIndex playerIndex;

        /// <summary>
        /// Status pressed.
        /// </summary>
        private int statePressed = 0;

        /// <summary>
        /// Status pressed old.
        /// </summary>
        private int statePressedOld = 0;

        /// <summary>
        /// Status press down.
        /// </summary>
        private int stateDown = 0;

        /// <summary>
        /// Status press up.
        /// </summary>
        private int stateUp = 0;

        /// <summary>
        /// Vibration.
        /// </summary>
        private int vibrationTime = 0;

        /// <summary>
        /// Initialize the specified playerIndex.
        /// </summary>
        /// <param name='playerIndex'>
        /// Player index.
        /// </param>
        public void Initialize(PlayerIndex playerIndex)
        {
            // Everything is zeroed here, so the first Update after Initialize reports every held
            // button as newly pressed.
            this.playerIndex = playerIndex;
            this.statePressed = 0;
            this.statePressedOld = 0;
            this.stateDown = 0;
            this.stateUp = 0;
            this.vibrationTime = 0;
        }

        /// <summary>
        /// Update this instance.
        /// </summary>
        public void Update()
        {
            // old pressed
            this.statePressedOld = this.statePressed;
            // The state is rebuilt from scratch on every call. A button counts as pressed only if
            // it is held on this frame.
            this.statePressed = 0;

            // gamepad up
            if (GamePad.GetState(this.playerIndex).DPad.Up == ButtonState.Pressed)
            {
                this.statePressed |= (int)InputButton.Up;
            }

            // gamepad down
            if (GamePad.GetState(this.playerIndex).DPad.Down == ButtonState.Pressed)
            {
                this.statePressed |= (int)InputButton.Down;
            }

            // gamepad left
            if (GamePad.GetState(this.playerIndex).DPad.Left == ButtonState.Pressed)
            {
                this.statePressed |= (int)InputButton.Left;
            }

            // gamepad right
            if (GamePad.GetState(this.playerIndex).DPad.Right == ButtonState.Pressed)
            {
                this.statePressed |= (int)InputButton.Right;
            }

            // thumb stick up
            if (GamePad.GetState(this.playerIndex).ThumbSticks.Left.Y >= 0.1f)
            {
                // The D-pad and the stick set the same direction bits, so either one, or both
                // together, give one press. A stick held past the 0.1 dead zone counts the same as
                // a held D-pad button.
                this.statePressed |= (int)InputButton.Up;
            }

            // thumb stick down
            if (GamePad.GetState(this.playerIndex).ThumbSticks.Left.Y <= -0.1f)
            {
                this.statePressed |= (int)InputButton.Down;
            }

            // thumb stick left
            if (GamePad.GetState(this.playerIndex).ThumbSticks.Left.X <= -0.1f)
            {
                this.statePressed |= (int)InputButton.Left;
            }

            // thumb stick right
            if (GamePad.GetState(this.playerIndex).ThumbSticks.Left.X >= 0.1f)
            {
                this.statePressed |= (int)InputButton.Right;
            }

            // A
            if (GamePad.GetState(this.playerIndex).Buttons.A == ButtonState.Pressed)
            {
                this.statePressed |= (int)InputButton.A;
            }

            // B
            if (GamePad.GetState(this.playerIndex).Buttons.B == ButtonState.Pressed)
            {
                this.statePressed |= (int)InputButton.B;
            }

            // X
            if (GamePad.GetState(this.playerIndex).Buttons.X == ButtonState.Pressed)
            {
                this.statePressed |= (int)InputButton.X;
            }

            // Y
            if (GamePad.GetState(this.playerIndex).Buttons.Y == ButtonState.Pressed)
            {
                this.statePressed |= (int)InputButton.Y;
            }

            // LB
            if (GamePad.GetState(this.playerIndex).Buttons.LeftShoulder == ButtonState.Pressed)
            {
                this.statePressed |= (int)InputButton.LeftShoulder;
            }

            // RB
            if (GamePad.GetState(this.playerIndex).Buttons.RightShoulder == ButtonState.Pressed)
            {
                this.statePressed |= (int)InputButton.RightShoulder;
            }

            // Left Stick
            if (GamePad.GetState(this.playerIndex).Buttons.LeftStick == ButtonState.Pressed)
            {
                this.statePressed |= (int)InputButton.LeftStick;
            }

            // Right Stick
            if (GamePad.GetState(this.playerIndex).Buttons.RightStick == ButtonState.Pressed)
            {
                this.statePressed |= (int)InputButton.RightStick;
            }

            // Start
            if (GamePad.GetState(this.playerIndex).Buttons.Start == ButtonState.Pressed)
            {
                this.statePressed |= (int)InputButton.Start;
            }

            // Back
            if (GamePad.GetState(this.playerIndex).Buttons.Back == ButtonState.Pressed)
            {
                this.statePressed |= (int)InputButton.Back;
            }

            // Left Trigger
            if (GamePad.GetState(this.playerIndex).Triggers.Left >= 0.1f)
            {
                this.statePressed |= (int)InputButton.LeftTrigger;
            }

            // Right Trigger
            if (GamePad.GetState(this.playerIndex).Triggers.Right >= 0.1f)
            {
                this.statePressed |= (int)InputButton.RightTrigger;
            }

            // The XOR keeps the bits that changed. Masking with the new state gives the buttons
            // that were just pressed, and masking with its complement gives the ones just
            // released. For example, old 0101 and new 0110 give down 0010 and up 0001.
            this.stateDown = ((this.statePressed ^ this.statePressedOld) & this.statePressed);
            this.stateUp = ((this.statePressed ^ this.statePressedOld) & ~this.statePressed);

            // vibration stop control
            if (this.vibrationTime > 0)
            {
                // The rumble timer counts calls to Update, not time. Vibration stops on the call
                // that brings it to 0, and a time of 0 or less leaves the motors running until
                // another call changes them.
                this.vibrationTime--;
                if (this.vibrationTime == 0)
                {
                    GamePad.SetVibration(this.playerIndex, 0.0f, 0.0f);
                }
            }
        }

        /// <summary>
        /// Gets the state pressed.
        /// </summary>
        /// <returns>
        /// The state pressed.
        /// </returns>
        public int GetStatePressed()
        {
            return this.statePressed;
        }

        /// <summary>
        /// Gets the state pressed.
        /// </summary>
        /// <returns>
        /// The state pressed.
        /// </returns>
        /// <param name='inputButton'>
        /// Input button.
        /// </param>
        public bool GetStatePressed(InputButton inputButton)
        {
            if ((this.statePressed & (int)inputButton) != 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the state down.
        /// </summary>
        /// <returns>
        /// The state down.
        /// </returns>
        public int GetStateDown()
        {
            return this.stateDown;
        }

        /// <summary>
        /// Gets the state down.
        /// </summary>
        /// <returns>
        /// The state down.
        /// </returns>
        /// <param name='inputButton'>
        /// Input button.
        /// </param>
        public bool GetStateDown(InputButton inputButton)
        {
            if ((this.stateDown & (int)inputButton) != 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the state up.
        /// </summary>
        /// <returns>
        /// The state up.
        /// </returns>
        public int GetStateUp()
        {
            return this.stateUp;
        }

        /// <summary>
        /// Gets the state up.
        /// </summary>
        /// <returns>
        /// The state up.
        /// </returns>
        /// <param name='inputButton'>
        /// Input button.
        /// </param>
        public bool GetStateUp(InputButton inputButton)
        {
            if ((this.stateUp & (int)inputButton) != 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Vibration the specified leftMotor, rightMotor and vibrationTime.
        /// </summary>
        /// <param name='leftMotor'>
        /// Left motor.
        /// </param>
        /// <param name='rightMotor'>
        /// Right motor.
        /// </param>
        /// <param name='vibrationTime'>
        /// Vibration time.
        /// </param>
        public void Vibration(float leftMotor, float rightMotor, int vibrationTime)
        {
            // A new call replaces both motor speeds and restarts the countdown. It does not add to
            // the time that is left.
            GamePad.SetVibration(this.playerIndex, leftMotor, rightMotor);
            this.vibrationTime = vibrationTime;
        }

        /// <summary>
        /// Gets the index of the control player.
        /// </summary>
        /// <returns>
        /// The control player index.
        /// </returns>
        public static int GetControlPlayerIndex()
        {
            // The scan goes from PlayerIndex.One to Four, so the lowest-numbered pad with a press
            // wins. The D-pad and the sticks are left out, so tilting alone never picks a player.
            for (int i = 0; i <= (int)PlayerIndex.Four; i++)
            {
                PlayerIndex playerIndexTmp = (PlayerIndex)i;
                if (GamePad.GetState(playerIndexTmp).Triggers.Left >= 0.1f ||
                    GamePad.GetState(playerIndexTmp).Triggers.Right >= 0.1f ||
                    GamePad.GetState(playerIndexTmp).Buttons.A == ButtonState.Pressed ||
                    GamePad.GetState(playerIndexTmp).Buttons.B == ButtonState.Pressed ||
                    GamePad.GetState(playerIndexTmp).Buttons.X == ButtonState.Pressed ||
                    GamePad.GetState(playerIndexTmp).Buttons.Y == ButtonState.Pressed ||
                    GamePad.GetState(playerIndexTmp).Buttons.LeftShoulder == ButtonState.Pressed ||
                    GamePad.GetState(playerIndexTmp).Buttons.RightShoulder == ButtonState.Pressed ||
                    GamePad.GetState(playerIndexTmp).Buttons.LeftStick == ButtonState.Pressed ||
                    GamePad.GetState(playerIndexTmp).Buttons.RightStick == ButtonState.Pressed ||
                    GamePad.GetState(playerIndexTmp).Buttons.Start == ButtonState.Pressed ||
                    GamePad.GetState(playerIndexTmp).Buttons.Back == ButtonState.Pressed)
                {
                    return i;
                }
            }
            // -1 means no controller had a qualifying input on this frame.
            return -1;
        }
    }
}
