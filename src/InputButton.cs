/*
 * Gives each of sixteen pad buttons its own bit, Up at bit 0 through Back at bit 15, so a set of
 * buttons fits in the low 16 bits of one int: bitwise OR combines them and AND tests one, e.g. Up
 * together with A is 0x0011.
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
    public enum InputButton
    {
        Up            = 1 << 0, //0x0001
        Down          = 1 << 1, //0x0002
        Left          = 1 << 2, //0x0004
        Right         = 1 << 3, //0x0008
        A             = 1 << 4, //0x0010
        B             = 1 << 5, //0x0020
        X             = 1 << 6, //0x0040
        Y             = 1 << 7, //0x0080
        LeftTrigger   = 1 << 8, //0x0100
        RightTrigger  = 1 << 9, //0x0200
        LeftShoulder  = 1 << 10, //0x0400
        RightShoulder = 1 << 11, //0x0800
        LeftStick     = 1 << 12, //0x1000
        RightStick    = 1 << 13, //0x2000
        Start         = 1 << 14, //0x4000
        Back          = 1 << 15, //0x8000
    }
}
