/*
 * Three fade modes, None, Sequential and Cross, numbered 0 to 2.
 */
namespace SymphonyEngine
{
    public enum ScenarioImageFadeMode
    {
        None,
        Sequential,
        Cross,
    }
}
