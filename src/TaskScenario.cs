/*
 * Runs a Scenario as a game task. Start takes the shared input and audio managers, loads the
 * script, registers every picture under the name the script uses, and builds a settings menu with
 * two sub-menus. Each Update refreshes input, then either drives the open menu or opens it on the
 * Y button and steps the scenario while no task transition is running. When the scenario
 * terminates, the next task is the title in trial mode and the ending otherwise. Draw clears to
 * black, draws the scenario and then the menus, and darkens the screen during task transitions.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace SymphonyEngine
{
    //---------------------------------------------------------------
    // タスク（シナリオ）
    //---------------------------------------------------------------
    public class TaskScenario : TaskBase
    {
        // 終了
        private bool isExit;

        // シナリオ
        public Scenario scenario = new Scenario();


        // 入力マネージャー
        public InputManager inputManager;

        // サウンドマネージャー
        public AudioManager audioManager;


        // ユーザーインターフェイスリスト
        private List<UserInterfaceBase> userinterfaceList = new List<UserInterfaceBase>();

        // ユーザーインターフェイスブリッジ
        private UserInterfaceBridge uiBridge;

        // ユーザーインターフェイスリスト（設定メニュー）
        private UserInterfaceList uiConfig;

        // ユーザーインターフェイスリスト（文字表示スピード設定）
        private UserInterfaceList uiSettingTextSpeed;

        // ユーザーインターフェイスリスト（画面フェードスピード設定）
        private UserInterfaceList uiSettingImageFadeSpeed;


        // 文字列
        string stringConfig1 = "文字表示スピード設定";
        /// <summary>
        /// Rows of the settings menu: Message opens the text speed list for row 0 and the fade list
        /// for row 1.
        /// </summary>
        string stringConfig2 = "画面フェードスピード設定";

        /// <summary>
        /// Row order matches Message's mapping: row 0 is Normal, row 1 is Fast and row 2 is None.
        /// </summary>
        string stringSettingTextSpeed1 = "標準";
        string stringSettingTextSpeed2 = "倍速";
        string stringSettingTextSpeed3 = "一括表示";

        /// <summary>
        /// Same row mapping as the text speeds, applied to the image fade speed.
        /// </summary>
        string stringSettingImageFadeSpeed1 = "標準";
        string stringSettingImageFadeSpeed2 = "倍速";
        string stringSettingImageFadeSpeed3 = "画面フェードなし";


        // ----------------------------------------
        // 開始
        public void Start(GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
        {
            // Set once the scenario terminates, after which Update only flushes audio requests.
            isExit = false;

            // マネージャーの初期化
            inputManager = gameCore.inputManager;
            audioManager = gameCore.audioManager;

            // Binds input to the current player's index before the scenario reads it.
            inputManager.Initialize(gameCore.currentPlayerIndex);
            audioManager.Initialize();

            // シナリオの初期化
            scenario.Initialize(gameCore.xmlScenario);

            // シナリオテクスチャの登録
            scenario.SetTexture("visual_BG_0000_roomA", gameCore.textureVisualBG_0000_roomA);
            // Registration follows scenario.Initialize, which clears the table. Each key must
            // equal the name an image line uses.
            scenario.SetTexture("visual_BG_0001_living", gameCore.textureVisualBG_0001_living);
            scenario.SetTexture("visual_BG_0002_roomB", gameCore.textureVisualBG_0002_roomB);
            scenario.SetTexture("visual_BG_0003_roomout", gameCore.textureVisualBG_0003_roomout);

            scenario.SetTexture("visual_CH_0000", gameCore.textureVisualCH_0000);
            scenario.SetTexture("visual_CH_0001", gameCore.textureVisualCH_0001);
            scenario.SetTexture("visual_CH_0002", gameCore.textureVisualCH_0002);
            scenario.SetTexture("visual_CH_0003", gameCore.textureVisualCH_0003);

            scenario.SetTexture("visual_CH_0010", gameCore.textureVisualCH_0010);
            scenario.SetTexture("visual_CH_0011", gameCore.textureVisualCH_0011);
            scenario.SetTexture("visual_CH_0012", gameCore.textureVisualCH_0012);
            scenario.SetTexture("visual_CH_0013", gameCore.textureVisualCH_0013);

            scenario.SetTexture("visual_EV_0000", gameCore.textureVisualEV_0000);
            scenario.SetTexture("visual_EV_0001", gameCore.textureVisualEV_0001);
            scenario.SetTexture("visual_EV_0002", gameCore.textureVisualEV_0002);
            scenario.SetTexture("visual_EV_0003", gameCore.textureVisualEV_0003);
            scenario.SetTexture("visual_EV_0004", gameCore.textureVisualEV_0004);

            scenario.SetTexture("visual_EV_0010", gameCore.textureVisualEV_0010);
            scenario.SetTexture("visual_EV_0011", gameCore.textureVisualEV_0011);
            scenario.SetTexture("visual_EV_0012", gameCore.textureVisualEV_0012);

            // Registered the same way as the pictures, so a script can place it on a layer.
            scenario.SetTexture("visual_textback", gameCore.textureVisualTextback);


            //-------------------------------
            // ユーザーインターフェイスの初期化

            // ブリッジの生成
            this.uiBridge = new UserInterfaceBridge(new UserInterfaceBridge.MessageBridge(this.Message));


            // 設定メニュー
            uiConfig = new UserInterfaceList();
            // All three menus send their messages to this task's Message.
            uiConfig.SetOwner(uiBridge);
            // Each menu starts hidden. Update checks uiConfig's Show bit to decide whether the
            // menu or the scenario gets the frame.
            uiConfig.SetStatus(UserInterfaceStatus.None);
            uiConfig.SetRect(380, 304, 900, 416);
            uiConfig.SetTextMode(UserInterfaceList.TextMode.FontDictionary);
            uiConfig.Clear();
            uiConfig.Put(stringConfig1);
            uiConfig.Put(stringConfig2);


            // 文字表示スピード設定
            uiSettingTextSpeed = new UserInterfaceList();
            uiSettingTextSpeed.SetOwner(uiBridge);
            uiSettingTextSpeed.SetStatus(UserInterfaceStatus.None);
            // Both sub-menus share one rectangle over the config menu, which stays shown while
            // either of them is open.
            uiSettingTextSpeed.SetRect(444, 350, 964, 498);
            uiSettingTextSpeed.SetTextMode(UserInterfaceList.TextMode.FontDictionary);
            uiSettingTextSpeed.Clear();
            uiSettingTextSpeed.Put(stringSettingTextSpeed1);
            uiSettingTextSpeed.Put(stringSettingTextSpeed2);
            uiSettingTextSpeed.Put(stringSettingTextSpeed3);


            // 画面フェードスピード設定
            uiSettingImageFadeSpeed = new UserInterfaceList();
            uiSettingImageFadeSpeed.SetOwner(uiBridge);
            uiSettingImageFadeSpeed.SetStatus(UserInterfaceStatus.None);
            uiSettingImageFadeSpeed.SetRect(444, 350, 964, 498);
            uiSettingImageFadeSpeed.SetTextMode(UserInterfaceList.TextMode.FontDictionary);
            uiSettingImageFadeSpeed.Clear();
            uiSettingImageFadeSpeed.Put(stringSettingImageFadeSpeed1);
            uiSettingImageFadeSpeed.Put(stringSettingImageFadeSpeed2);
            uiSettingImageFadeSpeed.Put(stringSettingImageFadeSpeed3);


            // ユーザーインターフェイスリストにユーザーインターフェイスを登録
            userinterfaceList.Add(uiConfig);
            userinterfaceList.Add(uiSettingTextSpeed);
            userinterfaceList.Add(uiSettingImageFadeSpeed);
        }


        // ----------------------------------------
        // 終了
        public void End(GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
        {
            // Stops audio through the sound bank and drops the menus. The collection that follows
            // reclaims what the task let go of.
            audioManager.Stop(soundBank);
            userinterfaceList.Clear();

            // メモリの解放
            System.GC.Collect();
        }


        // ----------------------------------------
        // 更新
        public TaskReturnVal Update(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
        {
            inputManager.Update();

            // While the system guide is visible nothing else runs, not even the audio flush at the
            // end.
            if (Guide.IsVisible)
            {
                return TaskReturnVal.None;
            }

            // After termination, only the audio flush runs until the task manager switches tasks.
            if (isExit == false)
            {
                // ユーザーインターフェイス表示中
                if ((uiConfig.status & UserInterfaceStatus.Show) != 0)
                {
                    // ユーザーインターフェイスの更新
                    UserInterfaceManager.Update(gameTime, graphics, content, soundBank, gameCore, inputManager, userinterfaceList);
                }
                else
                {
                    // メニュー表示
                    if (inputManager.GetStateDown(InputButton.Y))
                    {
                        // The menu opens, but the scenario still runs this frame. From the next
                        // frame the scenario pauses until uiConfig is hidden again, including
                        // while a sub-menu is open.
                        uiConfig.SetStatus(UserInterfaceStatus.Show);
                        UserInterfaceManager.Active(userinterfaceList, uiConfig);
                    }


                    // シナリオの更新
                    var scenarioReturnVal = ScenarioReturnVal.None;
                    // The scenario advances only while the task manager is not fading between
                    // tasks.
                    if (gameCore.taskManager.GetStatus() == TaskManagerStatus.None)
                    {
                        scenarioReturnVal = scenario.Update(gameTime, graphics, content, soundBank, gameCore, inputManager, audioManager);
                        if (scenarioReturnVal == ScenarioReturnVal.Terminate)
                        {
                            // Stops further scenario steps if Update is called again before the
                            // switch.
                            isExit = true;
                            // The same trial check that ProcessTrialEnd uses to end the script
                            // early picks the next task here.
                            if (Guide.IsTrialMode)
                            {
                                // 体験版
                                gameCore.taskManager.SetNextTask(gameCore.taskTitle);
                            }
                            else
                            {
                                // 製品版
                                gameCore.taskManager.SetNextTask(gameCore.taskEnding);
                            }
                            return TaskReturnVal.ExitTask;
                        }
                    }
                }
            }


            // サウンドの更新
            audioManager.RequestExecute(soundBank);

            return TaskReturnVal.None;
        }


        // ----------------------------------------
        // 描画
        public void Draw(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
        {
            // 黒塗り
            gameCore.drawManager.DrawFade(graphics, content, gameCore.effectColor, Color.Black);


            // シナリオの描画
            scenario.Draw(gameTime, graphics, content, soundBank, gameCore);

            // ユーザーインターフェイスの描画
            UserInterfaceManager.Draw(gameTime, graphics, content, soundBank, gameCore, userinterfaceList);


            // シーン切り替えフェード
            if (gameCore.taskManager.GetStatus() != TaskManagerStatus.None)
            {
                // The fade parameter is scaled to alpha, so 0.5 gives 127. The overlay is drawn
                // last, over the scenario and the menus.
                byte a = (byte)(gameCore.taskManager.GetFadeParam() * 255);
                gameCore.drawManager.DrawFade(graphics, content, gameCore.effectColor, new Color(0, 0, 0, (int)a));
            }
        }


        // ----------------------------------------
        public void OnExiting()
        {
        }


        // ----------------------------------------
        // ユーザーインターフェイスからのメッセージ
        void Message(UserInterfaceMessage message, UserInterfaceBase userinterface, int param1, int param2)
        {
            // Plays the same sounds as Scenario's own Message, without the param1 2 table.
            if (message == UserInterfaceMessage.Sound)
            {
                // サウンド
                if (param1 == 0)
                {
                    if (param2 == (int)UserInterfaceMoveResult.Decide)
                    {
                        // OKキー音
                        this.audioManager.RequestPlay("se_system_ok");
                    }
                    else if (param2 == (int)UserInterfaceMoveResult.Cancel)
                    {
                        // キャンセルキー音
                        this.audioManager.RequestPlay("se_system_cancel");
                    }
                }
                else if (param1 == 1)
                {
                    if (param2 == (int)UserInterfaceListResult.Decide)
                    {
                        // OK決定音
                        this.audioManager.RequestPlay("se_system_ok");
                    }
                    else if (param2 == (int)UserInterfaceListResult.Cancel)
                    {
                        // キャンセル音1
                        this.audioManager.RequestPlay("se_system_cancel");
                    }
                    else if (param2 == (int)UserInterfaceListResult.Move)
                    {
                        // キャンセル音2
                        this.audioManager.RequestPlay("se_system_cancel");
                    }
                }
            }
            else
            {
                // In the config menu, param1 0 with row 0 or 1 opens a sub-menu, and param1 1
                // hides the menu, which lets the scenario resume.
                if (userinterface == this.uiConfig)
                {
                    // 設定メニュー
                    if (message == UserInterfaceMessage.Command)
                    {
                        // コマンド
                        if (param1 == 0)
                        {
                            if (param2 == 0)
                            {
                                // 文字表示スピード設定
                                uiSettingTextSpeed.SetStatus(UserInterfaceStatus.Show);
                                UserInterfaceManager.Active(userinterfaceList, uiSettingTextSpeed);
                            }
                            else if (param2 == 1)
                            {
                                // 画面フェードスピード設定
                                uiSettingImageFadeSpeed.SetStatus(UserInterfaceStatus.Show);
                                UserInterfaceManager.Active(userinterfaceList, uiSettingImageFadeSpeed);
                            }
                        }
                        else if (param1 == 1)
                        {
                            // 設定メニューを閉じる
                            uiConfig.SetStatus(UserInterfaceStatus.None);
                        }
                    }
                }
                else if (userinterface == this.uiSettingTextSpeed)
                {
                    // 文字表示スピード設定
                    if (message == UserInterfaceMessage.Command)
                    {
                        // コマンド
                        if (param1 == 0)
                        {
                            // 文字表示スピードを設定
                            if (param2 == 0)
                            {
                                // The new speed applies from the next text reveal that starts.
                                scenario.SetTextSpeed(ScenarioTextSpeed.Normal);
                            }
                            else if (param2 == 1)
                            {
                                scenario.SetTextSpeed(ScenarioTextSpeed.Fast);
                            }
                            else if (param2 == 2)
                            {
                                scenario.SetTextSpeed(ScenarioTextSpeed.None);
                            }
                        }
                        else
                        {
                        }

                        // 設定メニューへ戻る
                        if (param1 != 2)
                        {
                            // Any command except param1 2 closes the sub-menu and returns to the
                            // config menu; with param1 2 the sub-menu stays open.
                            uiSettingTextSpeed.SetStatus(UserInterfaceStatus.None);
                            uiConfig.SetStatus(UserInterfaceStatus.Show);
                            UserInterfaceManager.Active(userinterfaceList, uiConfig);
                        }
                    }
                }
                else if (userinterface == this.uiSettingImageFadeSpeed)
                {
                    // 画面フェードスピード設定
                    if (message == UserInterfaceMessage.Command)
                    {
                        // コマンド
                        if (param1 == 0)
                        {
                            // 画面フェードスピードを設定
                            if (param2 == 0)
                            {
                                // The new fade speed applies from the next fade that starts.
                                scenario.SetImageFadeSpeed(ScenarioImageFadeSpeed.Normal);
                            }
                            else if (param2 == 1)
                            {
                                scenario.SetImageFadeSpeed(ScenarioImageFadeSpeed.Fast);
                            }
                            else if (param2 == 2)
                            {
                                scenario.SetImageFadeSpeed(ScenarioImageFadeSpeed.None);
                            }
                        }
                        else
                        {
                        }

                        // 設定メニューへ戻る
                        if (param1 != 2)
                        {
                            uiSettingImageFadeSpeed.SetStatus(UserInterfaceStatus.None);
                            uiConfig.SetStatus(UserInterfaceStatus.Show);
                            UserInterfaceManager.Active(userinterfaceList, uiConfig);
                        }
                    }
                }
            }
        }
    }
}
