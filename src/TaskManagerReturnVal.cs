/*
 * Two task manager results: None (0, the default) and Exit (1).
 */
namespace SymphonyEngine
{
    public enum TaskManagerReturnVal
    {
        None,
        Exit,
    }
}
