using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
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
        public readonly XnaStubs.VirtualGamePad pad;
        public bool stepsEnded;
        IEnumerator<int> steps;
        int wait;
        int frames;
        bool capture;
        Action<GameDriver> draw;
        Color[] screen = new Color[1280 * 720];

        GameDriver(Game1 game, XnaStubs.VirtualGamePad pad) : base(game)
        {
            this.game = game;
            gameCore = (GameCore)typeof(Game1).GetField("gameCore", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
            this.pad = pad;
            // Tests run the frames back to back rather than at 60 per second.
            game.IsFixedTimeStep = false;
        }

        /// <summary>
        /// Runs the game until it exits, and returns the driver for checks made after the run.
        /// </summary>
        public static GameDriver Run(Func<GameDriver, IEnumerable<int>> script)
        {
            GameDriver driver = null;
            Exception error = null;
            gameThread.Add(() =>
            {
                try
                {
                    driver = RunGame(script);
                }
                catch (Exception e)
                {
                    error = e;
                }
            });
            gameThread.Take();
            if (error != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            }
            return driver;
        }

        // SDL and OpenGL keep to the thread that started them, so every game of the test process
        // runs on this one thread. The games are kept, not disposed: in one process, MonoGame
        // 3.8.1 crashes in SDL when a game is disposed or collected and a new one is started.
        static readonly GameThread gameThread = new GameThread();
        static readonly List<Game1> games = new List<Game1>();

        class GameThread
        {
            readonly System.Collections.Concurrent.BlockingCollection<Action> work = new System.Collections.Concurrent.BlockingCollection<Action>();
            readonly System.Collections.Concurrent.BlockingCollection<bool> done = new System.Collections.Concurrent.BlockingCollection<bool>();

            public GameThread()
            {
                System.Threading.Thread thread = new System.Threading.Thread(() =>
                {
                    foreach (Action action in work.GetConsumingEnumerable())
                    {
                        action();
                        done.Add(true);
                    }
                });
                thread.IsBackground = true;
                thread.Start();
            }

            public void Add(Action action) { work.Add(action); }

            public void Take() { done.Take(); }
        }

        static GameDriver RunGame(Func<GameDriver, IEnumerable<int>> script)
        {
            Game1 game = new Game1();
            games.Add(game);
            XnaStubs.VirtualGamePad pad = new XnaStubs.VirtualGamePad(game);
            game.Components.Add(pad);
            GameDriver driver = new GameDriver(game, pad);
            game.Components.Add(driver);
            driver.steps = script(driver).GetEnumerator();
            game.Run();
            return driver;
        }

        public override void Update(GameTime gameTime)
        {
            frames++;
            if (frames > 40000)
            {
                throw new TimeoutException("The steps did not end within 40000 frames.");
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
                stepsEnded = true;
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

        /// <summary>
        /// Presses a button of the stand-in pad for a few frames and lets it go.
        /// </summary>
        public IEnumerable<int> Tap(Buttons button)
        {
            pad.Press(button, true);
            yield return 3;
            pad.Press(button, false);
            yield return 3;
        }

        public Color Pixel(int x, int y)
        {
            return screen[y * 1280 + x];
        }
    }
}
