/*
 * Shows text a character at a time in a window of at most maxLine lines. Put appends a line and
 * adds its length to a running total, while Update raises the count of revealed characters by one
 * per call. Draw spends that count over the lines from the top, so lines fill in order. PutReserve
 * queues lines that Update passes to Put one at a time, each only once everything shown is fully
 * revealed. When a Put goes past maxLine, the oldest line is dropped and both counters are lowered
 * to match.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace SymphonyEngine
{
    public class TextMessage
    {
        /// <summary>
        /// length is the total characters in listText; display counts how many of them are
        /// revealed, from 0 up to length.
        /// </summary>
        private int length;
        private int display;
        private int maxLine;

        private List<string> listText = new List<string>();
        private List<string> listReserve = new List<string>();


        //------------------------------
        // コンストラクタ
        //------------------------------
        public TextMessage(int maxLine)
        {
            this.maxLine = maxLine;
        }


        //------------------------------
        // アップデート
        //------------------------------
        public void Update(GameCore gameCore)
        {
            // One character per call, so a 20-character line takes 20 Updates to reveal.
            if (display < length)
            {
                display++;
            }
            // A reserved line is put in on the call that reveals the last character, but its own
            // reveal starts on the next Update.
            if (IsDisplayAll() && (listReserve.Count > 0))
            {
                Put(listReserve[0]);
                listReserve.Remove(listReserve[0]);
            }
        }

        //------------------------------
        // 描画
        //------------------------------
        public void Draw(
            GameTime gameTime,
            GraphicsDeviceManager graphics,
            ContentManager content,
            SoundBank soundBank,
            GameCore gameCore,
            int x,
            int y)
        {
            // This local shadows the field and is spent line by line, so drawing never changes the
            // field.
            int display = 0;

            display = this.display;
            foreach (string text in listText)
            {
                // Example: lines "abc" and "de" with display 4 draw "abc" whole, leaving 1, then
                // draw "d" and stop; if the count ends exactly at a line's end, the next line is
                // drawn as an empty substring.
                if (display < text.Length)
                {
                    gameCore.drawManager.DrawText(
                        graphics,
                        content,
                        gameCore.effectSprite2D,
                        gameCore.textureFontJpSet,
                        gameCore.fontDictionary,
                        x,
                        y,
                        32, 32,
                        4,
                        Color.White,
                        Color.White,
                        text.Substring(0, display));
                    break;
                }
                else
                {
                    gameCore.drawManager.DrawText(
                        graphics,
                        content,
                        gameCore.effectSprite2D,
                        gameCore.textureFontJpSet,
                        gameCore.fontDictionary,
                        x,
                        y,
                        32, 32,
                        4,
                        Color.White,
                        Color.White,
                        text);
                    display -= text.Length;
                    // Lines are placed 36 pixels apart.
                    y += 36;
                }
            }
        }

        //------------------------------
        // クリア
        //------------------------------
        public void Clear()
        {
            listText.Clear();
            listReserve.Clear();
            // Resetting both counters to zero makes IsDisplayAll true right after Clear.
            length = 0;
            display = 0;
        }

        //------------------------------
        // プット
        //------------------------------
        public void Put(string text)
        {
            if (listText.Count >= maxLine)
            {
                string tmp = listText[0];
                // If the oldest line was only partly revealed, its revealed characters go with
                // it, and the reveal goes on from the start of the following line.
                if (display >= tmp.Length)
                {
                    display -= tmp.Length;
                }
                else
                {
                    display = 0;
                }
                // Example with maxLine 2, lines "abc" and "de" and display 5: putting "fg" drops
                // "abc", display goes from 5 to 2 and length from 5 to 2, then "fg" raises length
                // to 4.
                length -= tmp.Length;
                listText.Remove(tmp);
            }
            listText.Add(text);
            length += text.Length;
        }

        //------------------------------
        // プットリザーブ
        //------------------------------
        public void PutReserve(string text)
        {
            // Reserved lines wait until Update finds the shown text fully revealed.
            listReserve.Add(text);
        }

        //------------------------------
        // 全メッセージ表示
        //------------------------------
        public bool IsDisplayAll()
        {
            if (display == length)
            {
                return true;
            }
            return false;
        }
    }
}
