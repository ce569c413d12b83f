using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace BelbeRex.Tests
{
    /// <summary>
    /// The title's ネットワーク接続 through Game1 and the stand-in pad, with the LIVE stand-ins.
    /// </summary>
    [Collection("Game")]
    public class NetworkTests
    {
        static bool Title(GameDriver d) { return d.Pixel(136, 522).R > 200; }
        // The message panel's first line; the match menu's three rows from y 307 and the connect
        // menu's two from y 325, at x 460; the session list's first row at y 217.
        static bool White(GameDriver d, int x, int y) { return d.Pixel(x, y).R > 200; }
        static bool Message(GameDriver d) { return White(d, 176, 342); }
        static bool Match(GameDriver d) { return White(d, 476, 324) && White(d, 476, 400) && !Message(d); }
        static bool Connect(GameDriver d) { return White(d, 476, 342) && White(d, 476, 380) && !White(d, 476, 400) && !Message(d); }
        static bool Sessions(GameDriver d) { return White(d, 476, 234); }

        static IEnumerable<int> Press(GameDriver d, params Buttons[] buttons)
        {
            foreach (Buttons button in buttons)
            {
                foreach (int f in d.Tap(button)) yield return f;
            }
            // Past the fade between screens, or the panel change.
            yield return 130;
            d.Capture();
            yield return 0;
        }

        [Fact]
        public void ConnectSignsInCreatesFindsJoinsAndReportsAFailedSearch()
        {
            StringWriter console = new StringWriter();
            TextWriter saved = System.Console.Out;
            System.Console.SetOut(console);
            try
            {
                GameDriver.Run(d => Steps(d));
            }
            finally
            {
                System.Console.SetOut(saved);
            }
            Assert.Contains("player One", console.ToString());
            Assert.True(Guide.IsTrialMode);
            Assert.Single(Gamer.SignedInGamers);
        }

        static IEnumerable<int> Steps(GameDriver d)
        {
            yield return 10;
            foreach (int f in Press(d, Buttons.A)) yield return f;
            Assert.True(Title(d));
            // No one is signed in: the title shows no store notice.
            Assert.False(d.Pixel(80, 672).R > 200);

            // ネットワーク接続, the third entry; the sign-in prompt, whose B goes back.
            foreach (int f in Press(d, Buttons.DPadDown, Buttons.DPadDown, Buttons.A)) yield return f;
            Assert.True(Message(d));
            foreach (int f in Press(d, Buttons.B)) yield return f;
            Assert.True(Title(d));
            foreach (int f in Press(d, Buttons.DPadDown, Buttons.DPadDown, Buttons.A)) yield return f;
            Assert.True(Message(d));

            // A signs in, and the match menu follows; システムリンク, then セッションを作成する.
            foreach (int f in Press(d, Buttons.A)) yield return f;
            Assert.True(Match(d));
            foreach (int f in Press(d, Buttons.A)) yield return f;
            Assert.True(Connect(d));
            foreach (int f in Press(d, Buttons.A)) yield return f;
            Assert.True(Title(d));

            // Signed in, in trial mode: the store notice, and X asks the store, which sells nothing.
            Assert.True(d.Pixel(80, 672).R > 200);
            foreach (int f in Press(d, Buttons.X)) yield return f;
            Assert.True(Title(d));
            Assert.True(d.Pixel(80, 672).R > 200);

            // セッションを探す lists the host, Player1; A joins it and returns to the title.
            foreach (int f in Press(d, Buttons.DPadDown, Buttons.DPadDown, Buttons.A)) yield return f;
            Assert.True(Match(d));
            foreach (int f in Press(d, Buttons.A, Buttons.DPadDown, Buttons.A)) yield return f;
            Assert.True(Sessions(d));
            foreach (int f in Press(d, Buttons.A)) yield return f;
            Assert.True(Title(d));

            // No プレイヤーマッチ session is open: the search fails, and A returns to the connect menu.
            foreach (int f in Press(d, Buttons.DPadDown, Buttons.DPadDown, Buttons.A)) yield return f;
            foreach (int f in Press(d, Buttons.DPadDown, Buttons.A, Buttons.DPadDown, Buttons.A)) yield return f;
            Assert.True(Message(d));
            foreach (int f in Press(d, Buttons.A)) yield return f;
            Assert.True(Connect(d));
            // B steps back to the match menu, and 戻る to the title.
            foreach (int f in Press(d, Buttons.B)) yield return f;
            Assert.True(Match(d));
            foreach (int f in Press(d, Buttons.DPadDown, Buttons.DPadDown, Buttons.A)) yield return f;
            Assert.True(Title(d));
        }
    }
}
