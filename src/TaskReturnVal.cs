/*
 * Update results; TaskEnding returns ExitTask after queueing the title task.
 */
namespace SymphonyEngine
{
    public enum TaskReturnVal
    {
        None,
        ExitApp,
        ExitTask,
    }
}
