/*
 * Issues immediate-mode draw calls on an XNA GraphicsDevice. It draws model meshes, either through
 * a caller's effect or through per-part material sets, and draws textured quads for 3D sprites, 2D
 * sprites and glyph-by-glyph text. It also draws flat-coloured quads and line loops for fades,
 * rectangles and gauges. Each drawing method sets the effect parameters and technique it needs,
 * then applies every pass of the current technique before issuing the draw. The quad methods share
 * two vertex arrays held by the instance and refill every vertex they draw before each draw. Each
 * public drawing method runs inside a try block whose empty catch stops the call at the first
 * exception without reporting it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace SymphonyEngine
{
    public class DrawManager
    {

        /// <summary>
        /// Four-vertex scratch quad shared by DrawSprite3D, DrawSprite2D and both DrawText
        /// overloads. Its vertices are ordered (x0,y0), (x1,y0), (x0,y1), (x1,y1), so a
        /// two-triangle strip covers the rectangle.
        /// </summary>
        private VertexPositionColorTexture[] faceTexture;
        private VertexDeclaration faceTextureDec;

        /// <summary>
        /// Five vertices. The quad methods use the first four in the same order as faceTexture,
        /// while DrawGauge's frame uses all five to close a line loop back on its first corner.
        /// </summary>
        private VertexPositionColor[] faceColor;
        private VertexDeclaration faceColorDec;

        /// <summary>
        /// Allocates the scratch vertex arrays once, and every draw method reuses them on each
        /// call.
        /// </summary>
        public DrawManager(GraphicsDeviceManager graphics)
        {

            faceTexture = new VertexPositionColorTexture[ 4 ];
            faceTextureDec = VertexPositionColorTexture.VertexDeclaration;

            faceColor = new VertexPositionColor[ 5 ];
            faceColorDec = VertexPositionColor.VertexDeclaration;

        }

        /// <summary>
        /// Draws every mesh part that has at least one primitive, using the caller's effect exactly
        /// as it is configured. No parameters or technique are set here, so anything the effect
        /// needs must already be on it. Each pass of the current technique is applied and the part
        /// drawn again, so a two-pass technique draws each part twice.
        /// </summary>
        public void DrawModel( GraphicsDeviceManager graphics , ContentManager content , Effect effect , Model model )
        {

            // Any exception inside, for example from a null model or effect, ends the call with
            // the remaining parts undrawn and nothing reported to the caller.
            try
            {

                foreach ( ModelMesh mesh in model.Meshes )
                {

                    foreach ( ModelMeshPart part in mesh.MeshParts )
                    {

                        if ( part.PrimitiveCount > 0 )
                        {

                            foreach ( EffectPass pass in effect.CurrentTechnique.Passes )
                            {

                                pass.Apply();

                                // The buffers are bound after Apply and inside the pass loop, so
                                // every pass draws with this part's buffers.
                                graphics.GraphicsDevice.Indices = part.IndexBuffer;
                                graphics.GraphicsDevice.SetVertexBuffer( part.VertexBuffer );
                                // VertexOffset is the base vertex added to every index, with
                                // minVertexIndex 0 and NumVertices as the vertex range. StartIndex
                                // and PrimitiveCount select this part's slice of the index buffer.
                                graphics.GraphicsDevice.DrawIndexedPrimitives(
                                    PrimitiveType.TriangleList ,
                                    part.VertexOffset ,
                                    0 ,
                                    part.NumVertices ,
                                    part.StartIndex ,
                                    part.PrimitiveCount
                                );

                             }

                        }

                    }

                }

            }
            catch ( Exception )
            {
            }

        }

        /// <summary>
        /// Working material values for the second DrawModel. They are public and overwritten for
        /// each part it draws, so after a call they hold the last part's values. They start as
        /// opaque white with power 1.
        /// </summary>
        public Vector4 mtlDiffuse = new Vector4( 1f , 1f , 1f , 1f );
        public Vector4 mtlAmbient = new Vector4( 1f , 1f , 1f , 1f );
        public Vector4 mtlSpecular = new Vector4( 1f , 1f , 1f , 1f );
        public Vector4 mtlEmissive = new Vector4( 1f , 1f , 1f , 1f );
        public float mtlPower = 1f;

        /// <summary>
        /// Pairs mesh parts with materialSet entries by position across all meshes: the first part
        /// of the first mesh uses entry 0, the next part entry 1, and so on. Each entry supplies
        /// the effect that draws, factors that scale the part's own BasicEffect colours and
        /// specular power, and eight texture slots.
        /// </summary>
        public void DrawModel( GraphicsDeviceManager graphics , ContentManager content , Model model , MaterialSet[] materialSet )
        {

            // The index advances once per part, including parts skipped for having no primitives,
            // so entries stay aligned with part order.
            int materialSetIndex = 0;

            // An exception anywhere, such as a part whose Effect is not a BasicEffect, stops
            // drawing at that part without reporting it.
            try
            {

                Effect effect;
                BasicEffect basicEffect;

                foreach ( ModelMesh mesh in model.Meshes )
                {

                    foreach ( ModelMeshPart part in mesh.MeshParts )
                    {

                        // When parts outnumber entries, drawing stops at the first part without an
                        // entry. For example, three entries and five parts draw only the first
                        // three parts, and an empty array draws nothing.
                        if ( materialSetIndex >= materialSet.Length ) return;

                        if ( part.PrimitiveCount > 0 )
                        {

                            // The cast reads the colours stored with the model. A part whose
                            // Effect is another type throws here and ends the call through the
                            // catch.
                            basicEffect = (BasicEffect)part.Effect;

                            // Each RGB channel is the model's colour times the entry's factor,
                            // while alpha comes only from the entry. For example, a diffuse red of
                            // 0.8 with factor 0.5 gives 0.4, and an entry alpha of 0.3 gives alpha
                            // 0.3 whatever the model holds.
                            mtlDiffuse.X  = basicEffect.DiffuseColor.X       * materialSet[ materialSetIndex ].mtlDiffuse.X;
                            mtlDiffuse.Y  = basicEffect.DiffuseColor.Y       * materialSet[ materialSetIndex ].mtlDiffuse.Y;
                            mtlDiffuse.Z  = basicEffect.DiffuseColor.Z       * materialSet[ materialSetIndex ].mtlDiffuse.Z;
                            mtlDiffuse.W  =                                    materialSet[ materialSetIndex ].mtlDiffuse.W;

                            mtlAmbient.X  = basicEffect.AmbientLightColor.X  * materialSet[ materialSetIndex ].mtlAmbient.X;
                            mtlAmbient.Y  = basicEffect.AmbientLightColor.Y  * materialSet[ materialSetIndex ].mtlAmbient.Y;
                            mtlAmbient.Z  = basicEffect.AmbientLightColor.Z  * materialSet[ materialSetIndex ].mtlAmbient.Z;
                            mtlAmbient.W  =                                    materialSet[ materialSetIndex ].mtlAmbient.W;

                            mtlSpecular.X = basicEffect.SpecularColor.X      * materialSet[ materialSetIndex ].mtlSpecular.X;
                            mtlSpecular.Y = basicEffect.SpecularColor.Y      * materialSet[ materialSetIndex ].mtlSpecular.Y;
                            mtlSpecular.Z = basicEffect.SpecularColor.Z      * materialSet[ materialSetIndex ].mtlSpecular.Z;
                            mtlSpecular.W =                                    materialSet[ materialSetIndex ].mtlSpecular.W;

                            mtlEmissive.X = basicEffect.EmissiveColor.X      * materialSet[ materialSetIndex ].mtlEmissive.X;
                            mtlEmissive.Y = basicEffect.EmissiveColor.Y      * materialSet[ materialSetIndex ].mtlEmissive.Y;
                            mtlEmissive.Z = basicEffect.EmissiveColor.Z      * materialSet[ materialSetIndex ].mtlEmissive.Z;
                            mtlEmissive.W =                                    materialSet[ materialSetIndex ].mtlEmissive.W;

                            // Specular power is scaled the same way: a model power of 16 with
                            // factor 0.5 gives 8.
                            mtlPower      = basicEffect.SpecularPower      * materialSet[ materialSetIndex ].mtlPower;

                            // The entry's effect, not the part's BasicEffect, does the drawing.
                            // The material and texture parameters are rewritten before each part,
                            // so entries may share one effect; any other parameters keep whatever
                            // the caller set.
                            effect = materialSet[ materialSetIndex ].effect;

                            effect.Parameters[ "mtlDiffuse"  ].SetValue( mtlDiffuse  );
                            effect.Parameters[ "mtlAmbient"  ].SetValue( mtlAmbient  );
                            effect.Parameters[ "mtlSpecular" ].SetValue( mtlSpecular );
                            effect.Parameters[ "mtlEmissive" ].SetValue( mtlEmissive );

                            effect.Parameters[ "mtlPower"    ].SetValue( mtlPower    );

                            // Every slot is written for every part from the current entry, so no
                            // texture carries over from the previous part.
                            effect.Parameters[ "tex0_Tex" ].SetValue( materialSet[ materialSetIndex ].tex0 );
                            effect.Parameters[ "tex1_Tex" ].SetValue( materialSet[ materialSetIndex ].tex1 );
                            effect.Parameters[ "tex2_Tex" ].SetValue( materialSet[ materialSetIndex ].tex2 );
                            effect.Parameters[ "tex3_Tex" ].SetValue( materialSet[ materialSetIndex ].tex3 );
                            effect.Parameters[ "tex4_Tex" ].SetValue( materialSet[ materialSetIndex ].tex4 );
                            effect.Parameters[ "tex5_Tex" ].SetValue( materialSet[ materialSetIndex ].tex5 );
                            effect.Parameters[ "tex6_Tex" ].SetValue( materialSet[ materialSetIndex ].tex6 );
                            effect.Parameters[ "tex7_Tex" ].SetValue( materialSet[ materialSetIndex ].tex7 );

                            // Same pass loop and indexed draw as the first DrawModel, now using
                            // the entry's effect.
                            foreach ( EffectPass pass in effect.CurrentTechnique.Passes )
                            {

                                pass.Apply();

                                graphics.GraphicsDevice.Indices = part.IndexBuffer;
                                graphics.GraphicsDevice.SetVertexBuffer( part.VertexBuffer );
                                graphics.GraphicsDevice.DrawIndexedPrimitives(
                                    PrimitiveType.TriangleList ,
                                    part.VertexOffset ,
                                    0 ,
                                    part.NumVertices ,
                                    part.StartIndex ,
                                    part.PrimitiveCount
                                );

                            }

                        }

                        materialSetIndex ++;

                    }

                }

            }
            catch ( Exception )
            {
            }

        }

        /// <summary>
        /// Draws a rectangle of the texture on a quad centred on the origin in the XY plane at Z 0,
        /// sized spriteWidth by spriteHeight in world units. The quad is placed by matrixWorld and
        /// projected by the view and projection matrices through the Sprite3D technique. The source
        /// rectangle is given in texels, the colour goes to every vertex, and attribute can mirror
        /// the image.
        /// </summary>
        public void DrawSprite3D( GraphicsDeviceManager graphics , ContentManager content , Effect effect , Texture2D texture , float spriteWidth , float spriteHeight , int textureX , int textureY , int textureWidth , int textureHeight , Color color , SpriteAttribute attribute , Matrix matrixWorld , Matrix matrixView , Matrix matrixProjection )
        {

            try
            {

                effect.Parameters[ "tex0_Tex" ].SetValue( texture );

                effect.Parameters[ "matWorld"      ].SetValue( matrixWorld      );
                effect.Parameters[ "matView"       ].SetValue( matrixView       );
                effect.Parameters[ "matProjection" ].SetValue( matrixProjection );

                effect.CurrentTechnique = effect.Techniques[ "Sprite3D" ];

                // The quad is centred: width 2 and height 1 give x from -1 to 1 and y from 0.5
                // down to -0.5. y0 is the upper edge, so the first texture row sits at positive Y.
                float x0 = -( spriteWidth  / 2 );
                float x1 =    spriteWidth  / 2 ;
                float y0 =    spriteHeight / 2 ;
                float y1 = -( spriteHeight / 2 );

                // Texel positions become 0..1 by dividing by the texture size. On a 256-wide
                // texture, textureX 64 with textureWidth 32 gives u0 0.25 and u1 0.375.
                float u0 = textureX;
                float u1;
                float v0 = textureY;
                float v1;

                u1 = textureX + textureWidth;
                v1 = textureY + textureHeight;

                u0 /= texture.Width;
                u1 /= texture.Width;
                v0 /= texture.Height;
                v1 /= texture.Height;

                // Each edge then moves half a texel inward, so in that example u0 becomes 0.25 +
                // 1/512 and u1 becomes 0.375 - 1/512. Filtering at the quad border then samples
                // texels inside the rectangle rather than its neighbours.
                u0 += ( 1.0f / texture.Width ) / 2.0f;
                u1 -= ( 1.0f / texture.Width ) / 2.0f;
                v0 += ( 1.0f / texture.Height ) / 2.0f;
                v1 -= ( 1.0f / texture.Height ) / 2.0f;

                // Mirroring swaps texture coordinates rather than positions, so the quad stays
                // where it is. HorizontalReverse swaps u, VerticalReverse swaps v, AllReverse
                // swaps both, and any other attribute leaves them as computed.
                if ( attribute == SpriteAttribute.HorizontalReverse )
                {

                    Swap( ref u0 , ref u1 );

                }
                else if ( attribute == SpriteAttribute.VerticalReverse )
                {

                    Swap( ref v0 , ref v1 );

                }
                else if ( attribute == SpriteAttribute.AllReverse )
                {

                    Swap( ref u0 , ref u1 );
                    Swap( ref v0 , ref v1 );

                }

                // Corner order (x0,y0), (x1,y0), (x0,y1), (x1,y1) lets the triangle strip below
                // form two triangles covering the rectangle.
                faceTexture[ 0 ].Position.X         = x0;
                faceTexture[ 0 ].Position.Y         = y0;
                faceTexture[ 0 ].Position.Z         =  0;
                faceTexture[ 0 ].Color              = color;
                faceTexture[ 0 ].TextureCoordinate.X = u0;
                faceTexture[ 0 ].TextureCoordinate.Y = v0;

                faceTexture[ 1 ].Position.X         = x1;
                faceTexture[ 1 ].Position.Y         = y0;
                faceTexture[ 1 ].Position.Z         = 0;
                faceTexture[ 1 ].Color              = color;
                faceTexture[ 1 ].TextureCoordinate.X = u1;
                faceTexture[ 1 ].TextureCoordinate.Y = v0;

                faceTexture[ 2 ].Position.X         = x0;
                faceTexture[ 2 ].Position.Y         = y1;
                faceTexture[ 2 ].Position.Z         = 0;
                faceTexture[ 2 ].Color              = color;
                faceTexture[ 2 ].TextureCoordinate.X = u0;
                faceTexture[ 2 ].TextureCoordinate.Y = v1;

                faceTexture[ 3 ].Position.X         = x1;
                faceTexture[ 3 ].Position.Y         = y1;
                faceTexture[ 3 ].Position.Z         = 0;
                faceTexture[ 3 ].Color              = color;
                faceTexture[ 3 ].TextureCoordinate.X = u1;
                faceTexture[ 3 ].TextureCoordinate.Y = v1;

                foreach ( EffectPass pass in effect.CurrentTechnique.Passes )
                {

                    pass.Apply();

                    // Two primitives of a triangle strip consume vertices 0 to 3.
                    graphics.GraphicsDevice.DrawUserPrimitives<VertexPositionColorTexture>(
                        PrimitiveType.TriangleStrip ,
                        faceTexture ,
                        0 ,
                        2
                    );

                }

            }
            catch ( Exception )
            {
            }

        }

        /// <summary>
        /// Uses the same texel-to-UV conversion, half-texel inset and mirroring as DrawSprite3D,
        /// but the quad spans spriteX to spriteX + spriteWidth and spriteY to spriteY +
        /// spriteHeight directly. No matrices are set, so the Sprite2D technique and the effect's
        /// existing parameters decide how these coordinates reach the screen.
        /// </summary>
        public void DrawSprite2D( GraphicsDeviceManager graphics , ContentManager content , Effect effect , Texture2D texture , int spriteX , int spriteY , int spriteWidth , int spriteHeight , int textureX , int textureY , int textureWidth , int textureHeight , Color color , SpriteAttribute attribute )
        {

            try
            {

                effect.Parameters[ "tex0_Tex" ].SetValue( texture );

                effect.CurrentTechnique = effect.Techniques[ "Sprite2D" ];

                // y0 = spriteY pairs with v0, so the first texture row goes to the smaller Y. For
                // example, spriteX 10, spriteY 20 and size 32 by 16 give a quad from (10,20) to
                // (42,36).
                float x0 =   spriteX               ;
                float x1 =   spriteX + spriteWidth ;
                float y0 =   spriteY               ;
                float y1 =   spriteY + spriteHeight;

                float u0 =   textureX              ;
                float u1 =   textureX + textureWidth;
                float v0 =   textureY              ;
                float v1 =   textureY + textureHeight;

                u0 /= texture.Width;
                u1 /= texture.Width;
                v0 /= texture.Height;
                v1 /= texture.Height;

                u0 += ( 1.0f / texture.Width ) / 2.0f;
                u1 -= ( 1.0f / texture.Width ) / 2.0f;
                v0 += ( 1.0f / texture.Height ) / 2.0f;
                v1 -= ( 1.0f / texture.Height ) / 2.0f;

                //<Attribute>

                if ( attribute == SpriteAttribute.HorizontalReverse )
                {

                    Swap( ref u0 , ref u1 );

                }
                else if ( attribute == SpriteAttribute.VerticalReverse )
                {

                    Swap( ref v0 , ref v1 );

                }
                else if ( attribute == SpriteAttribute.AllReverse )
                {

                    Swap( ref u0 , ref u1 );
                    Swap( ref v0 , ref v1 );

                }

                //</Attribute>

                faceTexture[ 0 ].Position.X         = x0;
                faceTexture[ 0 ].Position.Y         = y0;
                faceTexture[ 0 ].Position.Z         =  0;
                faceTexture[ 0 ].Color              = color;
                faceTexture[ 0 ].TextureCoordinate.X = u0;
                faceTexture[ 0 ].TextureCoordinate.Y = v0;

                faceTexture[ 1 ].Position.X         = x1;
                faceTexture[ 1 ].Position.Y         = y0;
                faceTexture[ 1 ].Position.Z         = 0;
                faceTexture[ 1 ].Color              = color;
                faceTexture[ 1 ].TextureCoordinate.X = u1;
                faceTexture[ 1 ].TextureCoordinate.Y = v0;

                faceTexture[ 2 ].Position.X         = x0;
                faceTexture[ 2 ].Position.Y         = y1;
                faceTexture[ 2 ].Position.Z         = 0;
                faceTexture[ 2 ].Color              = color;
                faceTexture[ 2 ].TextureCoordinate.X = u0;
                faceTexture[ 2 ].TextureCoordinate.Y = v1;

                faceTexture[ 3 ].Position.X         = x1;
                faceTexture[ 3 ].Position.Y         = y1;
                faceTexture[ 3 ].Position.Z         = 0;
                faceTexture[ 3 ].Color              = color;
                faceTexture[ 3 ].TextureCoordinate.X = u1;
                faceTexture[ 3 ].TextureCoordinate.Y = v1;

                foreach ( EffectPass pass in effect.CurrentTechnique.Passes )
                {

                    pass.Apply();

                    graphics.GraphicsDevice.DrawUserPrimitives<VertexPositionColorTexture>(
                        PrimitiveType.TriangleStrip ,
                        faceTexture ,
                        0 ,
                        2
                    );

                }

            }
            catch ( Exception )
            {
            }

        }

        /// <summary>
        /// Draws text from a single glyph texture laid out as a grid of ten cells per row, each 24
        /// texels wide and 40 tall, starting at the space character. Each printable character from
        /// ' ' to '~' becomes a width-by-height quad, with colorUpper on the top edge and
        /// colorLower on the bottom for a vertical gradient. After each drawn character the pen
        /// moves right by width plus interval.
        /// </summary>
        public void DrawText( GraphicsDeviceManager graphics , ContentManager content , Effect effect , Texture2D texture , int x , int y , int width , int height , int interval , Color colorUpper , Color colorLower , string text )
        {

            try
            {

                float spriteX;
                float spriteY;
                float spriteWidth;
                float spriteHeight;

                float textureX;
                float textureY;
                float textureWidth;
                float textureHeight;

                int asciiCode;

                effect.Parameters[ "tex0_Tex" ].SetValue( texture );

                effect.CurrentTechnique = effect.Techniques[ "Sprite2D" ];

                // Characters outside ' ' to '~', newlines included, are skipped without moving the
                // pen, so they take no space. A space is drawn from cell 0 and does advance.
                for ( int i = 0 ; i < text.Length ; i ++ )
                {

                    if ( ' ' <= text[ i ] && text[ i ] <= '~' )
                    {

                        // The offset from the space character picks the cell: 'A' (65) gives 33,
                        // which is column 3, row 3, so the glyph starts at texel (73, 121).
                        asciiCode = text[ i ] - 32;

                        spriteX = x;
                        spriteY = y;
                        spriteWidth  = width  ;
                        spriteHeight = height ;

                        // The +1 and the 22 by 38 size take the cell's inner area, leaving one
                        // texel on each side of the 24 by 40 cell (1 + 22 + 1 = 24, 1 + 38 + 1 =
                        // 40) before the half-texel inset.
                        textureX = ( asciiCode % 10 * 24 ) + 1 ;
                        textureY = ( asciiCode / 10 * 40 ) + 1 ;
                        textureWidth  = 22;
                        textureHeight = 38;

                        float x0 =   spriteX               ;
                        float x1 =   spriteX + spriteWidth ;
                        float y0 =   spriteY               ;
                        float y1 =   spriteY + spriteHeight;

                        float u0 =   textureX              ;
                        float u1 =   textureX + textureWidth ;
                        float v0 =   textureY              ;
                        float v1 =   textureY + textureHeight;

                        u0 /= texture.Width;
                        u1 /= texture.Width;
                        v0 /= texture.Height;
                        v1 /= texture.Height;

                        u0 += ( 1.0f / texture.Width ) / 2.0f;
                        u1 -= ( 1.0f / texture.Width ) / 2.0f;
                        v0 += ( 1.0f / texture.Height ) / 2.0f;
                        v1 -= ( 1.0f / texture.Height ) / 2.0f;

                        faceTexture[ 0 ].Position.X         = x0;
                        faceTexture[ 0 ].Position.Y         = y0;
                        faceTexture[ 0 ].Position.Z         =  0;
                        faceTexture[ 0 ].Color              = colorUpper;
                        faceTexture[ 0 ].TextureCoordinate.X = u0;
                        faceTexture[ 0 ].TextureCoordinate.Y = v0;

                        faceTexture[ 1 ].Position.X         = x1;
                        faceTexture[ 1 ].Position.Y         = y0;
                        faceTexture[ 1 ].Position.Z         = 0;
                        faceTexture[ 1 ].Color              = colorUpper;
                        faceTexture[ 1 ].TextureCoordinate.X = u1;
                        faceTexture[ 1 ].TextureCoordinate.Y = v0;

                        faceTexture[ 2 ].Position.X         = x0;
                        faceTexture[ 2 ].Position.Y         = y1;
                        faceTexture[ 2 ].Position.Z         = 0;
                        faceTexture[ 2 ].Color              = colorLower;
                        faceTexture[ 2 ].TextureCoordinate.X = u0;
                        faceTexture[ 2 ].TextureCoordinate.Y = v1;

                        faceTexture[ 3 ].Position.X         = x1;
                        faceTexture[ 3 ].Position.Y         = y1;
                        faceTexture[ 3 ].Position.Z         = 0;
                        faceTexture[ 3 ].Color              = colorLower;
                        faceTexture[ 3 ].TextureCoordinate.X = u1;
                        faceTexture[ 3 ].TextureCoordinate.Y = v1;

                        foreach ( EffectPass pass in effect.CurrentTechnique.Passes )
                        {

                            pass.Apply();

                            graphics.GraphicsDevice.DrawUserPrimitives<VertexPositionColorTexture>(
                                PrimitiveType.TriangleStrip ,
                                faceTexture ,
                                0 ,
                                2
                            );

                        }

                        // x is the by-value parameter, so advancing it moves only this call's pen.
                        // With width 16 and interval 2, glyphs land at x, x + 18, x + 36.
                        x += width + interval;

                    }

                }

            }
            catch ( Exception )
            {
            }

        }

        /// <summary>
        /// Draws text from several glyph textures through a FontDictionary lookup. The text first
        /// passes through StringConvert, and each resulting character is looked up as a
        /// one-character string. The returned textureID chooses the texture and textureU, textureV
        /// give the glyph's texel position. As in the other overload, the pen advances only for
        /// drawn characters and the colours form a top-to-bottom gradient.
        /// </summary>
        public void DrawText( GraphicsDeviceManager graphics , ContentManager content , Effect effect , Texture2D[] textures , FontDictionary dictionary , int x , int y , int width , int height , int interval , Color colorUpper , Color colorLower , string text )
        {

            try
            {

                //<Text>

                text = StringConvert( text );

                //</Text>

                //<Sprite>

                float spriteX;
                float spriteY;
                float spriteWidth;
                float spriteHeight;

                float textureX;
                float textureY;
                float textureWidth;
                float textureHeight;

                Texture2D texture;
                FontDictionaryData fontDictionaryData;

                effect.CurrentTechnique = effect.Techniques[ "Sprite2D" ];

                for ( int i = 0 ; i < text.Length ; i ++ )
                {

                    // A textureID of -1 is treated as no glyph: the character is skipped and takes
                    // no space. Any other ID outside the textures array throws and ends the call
                    // through the catch.
                    dictionary.GetFontDictionaryData( text[ i ].ToString( ) , out fontDictionaryData );

                    if ( fontDictionaryData.textureID != -1 )
                    {

                        texture = textures[ fontDictionaryData.textureID ];
                        // The texture is set per glyph because consecutive characters may come
                        // from different textures.
                        effect.Parameters[ "tex0_Tex" ].SetValue( texture );

                        // The quad grows by one unit on every side, while the texture rectangle
                        // starts one texel inside the glyph origin and spans 38 by 38. For
                        // example, x 100, y 50, width 20 and height 24 give a quad from (99,49) to
                        // (121,75).
                        spriteX = x - 1;
                        spriteY = y - 1;
                        spriteWidth  = ( 1 + width  + 1 );
                        spriteHeight = ( 1 + height + 1 );

                        textureX = fontDictionaryData.textureU + 1;
                        textureY = fontDictionaryData.textureV + 1;
                        textureWidth  = 38;
                        textureHeight = 38;

                        float x0 =   spriteX               ;
                        float x1 =   spriteX + spriteWidth ;
                        float y0 =   spriteY               ;
                        float y1 =   spriteY + spriteHeight;

                        float u0 =   textureX              ;
                        float u1 =   textureX + textureWidth ;
                        float v0 =   textureY              ;
                        float v1 =   textureY + textureHeight;

                        u0 /= texture.Width;
                        u1 /= texture.Width;
                        v0 /= texture.Height;
                        v1 /= texture.Height;

                        u0 += ( 1.0f / texture.Width ) / 2.0f;
                        u1 -= ( 1.0f / texture.Width ) / 2.0f;
                        v0 += ( 1.0f / texture.Height ) / 2.0f;
                        v1 -= ( 1.0f / texture.Height ) / 2.0f;

                        faceTexture[ 0 ].Position.X         = x0;
                        faceTexture[ 0 ].Position.Y         = y0;
                        faceTexture[ 0 ].Position.Z         =  0;
                        faceTexture[ 0 ].Color              = colorUpper;
                        faceTexture[ 0 ].TextureCoordinate.X = u0;
                        faceTexture[ 0 ].TextureCoordinate.Y = v0;

                        faceTexture[ 1 ].Position.X         = x1;
                        faceTexture[ 1 ].Position.Y         = y0;
                        faceTexture[ 1 ].Position.Z         = 0;
                        faceTexture[ 1 ].Color              = colorUpper;
                        faceTexture[ 1 ].TextureCoordinate.X = u1;
                        faceTexture[ 1 ].TextureCoordinate.Y = v0;

                        faceTexture[ 2 ].Position.X         = x0;
                        faceTexture[ 2 ].Position.Y         = y1;
                        faceTexture[ 2 ].Position.Z         = 0;
                        faceTexture[ 2 ].Color              = colorLower;
                        faceTexture[ 2 ].TextureCoordinate.X = u0;
                        faceTexture[ 2 ].TextureCoordinate.Y = v1;

                        faceTexture[ 3 ].Position.X         = x1;
                        faceTexture[ 3 ].Position.Y         = y1;
                        faceTexture[ 3 ].Position.Z         = 0;
                        faceTexture[ 3 ].Color              = colorLower;
                        faceTexture[ 3 ].TextureCoordinate.X = u1;
                        faceTexture[ 3 ].TextureCoordinate.Y = v1;

                        foreach ( EffectPass pass in effect.CurrentTechnique.Passes )
                        {

                            pass.Apply();

                            graphics.GraphicsDevice.DrawUserPrimitives<VertexPositionColorTexture>(
                                PrimitiveType.TriangleStrip ,
                                faceTexture ,
                                0 ,
                                2
                            );

                        }

                        // The advance uses the unexpanded width, so with interval 0 neighbouring
                        // quads overlap by two units: the next quad after the example starts at
                        // 119.
                        x += width + interval;

                    }

                }

                //</Sprite>

            }
            catch ( Exception )
            {
            }

        }

        /// <summary>
        /// Covers a fixed rectangle from (-32,-32) to (1312,752) with one colour through the Color
        /// technique. The corners are constants, so the covered area does not change with any
        /// argument.
        /// </summary>
        public void DrawFade( GraphicsDeviceManager graphics , ContentManager content , Effect effect , Color color )
        {

            try
            {

                effect.CurrentTechnique = effect.Techniques[ "Color" ];

                float x0 =  -32;
                float x1 = 1312;
                float y0 =  -32;
                float y1 =  752;

                // Only vertices 0 to 3 are written, in the same corner order as the textured
                // quads, and the strip draws just those four.
                faceColor[ 0 ].Position.X = x0;
                faceColor[ 0 ].Position.Y = y0;
                faceColor[ 0 ].Position.Z =  0;
                faceColor[ 0 ].Color      = color;

                faceColor[ 1 ].Position.X = x1;
                faceColor[ 1 ].Position.Y = y0;
                faceColor[ 1 ].Position.Z = 0;
                faceColor[ 1 ].Color      = color;

                faceColor[ 2 ].Position.X = x0;
                faceColor[ 2 ].Position.Y = y1;
                faceColor[ 2 ].Position.Z = 0;
                faceColor[ 2 ].Color      = color;

                faceColor[ 3 ].Position.X = x1;
                faceColor[ 3 ].Position.Y = y1;
                faceColor[ 3 ].Position.Z = 0;
                faceColor[ 3 ].Color      = color;

                foreach ( EffectPass pass in effect.CurrentTechnique.Passes )
                {

                    pass.Apply();

                    graphics.GraphicsDevice.DrawUserPrimitives<VertexPositionColor>(
                        PrimitiveType.TriangleStrip ,
                        faceColor ,
                        0 ,
                        2
                    );

                }


            }
            catch ( Exception )
            {
            }

        }

        /// <summary>
        /// Fills x to x + width and y to y + height through the Color technique, blending from
        /// colorUpper on the y edge to colorLower on the y + height edge.
        /// </summary>
        public void DrawRect( GraphicsDeviceManager graphics , ContentManager content , Effect effect , int x , int y , int width , int height , Color colorUpper , Color colorLower )
        {

            try
            {

                effect.CurrentTechnique = effect.Techniques[ "Color" ];

                float x0 = x;
                float x1 = x + width;
                float y0 = y;
                float y1 = y + height;

                faceColor[ 0 ].Position.X = x0;
                faceColor[ 0 ].Position.Y = y0;
                faceColor[ 0 ].Position.Z =  0;
                faceColor[ 0 ].Color      = colorUpper;

                faceColor[ 1 ].Position.X = x1;
                faceColor[ 1 ].Position.Y = y0;
                faceColor[ 1 ].Position.Z = 0;
                faceColor[ 1 ].Color      = colorUpper;

                faceColor[ 2 ].Position.X = x0;
                faceColor[ 2 ].Position.Y = y1;
                faceColor[ 2 ].Position.Z = 0;
                faceColor[ 2 ].Color      = colorLower;

                faceColor[ 3 ].Position.X = x1;
                faceColor[ 3 ].Position.Y = y1;
                faceColor[ 3 ].Position.Z = 0;
                faceColor[ 3 ].Color      = colorLower;

                foreach ( EffectPass pass in effect.CurrentTechnique.Passes )
                {

                    pass.Apply();

                    graphics.GraphicsDevice.DrawUserPrimitives<VertexPositionColor>(
                        PrimitiveType.TriangleStrip ,
                        faceColor ,
                        0 ,
                        2
                    );

                }


            }
            catch ( Exception )
            {
            }

        }

        /// <summary>
        /// Draws a filled bar covering the fraction t of the rectangle, then a one-line frame
        /// around the whole rectangle. The fill uses the gauge colours as a vertical gradient and
        /// the frame uses the frame colours. The frame is drawn even when no fill is.
        /// </summary>
        public void DrawGauge( GraphicsDeviceManager graphics , ContentManager content , Effect effect , int x , int y , int width , int height , float t , Color colorGaugeUpper , Color colorGaugeLower , Color colorFrameUpper , Color colorFrameLower , GaugeAttribute attribute )
        {

            try
            {

                effect.CurrentTechnique = effect.Techniques[ "Color" ];

                float x0;
                float x1;
                float y0;
                float y1;

                // The fill is drawn only for t in (0, 1]. Zero, negatives, values above 1 and NaN
                // all leave just the frame.
                if ( 0 < t && t <= 1 ) 
                {

                    // The width truncates toward zero: width 100 and t 0.256 give 25.
                    int gaugeWidth = ( int )( width * t );

                    // Starting every corner at zero means an attribute other than Left or Right
                    // yields a zero-size quad at the origin, so nothing visible is filled.
                    x0 = 0;
                    x1 = 0;
                    y0 = 0;
                    y1 = 0;

                    if ( attribute == GaugeAttribute.Left )
                    {

                        x0 = x;
                        x1 = x + gaugeWidth;
                        y0 = y;
                        y1 = y + height;

                    }
                    else if ( attribute == GaugeAttribute.Right )
                    {

                        // Right anchors the bar to the right edge: x 10, width 100 and gauge width
                        // 25 give 85 to 110.
                        x0 = x + ( width - gaugeWidth );
                        x1 = x + width;
                        y0 = y;
                        y1 = y + height;

                    }

                    faceColor[ 0 ].Position.X = x0;
                    faceColor[ 0 ].Position.Y = y0;
                    faceColor[ 0 ].Position.Z =  0;
                    faceColor[ 0 ].Color      = colorGaugeUpper;

                    faceColor[ 1 ].Position.X = x1;
                    faceColor[ 1 ].Position.Y = y0;
                    faceColor[ 1 ].Position.Z = 0;
                    faceColor[ 1 ].Color      = colorGaugeUpper;

                    faceColor[ 2 ].Position.X = x0;
                    faceColor[ 2 ].Position.Y = y1;
                    faceColor[ 2 ].Position.Z = 0;
                    faceColor[ 2 ].Color      = colorGaugeLower;

                    faceColor[ 3 ].Position.X = x1;
                    faceColor[ 3 ].Position.Y = y1;
                    faceColor[ 3 ].Position.Z = 0;
                    faceColor[ 3 ].Color      = colorGaugeLower;

                    foreach ( EffectPass pass in effect.CurrentTechnique.Passes )
                    {

                        pass.Apply();

                        graphics.GraphicsDevice.DrawUserPrimitives<VertexPositionColor>(
                            PrimitiveType.TriangleStrip ,
                            faceColor ,
                            0 ,
                            2
                        );

                    }

                }

                x0 =         x;
                x1 =         x + width;
                y0 =         y;
                y1 =         y + height;

                // Unlike the quads, the frame visits corners around the rectangle: (x0,y0),
                // (x1,y0), (x1,y1), (x0,y1), then back to (x0,y0). This lets a four-segment line
                // strip close the outline.
                faceColor[ 0 ].Position.X = x0;
                faceColor[ 0 ].Position.Y = y0;
                faceColor[ 0 ].Position.Z =  0;
                faceColor[ 0 ].Color      = colorFrameUpper;

                faceColor[ 1 ].Position.X = x1;
                faceColor[ 1 ].Position.Y = y0;
                faceColor[ 1 ].Position.Z = 0;
                faceColor[ 1 ].Color      = colorFrameUpper;

                faceColor[ 2 ].Position.X = x1;
                faceColor[ 2 ].Position.Y = y1;
                faceColor[ 2 ].Position.Z = 0;
                faceColor[ 2 ].Color      = colorFrameLower;

                faceColor[ 3 ].Position.X = x0;
                faceColor[ 3 ].Position.Y = y1;
                faceColor[ 3 ].Position.Z = 0;
                faceColor[ 3 ].Color      = colorFrameLower;

                faceColor[ 4 ].Position.X = x0;
                faceColor[ 4 ].Position.Y = y0;
                faceColor[ 4 ].Position.Z =  0;
                faceColor[ 4 ].Color      = colorFrameUpper;

                foreach ( EffectPass pass in effect.CurrentTechnique.Passes )
                {

                    pass.Apply();

                    // Four line segments need five vertices, which is why faceColor holds five.
                    graphics.GraphicsDevice.DrawUserPrimitives<VertexPositionColor>(
                        PrimitiveType.LineStrip ,
                        faceColor ,
                        0 ,
                        4
                    );

                }

            }
            catch ( Exception )
            {
            }

        }

        /// <summary>
        /// Exchanges two floats in place; the sprite methods use it to mirror texture coordinates.
        /// </summary>
        private static void Swap( ref float paramA , ref float paramB )
        {

            float temp = paramA;
            paramA = paramB;
            paramB = temp;

        }

        /// <summary>
        /// Returns a string of the same length in which the space, the digits 0-9 and the letters
        /// A-Z and a-z each move to another character, while every other character is copied
        /// unchanged. Each range shifts by a fixed offset that keeps its order: '3' becomes
        /// (char)(0xff10 + 3) = 0xff13, 'B' becomes 0xff22 and 'a' becomes 0xff41. The dictionary
        /// DrawText looks glyphs up by these converted characters.
        /// </summary>
        private static string StringConvert( string text )
        {

            char asciiCode_0 = '0';
            char asciiCode_9 = '9';

            char asciiCode_A = 'A';
            char asciiCode_Z = 'Z';

            char asciiCode_a = 'a';
            char asciiCode_z = 'z';

            char asciiCode = char.MinValue;
            char[ ] chars = new char[ text.Length ];

            for ( int i = 0 ; i < text.Length ; i++ )
            {

                asciiCode = text[ i ];

                if ( asciiCode == ' ' ) // Asciiコード対象外の空白 
                {

                    chars[ i ] = '\u3000';   // 全角スペースのコード

                }
                else if ( asciiCode_0 <= asciiCode && asciiCode <= asciiCode_9 ) // 数値
                {

                    chars[ i ] = ( char )( 0xff10 + ( text[ i ] - asciiCode_0 ) );

                }
                else if ( asciiCode_A <= asciiCode && asciiCode <= asciiCode_Z ) // 大文字
                {

                    chars[ i ] = ( char )( 0xff21 + ( text[ i ] - asciiCode_A ) );

                }
                else if ( asciiCode_a <= asciiCode && asciiCode <= asciiCode_z ) // 小文字
                {

                    chars[ i ] = ( char )( 0xff41 + ( text[ i ] - asciiCode_a ) );

                }
                else
                {

                    chars[ i ] = asciiCode;

                }

            }

            return new string( chars );

        }

    }

}
