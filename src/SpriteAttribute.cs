/*
 * Four sprite mirroring options, None through AllReverse, numbered 0 to 3.
 */
namespace SymphonyEngine
{
    public enum SpriteAttribute
    {
        None,
        HorizontalReverse,
        VerticalReverse,
        AllReverse,
    }
}
