/*
 * A two-valued enum, None or Exit; with no explicit values, None is 0, which is also the default.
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
    public enum GameCoreReturnVal
    {
        None,
        Exit,
    }
}
