namespace SymphonyEngine
{
    /// <summary>
    /// Logical inputs, each the InputButton bit that it is read from.
    /// </summary>
    public enum GameInput
    {
        Up     = InputButton.Up,
        Down   = InputButton.Down,
        Left   = InputButton.Left,
        Right  = InputButton.Right,
        Decide = InputButton.A,
        Exit   = InputButton.B,
        Menu   = InputButton.X,
        Extra  = InputButton.Y,
    }
}
