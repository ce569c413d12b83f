using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using SymphonyEngine;
using Xunit;

namespace BelbeRex.Tests
{
    /// <summary>
    /// The screens driven through Game1 with the stand-in pad, as a player would.
    /// </summary>
    [Collection("Game")]
    public class PlayTests
    {
        // The title's first menu entry, white over the grey title picture.
        static bool Title(GameDriver d) { return d.Pixel(136, 522).R > 200; }
        // The scenario's pictures fully shown: no fade between screens or pictures is running.
        static bool Steady(GameDriver d) { return d.Pixel(100, 100).R == 128; }
        // The ending's first page heading, キャスト, starts at x 568; the last page's text at 370.
        static bool FirstCredits(GameDriver d) { return d.Pixel(575, 272).R > 200; }
        static bool LastCredits(GameDriver d) { return d.Pixel(380, 380).R > 200 && d.Pixel(575, 272).R < 50; }

        static IEnumerable<int> Look(GameDriver d)
        {
            d.Capture();
            yield return 0;
        }

        /// <summary>
        /// From the startup screen into the scenario: A picks the pad, A picks 物語をはじめる.
        /// </summary>
        static IEnumerable<int> StartScenario(GameDriver d)
        {
            yield return 10;
            foreach (int f in d.Tap(Buttons.A)) yield return f;
            yield return 130;
            foreach (int f in d.Tap(Buttons.A)) yield return f;
            yield return 130;
        }

        /// <summary>
        /// Presses A whenever the scenario stands still, until the check holds.
        /// </summary>
        static IEnumerable<int> PressAUntil(GameDriver d, Func<GameDriver, bool> check)
        {
            for (int i = 0; i < 2000; i++)
            {
                foreach (int f in Look(d)) yield return f;
                if (check(d))
                {
                    yield break;
                }
                if (Steady(d))
                {
                    foreach (int f in d.Tap(Buttons.A)) yield return f;
                }
                yield return 4;
            }
            throw new TimeoutException("The screen never showed what was awaited.");
        }

        [Fact]
        public void StartupGoesToTheTitleOnAPress()
        {
            GameDriver.Run(d => StartupSteps(d));
        }

        static IEnumerable<int> StartupSteps(GameDriver d)
        {
            yield return 100;
            foreach (int f in Look(d)) yield return f;
            Assert.False(Title(d));
            foreach (int f in d.Tap(Buttons.Start)) yield return f;
            yield return 130;
            foreach (int f in Look(d)) yield return f;
            Assert.True(Title(d));
        }

