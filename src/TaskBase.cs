/*
 * Interface that each task class implements, as TaskEnding does. Start and End take the graphics
 * device manager, content manager, sound bank and GameCore. Update also takes the frame's GameTime
 * and returns a TaskReturnVal. Draw takes GameTime but returns nothing, and OnExiting takes no
 * arguments.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;

namespace SymphonyEngine
{
    public interface TaskBase
    {
        void Start(GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore);

        void End(GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore);

        TaskReturnVal Update(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore);

        void Draw(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore);

        void OnExiting();
    }
}
