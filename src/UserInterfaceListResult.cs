namespace SymphonyEngine
{
    /// <summary>
    /// The param2 of a Sound message with param1 1, sent by a list: decided, backed out, or the
    /// cursor moved.
    /// </summary>
    public enum UserInterfaceListResult
    {
        Decide,
        Cancel,
        Move,
    }
}
