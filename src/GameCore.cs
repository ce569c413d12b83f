/*
 * Holds state shared by the whole game. The constructor requests a 1280x720 back buffer, a fixed
 * time step, vertical sync and 4x multisampling. Initialize builds the audio objects, the five
 * task instances, the task manager and the draw manager, and LoadGraphicsContent(true) loads the
 * models, textures, effects and Japanese font data. Update and Draw hand the graphics and content
 * managers, the sound bank and this instance to the task manager, so tasks read assets and sibling
 * tasks from the public fields and write values back, such as currentPlayerIndex. Initialize must
 * run before Update or Draw, since both call into taskManager.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SymphonyEngine
{
    /// <summary>
    /// ゲーム処理一般を扱う
    /// </summary>
    public class GameCore
    {
        // ========== ポインタ参照 ==========

        /// <summary>
        /// グラフィックスデバイスマネージャのポインタ参照
        /// </summary>
        GraphicsDeviceManager graphics;

        /// <summary>
        /// コンテンツマネージャのポインタ参照
        /// </summary>
        ContentManager content;

        // ========== サウンド ==========

        /// <summary>
        /// 音響エンジン
        /// </summary>
        AudioEngine audioEngine;

        /// <summary>
        /// 音響バンク
        /// </summary>
        WaveBank waveBank;

        /// <summary>
        /// 音響バンク
        /// </summary>
        WaveBank audioBank;

        /// <summary>
        /// サウンドバンク
        /// </summary>
        SoundBank soundBank;

        // ========== プレイヤー（パッド）情報 ==========

        /// <summary>
        /// 現在使用しているプレイヤー番号
        /// </summary>
        public PlayerIndex currentPlayerIndex;

        // ========== タスク（シーン）情報 ==========

        /// <summary>
        /// スタートアップタスク
        /// </summary>
        public TaskStartup taskStartup;

        /// <summary>
        /// タイトルタスク
        /// </summary>
        public TaskTitle taskTitle;

        /// <summary>
        /// エンディングタスク
        /// </summary>
        public TaskEnding taskEnding;

        /// <summary>
        /// シナリオタスク
        /// </summary>
        public TaskScenario taskScenario;

        /// <summary>
        /// ネットワーク接続タスク
        /// </summary>
        public TaskNetworkConnect taskNetworkConnect;

        /// <summary>
        /// タスクシステムの管理
        /// </summary>
        public TaskManager taskManager;

        /// <summary>
        /// 描写設定
        /// </summary>
        public DrawManager drawManager;

        // ========== 乱数生成器 ==========

        /// <summary>
        /// 乱数生成器
        /// </summary>
        public Random random;

        // ========== モデルデータ ==========

        /// <summary>
        /// キリカ
        /// </summary>
        public Model modelSprite3D;

        /// <summary>
        /// 火柱
        /// </summary>
        public Model modelPillar;

        /// <summary>
        /// ボリュームレンダリング
        /// </summary>
        public Model modelVolumeRendering;

        // ========== テクスチャ ==========

        // ----- キリカ -----

        /// <summary>
        /// エネルギーボール赤
        /// </summary>
        public Texture2D textureEnergyballR;

        /// <summary>
        /// エネルギーボール緑
        /// </summary>
        public Texture2D textureEnergyballG;

        /// <summary>
        /// エネルギーボール青
        /// </summary>
        public Texture2D textureEnergyballB;

        /// <summary>
        /// エネルギーボール紫
        /// </summary>
        public Texture2D textureEnergyballP;

        /// <summary>
        /// エネルギーボール黄
        /// </summary>
        public Texture2D textureEnergyballY;

        /// <summary>
        /// 魔法陣赤
        /// </summary>
        public Texture2D textureMagiccircleR;

        /// <summary>
        /// 魔法陣緑
        /// </summary>
        public Texture2D textureMagiccircleG;

        /// <summary>
        /// 魔法陣青
        /// </summary>
        public Texture2D textureMagiccircleB;

        /// <summary>
        /// 魔法陣紫
        /// </summary>
        public Texture2D textureMagiccircleP;

        /// <summary>
        /// 魔法陣黄
        /// </summary>
        public Texture2D textureMagiccircleY;

        /// <summary>
        /// 魔法陣橙
        /// </summary>
        public Texture2D textureMagiccircleO;

        /// <summary>
        /// 魔法陣茶
        /// </summary>
        public Texture2D textureMagiccircleD;

        /// <summary>
        /// 魔法の呪文赤
        /// </summary>
        public Texture2D textureMagicspellR;

        /// <summary>
        /// 魔法の呪文緑
        /// </summary>
        public Texture2D textureMagicspellG;

        /// <summary>
        /// 魔法の呪文青
        /// </summary>
        public Texture2D textureMagicspellB;

        /// <summary>
        /// 魔法の呪文紫
        /// </summary>
        public Texture2D textureMagicspellP;

        /// <summary>
        /// 魔法の呪文黄
        /// </summary>
        public Texture2D textureMagicspellY;

        // ----- 火柱 -----

        /// <summary>
        /// 火柱赤
        /// </summary>
        public Texture2D texturePillarR;

        /// <summary>
        /// 火柱緑
        /// </summary>
        public Texture2D texturePillarG;

        /// <summary>
        /// 火柱青
        /// </summary>
        public Texture2D texturePillarB;

        /// <summary>
        /// 火柱紫
        /// </summary>
        public Texture2D texturePillarP;

        /// <summary>
        /// 火柱黄
        /// </summary>
        public Texture2D texturePillarY;

        // ----- 放射状光線 -----

        /// <summary>
        /// 放射状光線赤
        /// </summary>
        public Texture2D textureRadioactiveraysR;

        /// <summary>
        /// 放射状光線緑
        /// </summary>
        public Texture2D textureRadioactiveraysG;

        /// <summary>
        /// 放射状光線青
        /// </summary>
        public Texture2D textureRadioactiveraysB;

        /// <summary>
        /// 放射状光線紫
        /// </summary>
        public Texture2D textureRadioactiveraysP;

        /// <summary>
        /// 放射状光線黄
        /// </summary>
        public Texture2D textureRadioactiveraysY;

        // ----- ボリュームレンダリング -----

        /// <summary>
        /// ボリュームレンダリング炎赤
        /// </summary>
        public Texture2D textureVolumeRenderingFlameR;

        /// <summary>
        /// ボリュームレンダリング炎緑
        /// </summary>
        public Texture2D textureVolumeRenderingFlameG;

        /// <summary>
        /// ボリュームレンダリング炎青
        /// </summary>
        public Texture2D textureVolumeRenderingFlameB;

        /// <summary>
        /// ボリュームレンダリング炎紫
        /// </summary>
        public Texture2D textureVolumeRenderingFlameP;

        /// <summary>
        /// ボリュームレンダリング炎黄
        /// </summary>
        public Texture2D textureVolumeRenderingFlameY;

        /// <summary>
        /// ボリュームレンダリングノイズ
        /// </summary>
        public Texture3D textureVolumeRenderingNoise;

        /// <summary>
        /// 爆発マスク
        /// </summary>
        public Texture2D textureExplosionMask;

        /// <summary>
        /// ユーザーインターフェイスのフレーム
        /// </summary>
        public Texture2D textureUserinterfaceFrame;

        /// <summary>
        /// ユーザーインターフェイスのカーソル
        /// </summary>
        public Texture2D textureUserinterfaceCursor;

        /// <summary>
        /// ユーザーインターフェイスリストスクロール
        /// </summary>
        public Texture2D textureUserinterfaceListScroll;

        /// <summary>
        /// ネクストページ
        /// </summary>
        public Texture2D textureNextpage;

        /// <summary>
        /// 汎用フォント
        /// </summary>
        public Texture2D textureFont;

        // ========== エフェクト ==========

        /// <summary>
        /// カラーエフェクト
        /// </summary>
        public Effect effectColor;

        /// <summary>
        /// 爆発エフェクト
        /// </summary>
        public Effect effectExplosion;

        /// <summary>
        /// 溶岩エフェクト
        /// </summary>
        public Effect effectLava;

        /// <summary>
        /// 稲妻エフェクト
        /// </summary>
        public Effect effectLightning;

        /// <summary>
        /// ノーマルマップエフェクト
        /// </summary>
        public Effect effectNormalMap;

        /// <summary>
        /// フォンシェーディングエフェクト
        /// </summary>
        public Effect effectPhong;

        /// <summary>
        /// 2D表示エフェクト
        /// </summary>
        public Effect effectSprite2D;

        /// <summary>
        /// 3D表示エフェクト
        /// </summary>
        public Effect effectSprite3D;

        /// <summary>
        /// テクスチャマッピングエフェクト
        /// </summary>
        public Effect effectTextureMap;

        /// <summary>
        /// スキンシメッシュ表示エフェクト
        /// </summary>
        public Effect effectSkinned;

        // ========== 日本語フォント ==========

        /// <summary>
        /// シナリオ出力
        /// </summary>
        public List<string> xmlScenario;

        /// <summary>
        /// 日本語フォント
        /// </summary>
        public Dictionary<string, string> xmlFontJp;

        /// <summary>
        /// フォント辞書
        /// </summary>
        public FontDictionary fontDictionary;

        /// <summary>
        /// 日本語フォント 0
        /// </summary>
        public Texture2D textureFontJp0;

        /// <summary>
        /// 日本語フォント 1
        /// </summary>
        public Texture2D textureFontJp1;

        /// <summary>
        /// 日本語フォント 2
        /// </summary>
        public Texture2D textureFontJp2;

        /// <summary>
        /// 日本語フォント 3
        /// </summary>
        public Texture2D textureFontJp3;

        /// <summary>
        /// 日本語フォント 4
        /// </summary>
        public Texture2D textureFontJp4;

        /// <summary>
        /// 日本語フォント 5
        /// </summary>
        public Texture2D textureFontJp5;

        /// <summary>
        /// 日本語フォント
        /// </summary>
        public Texture2D[] textureFontJpSet;

        // ========== 画面用テクスチャ ==========

        /// <summary>
        /// スクリーンテクスチャ
        /// </summary>
        public Texture2D textureScreen;

        /// <summary>
        /// スクリーンタイトルテクスチャ
        /// </summary>
        public Texture2D textureScreenTitle;

        /// <summary>
        /// スクリーンエンディングテクスチャ
        /// </summary>
        public Texture2D textureScreenEnding;

        /// <summary>
        /// ビジュアル背景画像
        /// </summary>
        public Texture2D textureVisualBG_0000_roomA;
        /// <summary>
        /// These three, together with textureVisualBG_0000_roomA, stay null until
        /// LoadGraphicsContent(true) loads each from the texture_visual_BG_ asset with the same
        /// suffix.
        /// </summary>
        public Texture2D textureVisualBG_0001_living;
        public Texture2D textureVisualBG_0002_roomB;
        public Texture2D textureVisualBG_0003_roomout;

        /// <summary>
        /// ビジュアル立ち絵画像
        /// </summary>
        public Texture2D textureVisualCH_0000;
        /// <summary>
        /// Each character image field is loaded from the texture_visual_CH_ asset with the same
        /// four-digit suffix. The suffixes jump from 0003 to 0010, so a new image needs its own
        /// field and its own Load call.
        /// </summary>
        public Texture2D textureVisualCH_0001;
        public Texture2D textureVisualCH_0002;
        public Texture2D textureVisualCH_0003;
        public Texture2D textureVisualCH_0010;
        public Texture2D textureVisualCH_0011;
        public Texture2D textureVisualCH_0012;
        public Texture2D textureVisualCH_0013;

        /// <summary>
        /// ビジュアルイベント画像
        /// </summary>
        public Texture2D textureVisualEV_0000;
        /// <summary>
        /// Event images follow the same pattern as the character images: one field and one Load
        /// call per texture_visual_EV_ asset, with the suffix copied unchanged.
        /// </summary>
        public Texture2D textureVisualEV_0001;
        public Texture2D textureVisualEV_0002;
        public Texture2D textureVisualEV_0003;
        public Texture2D textureVisualEV_0004;
        public Texture2D textureVisualEV_0010;
        public Texture2D textureVisualEV_0011;
        public Texture2D textureVisualEV_0012;

        /// <summary>
        /// ビジュアルテキスト背景画像
        /// </summary>
        public Texture2D textureVisualTextback;

        // ========== 行列 ==========

        /// <summary>
        /// 視点行列
        /// </summary>
        public Matrix matrixView;

        /// <summary>
        /// 視点行列の逆行列
        /// </summary>
        public Matrix matrixViewInverse;

        /// <summary>
        /// 射影変換行列
        /// </summary>
        public Matrix matrixProjection;

        /// <summary>
        /// 入力マネージャ
        /// </summary>
        public InputManager inputManager = new InputManager();

        /// <summary>
        /// 音響マネージャ
        /// </summary>
        public AudioManager audioManager = new AudioManager();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="graphics">グラフィックスデバイスマネージャ</param>
        /// <param name="content">コンテンツデバイスマネージャ</param>
        /// <param name="game">ゲームクラス</param>
        public GameCore(GraphicsDeviceManager graphics, ContentManager content, Game game)
        {
            // ========== ポインタの参照渡し ==========
            this.graphics = graphics;
            // LoadGraphicsContent uses this same ContentManager, and it is later passed to the
            // task manager and through every Update and Draw, so all tasks share its cache of
            // loaded assets.
            this.content = content;

            // ========== 固定 FPS にする ==========
            game.IsFixedTimeStep = true;

            // ========== 垂直同期を有効化 ==========
            graphics.SynchronizeWithVerticalRetrace = true;

            // ========== 画面サイズを設定 ==========
            graphics.PreferredBackBufferWidth = 1280;
            // Preferred sizes take effect when the device is created or the settings are applied.
            // TaskStartup.Draw assumes this size: it passes 0,0,1280,720 for the title image and
            // centers its prompt on x = 640 (640 - 12 characters * 36 / 2 = 424). Changing the
            // resolution means changing those constants too.
            graphics.PreferredBackBufferHeight = 720;

            // ========== マルチサンプリングを有効化 ==========

            graphics.PreparingDeviceSettings += 
                new EventHandler<PreparingDeviceSettingsEventArgs>(PreparingDeviceSettings);

            // ゲーミングサービスの有効化
            game.Components.Add(new GamerServicesComponent(game));

        }

        /// <summary>
        /// 関数を初期化します
        /// </summary>
        public void Initialize()
        {
            // ========== 音楽リソースの読み込み ==========
            audioEngine = new AudioEngine("Content/res/" + "Audio Engine_xbox360.xgs");
            // The engine must exist before the banks, since each bank is constructed from it.
            // These files are read directly from Content/res rather than loaded through the
            // ContentManager.
            waveBank = new WaveBank(audioEngine, "Content/res/" + "Wave Bank_xbox360.xwb");
            // The offset 0 and packet size 16 arguments make this a streaming wave bank, which
            // reads its data from the file during playback instead of holding it all in memory. It
            // depends on audioEngine.Update being called regularly, which Update does every frame.
            audioBank = new WaveBank(audioEngine, "Content/res/" + "Audio Bank_xbox360.xwb", 0, 16);
            // The sound bank supplies the cues; this instance is the one handed to the task
            // manager here and on every Update and Draw.
            soundBank = new SoundBank(audioEngine, "Content/res/" + "Sound Bank_xbox360.xsb");
            // One engine update right after the banks are created lets the engine process them
            // before the first frame; per-frame updates happen afterwards in Update.
            audioEngine.Update();

            // ========== タスクの初期化処理を行う ==========

            // タスクインスタンス
            taskStartup = new TaskStartup();
            // All five tasks are built here and kept in public fields so a running task can switch
            // scenes by passing one of them to taskManager.SetNextTask, as TaskStartup does with
            // taskTitle. They must exist before the task manager below receives taskStartup.
            taskTitle = new TaskTitle();
            taskEnding = new TaskEnding();
            taskScenario = new TaskScenario();
            taskNetworkConnect = new TaskNetworkConnect();

            // タスクマネージャを初期化
            taskManager = new TaskManager(graphics, content, soundBank, this, taskStartup, 60);

            // 描写マネージャ
            drawManager = new DrawManager(graphics);

            // 乱数生成器
            random = new Random();
        }

        /// <summary>
        /// グラフィックスリソースを読み込みます
        /// </summary>
        /// <param name="loadAllContent">すべてのコンテンツを読み込むかどうか</param>
        public void LoadGraphicsContent(bool loadAllContent)
        {
            // With false nothing is loaded and every field keeps its previous value.
            // ContentManager caches assets by name, so calling this again with true hands back the
            // same instances instead of loading copies.
            if (loadAllContent)
            {
                // 3D モデル読み込み

                // 3D モデル
                modelSprite3D = content.Load<Model>(
                    "Content/res/" + "model_sprite3D"
                );
                // Each asset name is a path inside the content output without a file extension. A
                // wrong name or a wrong type parameter makes Load throw ContentLoadException, and
                // the fields after it stay unloaded.
                modelPillar = content.Load<Model>(
                    "Content/res/" + "model_pillar"
                );
                modelVolumeRendering = content.Load<Model>(
                    "Content/res/" + "model_volumerendering"
                );

                // ========== テクスチャの読み込み ==========

                // 3D モデル
                textureEnergyballR = content.Load<Texture2D>(
                    "Content/res/" + "texture_EnergyballR"
                );
                // The energy ball set, like the pillar, ray and flame sets below, has five colors;
                // the field suffix R, G, B, P or Y matches the suffix of the asset name.
                textureEnergyballG = content.Load<Texture2D>(
                    "Content/res/" + "texture_EnergyballG"
                );
                textureEnergyballB = content.Load<Texture2D>(
                    "Content/res/" + "texture_EnergyballB"
                );
                textureEnergyballP = content.Load<Texture2D>(
                    "Content/res/" + "texture_EnergyballP"
                );
                textureEnergyballY = content.Load<Texture2D>(
                    "Content/res/" + "texture_EnergyballY"
                );
                // The magic circle set has seven colors, adding O and D to the five used by the
                // other color sets.
                textureMagiccircleR = content.Load<Texture2D>(
                   "Content/res/" + "texture_magiccircleR"
                );
                textureMagiccircleG = content.Load<Texture2D>(
                   "Content/res/" + "texture_magiccircleG"
                );
                textureMagiccircleB = content.Load<Texture2D>(
                   "Content/res/" + "texture_magiccircleB"
                );
                textureMagiccircleP = content.Load<Texture2D>(
                    "Content/res/" + "texture_magiccircleP"
                );
                textureMagiccircleY = content.Load<Texture2D>(
                   "Content/res/" + "texture_magiccircleY"
                );
                textureMagiccircleO = content.Load<Texture2D>(
                   "Content/res/" + "texture_magiccircleO"
                );
                textureMagiccircleD = content.Load<Texture2D>(
                   "Content/res/" + "texture_magiccircleD"
                );
                textureMagicspellR = content.Load<Texture2D>(
                   "Content/res/" + "texture_magicspellR"
                );
                textureMagicspellG = content.Load<Texture2D>(
                   "Content/res/" + "texture_magicspellG"
                );
                textureMagicspellB = content.Load<Texture2D>(
                   "Content/res/" + "texture_magicspellB"
                );
                textureMagicspellP = content.Load<Texture2D>(
                   "Content/res/" + "texture_magicspellP"
                );
                textureMagicspellY = content.Load<Texture2D>(
                   "Content/res/" + "texture_magicspellY"
                );
                // Pillar textures come in the same five colors as the energy balls; this method
                // only loads them and does not pair any of them with modelPillar.
                texturePillarR = content.Load<Texture2D>(
                   "Content/res/" + "texture_pillarR"
                );
                texturePillarG = content.Load<Texture2D>(
                   "Content/res/" + "texture_pillarG"
                );
                texturePillarB = content.Load<Texture2D>(
                   "Content/res/" + "texture_pillarB"
                );
                texturePillarP = content.Load<Texture2D>(
                   "Content/res/" + "texture_pillarP"
                );
                texturePillarY = content.Load<Texture2D>(
                   "Content/res/" + "texture_pillarY"
                );
                textureRadioactiveraysR = content.Load<Texture2D>(
                   "Content/res/" + "texture_radioactiveraysR"
                );
                textureRadioactiveraysG = content.Load<Texture2D>(
                   "Content/res/" + "texture_radioactiveraysG"
                );
                textureRadioactiveraysB = content.Load<Texture2D>(
                   "Content/res/" + "texture_radioactiveraysB"
                );
                textureRadioactiveraysP = content.Load<Texture2D>(
                   "Content/res/" + "texture_radioactiveraysP"
                );
                textureRadioactiveraysY = content.Load<Texture2D>(
                   "Content/res/" + "texture_radioactiveraysY"
                );
                // The flame textures are ordinary 2D textures, unlike the noise volume loaded
                // right after them.
                textureVolumeRenderingFlameR = content.Load<Texture2D>(
                   "Content/res/" + "texture_VolumeRenderingFlameR"
                );
                textureVolumeRenderingFlameG = content.Load<Texture2D>(
                   "Content/res/" + "texture_VolumeRenderingFlameG"
                );
                textureVolumeRenderingFlameB = content.Load<Texture2D>(
                   "Content/res/" + "texture_VolumeRenderingFlameB"
                );
                textureVolumeRenderingFlameP = content.Load<Texture2D>(
                   "Content/res/" + "texture_VolumeRenderingFlameP"
                );
                textureVolumeRenderingFlameY = content.Load<Texture2D>(
                   "Content/res/" + "texture_VolumeRenderingFlameY"
                );
                // This is the only volume asset and is loaded as Texture3D. If the content item is
                // built as a 2D texture, Load<Texture3D> throws instead of converting it.
                textureVolumeRenderingNoise = content.Load<Texture3D>(
                   "Content/res/" + "texture_VolumeRenderingNoise"
                );
                textureExplosionMask = content.Load<Texture2D>(
                   "Content/res/" + "texture_ExplosionMask"
                );
                // The user interface frame, cursor and list scroll textures are single images with
                // no color variants.
                textureUserinterfaceFrame = content.Load<Texture2D>(
                   "Content/res/" + "texture_userinterface_frame"
                );
                textureUserinterfaceCursor = content.Load<Texture2D>(
                   "Content/res/" + "texture_userinterface_cursor"
                );
                textureUserinterfaceListScroll = content.Load<Texture2D>(
                   "Content/res/" + "texture_userinterface_listscroll"
                );
                textureNextpage = content.Load<Texture2D>(
                   "Content/res/" + "texture_nextpage"
                );
                // texture_xnafont is separate from the six Japanese font pages below; it keeps its
                // own field and is not added to textureFontJpSet.
                textureFont = content.Load<Texture2D>(
                    "Content/res/" + "texture_xnafont"
                );

                // ========== エフェクトの読み込み ==========

                effectColor = content.Load<Effect>(
                    "Content/res/" + "effect_color"
                );
                // Each Effect comes from the ContentManager cache, so parameters one task sets on
                // it stay set for every other user of the same field. TaskStartup draws with
                // effectSprite2D and effectColor.
                effectExplosion = content.Load<Effect>(
                    "Content/res/" + "effect_explosion"
                );
                effectLava = content.Load<Effect>(
                    "Content/res/" + "effect_lava"
                );
                effectLightning = content.Load<Effect>(
                    "Content/res/" + "effect_lightning"
                );
                effectNormalMap = content.Load<Effect>(
                    "Content/res/" + "effect_normalMap"
                );
                effectPhong = content.Load<Effect>(
                    "Content/res/" + "effect_phong"
                );
                effectSprite2D = content.Load<Effect>(
                    "Content/res/" + "effect_sprite2D"
                );
                effectSprite3D = content.Load<Effect>(
                    "Content/res/" + "effect_sprite3D"
                );
                effectTextureMap = content.Load<Effect>(
                    "Content/res/" + "effect_textureMap"
                );
                effectSkinned = content.Load<Effect>(
                    "Content/res/" + "effect_skinned"
                );

                // ========== 日本語フォントの読み込み ==========

                // Xml 外部フォント
                xmlScenario = content.Load<List<string>>(
                    "Content/res/" + "xml_scenario"
                );
                // The XML asset is deserialized straight into a string-to-string dictionary and
                // later handed to the FontDictionary constructor, so it must be loaded before that
                // constructor runs.
                xmlFontJp = content.Load<Dictionary<string, string>>(
                    "Content/res/" + "xml_xnafont_jp"
                );
                // The six Japanese font pages are loaded into separate fields and then copied, in
                // page order, into textureFontJpSet at the end of this method.
                textureFontJp0 = content.Load<Texture2D>(
                    "Content/res/" + "texture_xnafont_jp_0"
                );
                textureFontJp1 = content.Load<Texture2D>(
                    "Content/res/" + "texture_xnafont_jp_1"
                );
                textureFontJp2 = content.Load<Texture2D>(
                    "Content/res/" + "texture_xnafont_jp_2"
                );
                textureFontJp3 = content.Load<Texture2D>(
                    "Content/res/" + "texture_xnafont_jp_3"
                );
                textureFontJp4 = content.Load<Texture2D>(
                    "Content/res/" + "texture_xnafont_jp_4"
                );
                textureFontJp5 = content.Load<Texture2D>(
                    "Content/res/" + "texture_xnafont_jp_5"
                );

                // 2D モデル
                textureScreen = content.Load<Texture2D>(
                    "Content/res/" + "texture_screen"
                );
                // TaskStartup.Draw passes this image as its full-screen background.
                textureScreenTitle = content.Load<Texture2D>(
                    "Content/res/" + "texture_screen_title"
                );
                textureScreenEnding = content.Load<Texture2D>(
                    "Content/res/" + "texture_screen_ending"
                );
                textureVisualBG_0000_roomA = content.Load<Texture2D>(
                    "Content/res/" + "texture_visual_BG_0000_roomA"
                );
                textureVisualBG_0001_living = content.Load<Texture2D>(
                    "Content/res/" + "texture_visual_BG_0001_living"
                );
                textureVisualBG_0002_roomB = content.Load<Texture2D>(
                    "Content/res/" + "texture_visual_BG_0002_roomB"
                );
                textureVisualBG_0003_roomout = content.Load<Texture2D>(
                    "Content/res/" + "texture_visual_BG_0003_roomout"
                );
                textureVisualCH_0000 = content.Load<Texture2D>(
                    "Content/res/" + "texture_visual_CH_0000"
                );
                textureVisualCH_0001 = content.Load<Texture2D>(
                    "Content/res/" + "texture_visual_CH_0001"
                );
                textureVisualCH_0002 = content.Load<Texture2D>(
                    "Content/res/" + "texture_visual_CH_0002"
                );
                textureVisualCH_0003 = content.Load<Texture2D>(
                    "Content/res/" + "texture_visual_CH_0003"
                );
                textureVisualCH_0010 = content.Load<Texture2D>(
                    "Content/res/" + "texture_visual_CH_0010"
                );
                textureVisualCH_0011 = content.Load<Texture2D>(
                    "Content/res/" + "texture_visual_CH_0011"
                );
                textureVisualCH_0012 = content.Load<Texture2D>(
                    "Content/res/" + "texture_visual_CH_0012"
                );
                textureVisualCH_0013 = content.Load<Texture2D>(
                    "Content/res/" + "texture_visual_CH_0013"
                );
                textureVisualEV_0000 = content.Load<Texture2D>(
                    "Content/res/" + "texture_visual_EV_0000"
                );
                textureVisualEV_0001 = content.Load<Texture2D>(
                    "Content/res/" + "texture_visual_EV_0001"
                );
                textureVisualEV_0002 = content.Load<Texture2D>(
                    "Content/res/" + "texture_visual_EV_0002"
                );
                textureVisualEV_0003 = content.Load<Texture2D>(
                    "Content/res/" + "texture_visual_EV_0003"
                );
                textureVisualEV_0004 = content.Load<Texture2D>(
                    "Content/res/" + "texture_visual_EV_0004"
                );
                textureVisualEV_0010 = content.Load<Texture2D>(
                    "Content/res/" + "texture_visual_EV_0010"
                );
                textureVisualEV_0011 = content.Load<Texture2D>(
                    "Content/res/" + "texture_visual_EV_0011"
                );
                textureVisualEV_0012 = content.Load<Texture2D>(
                    "Content/res/" + "texture_visual_EV_0012"
                );
                textureVisualTextback = content.Load<Texture2D>(
                    "Content/res/" + "texture_visual_textback"
                );

                // 日本語フォントの格納先
                textureFontJpSet = new Texture2D[6];

                // フォント辞書を初期化する
                fontDictionary = new FontDictionary(xmlFontJp);

                // 日本語フォントの格納
                textureFontJpSet[0] = textureFontJp0;
                // Slot k holds texture_xnafont_jp_k, so the array index equals the page digit in
                // the asset name. The array was created with exactly six slots above, and
                // TaskStartup passes it together with fontDictionary to DrawText.
                textureFontJpSet[1] = textureFontJp1;
                textureFontJpSet[2] = textureFontJp2;
                textureFontJpSet[3] = textureFontJp3;
                textureFontJpSet[4] = textureFontJp4;
                textureFontJpSet[5] = textureFontJp5;
            }
        }

        /// <summary>
        /// 関数グラフィックスリソースの読み込みを解除します
        /// </summary>
        /// <param name="unloadAllContent">すべてのコンテンツの読み込みを解除するかどうか</param>
        public void UnloadGraphicsContent(bool unloadAllContent)
        {
            // Only the engine, the two wave banks and the sound bank are disposed here;
            // ContentManager assets are left to the content manager.
            if (unloadAllContent)
            {
                // After this the audio fields still refer to disposed objects, so Update, which
                // calls audioEngine.Update, must not run again unless Initialize creates new ones
                // first. With false the audio stays alive.
                audioEngine.Dispose();
                waveBank.Dispose();
                // Disposes the streaming wave bank.
                audioBank.Dispose();
                soundBank.Dispose();
            }
        }

        /// <summary>
        /// 関数を更新します
        /// </summary>
        /// <param name="gameTime">ゲーム時間</param>
        public GameCoreReturnVal Update(GameTime gameTime)
        {
            // ========== タスクの更新処理 ==========
            TaskManagerReturnVal taskMagReturnVal =
                taskManager.Update(gameTime, graphics, content, soundBank, this);

            // 終了
            if (taskMagReturnVal == TaskManagerReturnVal.Exit)
            {
                // Exit is returned before audioEngine.Update, so the frame that ends the game does
                // not update audio.
                return GameCoreReturnVal.Exit;
            }

            // XACT needs this periodic call for cue playback and the streaming audioBank to keep
            // advancing, so it runs once per frame.
            audioEngine.Update();
            // None reports that no task asked to exit.
            return GameCoreReturnVal.None;
        }

        /// <summary>
        /// 関数を描写します
        /// </summary>
        /// <param name="gameTime">ゲーム時間</param>
        public void Draw(GameTime gameTime)
        {
            // ========== タスクの描写処理 ==========
            taskManager.Draw(gameTime, graphics, content, soundBank, this);
        }

        /// <summary>
        /// アプリケーションが終了する時に一度だけ呼ばれます
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="args">送信された引数</param>
        public void OnExiting(Object sender, EventArgs args)
        {
            // Only forwards to the task manager. The (object, EventArgs) signature lets this
            // method be attached to an exiting event such as Game.Exiting.
            taskManager.OnExiting();
        }

        /// <summary>
        /// マルチサンプリング
        /// </summary>
        /// <param name="sender">システム</param>
        /// <param name="e">イベント引数</param>
        private void PreparingDeviceSettings(Object sender, PreparingDeviceSettingsEventArgs e)
        {
            // Runs through the PreparingDeviceSettings handler registered in the constructor,
            // before the device is created with these settings, and requests 4 samples per pixel
            // for anti-aliased edges.
            e.GraphicsDeviceInformation.
                PresentationParameters.MultiSampleCount = 4;
        }
    }
}
