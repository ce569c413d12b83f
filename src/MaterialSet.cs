/*
 * Bundles the colour terms, a specular power, up to eight textures and a shader effect that
 * describe how a surface is drawn. Being a struct, a new MaterialSet starts with every field zero
 * or null, so Initialize is what sets the colours and power to one.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SymphonyEngine
{
    public struct MaterialSet
    {
        //■マテリアル
        public Vector4 mtlDiffuse;
        public Vector4 mtlAmbient;
        public Vector4 mtlSpecular;
        public Vector4 mtlEmissive;
        public float mtlPower;

        //■テクスチャ
        public Texture2D tex0;
        public Texture2D tex1;
        public Texture2D tex2;
        public Texture2D tex3;
        public Texture2D tex4;
        public Texture2D tex5;
        public Texture2D tex6;
        public Texture2D tex7;

        //■シェーダー
        public Effect effect;

        //------------------------------
        // 初期化
        //------------------------------
        public void Initialize()
        {
            //■マテリアル
            mtlDiffuse.X = 1.0f;
            mtlDiffuse.Y = 1.0f;
            mtlDiffuse.Z = 1.0f;
            mtlDiffuse.W = 1.0f;
            mtlAmbient.X = 1.0f;
            mtlAmbient.Y = 1.0f;
            mtlAmbient.Z = 1.0f;
            mtlAmbient.W = 1.0f;
            mtlSpecular.X = 1.0f;
            mtlSpecular.Y = 1.0f;
            mtlSpecular.Z = 1.0f;
            mtlSpecular.W = 1.0f;
            mtlEmissive.X = 1.0f;
            mtlEmissive.Y = 1.0f;
            mtlEmissive.Z = 1.0f;
            mtlEmissive.W = 1.0f;
            // All four colour vectors end as (1,1,1,1) and the power as 1; since this is a struct,
            // calling Initialize on a copy changes only that copy.
            mtlPower = 1.0f;

            //■テクスチャ
            tex0 = null;
            // Textures and effect are set to null so a reused set keeps no references from earlier
            // use.
            tex1 = null;
            tex2 = null;
            tex3 = null;
            tex4 = null;
            tex5 = null;
            tex6 = null;
            tex7 = null;

            //■シェーダー
            effect = null;
        }
    }
}
