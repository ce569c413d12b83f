/*
 * Plain value structs that Scenario keeps in its fields and fixed arrays and edits in place; each
 * Initialize restores starting values. The string "null" marks an unset picture, track or choice,
 * and Scenario compares names against it directly. The voice counter and the command data start
 * from empty strings instead.
 */
using System.Collections.Generic;

namespace SymphonyEngine
{
    //---------------------------------------------------------------
    /// シナリオ文字列
    public struct ScenarioText
    {
        /// <summary>
        /// One entry per text command, each drawn as its own row.
        /// </summary>
        public List<string> text;
        public int x;
        public int y;
        /// <summary>
        /// Sum of all row lengths; DrawText reveals this many characters over the text frames.
        /// </summary>
        public int length;

        public void Initialize()
        {
            text = new List<string>();
            x = 0;
            y = 0;
            length = 0;
        }
    }


    //---------------------------------------------------------------
    /// シナリオイメージ
    public struct ScenarioImage
    {
        public ScenarioImageStatus status;

        public string name;
        public int x;
        public int y;
        public int width;
        public int height;

        public void Initialize()
        {
            status = ScenarioImageStatus.None;

            // Scenario compares requested names with this, so image,null on an emptied layer
            // changes nothing.
            name = "null";

            x = 0;
            y = 0;
            width = 0;
            height = 0;
        }
    };


    //---------------------------------------------------------------
    /// シナリオサウンド
    public struct ScenarioSound
    {
        public string bgm;
        public string voice;

        public void Initialize()
        {
            bgm = "null";
            voice = "null";
        }
    };


    //---------------------------------------------------------------
    /// シナリオ連続ボイス
    public struct ScenarioConsecutiveVoice
    {
        public string header;
        /// <summary>
        /// Next number to play; consecutivevoice uses it and then adds one.
        /// </summary>
        public int number;

        public void Initialize()
        {
            header = "";
            number = 0;
        }
    }


    //---------------------------------------------------------------
    /// シナリオ選択肢
    public struct ScenarioSelect
    {
        public string caption;
        /// <summary>
        /// Label name looked up when this choice is picked.
        /// </summary>
        public string jump;

        public void Initialize()
        {
            caption = "null";
            jump = "null";
        }
    };



    //---------------------------------------------------------------
    /// シナリオ拡張コマンドデータ
    public struct ScenarioExpansionCommandData
    {
        public string command;
        public string param;

        public void Initialize()
        {
            command = "";
            param = "";
        }
    }
}
