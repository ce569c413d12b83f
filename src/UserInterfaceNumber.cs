namespace SymphonyEngine
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Media;

    /// <summary>
    /// User interface number.
    /// </summary>
    public class UserInterfaceNumber : UserInterfaceBase
    {
        /// <summary>
        /// Number.
        /// </summary>
        private int number = 0;

        /// <summary>
        /// Number min.
        /// </summary>
        private int numberMin = 0;

        /// <summary>
        /// Number max.
        /// </summary>
        private int numberMax = 0;

        /// <summary>
        /// Digit.
        /// </summary>
        private int digit = 0;

        /// <summary>
        /// Update the specified gameTime, graphics, content, soundBank and gameCore.
        /// </summary>
        /// <param name='gameTime'>
        /// Game time.
        /// </param>
        /// <param name='graphics'>
        /// Graphics.
        /// </param>
        /// <param name='content'>
        /// Content.
        /// </param>
        /// <param name='soundBank'>
        /// Sound bank.
        /// </param>
        /// <param name='gameCore'>
        /// Game core.
        /// </param>
        public override void Update(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
        {
        }

        /// <summary>
        /// Draw the specified gameTime, graphics, content, soundBank and gameCore.
        /// </summary>
        /// <param name='gameTime'>
        /// Game time.
        /// </param>
        /// <param name='graphics'>
        /// Graphics.
        /// </param>
        /// <param name='content'>
        /// Content.
        /// </param>
        /// <param name='soundBank'>
        /// Sound bank.
        /// </param>
        /// <param name='gameCore'>
        /// Game core.
        /// </param>
        public override void Draw(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
        {
            // Draw lays out an eight-digit, zero-padded number with the cursor box under the
            // selected digit. The cursor moves left as digit grows.
            int offsetX = 0;
            int offsetY = 0;
            int width = 0;
            int height = 0;

            // draw user interface frame
            DrawFrame(gameTime, graphics, content, soundBank, gameCore);

            // draw user interface cursor
            offsetX = this.left + 20;
            // The cursor row sits 16 pixels below the text row at top + 22, so the box is drawn as
            // an underline beneath the glyphs.
            offsetY = this.top + 20 + 2 + 16;
            width = 32;
            height = 16;
            // Cell x is (7 - digit) * 32 because digit counts from the rightmost place. With left
            // = 100, digit 0 gives x = 120 + 224 = 344, the last cell, and digit 7 gives x = 120,
            // the first.
            gameCore.drawManager.DrawRect(
                graphics,
                content,
                gameCore.effectColor,
                offsetX + (7 - this.digit) * width,
                offsetY,
                width,
                height,
                Color.White,
                Color.Gray);

            // draw number
            offsetX = this.left + 20;
            // The text uses 32-pixel cells, the same width as the cursor cell, so each cursor
            // position lines up with one character of the D8 string.
            offsetY = this.top + 20 + 2;
            gameCore.drawManager.DrawText(
                graphics,
                content,
                gameCore.effectSprite2D,
                gameCore.textureFontJpSet,
                gameCore.fontDictionary,
                offsetX,
                offsetY,
                32,
                32,
                0,
                Color.White,
                Color.White,
                this.number.ToString("D8"));
        }

        /// <summary>
        /// Message the specified message, userinterface, param1 and param2.
        /// </summary>
        /// <param name='message'>
        /// Message.
        /// </param>
        /// <param name='userinterface'>
        /// Userinterface.
        /// </param>
        /// <param name='param1'>
        /// Param1.
        /// </param>
        /// <param name='param2'>
        /// Param2.
        /// </param>
        public override void Message(UserInterfaceMessage message, UserInterfaceBase userinterface, int param1, int param2)
        {
            // pass down signal
            base.Message(message, userinterface, param1, param2);

            // handle signal
            if (message == UserInterfaceMessage.Input)
            {
                // enter
                if (param1 == 4)
                {
                    // Enter hands the current value to the receiver in param2 as command 0. Escape
                    // sends command 2 with no value.
                    this.SendMessage(UserInterfaceMessage.Command, 0, this.number);
                    this.SendMessage(UserInterfaceMessage.Sound, 2, 0);
                }
                // escape
                else if (param1 == 5)
                {
                    this.SendMessage(UserInterfaceMessage.Command, 2, 0);
                    this.SendMessage(UserInterfaceMessage.Sound, 2, 1);
                }
                else
                {
                    // Every direction input plays sound 2,2, including a left or right press at
                    // the end of the range that leaves the cursor where it was.
                    this.SendMessage(UserInterfaceMessage.Sound, 2, 2);

                    // up
                    if (param1 == 0)
                    {
                        // The step is 10 to the power of the selected place. At digit 3 a press
                        // adds 1000, so 00001234 becomes 00002234, and the result is then clamped
                        // to the range.
                        this.number += (int)System.Math.Pow(10, this.digit);
                        this.NumberNormalize();
                    }
                    // down
                    else if (param1 == 1)
                    {
                        this.number -= (int)System.Math.Pow(10, this.digit);
                        this.NumberNormalize();
                    }
                    // left
                    else if (param1 == 2)
                    {
                        // Left moves toward the higher places. The clamp at 7 keeps the cursor
                        // inside the eight displayed digits.
                        this.digit++;
                        if (this.digit > 7)
                        {
                            this.digit = 7;
                        }
                    }
                    // right
                    else if (param1 == 3)
                    {
                        this.digit--;
                        if (this.digit < 0)
                        {
                            this.digit = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the number.
        /// </summary>
        /// <param name='number'>
        /// Number.
        /// </param>
        public void SetNumber(int number)
        {
            // Each setter clamps straight away, so the order in which the minimum, maximum and
            // value are set changes the result. With the default range 0..0 still in force,
            // SetNumber(5) is stored as 0.
            this.number = number;
            this.NumberNormalize();
        }

        /// <summary>
        /// Sets the numberMin.
        /// </summary>
        /// <param name='numberMin'>
        /// NumberMin.
        /// </param>
        public void SetNumberMin(int numberMin)
        {
            this.numberMin = numberMin;
            this.NumberNormalize();
        }

        /// <summary>
        /// Sets the numbermax.
        /// </summary>
        /// <param name='numberMax'>
        /// Numbermax.
        /// </param>
        public void SetNumberMax(int numberMax)
        {
            this.numberMax = numberMax;
            this.NumberNormalize();
        }

        /// <summary>
        /// Numbers the normalize.
        /// </summary>
        public void NumberNormalize()
        {
            // Max is checked first, so if min is greater than max the value settles on max
            // whenever it is above max, and on min only when it is below min.
            if (this.number > this.numberMax)
            {
                this.number = this.numberMax;
            }
            else if (this.number < this.numberMin)
            {
                this.number = this.numberMin;
            }
        }
    }
}
