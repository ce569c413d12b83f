using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SymphonyEngine;

namespace BelbeRex.Tests
{
    /// <summary>
    /// Runs Game1 as Program.Main does, with a component that plays the test's steps on the game's
    /// own frames: each step yields the number of frames to let pass before the next one. When the
    /// steps end, the game is asked to exit; a game that exits first ends the run too.
    /// </summary>
    class GameDriver : DrawableGameComponent
    {
        public readonly Game1 game;
        public readonly GameCore gameCore;
        IEnumerator<int> steps;
        int wait;
        int frames;
        bool capture;
        Action<GameDriver> draw;
        Color[] screen = new Color[1280 * 720];

        GameDriver(Game1 game) : base(game)
        {
            this.game = game;
            gameCore = (GameCore)typeof(Game1).GetField("gameCore", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
            // Tests run the frames back to back rather than at 60 per second.
            game.IsFixedTimeStep = false;
        }

        /// <summary>
        /// Runs the game until it exits, and returns the driver for checks made after the run.
        /// </summary>
        public static GameDriver Run(Func<GameDriver, IEnumerable<int>> script)
        {
            // The game is run as Program.Main runs it but not disposed: in one process, MonoGame
            // 3.8.1 crashes in SDL when a game is disposed and a new one is started.
            Game1 game = new Game1();
            GameDriver driver = new GameDriver(game);
            game.Components.Add(driver);
            driver.steps = script(driver).GetEnumerator();
            game.Run();
            return driver;
        }

        public override void Update(GameTime gameTime)
        {
            frames++;
            if (frames > 20000)
            {
                throw new TimeoutException("The steps did not end within 20000 frames.");
            }
            // A capture waits for the next frame that is drawn.
            if (capture)
            {
                return;
            }
            if (wait > 0)
            {
                wait--;
                return;
            }
            if (steps.MoveNext())
            {
                wait = steps.Current;
            }
            else
            {
                game.Exit();
            }
        }

        /// <summary>
        /// Reads the screen back at the end of this frame's drawing, after running the given
        /// drawing of the test's own, if any.
        /// </summary>
        public void Capture(Action<GameDriver> draw = null)
        {
            capture = true;
            this.draw = draw;
        }

        public override void Draw(GameTime gameTime)
        {
            if (capture)
            {
                capture = false;
                if (draw != null)
                {
                    draw(this);
                }
                GraphicsDevice.GetBackBufferData(screen);
            }
        }

        public Color Pixel(int x, int y)
        {
            return screen[y * 1280 + x];
        }
    }
}
