/*
 * Three interface states, None, Active and Show, numbered 0 to 2.
 */
namespace SymphonyEngine
{
    public enum UserInterfaceStatus
    {
        None,
        Active,
        Show
    }
}
