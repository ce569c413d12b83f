// Stands in for the content tools that this machine can't run (MonoGame's effect compiler needs
// Wine and a Windows DLL, XACT banks come from a Windows-only tool, the texture importer has no
// Arm library). It reads the game's Content/content.txt and writes, into Content/res/ of the build
// output, the assets that GameCore opens, in the layouts that MonoGame's readers read: blank
// placeholder art, the GLSL effects packed as MGFX, the XML data and silent XACT audio.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

static class ContentBuilder
{
    static int Main(string[] args)
    {
        string source = args[0];
        string output = args[1];
        Directory.CreateDirectory(output);
        List<string> cues = new List<string>();
        foreach (string line in File.ReadAllLines(Path.Combine(source, "content.txt")))
        {
            string[] f = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (f.Length == 0 || f[0].StartsWith("#"))
            {
                continue;
            }
            string path = Path.Combine(output, f[1] + ".xnb");
            switch (f[0])
            {
                case "texture2D":
                    // Any third word except white and black gives mid grey 128, and every texture
                    // is 64x64 whatever its name. MonoGame's texture importer reads the colours
                    // and size from an image file instead.
                    WriteTexture2D(path, f[2] == "white" ? (byte)255 : f[2] == "black" ? (byte)0 : (byte)128);
                    break;
                case "texture3D":
                    WriteTexture3D(path);
                    break;
                case "model":
                    WriteModel(path);
                    break;
                case "effect":
                    // The GLSL text goes into the effect as it is written, without being parsed or
                    // checked. MonoGame's effect compiler instead compiles HLSL effect source and
                    // would report errors at build time.
                    WriteEffect(path, f[1], f[2], File.ReadAllText(Path.Combine(source, f[3])), File.ReadAllText(Path.Combine(source, f[4])));
                    break;
                case "xml":
                    WriteXml(path, XDocument.Load(Path.Combine(source, f[1] + ".xml")));
                    break;
                case "cue":
                    cues.Add(f[1]);
                    break;
                default:
                    throw new InvalidDataException("Unknown kind of content: " + line);
            }
        }
        WriteAudio(output, cues);
        return 0;
    }

    // ---------- XNB ----------

    const string StringReader = "Microsoft.Xna.Framework.Content.StringReader";

    /// <summary>
    /// An uncompressed XNB for DesktopGL: the type readers, no shared resources, then the asset,
    /// read by the first type reader.
    /// </summary>
    static void WriteXnb(string path, string[] typeReaders, Action<BinaryWriter> writeAsset)
    {
        MemoryStream body = new MemoryStream();
        BinaryWriter w = new BinaryWriter(body);
        w.Write7BitEncodedInt(typeReaders.Length);
        foreach (string reader in typeReaders)
        {
            w.Write(reader);
            w.Write(0);
        }
        w.Write7BitEncodedInt(0);
        w.Write7BitEncodedInt(1);
        writeAsset(w);
        w.Flush();

        using (BinaryWriter file = new BinaryWriter(File.Create(path)))
        {
            file.Write(Encoding.ASCII.GetBytes("XNBd"));
            file.Write((byte)5);
            file.Write((byte)0);
            file.Write((int)(10 + body.Length));
            file.Write(body.ToArray());
        }
    }

    /// <summary>
    /// A 64x64 texture of one flat colour, SurfaceFormat.Color, one level.
    /// </summary>
    static void WriteTexture2D(string path, byte grey)
    {
        WriteXnb(path, new[] { "Microsoft.Xna.Framework.Content.Texture2DReader" }, w =>
        {
            w.Write(0);
            w.Write(64);
            w.Write(64);
            w.Write(1);
            WritePixels(w, 64 * 64, grey);
        });
    }

    static void WriteTexture3D(string path)
    {
        WriteXnb(path, new[] { "Microsoft.Xna.Framework.Content.Texture3DReader" }, w =>
        {
            w.Write(0);
            w.Write(8);
            w.Write(8);
            w.Write(8);
            w.Write(1);
            WritePixels(w, 8 * 8 * 8, 128);
        });
    }

    static void WritePixels(BinaryWriter w, int count, byte grey)
    {
        w.Write(count * 4);
        for (int i = 0; i < count; i++)
        {
            w.Write(new byte[] { grey, grey, grey, 255 });
        }
    }

