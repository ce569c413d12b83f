/*
 * Three text speeds, None, Normal and Fast, numbered 0 to 2.
 */
namespace SymphonyEngine
{
    public enum ScenarioTextSpeed
    {
        None,
        Normal,
        Fast
    }
}
