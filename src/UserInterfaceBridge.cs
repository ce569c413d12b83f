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
    /// User interface bridge.
    /// </summary>
    public class UserInterfaceBridge : UserInterfaceBase
    {
        /// <summary>
        /// Messageブリッジ用デリゲート.
        /// </summary>
        public delegate void MessageBridge(UserInterfaceMessage message, UserInterfaceBase userinterface, int param1, int param2);

        /// <summary>
        /// Messageブリッジ.
        /// </summary>
        private MessageBridge messageBridge = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="SymphonyEngine.UserInterfaceBridge"/> class.
        /// </summary>
        /// <param name='messageBridge'>
        /// Message bridge.
        /// </param>
        public UserInterfaceBridge(MessageBridge messageBridge)
        {
            // A null delegate is allowed; Message then only runs the base handling.
            this.messageBridge = messageBridge;
        }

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
            // The base handling runs before the delegate, so the callback sees the state left
            // after the base has processed the message.
            if (this.messageBridge != null)
            {
                this.messageBridge.Invoke(message, userinterface, param1, param2);
            }
        }
    }
}
