namespace SymphonyEngine
{
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Media;

    /// <summary>
    /// User interface text.
    /// </summary>
    public class UserInterfaceText : UserInterfaceBase
    {
        /// <summary>
        /// Textラスト用配列.
        /// </summary>
        private List<string> text = new List<string>();

        /// <summary>
        /// テキストモード.
        /// </summary>
        public enum TextMode
        {
            /// <summary>
            /// Normal draws with the plain font texture in 20x32 cells spaced 16 apart.
            /// FontDictionary uses the Japanese font set in 32-pixel cells.
            /// </summary>
            Normal,
            FontDictionary
        }

        /// <summary>
        /// テキストモード.
        /// </summary>
        private TextMode textMode;

        /// <summary>
        /// テキストアラインモード.
        /// </summary>
        public enum TextAlign
        {
            Left,
            Right,
            Center
        }

        /// <summary>
        /// テキストアライン.
        /// </summary>
        private TextAlign textAlign;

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
            // Each string in the list is drawn as one line, stepping down 36 pixels per line from
            // top + 22. No text is clipped to the frame.
            int offsetX = 0;
            int offsetY = 0;

            // draw user interface frame
            DrawFrame(gameTime, graphics, content, soundBank, gameCore);

            // draw text
            offsetX = 0;
            offsetY = this.top + 20 + 2;
            for (int i = 0; i < this.text.Count; i++)
            {
                // draw text (normal)
                if (this.textMode == TextMode.Normal)
                {
                    if (this.textAlign == TextAlign.Left)
                    {
                        offsetX = this.left + 20;
                    }
                    else if (this.textAlign == TextAlign.Right)
                    {
                        // The Right and Center widths assume a 16-pixel advance, which is a
                        // 20-pixel cell plus the -4 spacing passed to DrawText. For a 10-character
                        // line, right align puts x at right - 20 - 160.
                        offsetX = this.right - 20 - this.text[i].Length * 16;
                    }
                    else if (this.textAlign == TextAlign.Center)
                    {
                        // For centering, the line width is halved after the multiplication, so odd
                        // widths round toward the left. With left 0, right 400 and 5 characters, x
                        // = 200 - 40 = 160.
                        offsetX = (this.right + this.left) / 2 - this.text[i].Length * 16 / 2;
                    }
                    gameCore.drawManager.DrawText(
                        graphics,
                        content,
                        gameCore.effectSprite2D,
                        gameCore.textureFont,
                        offsetX,
                        offsetY,
                        20,
                        32,
                        -4,
                        Color.White,
                        Color.White,
                        text[i]);
                }
                else if (this.textMode == TextMode.FontDictionary)
                {
                    if (this.textAlign == TextAlign.Left)
                    {
                        offsetX = this.left + 20;
                    }
                    else if (this.textAlign == TextAlign.Right)
                    {
                        // In dictionary mode each character takes a full 32 pixels with no
                        // spacing, so the width is Length * 32. This assumes one glyph per string
                        // character.
                        offsetX = this.right - 20 - this.text[i].Length * 32;
                    }
                    else if (this.textAlign == TextAlign.Center)
                    {
                        offsetX = (this.right + this.left) / 2 - this.text[i].Length * 32 / 2;
                    }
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
                        text[i]);
                }
                // The line step of 36 is used for both modes, giving a 4-pixel gap under
                // 32-pixel-tall glyphs.
                offsetY += 36;
            }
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
                    // Enter sends command 0 and escape sends command 1. Both play Decide. Other
                    // inputs are ignored, so the text panel only confirms or cancels.
                    this.SendMessage(UserInterfaceMessage.Command, 0, 0);
                    this.SendMessage(UserInterfaceMessage.Sound, 0, (int)UserInterfaceMoveResult.Decide);
                }
                // escape
                else if (param1 == 5)
                {
                    this.SendMessage(UserInterfaceMessage.Command, 1, 0);
                    this.SendMessage(UserInterfaceMessage.Sound, 0, (int)UserInterfaceMoveResult.Decide);
                }
            }
        }

        /// <summary>
        /// Clear this instance.
        /// </summary>
        public void Clear()
        {
            // Clear and Put change the lines shown on the next Draw. Put adds lines in order.
            this.text.Clear();
        }

        /// <summary>
        /// Put the specified text.
        /// </summary>
        /// <param name='text'>
        /// Text.
        /// </param>
        public void Put(string text)
        {
            this.text.Add(text);
        }

        /// <summary>
        /// Sets the text mode.
        /// </summary>
        /// <param name='textMode'>
        /// Text mode.
        /// </param>
        public void SetTextMode(TextMode textMode)
        {
            this.textMode = textMode;
        }

        /// <summary>
        /// Sets the text align.
        /// </summary>
        /// <param name='textAlign'>
        /// Text align.
        /// </param>
        public void SetTextAlign(TextAlign textAlign)
        {
            this.textAlign = textAlign;
        }
    }
}
