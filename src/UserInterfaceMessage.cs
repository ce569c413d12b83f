/*
 * Seven interface message kinds, None (0) through Status (6).
 */
namespace SymphonyEngine
{
    public enum UserInterfaceMessage
    {
        None,
        Command,
        Active,
        Input,
        Sound,
        Size,
        Status,
    }
}
