/*
 * Turns a table of comma-separated "id,u,v" strings into a lookup from a key to a texture index
 * and U/V coordinates, and answers lookups with a fallback for unknown keys. The constructor
 * parses every entry up front, so a lookup does no string work.
 */
using System;
using System.Collections.Generic;

namespace SymphonyEngine
{
    public class FontDictionary
    {
        private Dictionary<string, FontDictionaryData> fontDictionary = new Dictionary<string, FontDictionaryData>();


        //------------------------------
        // 文字辞書の取得
        //------------------------------
        public FontDictionary(Dictionary<string, string> fontDictionary)
        {
            string[] value;
            FontDictionaryData tmp;

            // Each value must hold at least three comma-separated integers, for example "2,64,128"
            // gives textureID 2, U 64 and V 128; a shorter or non-numeric value makes the
            // constructor throw.
            foreach (KeyValuePair<string, string> item in fontDictionary)
            {
                value = item.Value.Split(',');
                tmp.textureID = int.Parse(value[0]);
                tmp.textureU = int.Parse(value[1]);
                tmp.textureV = int.Parse(value[2]);
                this.fontDictionary[item.Key] = tmp;
            }
        }

        //------------------------------
        // 文字辞書の取得
        //------------------------------
        public void GetFontDictionaryData(
            string key,
            out FontDictionaryData fontDictionaryDataOut)
        {
            bool isHit;
            FontDictionaryData fontDictionaryDataIn;

            isHit = fontDictionary.TryGetValue(key, out fontDictionaryDataIn);
            if (isHit)
            {
                fontDictionaryDataOut.textureID = fontDictionaryDataIn.textureID;
                fontDictionaryDataOut.textureU = fontDictionaryDataIn.textureU;
                fontDictionaryDataOut.textureV = fontDictionaryDataIn.textureV;
            }
            else
            {
                // An unknown key yields textureID -1 with U and V at 0, which a caller can test
                // for instead of catching an exception.
                fontDictionaryDataOut.textureID = -1;
                fontDictionaryDataOut.textureU = 0;
                fontDictionaryDataOut.textureV = 0;
            }
        }
    }
}