        [Fact]
        public void TheTitleCursorStopsAtTheEndsAndEndStopsTheGame()
        {
            GameDriver driver = GameDriver.Run(d => EndSteps(d));
            Assert.False(driver.stepsEnded);
            AudioEngine audioEngine = (AudioEngine)typeof(GameCore).GetField("audioEngine", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(driver.gameCore);
            Assert.True(audioEngine.IsDisposed);
        }

        static IEnumerable<int> EndSteps(GameDriver d)
        {
            yield return 10;
            foreach (int f in d.Tap(Buttons.A)) yield return f;
            yield return 130;
            // Up at the top leaves the black cursor on the first entry's row; Down moves it on.
            foreach (int f in d.Tap(Buttons.DPadUp)) yield return f;
            foreach (int f in Look(d)) yield return f;
            Assert.Equal(0, d.Pixel(500, 510).R);
            foreach (int f in d.Tap(Buttons.DPadDown)) yield return f;
            foreach (int f in Look(d)) yield return f;
            Assert.Equal(128, d.Pixel(500, 510).R);
            // A third Down at the bottom leaves the cursor where it is; 終了 is one up from the bottom.
            foreach (Buttons button in new[] { Buttons.DPadDown, Buttons.DPadDown, Buttons.DPadUp, Buttons.A })
            {
                foreach (int f in d.Tap(button)) yield return f;
            }
            yield return 10;
            throw new InvalidOperationException("終了 did not end the game.");
        }

        [Fact]
        public void TheScenarioPlaysToItsEndAndATrialReturnsToTheTitle()
        {
            GameDriver driver = GameDriver.Run(d => TrialSteps(d));
            Scenario scenario = driver.gameCore.taskScenario.scenario;
            // The first choice, もう少しだけ眠る, set $0 to 1; the arithmetic and the knock loop ran.
            Assert.Equal(1, scenario.GetMemoryData(0));
            Assert.Equal(6, scenario.GetMemoryData(4));
            Assert.Equal(3, scenario.GetMemoryData(5));
        }

        static IEnumerable<int> TrialSteps(GameDriver d)
        {
            foreach (int f in StartScenario(d)) yield return f;
            foreach (int f in Look(d)) yield return f;
            Assert.False(Title(d));
            foreach (int f in PressAUntil(d, Title)) yield return f;
        }

        [Fact]
        public void APurchasedGameEndsInTheCreditsWhichRollFromTheirFirstPageEachTime()
        {
            Guide.IsTrialMode = false;
            try
            {
                GameDriver.Run(d => PurchasedSteps(d));
            }
            finally
            {
                Guide.IsTrialMode = true;
            }
        }

        static IEnumerable<int> PurchasedSteps(GameDriver d)
        {
            foreach (int f in StartScenario(d)) yield return f;
            for (int visit = 0; visit < 2; visit++)
            {
                foreach (int f in PressAUntil(d, FirstCredits)) yield return f;
                foreach (int f in PressAUntil(d, LastCredits)) yield return f;
                // A counts once the last page has had its time.
                yield return 620;
                foreach (int f in d.Tap(Buttons.A)) yield return f;
                yield return 130;
                foreach (int f in Look(d)) yield return f;
                Assert.True(Title(d));
                // 物語をはじめる again.
                foreach (int f in d.Tap(Buttons.A)) yield return f;
                yield return 130;
            }
        }

        [Fact]
        public void TheScenarioMenuSetsTextAndFadeSpeedsAndBClosesIt()
        {
            GameDriver.Run(d => MenuSteps(d));
        }

        static IEnumerable<int> MenuSteps(GameDriver d)
        {
            foreach (int f in StartScenario(d)) yield return f;
            // The first text stands revealed at its waitkeypress.
            yield return 200;
            foreach (int f in d.Tap(Buttons.Y)) yield return f;
            foreach (int f in Look(d)) yield return f;
            // 文字表示スピード設定 at 400, 326.
            Assert.True(d.Pixel(416, 342).R > 200);
            // 一括表示, back to the menu, then 画面フェードなし.
            Buttons[] presses = { Buttons.A, Buttons.DPadDown, Buttons.DPadDown, Buttons.A, Buttons.DPadDown, Buttons.A, Buttons.DPadDown, Buttons.DPadDown, Buttons.A, Buttons.B };
            foreach (Buttons button in presses)
            {
                foreach (int f in d.Tap(button)) yield return f;
            }
            foreach (int f in Look(d)) yield return f;
            Assert.False(d.Pixel(416, 342).R > 200);

            // The next character fades in and its line shows whole at once.
            foreach (int f in d.Tap(Buttons.A)) yield return f;
            foreach (int f in Look(d)) yield return f;
            // The twelfth character of 「おはよう。よく眠れた？」.
            Assert.True(d.Pixel(64 + 11 * 36 + 16, 564).R > 200);
        }

        [Fact]
        public void PanelsTakeDigitsWithinTheirRangeAndConfirmOrCancel()
        {
            GameDriver.Run(d => PanelSteps(d));
        }

        static IEnumerable<int> PanelSteps(GameDriver d)
        {
            InputManager input = new InputManager();
            input.Initialize(PlayerIndex.One);
            List<string> commands = new List<string>();
            UserInterfaceBridge bridge = new UserInterfaceBridge((message, ui, param1, param2) =>
            {
                if (message == UserInterfaceMessage.Command || message == UserInterfaceMessage.Sound)
                {
                    commands.Add(message + " " + param1 + " " + param2);
                }
            });
            UserInterfaceNumber number = new UserInterfaceNumber();
            number.SetOwner(bridge);
            number.SetNumberMax(500);
            number.SetNumber(5);
            UserInterfaceText text = new UserInterfaceText();
            text.SetOwner(bridge);
            List<UserInterfaceBase> panels = new List<UserInterfaceBase> { number, text };
            UserInterfaceManager.Active(panels, number);

            // Up adds 1; Left, Up add 10; two Lefts and Up add 1000, held at 500; Right and Down
            // take 100 off; A hands over 400, B cancels.
            Buttons[] presses = { Buttons.DPadUp, Buttons.DPadLeft, Buttons.DPadUp, Buttons.DPadLeft, Buttons.DPadLeft, Buttons.DPadUp, Buttons.DPadRight, Buttons.DPadDown, Buttons.A, Buttons.B };
            foreach (int f in Feed(d, input, panels, presses)) yield return f;
            Assert.Contains("Command 0 400", commands);
            Assert.Contains("Command 2 0", commands);

            commands.Clear();
            UserInterfaceManager.Active(panels, text);
            foreach (int f in Feed(d, input, panels, new[] { Buttons.A, Buttons.B, Buttons.DPadUp })) yield return f;
            Assert.Equal(new[] { "Command 0 0", "Sound 0 0", "Command 1 0", "Sound 0 0" }, commands);
        }

        // Presses each button on the pad and hands the inputs to the panels, as a task does.
        static IEnumerable<int> Feed(GameDriver d, InputManager input, List<UserInterfaceBase> panels, Buttons[] presses)
        {
            foreach (Buttons button in presses)
            {
                foreach (bool down in new[] { true, false })
                {
                    d.pad.Press(button, down);
                    yield return 3;
                    input.Update();
                    UserInterfaceManager.Update(null, null, null, null, d.gameCore, input, panels);
                }
            }
        }

        [Fact]
        public void InputEdgesLastOneUpdateAndVibrationStopsAfterItsCount()
        {
            GameDriver.Run(d => InputSteps(d));
        }

        static IEnumerable<int> InputSteps(GameDriver d)
        {
            InputManager input = new InputManager();
            input.Initialize(PlayerIndex.One);
            yield return 5;
            d.pad.Press(Buttons.B, true);
            yield return 3;
            input.Update();
            Assert.True(input.GetStateDown(InputButton.B));
            Assert.True(input.GetStatePressed(InputButton.B));
            input.Update();
            Assert.False(input.GetStateDown(InputButton.B));
            Assert.True(input.GetStatePressed(InputButton.B));
            d.pad.Press(Buttons.B, false);
            yield return 3;
            input.Update();
            Assert.True(input.GetStateUp(InputButton.B));
            Assert.Equal(0, input.GetStatePressed());

            FieldInfo vibrationTime = typeof(InputManager).GetField("vibrationTime", BindingFlags.NonPublic | BindingFlags.Instance);
            input.Vibration(1.0f, 0.5f, 2);
            input.Update();
            Assert.Equal(1, vibrationTime.GetValue(input));
            input.Update();
            input.Update();
            Assert.Equal(0, vibrationTime.GetValue(input));
        }
    }
}
