/*
 * Checks DrawManager by drawing with it during one frame of a running game and reading the back
 * buffer afterwards. DrawAndCheck gives GameDriver a script that waits five frames and then asks
 * for a capture. The capture's callback clears to black, sets point sampling and runs the test's
 * drawing with the game's own graphics manager and effects. One more frame is then allowed to
 * pass, so the screen copy is filled before the check reads pixels from it. Colours are compared
 * with a small per-channel tolerance.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SymphonyEngine;
using Xunit;

namespace BelbeRex.Tests
{
    /// <summary>
    /// DrawManager's drawing rules, read back from the screen of a running game with its own
    /// effects.
    /// </summary>
    [Collection("Game")]
    public class DrawManagerTests
    {
        /// <summary>
        /// The three-int Color constructor makes these opaque, with alpha 255.
        /// </summary>
        static readonly Color Red = new Color(255, 0, 0);
        static readonly Color Blue = new Color(0, 0, 255);
        static readonly Color Green = new Color(0, 255, 0);

        // Draws on a black screen, reads it back, then checks it.
        static void DrawAndCheck(System.Action<GameDriver, GraphicsDeviceManager> draw, System.Action<GameDriver> check)
        {
            // Run blocks until the game exits. An assertion thrown by check escapes from the
            // driver's Update on the game thread, and Run rethrows it here on the test's thread.
            GameDriver.Run(d => Once(d, draw, check));
        }

        static IEnumerable<int> Once(GameDriver d, System.Action<GameDriver, GraphicsDeviceManager> draw, System.Action<GameDriver> check)
        {
            // The window shows from the first few frames on.
            yield return 5;
            // While a capture is pending, the driver's Update returns early, so this script waits
            // here until Draw has run the callback and copied the screen.
            d.Capture(x =>
            {
                // Clearing first makes every pixel the test does not draw read black.
                x.GraphicsDevice.Clear(Color.Black);
                // Point sampling stretches the 2x2 textures into four solid blocks instead of
                // blending them, so a pixel 20 in from a corner shows one texel's colour exactly.
                x.GraphicsDevice.SamplerStates[0] = SamplerState.PointClamp;
                // DrawManager's methods take the GraphicsDeviceManager first, so it is fetched
                // from the game's services through its interface and cast.
                draw(x, (GraphicsDeviceManager)x.game.Services.GetService(typeof(IGraphicsDeviceManager)));
            });
            // Once Draw clears the capture flag, this wait of 1 lets one more Update pass before
            // check runs, and by then screen holds the copied frame.
            yield return 1;
            check(d);
        }

        /// <summary>
        /// SetData fills the texture row by row, so for a 2x2 texture the colours are top left, top
        /// right, bottom left and bottom right.
        /// </summary>
        static Texture2D Texture(GraphicsDevice device, int width, int height, params Color[] colors)
        {
            Texture2D texture = new Texture2D(device, width, height);
            texture.SetData(colors);
            return texture;
        }

        /// <summary>
        /// Averages each channel with integer division; alpha stays 255. Red and Blue give (127, 0,
        /// 127).
        /// </summary>
        static Color Mix(Color a, Color b)
        {
            return new Color((a.R + b.R) / 2, (a.G + b.G) / 2, (a.B + b.B) / 2);
        }

        /// <summary>
        /// Each channel may be off by up to 7 either way, which absorbs rounding in blending and
        /// interpolation. Alpha is not compared.
        /// </summary>
        static void Near(Color expected, Color actual)
        {
            Assert.True(System.Math.Abs(expected.R - actual.R) < 8 && System.Math.Abs(expected.G - actual.G) < 8 && System.Math.Abs(expected.B - actual.B) < 8, "expected " + expected + ", found " + actual);
        }

        [Fact]
        public void SpritesFlipAndTextSkipsWhatItCannotDraw()
        {
            DrawAndCheck((d, graphics) =>
            {
                DrawManager draw = d.gameCore.drawManager;
                Effect effect = d.gameCore.effectSprite2D;
                Texture2D quarters = Texture(d.GraphicsDevice, 2, 2, Red, Blue, Green, Color.White);
                SpriteAttribute[] attributes = { SpriteAttribute.None, SpriteAttribute.HorizontalReverse, SpriteAttribute.VerticalReverse, SpriteAttribute.AllReverse };
                for (int i = 0; i < 4; i++)
                {
                    // Draws four 200x200 sprites at x 100, 400, 700 and 1000, with y from 50 to
                    // 250, each with the whole 2x2 source and one of the four attributes.
                    draw.DrawSprite2D(graphics, null, effect, quarters, 100 + 300 * i, 50, 200, 200, 0, 0, 2, 2, Color.White, attributes[i]);
                }

                // The plain font: the tab and あ lie outside space to '~' and take no room.
                Texture2D white = Texture(d.GraphicsDevice, 1, 1, Color.White);
                // Each glyph is drawn from the 1x1 white texture, so it is a solid 20x32 block
                // with 4 pixels between glyphs, shaded from red at the top to blue at the bottom.
                draw.DrawText(graphics, null, effect, white, 100, 400, 20, 32, 4, Red, Blue, "A\tあB");

                // The dictionary font: A becomes Ａ, い is not in the dictionary.
                FontDictionary dictionary = new FontDictionary(new Dictionary<string, string> { { "Ａ", "0,0,0" }, { "あ", "1,40,0" } });
                Texture2D[] pages = { Texture(d.GraphicsDevice, 1, 1, Red), Texture(d.GraphicsDevice, 1, 1, Blue) };
                // The checks read Ａ from the first page and あ from the second, which matches the
                // first number in each dictionary entry.
                draw.DrawText(graphics, null, effect, pages, dictionary, 100, 500, 32, 32, 4, Color.White, Color.White, "Aいあ");
            }, d =>
            {
                Color[] corners = { Red, Blue, Green, Color.White };
                // Each row lists which entry of corners should appear at the top left, top right,
                // bottom left and bottom right. A horizontal reverse swaps 0 with 1 and 2 with 3,
                // a vertical one swaps the rows, and AllReverse does both.
                int[][] flipped = { new[] { 0, 1, 2, 3 }, new[] { 1, 0, 3, 2 }, new[] { 2, 3, 0, 1 }, new[] { 3, 2, 1, 0 } };
                for (int i = 0; i < 4; i++)
                {
                    int x = 100 + 300 * i;
                    // x + 20 and x + 180 lie inside a sprite's left and right halves, and y 70 and
                    // 230 inside its top and bottom halves.
                    Near(corners[flipped[i][0]], d.Pixel(x + 20, 70));
                    Near(corners[flipped[i][1]], d.Pixel(x + 180, 70));
                    Near(corners[flipped[i][2]], d.Pixel(x + 20, 230));
                    Near(corners[flipped[i][3]], d.Pixel(x + 180, 230));
                }

                // A at 100..120, B at 124..144, shaded from red at the top to blue at the bottom.
                Assert.True(d.Pixel(110, 402).R > 200 && d.Pixel(110, 402).B < 55);
                Assert.True(d.Pixel(110, 429).B > 200 && d.Pixel(110, 429).R < 55);
                Near(Color.Black, d.Pixel(122, 416));
                // y 416 is halfway down the band from 400 to 432, so the shading there is the
                // average of red and blue.
                Near(Mix(Red, Blue), d.Pixel(134, 416));
                Near(Color.Black, d.Pixel(150, 416));

                // Ａ at 99..133 from the red page, あ at 135..169 from the blue one.
                Near(Red, d.Pixel(116, 516));
                Near(Color.Black, d.Pixel(134, 516));
                Near(Blue, d.Pixel(152, 516));
                Near(Color.Black, d.Pixel(175, 516));
            });
        }

        [Fact]
        public void FadesRectanglesAndGaugesFillTheirAreas()
        {
            DrawAndCheck((d, graphics) =>
            {
                DrawManager draw = d.gameCore.drawManager;
                Effect effect = d.gameCore.effectColor;
                // This clear to white replaces the capture's black, so the half-transparent fade
                // can be measured against white.
                d.GraphicsDevice.Clear(Color.White);
                // Black at alpha 128 over white leaves about 255 × 127/255 = 127 in each channel,
                // which is the grey the checks expect wherever nothing else is drawn.
                draw.DrawFade(graphics, null, effect, new Color(0, 0, 0, 128));
                draw.DrawRect(graphics, null, effect, 100, 100, 100, 50, Red, Red);
                // Each gauge is 200x40. A fill of 0.25 covers 50 pixels: 100..150 from the left,
                // or 250..300 from the right.
                draw.DrawGauge(graphics, null, effect, 100, 300, 200, 40, 0.25f, Green, Green, Blue, Blue, GaugeAttribute.Left);
                draw.DrawGauge(graphics, null, effect, 100, 400, 200, 40, 0.25f, Green, Green, Blue, Blue, GaugeAttribute.Right);
                draw.DrawGauge(graphics, null, effect, 100, 500, 200, 40, 1.5f, Green, Green, Blue, Blue, GaugeAttribute.Left);
            }, d =>
            {
                Near(new Color(127, 127, 127), d.Pixel(50, 50));
                Near(Red, d.Pixel(150, 125));
                Near(new Color(127, 127, 127), d.Pixel(150, 160));

                // A quarter filled from the left, then from the right; the outline always shows.
                Near(Green, d.Pixel(120, 320));
                Near(new Color(127, 127, 127), d.Pixel(200, 320));
                Near(new Color(127, 127, 127), d.Pixel(120, 420));
                Near(Green, d.Pixel(280, 420));
                // A fill past 1 draws no bar, only the outline.
                Near(new Color(127, 127, 127), d.Pixel(200, 520));
                // The top edge of the third gauge, at y 500, carries the blue colours even though
                // the bar itself is not drawn.
                Assert.Equal(255, d.Pixel(200, 500).B);
            });
        }

        [Fact]
        public void SpritesAndModelsArePlacedByTheirMatrices()
        {
            // With this projection and identity view, a world point (x, y) lands on pixel (640 +
            // x, 360 - y). The sprite moved to x -400 is therefore centred on (240, 360).
            Matrix projection = Matrix.CreateOrthographic(1280, 720, -10, 10);
            DrawAndCheck((d, graphics) =>
            {
                DrawManager draw = d.gameCore.drawManager;
                GraphicsDevice device = d.GraphicsDevice;
                Texture2D quarters = Texture(device, 2, 2, Red, Blue, Green, Color.White);
                // A 200x200 sprite moved 400 pixels left of the centre, with y up.
                draw.DrawSprite3D(graphics, null, d.gameCore.effectSprite3D, quarters, 200, 200, 0, 0, 2, 2, Color.White, SpriteAttribute.None,
                    Matrix.CreateTranslation(-400, 0, 0), Matrix.Identity, projection);

                // Two parts of a model: a square left of the centre and one right of it.
                VertexPositionNormalTexture[] vertices = new VertexPositionNormalTexture[8];
                for (int part = 0; part < 2; part++)
                {
                    for (int corner = 0; corner < 4; corner++)
                    {
                        // The parts are 100x100 squares centred at x -150 and 150. Corners 0 and 1
                        // form the top row and corners 2 and 3 the bottom row, with texture
                        // coordinates (corner % 2, corner / 2).
                        float x = (part == 0 ? -150 : 150) + (corner % 2 == 0 ? -50 : 50);
                        float y = corner < 2 ? 50 : -50;
                        vertices[part * 4 + corner] = new VertexPositionNormalTexture(new Vector3(x, y, 0), Vector3.UnitZ, new Vector2(corner % 2, corner / 2));
                    }
                }
                VertexBuffer vertexBuffer = new VertexBuffer(device, VertexPositionNormalTexture.VertexDeclaration, 8, BufferUsage.None);
                vertexBuffer.SetData(vertices);
                IndexBuffer indexBuffer = new IndexBuffer(device, IndexElementSize.SixteenBits, 12, BufferUsage.None);
                // Both halves hold the same local indices. Each part's StartIndex picks its half,
                // and its VertexOffset of part × 4 moves the second part onto vertices 4..7.
                indexBuffer.SetData(new short[] { 0, 1, 2, 2, 1, 3, 0, 1, 2, 2, 1, 3 });
                List<ModelMeshPart> parts = new List<ModelMeshPart>();
                for (int part = 0; part < 2; part++)
                {
                    parts.Add(new ModelMeshPart { VertexBuffer = vertexBuffer, IndexBuffer = indexBuffer, NumVertices = 4, PrimitiveCount = 2, StartIndex = part * 6, VertexOffset = part * 4 });
                }
                ModelMesh mesh = new ModelMesh(device, parts);
                foreach (ModelMeshPart part in parts)
                {
                    part.Effect = new BasicEffect(device) { DiffuseColor = new Vector3(1, 0, 0) };
                }
                ModelBone root = new ModelBone();
                Model model = new Model(device, new List<ModelBone> { root }, new List<ModelMesh> { mesh });

                Texture2D white = Texture(device, 1, 1, Color.White);
                foreach (Effect effect in new[] { d.gameCore.effectTextureMap, d.gameCore.effectPhong })
                {
                    // Both effects get the same view and projection, so only the world matrix set
                    // before each draw places the model.
                    effect.Parameters["matView"].SetValue(Matrix.Identity);
                    effect.Parameters["matProjection"].SetValue(projection);
                }

                // The first form: one effect, set up by the caller, for every part; moved 200 up.
                Effect shared = d.gameCore.effectTextureMap;
                shared.Parameters["matWorld"].SetValue(Matrix.CreateTranslation(0, 200, 0));
                // Green diffuse with the other terms zeroed and a white texture should render as
                // pure green.
                shared.Parameters["mtlDiffuse"].SetValue(new Vector4(0, 1, 0, 1));
                shared.Parameters["mtlAmbient"].SetValue(Vector4.Zero);
                shared.Parameters["mtlSpecular"].SetValue(Vector4.Zero);
                shared.Parameters["mtlEmissive"].SetValue(Vector4.Zero);
                shared.Parameters["tex0_Tex"].SetValue(white);
                draw.DrawModel(graphics, null, shared, model);

                // The second form: each part's own material times the set's, while the sets last.
                Effect phong = d.gameCore.effectPhong;
                phong.Parameters["matWorld"].SetValue(Matrix.CreateTranslation(0, -200, 0));
                MaterialSet material = new MaterialSet();
                material.Initialize();
                // Zero specular keeps highlights from lightening the red that the check reads for
                // the first part.
                material.mtlSpecular = Vector4.Zero;
                material.tex0 = white;
                material.effect = phong;
                // One material set for a two-part model: only the first part gets drawn.
                draw.DrawModel(graphics, null, model, new[] { material });
            }, d =>
            {
                // The sprite covers 140..340 by 260..460, red at its top left.
                Near(Red, d.Pixel(160, 280));
                Near(Color.White, d.Pixel(320, 440));
                // x 360 lies between the sprite's right edge at 340 and the first model part's
                // left edge at 440.
                Near(Color.Black, d.Pixel(360, 360));

                // Both parts in green above the centre.
                Near(Green, d.Pixel(490, 160));
                Near(Green, d.Pixel(790, 160));
                // Below it, the first part in red; the second has no material set and is not drawn.
                Near(Red, d.Pixel(490, 560));
                Near(Color.Black, d.Pixel(790, 560));
            });
        }
    }
}
