/*
 * Creates the game, adds a virtual gamepad component, runs it, and disposes it when running ends.
 */
namespace BelbeRex
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        static void Main(string[] args)
        {
            using (Game1 game = new Game1())
            {
                game.Components.Add(new XnaStubs.VirtualGamePad(game));
                game.Run();
            }
        }
    }
}
