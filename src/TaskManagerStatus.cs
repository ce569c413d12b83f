/*
 * TaskEnding advances credits only at None and draws a fade overlay otherwise.
 */
namespace SymphonyEngine
{
    public enum TaskManagerStatus
    {
        None,
        FadeIn,
        FadeOut,
    }
}
