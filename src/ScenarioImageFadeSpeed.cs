/*
 * Three fade speeds, None, Normal and Fast, numbered 0 to 2.
 */
namespace SymphonyEngine
{
    public enum ScenarioImageFadeSpeed
    {
        None,
        Normal,
        Fast
    }
}