    /// <summary>
    /// A model of one unnamed root bone and no mesh.
    /// </summary>
    static void WriteModel(string path)
    {
        WriteXnb(path, new[] { "Microsoft.Xna.Framework.Content.ModelReader" }, w =>
        {
            w.Write(1u);
            w.Write7BitEncodedInt(0);
            float[] identity = { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
            foreach (float value in identity)
            {
                w.Write(value);
            }
            w.Write((byte)0);
            w.Write(0u);
            w.Write(0);
            w.Write((byte)1);
            w.Write7BitEncodedInt(0);
        });
    }

    /// <summary>
    /// XNA's XML content: a List of strings or a Dictionary of strings, by the Asset's Type.
    /// </summary>
    static void WriteXml(string path, XDocument document)
    {
        XElement asset = document.Root.Element("Asset");
        List<XElement> items = asset.Elements("Item").ToList();
        if (asset.Attribute("Type").Value.Contains("Dictionary"))
        {
            WriteXnb(path, new[] { "Microsoft.Xna.Framework.Content.DictionaryReader`2[[System.String, mscorlib],[System.String, mscorlib]]", StringReader }, w =>
            {
                w.Write(items.Count);
                foreach (XElement item in items)
                {
                    w.Write7BitEncodedInt(2);
                    w.Write(item.Element("Key").Value);
                    w.Write7BitEncodedInt(2);
                    w.Write(item.Element("Value").Value);
                }
            });
        }
        else
        {
            WriteXnb(path, new[] { "Microsoft.Xna.Framework.Content.ListReader`1[[System.String, mscorlib]]", StringReader }, w =>
            {
                w.Write(items.Count);
                foreach (XElement item in items)
                {
                    w.Write7BitEncodedInt(2);
                    w.Write(item.Value);
                }
            });
        }
    }

    // ---------- MGFX effects ----------

    class Uniform
    {
        public string name;
        public string kind;
        public bool inVertex;
        public bool inPixel;
    }

    /// <summary>
    /// Only uniforms declared one per line as vec4, vec4 name[4] or sampler2D are found, so any
    /// other uniform type never becomes an effect parameter. MonoGame's compiler takes its
    /// parameters from the compiled shader instead.
    /// </summary>
    static readonly Regex uniformPattern = new Regex(@"^\s*uniform\s+(vec4|sampler2D)\s+(\w+)(\[4\])?\s*;\s*(//\s*float)?", RegexOptions.Multiline);
    static readonly Regex attributePattern = new Regex(@"^\s*attribute\s+\w+\s+(\w+)\s*;", RegexOptions.Multiline);
    static readonly Dictionary<string, byte> attributeUsage = new Dictionary<string, byte>
    {
        { "position", 0 }, { "color", 1 }, { "texCoord", 2 }, { "normal", 3 },
    };

    /// <summary>
    /// One technique of one pass from a GLSL vertex and fragment shader. Each vec4 uniform is a
    /// parameter with a constant buffer of its own (vec4 name[4] a matrix, "// float" a scalar),
    /// each sampler2D a texture parameter of the same name. The pass blends by alpha with depth
    /// and culling off.
    /// </summary>
    static void WriteEffect(string path, string name, string technique, string vertex, string pixel)
    {
        List<Uniform> uniforms = new List<Uniform>();
        foreach (var (code, isVertex) in new[] { (vertex, true), (pixel, false) })
        {
            foreach (Match m in uniformPattern.Matches(code))
            {
                Uniform u = uniforms.FirstOrDefault(x => x.name == m.Groups[2].Value);
                if (u == null)
                {
                    u = new Uniform { name = m.Groups[2].Value };
                    u.kind = m.Groups[1].Value == "sampler2D" ? "texture" : m.Groups[3].Success ? "matrix" : m.Groups[4].Success ? "scalar" : "vector";
                    uniforms.Add(u);
                }
                u.inVertex |= isVertex;
                u.inPixel |= !isVertex;
            }
        }
        List<Uniform> buffers = uniforms.Where(u => u.kind != "texture").ToList();

        MemoryStream body = new MemoryStream();
        BinaryWriter w = new BinaryWriter(body);
        w.Write(buffers.Count);
        foreach (Uniform u in buffers)
        {
            w.Write(u.name);
            w.Write((short)(u.kind == "matrix" ? 64 : 16));
            w.Write(1);
            w.Write(uniforms.IndexOf(u));
            w.Write((ushort)0);
        }

        w.Write(2);
        foreach (var (code, isVertex) in new[] { (vertex, true), (pixel, false) })
        {
            w.Write(isVertex);
            byte[] glsl = Encoding.ASCII.GetBytes(code);
            w.Write(glsl.Length);
            w.Write(glsl);
            List<Uniform> samplers = uniforms.Where(u => u.kind == "texture" && (isVertex ? u.inVertex : u.inPixel)).ToList();
            w.Write((byte)samplers.Count);
            for (int i = 0; i < samplers.Count; i++)
            {
                w.Write((byte)0);
                w.Write((byte)i);
                w.Write((byte)i);
                w.Write(false);
                w.Write(samplers[i].name);
                w.Write((byte)uniforms.IndexOf(samplers[i]));
            }
            List<Uniform> used = buffers.Where(u => isVertex ? u.inVertex : u.inPixel).ToList();
            w.Write((byte)used.Count);
            foreach (Uniform u in used)
            {
                w.Write((byte)buffers.IndexOf(u));
            }
            // Each attribute is given usage index 0 and a usage looked up by its name, so an
            // attribute name that attributeUsage lacks throws KeyNotFoundException here rather
            // than being mapped.
            MatchCollection attributes = isVertex ? attributePattern.Matches(code) : null;
            w.Write((byte)(attributes == null ? 0 : attributes.Count));
            if (attributes != null)
            {
                foreach (Match m in attributes)
                {
                    w.Write(m.Groups[1].Value);
                    w.Write(attributeUsage[m.Groups[1].Value]);
                    w.Write((byte)0);
                    w.Write((short)0);
                }
            }
        }

        w.Write(uniforms.Count);
        foreach (Uniform u in uniforms)
        {
            int rows = u.kind == "matrix" ? 4 : u.kind == "texture" ? 0 : 1;
            int columns = u.kind == "matrix" || u.kind == "vector" ? 4 : u.kind == "scalar" ? 1 : 0;
            w.Write((byte)(u.kind == "matrix" ? 2 : u.kind == "vector" ? 1 : u.kind == "texture" ? 3 : 0));
            w.Write((byte)(u.kind == "texture" ? 7 : 3));
            w.Write(u.name);
            w.Write("");
            w.Write(0);
            w.Write((byte)rows);
            w.Write((byte)columns);
            w.Write(0);
            w.Write(0);
            for (int i = 0; i < rows * columns; i++)
            {
                w.Write(0f);
            }
        }

        // Each effect gets exactly one technique with one pass, named P0, whatever the shader
        // source declares.
        w.Write(1);
        w.Write(technique);
        w.Write(0);
        w.Write(1);
        w.Write("P0");
        w.Write(0);
        w.Write(0);
        w.Write(1);
        // Blend: add, inverse source alpha, source alpha for alpha and colour, all channels.
        w.Write(true);
        w.Write(new byte[] { 0, 5, 4, 255, 255, 255, 255, 0, 5, 4, 15, 15, 15, 15 });
        w.Write(-1);
        // Depth and stencil off.
        w.Write(true);
        w.Write(new byte[] { 0, 0, 0, 0 });
        w.Write(false);
        w.Write((byte)3);
        w.Write(false);
        w.Write(0);
        w.Write((byte)0);
        w.Write(false);
        w.Write((byte)0);
        w.Write((byte)0);
        w.Write(-1);
        w.Write((byte)0);
        w.Write(-1);
        w.Write(false);
        // No culling, solid, multisampled.
        w.Write(true);
        w.Write((byte)0);
        w.Write(0f);
        w.Write((byte)0);
        w.Write(true);
        w.Write(false);
        w.Write(0f);
        w.Write(0x5846474D);
        w.Flush();

        // The 10 added to the length covers the header written just below: 4 bytes of magic, 2
        // bytes of version and 4 bytes of hash.
        WriteXnb(path, new[] { "Microsoft.Xna.Framework.Content.EffectReader" }, x =>
        {
            byte[] effect = body.ToArray();
            x.Write(10 + effect.Length);
            x.Write(0x5846474D);
            x.Write((byte)10);
            x.Write((byte)0);
            // The key that MonoGame caches the effect under: the same for the same effect only.
            x.Write(Hash(name + vertex + pixel));
            x.Write(effect);
        });
    }

    static int Hash(string text)
    {
        uint hash = 2166136261;
        foreach (char c in text)
        {
            hash = (hash ^ c) * 16777619;
        }
        return (int)hash;
    }

    // ---------- XACT audio ----------

    /// <summary>
    /// The engine settings with one category and no variables, a wave bank of one short silent
    /// PCM wave, an empty streaming bank, and a sound bank with one simple cue per name, each
    /// playing the silent wave.
    /// </summary>
    static void WriteAudio(string output, List<string> cues)
    {
        using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(output, "Audio Engine_xbox360.xgs"))))
        {
            w.Write(Encoding.ASCII.GetBytes("XGSF"));
            w.Write((ushort)0);
            w.Write((ushort)42);
            w.Write((ushort)0);
            w.Write(0u);
            w.Write(0u);
            w.Write((byte)0);
            w.Write((ushort)1);
            w.Write((ushort)0);
            w.Write((ushort)0);
            w.Write((ushort)0);
            w.Write((ushort)0);
            w.Write((ushort)0);
            w.Write((ushort)0);
            // Offsets: categories at 77, their names after them at 87.
            w.Write(77u);
            w.Write(0u);
            w.Write(0u);
            w.Write(0u);
            w.Write(0u);
            w.Write(0u);
            w.Write(87u);
            w.Write(0u);
            w.Write(0u);
            w.Write(0u);
            w.Write(0u);
            w.Write((byte)255);
            w.Write((ushort)0);
            w.Write((ushort)0);
            w.Write((byte)0);
            w.Write((ushort)0);
            w.Write((byte)180);
            w.Write((byte)0);
            w.Write(Encoding.ASCII.GetBytes("Global\0"));
        }

        WriteWaveBank(Path.Combine(output, "Wave Bank_xbox360.xwb"), "Wave Bank", 1);
        WriteWaveBank(Path.Combine(output, "Audio Bank_xbox360.xwb"), "Audio Bank", 0);

        // Every cue in the sound bank points at the same silent sound. XACT's tools build each cue
        // from its own recorded waves instead.
        byte[] names = Encoding.UTF8.GetBytes(string.Join("\0", cues) + "\0");
        using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(output, "Sound Bank_xbox360.xsb"))))
        {
            uint cuesOffset = 74;
            uint soundOffset = cuesOffset + (uint)cues.Count * 5;
            uint namesOffset = soundOffset + 12;
            uint bankNamesOffset = namesOffset + (uint)names.Length;
            w.Write(Encoding.ASCII.GetBytes("SDBK"));
            w.Write((ushort)0);
            w.Write((ushort)43);
            w.Write((ushort)0);
            w.Write(0u);
            w.Write(0u);
            w.Write((byte)0);
            w.Write((ushort)cues.Count);
            w.Write((ushort)0);
            w.Write((ushort)0);
            w.Write((ushort)cues.Count);
            w.Write((byte)1);
            w.Write((ushort)1);
            w.Write((ushort)names.Length);
            w.Write((ushort)0);
            w.Write(cuesOffset);
            w.Write(0u);
            w.Write(namesOffset);
            w.Write(0u);
            w.Write(0u);
            w.Write(0u);
            w.Write(bankNamesOffset);
            w.Write(0u);
            w.Write(0u);
            w.Write(0u);
            foreach (string cue in cues)
            {
                w.Write((byte)0);
                w.Write(soundOffset);
            }
            // The one simple sound: category 0, 0 dB, track 0 of wave bank 0.
            w.Write((byte)0);
            w.Write((ushort)0);
            w.Write((byte)180);
            w.Write((short)0);
            w.Write((byte)0);
            w.Write((ushort)0);
            w.Write((ushort)0);
            w.Write((byte)0);
            w.Write(names);
            byte[] bankName = new byte[64];
            Encoding.ASCII.GetBytes("Wave Bank").CopyTo(bankName, 0);
            w.Write(bankName);
        }
    }

    static void WriteWaveBank(string path, string bankName, int entries)
    {
        // A tenth of a second of 16-bit mono silence at 22050 Hz.
        int length = 4410;
        using (BinaryWriter w = new BinaryWriter(File.Create(path)))
        {
            w.Write(Encoding.ASCII.GetBytes("WBND"));
            w.Write(46);
            w.Write(44);
            int[] segments = { 52, 84, 136, 24 * entries, 0, 0, 0, 0, 136 + 24 * entries, length * entries };
            foreach (int value in segments)
            {
                w.Write(value);
            }
            w.Write(0);
            w.Write(entries);
            byte[] name = new byte[64];
            Encoding.ASCII.GetBytes(bankName).CopyTo(name, 0);
            w.Write(name);
            w.Write(24);
            w.Write(64);
            w.Write(4);
            for (int i = 0; i < entries; i++)
            {
                w.Write(0);
                w.Write((2 << 23) | (22050 << 5) | (1 << 2));
                w.Write(i * length);
                w.Write(length);
                w.Write(0);
                w.Write(0);
            }
            w.Write(new byte[length * entries]);
        }
    }
}
