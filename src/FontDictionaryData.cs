/*
 * Groups a texture ID with integer texture U and V coordinates.
 */
namespace SymphonyEngine
{
    public struct FontDictionaryData
    {
        public int textureID;
        public int textureU;
        public int textureV;
    }
}
