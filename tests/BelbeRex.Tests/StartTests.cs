using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Xunit;

namespace BelbeRex.Tests
{
    [Collection("Game")]
    public class StartTests
    {
        [Fact]
        public void TheStartupScreenFadesInWithTheTitlePictureAndThePrompt()
        {
            Color early = Color.Transparent;
            GameDriver.Run(d => Steps(d, c => early = c));
            // The first frames are still nearly black, the grey showing through the fade.
            Assert.True(early.R > 0 && early.R < 40, "first frames: " + early);
        }

        static IEnumerable<int> Steps(GameDriver d, System.Action<Color> early)
        {
            yield return 5;
            d.Capture();
            yield return 1;
            early(d.Pixel(100, 100));
            yield return 65;
            d.Capture();
            yield return 1;
            // The grey title picture, and the white cells of 何かキーを押してください centred at y 540.
            Assert.Equal(new Color(128, 128, 128), d.Pixel(100, 100));
            Assert.Equal(Color.White, d.Pixel(640 - 12 * 36 / 2 + 16, 556));
            Assert.Equal(new Color(128, 128, 128), d.Pixel(640 - 12 * 36 / 2 - 16, 556));
        }
    }
}
