/*
 * Five image states: None at 0, then Show and three fade states.
 */
namespace SymphonyEngine
{
    public enum ScenarioImageStatus
    {
        None,
        Show,
        Fadein,
        Fadeout,
        Fadecross,
    }
}
