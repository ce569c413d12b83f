/*
 * Shows end credits as ten pages, each fading in, holding and, except for the last, fading out
 * over a fixed frame count, then waits on the last page for A before queueing the title task.
 * Start rebuilds the pages and requests the music. Update advances the page and its alpha only
 * while the task manager is not fading. Draw fills the screen black, centers the page's lines and
 * lays the task manager's fade over them. End stops the audio and forces a collection.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;

namespace SymphonyEngine
{
    public class TaskEnding : TaskBase
    {
        /// <summary>
        /// Initialized in Start with the current player index and polled at the top of every
        /// Update.
        /// </summary>
        public InputManager inputManager = new InputManager();
        private AudioManager audioManager = new AudioManager();

        private bool isExit = false;

        /// <summary>
        /// Frames per page, including its 60-frame fade-in and fade-out; the counter runs from 0 up
        /// to this value, so each page takes 601 updates.
        /// </summary>
        private int displayFrame = 600;
        /// <summary>
        /// Passed as both DrawText colors; Update changes only its alpha.
        /// </summary>
        private Color displayColor = new Color(255, 255, 255, 255);
        /// <summary>
        /// Ten pages: the first string of each is drawn as a heading, and any further strings are
        /// drawn as lines below it.
        /// </summary>
        private List<string>[] listCredit = new List<string>[10];

        string stringEndingCredit1_1 = "キャスト";
        string stringEndingCredit2_1 = "茅乃";
        string stringEndingCredit2_2 = "やまだはなこ";

        string stringEndingCredit3_1 = "制作スタッフ";
        string stringEndingCredit4_1 = "シナリオ";
        string stringEndingCredit4_2 = "すずきじろう";
        string stringEndingCredit5_1 = "キャラクターデザイン";
        string stringEndingCredit5_2 = "たなかさぶろう";
        string stringEndingCredit6_1 = "システムプログラム・スクリプト";
        string stringEndingCredit6_2 = "佐藤太郎";
        string stringEndingCredit7_1 = "音響監督";
        string stringEndingCredit7_2 = "たかはしけん";
        string stringEndingCredit8_1 = "音楽";
        string stringEndingCredit8_2 = "サンプルサウンド工房";
        string stringEndingCredit9_1 = "背景素材提供";
        string stringEndingCredit9_2 = "サンプル素材館";
        string stringEndingCredit10_1 = "制作";
        string stringEndingCredit10_2 = "「サンプルタイトル」制作委員会";
        /// <summary>
        /// Current page index; it reaches listCredit.Length (10) after the last page, which Update
        /// treats as the wait state and Draw maps to the last page.
        /// </summary>
        int display = 0;
        int displayFrameCnt = 0;

        public void Start(GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
        {
            // Cleared on each start so that A can end the screen again on a later visit, and the
            // credits roll again from their first page.
            isExit = false;
            display = 0;
            displayFrameCnt = 0;

            inputManager.Initialize(gameCore.currentPlayerIndex);
            audioManager.Initialize();

            // New lists on each start, so a later visit does not append the credits a second time.
            for (int i = 0; i < listCredit.Length; i++)
            {
                listCredit[i] = new List<string>();
            }
            listCredit[0].Add(stringEndingCredit1_1);
            listCredit[1].Add(stringEndingCredit2_1);
            listCredit[1].Add(stringEndingCredit2_2);
            listCredit[2].Add(stringEndingCredit3_1);
            listCredit[3].Add(stringEndingCredit4_1);
            listCredit[3].Add(stringEndingCredit4_2);
            listCredit[4].Add(stringEndingCredit5_1);
            listCredit[4].Add(stringEndingCredit5_2);
            listCredit[5].Add(stringEndingCredit6_1);
            listCredit[5].Add(stringEndingCredit6_2);
            listCredit[6].Add(stringEndingCredit7_1);
            listCredit[6].Add(stringEndingCredit7_2);
            listCredit[7].Add(stringEndingCredit8_1);
            listCredit[7].Add(stringEndingCredit8_2);
            listCredit[8].Add(stringEndingCredit9_1);
            listCredit[8].Add(stringEndingCredit9_2);
            listCredit[9].Add(stringEndingCredit10_1);
            listCredit[9].Add(stringEndingCredit10_2);

            // This only queues the cue; the sound bank is first passed when Update calls
            // RequestExecute.
            audioManager.RequestPlay("bgm_0008");
        }

        public void End(GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
        {
            audioManager.Stop(soundBank);

            GC.Collect();
        }

        public TaskReturnVal Update(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
        {
            inputManager.Update();

            // Input was already polled, but while the Guide is visible the credits pause and
            // RequestExecute is skipped.
            if (Guide.IsVisible) return TaskReturnVal.None;

            // Credits advance only while the task manager is idle; during its fades the text is
            // hidden and the counters hold.
            if (gameCore.taskManager.GetStatus() == TaskManagerStatus.None)
            {
                if (display == listCredit.Length)
                {
                    // isExit makes the switch happen once, even if Update runs again before the
                    // task ends.
                    if(isExit == false && inputManager.GetStateDown(InputButton.A))
                    {
                        isExit = true;

                        gameCore.taskManager.SetNextTask(gameCore.taskTitle);
                        return TaskReturnVal.ExitTask;
                    }

                    displayColor.A = 255;
                }
                else
                {
                    if (displayFrameCnt < 60)
                    {
                        // Fade-in: frame 30 gives 255*30/60 = 127 with integer division, and frame
                        // 0 gives 0.
                        displayColor.A = (byte)(255 * displayFrameCnt / 60);
                    }
                    else if (displayFrameCnt > displayFrame - 60)
                    {
                        // In the last 60 frames (541 to 600), the final page stays opaque so that
                        // it leads straight into the wait state.
                        if (display == (listCredit.Length - 1))
                        {
                            displayColor.A = 255;
                        }
                        else
                        {
                            // Fade-out: frame 570 gives 255*30/60 = 127 and frame 600 gives 0; the
                            // product is computed as an int and stays at or below 250 before the
                            // byte cast.
                            displayColor.A = (byte)(255 * (displayFrame - displayFrameCnt) / 60);
                        }
                    }
                    else
                    {
                        displayColor.A = 255;
                    }

                    // The reset happens on reaching displayFrame, so frame 600 is drawn at zero
                    // alpha before the next page starts, also at zero alpha.
                    if (displayFrameCnt == displayFrame)
                    {
                        displayFrameCnt = 0;

                        display++;
                    }
                    else
                    {
                        displayFrameCnt++;
                    }
                }
            }
            else
            {
                displayColor.A = 0;
            }

            // Reached on every frame except Guide frames and the frame that returns ExitTask.
            audioManager.RequestExecute(soundBank);

            return TaskReturnVal.None;
        }

        public void Draw(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
        {
            gameCore.drawManager.DrawFade(graphics, content, gameCore.effectColor, Color.Black);

            List<string> list;
            // After the last page, display equals the page count, so it is clamped to the final
            // page rather than indexing past the array.
            if(display == listCredit.Length)
            {
                list = listCredit[listCredit.Length-1];
            }
            else
            {
                list = listCredit[display];
            }

            // Centered on x 640 using 36 pixels per character: a 4-character heading starts at 640
            // - 72 = 568, at y 256.
            gameCore.drawManager.DrawText(graphics, content, gameCore.effectSprite2D, gameCore.textureFontJpSet, gameCore.fontDictionary, 640 - list[0].Length * 36 / 2, 256, 32, 32, 4, displayColor, displayColor, list[0]);
            for (int i = 1; i < list.Count; i++)
            {
                // Later lines start at y 364 and are spaced 36 pixels apart, centered the same
                // way.
                gameCore.drawManager.DrawText(graphics, content, gameCore.effectSprite2D, gameCore.textureFontJpSet, gameCore.fontDictionary, 640 - list[i].Length * 36 / 2, 364 + (i-1)*36, 32, 32, 4, displayColor, displayColor, list[i]);
            }

            if (gameCore.taskManager.GetStatus() != TaskManagerStatus.None)
            {
                // Fade parameter scaled by 255 to give the alpha of a black overlay drawn over the
                // text.
                byte a = (byte)(gameCore.taskManager.GetFadeParam() * 255);

                gameCore.drawManager.DrawFade(graphics, content, gameCore.effectColor, new Color(0, 0, 0, (int)a));
            }
        }

        public void OnExiting()
        {

        }
    }
}
