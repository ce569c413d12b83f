/*
 * Startup screen task: it waits until a pad at index One to Four gives input, stores that pad in
 * gameCore.currentPlayerIndex, queues gameCore.taskTitle with the task manager and returns
 * ExitTask. Start clears the exit flag, and End forces a garbage collection. Draw paints the title
 * image and the centered prompt string. Whenever the task manager's status is not None, it also
 * draws a black overlay whose alpha follows the manager's fade parameter.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SymphonyEngine
{
    /// <summary>
    /// スタートアップのタスク
    /// </summary>
    public class TaskStartup : TaskBase
    {
        /// <summary>
        /// タスクを抜けるかどうか
        /// </summary>
        private bool isExit;

        /// <summary>
        /// この関数はタスクが開始される時に一度だけ呼ばれます
        /// </summary>
        /// <param name="graphics">グラフィックスデバイスマネージャ</param>
        /// <param name="content">コンテンツマネージャ</param>
        /// <param name="soundBank">サウンドバンク</param>
        /// <param name="gameCore">ゲーム処理一般を扱うクラス</param>
        public void Start(GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
        {
            // Cleared on each Start so the task can accept input again if it is entered a second
            // time.
            isExit = false;
        }

        /// <summary>
        /// この関数はタスクが終了される時に一度だけ呼ばれます
        /// </summary>
        /// <param name="graphics">グラフィックスデバイスマネージャ</param>
        /// <param name="content">コンテンツマネージャ</param>
        /// <param name="soundBank">サウンドバンク</param>
        /// <param name="gameCore">ゲーム処理一般を扱うクラス</param>
        public void End(GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
        {
            // ========== ガベージコレクションを行います ==========
            GC.Collect();
        }

        /// <summary>
        /// この関数はタスクの更新処理を行います
        /// </summary>
        /// <param name="gameTime">ゲーム時間</param>
        /// <param name="graphics">グラフィックスデバイスマネージャ</param>
        /// <param name="content">コンテンツマネージャ</param>
        /// <param name="soundBank">サウンドバンク</param>
        /// <param name="gameCore">ゲーム処理一般を扱うクラス</param>
        public TaskReturnVal Update(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
        {
            // ========== ガイド表示中は何もしません ==========
            if (Guide.IsVisible)
            {
                // While the system guide overlay is open no pad input is read, so a press meant
                // for the guide does not leave this screen.
                return TaskReturnVal.None;
            }

            // Once the switch has been requested, later calls skip input and return None, so
            // SetNextTask runs at most once per Start.
            if (!isExit)
            {
                // ========== 何かキーを押すとタイトルタスクへ ==========

                // コントロールパッドが入力されているか
                int controlIndex = InputManager.GetControlPlayerIndex();
                // PlayerIndex.One to Four are 0 to 3, so any returned index outside that range
                // means no pad qualified and the task keeps waiting.
                int min = (int)PlayerIndex.One;
                int max = (int)PlayerIndex.Four;
                if (min <= controlIndex && controlIndex <= max)
                {
                    // Set first so this branch cannot run again in a later frame.
                    isExit = true;
                    // コントロールパッドが入力されたインデックスを登録
                    gameCore.currentPlayerIndex = (PlayerIndex)controlIndex;
                    // 次のタスクへ行く
                    gameCore.taskManager.SetNextTask(gameCore.taskTitle);
                    return TaskReturnVal.ExitTask;
                }
            }

            return TaskReturnVal.None;
        }

        /// <summary>
        /// この関数はタスクの描写処理を行います
        /// </summary>
        /// <param name="gameTime">ゲーム時間</param>
        /// <param name="graphics">グラフィックスデバイスマネージャ</param>
        /// <param name="content">コンテンツマネージャ</param>
        /// <param name="soundBank">サウンドバンク</param>
        /// <param name="gameCore">ゲーム処理一般を扱うクラス</param>
        public void Draw(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
        {
            // 画面全体に表描写
            gameCore.drawManager.DrawSprite2D(graphics, content, gameCore.effectSprite2D,
                gameCore.textureScreenTitle,
                0, 0, 1280, 720, 0, 0, 1024, 1024, Color.White, SpriteAttribute.None
            );

            // 文字描写
            gameCore.drawManager.DrawText(graphics, content, gameCore.effectSprite2D,
                gameCore.textureFontJpSet, gameCore.fontDictionary, 
                640 - stringPressAnyButton.Length * 36 / 2, 540, 32, 32, 4,
                Color.White, Color.White, stringPressAnyButton
            );

            // フェード処理
            if (gameCore.taskManager.GetStatus() != TaskManagerStatus.None)
            {
                // For example, a fade parameter of 0.5 gives 127.5, which truncates to byte 127, a
                // half-transparent black.
                byte alpha = (byte)(gameCore.taskManager.GetFadeParam() * 255);
                // Drawn last so the overlay covers both the title image and the text.
                gameCore.drawManager.DrawFade(graphics, content, 
                    gameCore.effectColor, new Color(0, 0, 0, (int)alpha)
                );
            }
        }
        /// <summary>
        /// 何かキーを押してくださいの文字列情報
        /// </summary>
        string stringPressAnyButton = "何かキーを押してください";

        /// <summary>
        /// アプリケーションが終了する時に一度だけ呼ばれる
        /// </summary>
        public void OnExiting()
        {
        }
    }
}
