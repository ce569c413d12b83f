/*
 * Runs the title screen as one task of the game's task manager: it shows a three-entry menu over a
 * background, plays menu sounds and, once an entry is chosen, names the next task or asks the app
 * to exit. Start takes the shared input and audio managers from GameCore and builds the menu,
 * wired to Message through a UserInterfaceBridge. Each Update polls input, lets
 * UserInterfaceManager drive the menu, whose callbacks into Message queue sounds and record the
 * chosen index, and then runs the audio queue; a recorded choice is acted on at the top of a later
 * Update. Draw paints the background, a store notice in trial mode, the menu and the task
 * manager's fade.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace SymphonyEngine
{
    public class TaskTitle : TaskBase
    {
        //■終了フラグ
        private bool isExit = false;

        //■インプットマネージャー
        public InputManager inputManager;

        //■オーディオマネージャー
        public AudioManager audioManager;

        //■ＵＩメニュー
        private UserInterfaceBridge uiBridge;

        //■ＵＩメニューカーソル位置
        private int uiCommand = -1;

        //■ＵＩメニューリスト
        private List<UserInterfaceBase> userinterfaceList = new List<UserInterfaceBase>();

        //■メニューリスト
        private UserInterfaceList uiMenu;
        private string stringMenu1 = "物語をはじめる";
        private string stringMenu2 = "終了";
        private string stringMenu3 = "ネットワーク接続";

        //------------------------------
        // スタート
        //------------------------------
        public void Start(
            GraphicsDeviceManager graphics,
            ContentManager content,
            SoundBank soundBank,
            GameCore gameCore)
        {
            //■メンバーの初期化
            isExit = false;
            // Both managers belong to GameCore, so their state is shared with other tasks rather
            // than owned here.
            inputManager = gameCore.inputManager;
            audioManager = gameCore.audioManager;

            //■コンポーネントの初期化
            inputManager.Initialize(gameCore.currentPlayerIndex);
            // Resetting the audio manager drops its cue table and queues and gives RequestPlay
            // Tracks to use.
            audioManager.Initialize();

            //■ＵＩブリッジの初期化
            uiBridge = new UserInterfaceBridge(Message);

            //■ＵＩメニューの初期化
            uiMenu = new UserInterfaceList();
            {
                uiMenu.SetOwner(uiBridge);
                uiMenu.SetStatus(UserInterfaceStatus.Show);
                uiMenu.SetRect(100, 484, 540, 632);
                uiMenu.SetTextMode(UserInterfaceList.TextMode.FontDictionary);
                uiMenu.Clear();
                // Entries take indices in Put order, 0, 1 and 2; Update reads uiCommand 0 as the
                // scenario task, 1 as app exit and 2 as the network connect task, and uiCommand
                // stays -1 while no choice is pending.
                uiMenu.Put(stringMenu1);
                uiMenu.Put(stringMenu2);
                uiMenu.Put(stringMenu3);
            }
            userinterfaceList.Add(uiMenu);
            UserInterfaceManager.Active(userinterfaceList, uiMenu);

            //■ＵＩメニュー選択項目の初期化
            uiCommand = -1;
        }

        //------------------------------
        // エンド
        //------------------------------
        public void End(
            GraphicsDeviceManager graphics,
            ContentManager content,
            SoundBank soundBank,
            GameCore gameCore)
        {
            // Clearing the list lets the next Start add a fresh menu instead of holding a second
            // one.
            userinterfaceList.Clear();
        }

        //------------------------------
        // アップデート
        //------------------------------
        public TaskReturnVal Update(
            GameTime gameTime,
            GraphicsDeviceManager graphics,
            ContentManager content,
            SoundBank soundBank,
            GameCore gameCore)
        {
            //■入力コンポーネントのアップデート
            inputManager.Update();

            //ガイドが表示されている場合はゲームの進行を止める
            if (Guide.IsVisible)
            {
                // While the system guide is open the rest of Update is skipped, so the menu, any
                // pending choice and the sound queue all wait; input is still updated first.
                return TaskReturnVal.None;
            }

            //Ｘボタンが押されたときはマーケットプレイスを表示する
            if (Guide.IsTrialMode)
            {
                // The X button is taken here, matching the store notice in Draw. The
                // press is used up even when the player is not signed in, so it does not reach the
                // menu.
                if (inputManager.GetStateDown() == (int)InputButton.X)
                {
                    if (IsSignin(gameCore))
                    {
                        Guide.ShowMarketplace(gameCore.currentPlayerIndex);
                    }
                    return TaskReturnVal.None;
                }
            }

            //■終了フラグが設定されていない場合のみ処理を実行
            if (isExit == false)
            {
                //■「ゲームスタート」を選択した場合
                if (uiCommand == 0)
                {
                    //■ＵＩメニュー選択項目の初期化
                    uiCommand = -1;

                    //■終了フラグ
                    isExit = true;

                    //ゲームの進行を進める
                    gameCore.taskManager.SetNextTask(gameCore.taskScenario);
                    // isExit now blocks this choice block on later Updates until Start runs again,
                    // and returning here skips the UI and audio steps for this frame.
                    return TaskReturnVal.ExitTask;
                }

                //■「ゲーム終了」を選択した場合
                if (uiCommand == 1)
                {
                    //■ＵＩメニュー選択項目の初期化
                    uiCommand = -1;

                    //■終了フラグ
                    isExit = true;

                    // No next task is set when the app is asked to close.
                    gameCore.taskManager.SetNextTask(null);
                    return TaskReturnVal.ExitApp;
                }

                //■「ネットワーク接続」を選択した場合
                if (uiCommand == 2)
                {
                    //■ＵＩメニュー選択項目の初期化
                    uiCommand = -1;

                    //■終了フラグ
                    isExit = true;

                    gameCore.taskManager.SetNextTask(gameCore.taskNetworkConnect);
                    return TaskReturnVal.ExitTask;
                }
            }

            //■ＵＩコンポーネントの実行
            UserInterfaceManager.Update(
                gameTime,
                graphics,
                content,
                soundBank,
                gameCore,
                inputManager,
                userinterfaceList);

            //■オーディオコンポーネントの実行
            audioManager.RequestExecute(soundBank);

            // Sound requests queued by Message during the UI update, with no wait, have already
            // been played by RequestExecute in this same frame.
            return TaskReturnVal.None;
        }

        //------------------------------
        // 描画
        //------------------------------
        public void Draw(
            GameTime gameTime,
            GraphicsDeviceManager graphics,
            ContentManager content,
            SoundBank soundBank,
            GameCore gameCore)
        {
            //■背景の描画
            gameCore.drawManager.DrawSprite2D(
                graphics,
                content,
                gameCore.effectSprite2D,
                gameCore.textureScreenTitle,
                0, 0,
                1280, 720,
                0, 0,
                1024, 1024,
                Color.White,
                SpriteAttribute.None);

            //■マーケットプレイスの通知
            if (Guide.IsTrialMode)
            {
                // The notice is drawn only for a signed-in player, matching Update, where X opens
                // the marketplace only in that case.
                if (IsSignin(gameCore))
                {
                    gameCore.drawManager.DrawText(
                        graphics,
                        content,
                        gameCore.effectSprite2D,
                        gameCore.textureFontJpSet,
                        gameCore.fontDictionary,
                        64, 656,
                        32, 32,
                        0,
                        Color.White,
                        Color.White,
                        "Ｘボタン：マーケットプレイスを表示する");
                }
            }

            //■ＵＩコンポーネントの描画
            UserInterfaceManager.Draw(
                gameTime,
                graphics,
                content,
                soundBank,
                gameCore,
                userinterfaceList);

            //■フェード処理
            if (gameCore.taskManager.GetStatus() != TaskManagerStatus.None)
            {
                // The fade param is scaled to a byte alpha; for example 0.5 gives 127.5, truncated
                // to 127.
                byte alpha = (byte)(gameCore.taskManager.GetFadeParam() * 255);
                gameCore.drawManager.DrawFade(
                    graphics,
                    content,
                    gameCore.effectColor,
                    new Color(0, 0, 0, (int)alpha));
            }
        }

        //------------------------------
        // エグジット
        //------------------------------
        public void OnExiting()
        {
        }

        //------------------------------
        // メッセージを受信する
        //------------------------------
        private void Message(
            UserInterfaceMessage message,
            UserInterfaceBase userinterface,
            int param1,
            int param2)
        {
            // param1 picks which result enum param2 is compared against, 0 for
            // UserInterfaceMoveResult and 1 for UserInterfaceListResult; each case only queues a
            // sound with no delay, played at the next RequestExecute.
            if (message == UserInterfaceMessage.Sound)
            {
                if (param1 == 0)
                {
                    if (param2 == (int)UserInterfaceMoveResult.Decide)
                    {
                        audioManager.RequestPlay("se_system_ok");
                    }
                    else if (param2 == (int)UserInterfaceMoveResult.Cancel)
                    {
                        audioManager.RequestPlay("se_system_cancel");
                    }
                }
                else if (param1 == 1)
                {
                    if (param2 == (int)UserInterfaceListResult.Decide)
                    {
                        audioManager.RequestPlay("se_system_ok");
                    }
                    else if (param2 == (int)UserInterfaceListResult.Cancel)
                    {
                        audioManager.RequestPlay("se_system_cancel");
                    }
                    else if (param2 == (int)UserInterfaceListResult.Move)
                    {
                        // Moving the cursor plays the cancel sound.
                        audioManager.RequestPlay("se_system_cancel");
                    }
                }
            }
            else if (userinterface == uiMenu)
            {
                // Only a Command from uiMenu with param1 0 records a choice; param2 is the index
                // of the chosen entry in Put order, read by Update on a later call.
                if (message == UserInterfaceMessage.Command)
                {
                    if (param1 == 0)
                    {
                        //■選択項目を保存
                        uiCommand = param2;
                        uiMenu.SetStatus(UserInterfaceStatus.None);

                        //■メニューを隠す
                        uiMenu.SetStatus(UserInterfaceStatus.None);
                    }
                }
            }
        }

        //------------------------------
        // サインインのチェック
        //------------------------------
        private bool IsSignin(GameCore gameCore)
        {
            // True only when a signed-in gamer sits at gameCore.currentPlayerIndex; other
            // signed-in profiles do not count.
            bool isSignin = false;

            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                if (gamer.PlayerIndex == gameCore.currentPlayerIndex)
                {
                    isSignin = true;
                    break;
                }
            }
            return isSignin;
        }

    }
}
