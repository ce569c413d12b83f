namespace SymphonyEngine
{
    /// <summary>
    /// The param2 of a Sound message with param1 0, sent by a text panel.
    /// </summary>
    public enum UserInterfaceMoveResult
    {
        Decide,
        Cancel,
    }
}
