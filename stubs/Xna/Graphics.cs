// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics): Color, the device, textures, effects
// and SpriteBatch. Nothing is drawn; SpriteBatch records the strings and texture names of each
// frame so tests and the text screen can read them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Graphics
{
    public struct Color : IEquatable<Color>
    {
        public byte R;
        public byte G;
        public byte B;
        public byte A;

        public Color(byte r, byte g, byte b)
            : this(r, g, b, (byte)255)
        {
        }

        public Color(byte r, byte g, byte b, byte a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public Color(float r, float g, float b)
            : this(r, g, b, 1f)
        {
        }

        public Color(float r, float g, float b, float a)
        {
            R = ToByte(r);
            G = ToByte(g);
            B = ToByte(b);
            A = ToByte(a);
        }

        public Color(Vector4 vector)
            : this(vector.X, vector.Y, vector.Z, vector.W)
        {
        }

        static byte ToByte(float value)
        {
            return (byte)(Math.Clamp(value, 0f, 1f) * 255f + 0.5f);
        }

        public static Color White { get { return new Color((byte)255, (byte)255, (byte)255); } }
        public static Color Black { get { return new Color((byte)0, (byte)0, (byte)0); } }
        public static Color Yellow { get { return new Color((byte)255, (byte)255, (byte)0); } }
        public static Color Red { get { return new Color((byte)255, (byte)0, (byte)0); } }
        public static Color Green { get { return new Color((byte)0, (byte)128, (byte)0); } }
        public static Color Blue { get { return new Color((byte)0, (byte)0, (byte)255); } }
        public static Color Gold { get { return new Color((byte)255, (byte)215, (byte)0); } }
        public static Color CornflowerBlue { get { return new Color((byte)100, (byte)149, (byte)237); } }

        public static bool operator ==(Color a, Color b)
        {
            return a.R == b.R && a.G == b.G && a.B == b.B && a.A == b.A;
        }

        public static bool operator !=(Color a, Color b) { return !(a == b); }
        public bool Equals(Color other) { return this == other; }
        public override bool Equals(object obj) { return obj is Color other && this == other; }
        public override int GetHashCode() { return HashCode.Combine(R, G, B, A); }

        public override string ToString()
        {
            return "{R:" + R + " G:" + G + " B:" + B + " A:" + A + "}";
        }
    }

    public enum SurfaceFormat
    {
        Color,
    }

    public enum TextureAddressMode
    {
        Wrap,
        Clamp,
    }

    public enum SpriteBlendMode
    {
        None,
        AlphaBlend,
        Additive,
    }

    public enum SpriteSortMode
    {
        Deferred,
        Immediate,
        Texture,
        BackToFront,
        FrontToBack,
    }

    public enum SaveStateMode
    {
        None,
        SaveState,
    }

    [Flags]
    public enum SpriteEffects
    {
        None = 0,
        FlipHorizontally = 1,
        FlipVertically = 2,
    }

    public struct Viewport
    {
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public class PresentationParameters
    {
        public int BackBufferWidth { get; set; }
        public int BackBufferHeight { get; set; }
        public SurfaceFormat BackBufferFormat { get; set; }
    }

    public class SamplerState
    {
        public TextureAddressMode AddressU { get; set; }
        public TextureAddressMode AddressV { get; set; }
    }

    public sealed class SamplerStateCollection
    {
        readonly SamplerState[] states = new SamplerState[16];

        internal SamplerStateCollection()
        {
            for (int i = 0; i < states.Length; i++)
            {
                states[i] = new SamplerState();
            }
        }

        public SamplerState this[int index]
        {
            get { return states[index]; }
        }
    }

    public class GraphicsDevice
    {
        internal GraphicsDevice(int width, int height)
        {
            Viewport viewport = new Viewport();
            viewport.Width = width;
            viewport.Height = height;
            Viewport = viewport;
            PresentationParameters = new PresentationParameters();
            PresentationParameters.BackBufferWidth = width;
            PresentationParameters.BackBufferHeight = height;
            PresentationParameters.BackBufferFormat = SurfaceFormat.Color;
            SamplerStates = new SamplerStateCollection();
        }

        public Viewport Viewport { get; set; }

        public PresentationParameters PresentationParameters { get; private set; }

        public SamplerStateCollection SamplerStates { get; private set; }

        /// <summary>
        /// Does nothing in this stub, unlike XNA, which fills the render target with the color.
        /// </summary>
        public void Clear(Color color)
        {
        }

        /// <summary>
        /// Ignored here, so drawing is recorded as usual. The render target's texture stays an
        /// unnamed texture, so drawing it adds nothing to FrameTextures.
        /// </summary>
        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget)
        {
        }
    }

    public class Texture2D
    {
        public Texture2D(GraphicsDevice graphicsDevice, int width, int height)
        {
            Width = width;
            Height = height;
        }

        internal Texture2D(int width, int height, string name)
        {
            Width = width;
            Height = height;
            Name = name;
        }

        /// <summary>The asset name it was loaded from; null for textures made in code.</summary>
        public string Name { get; private set; }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public void Dispose()
        {
        }
    }

    public class RenderTarget2D
    {
        readonly Texture2D texture;

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
        {
            texture = new Texture2D(graphicsDevice, width, height);
        }

        public Texture2D GetTexture()
        {
            return texture;
        }

        public void Dispose()
        {
        }
    }

    public class SpriteFont
    {
        internal SpriteFont()
        {
        }
    }

    public class EffectParameter
    {
        float value;

        internal EffectParameter(float value)
        {
            this.value = value;
        }

        public void SetValue(float value)
        {
            this.value = value;
        }

        public float GetValueSingle()
        {
            return value;
        }
    }

    public sealed class EffectParameterCollection
    {
        readonly Dictionary<string, EffectParameter> parameters;

        internal EffectParameterCollection(Dictionary<string, EffectParameter> parameters)
        {
            this.parameters = parameters;
        }

        /// <summary>The named parameter, or null when the effect declares none by that name.</summary>
        public EffectParameter this[string name]
        {
            get
            {
                EffectParameter parameter;
                parameters.TryGetValue(name, out parameter);
                return parameter;
            }
        }
    }

    public sealed class EffectPass
    {
        public void Begin()
        {
        }

        public void End()
        {
        }
    }

    public sealed class EffectPassCollection
    {
        /// <summary>
        /// Every effect has this one pass whatever its technique, while XNA's passes come from the
        /// compiled effect.
        /// </summary>
        readonly EffectPass[] passes = { new EffectPass() };

        public EffectPass this[int index]
        {
            get { return passes[index]; }
        }
    }

    public sealed class EffectTechnique
    {
        internal EffectTechnique()
        {
            Passes = new EffectPassCollection();
        }

        public EffectPassCollection Passes { get; private set; }
    }

    public class Effect
    {
        internal Effect(Dictionary<string, EffectParameter> parameters)
        {
            Parameters = new EffectParameterCollection(parameters);
            CurrentTechnique = new EffectTechnique();
        }

        public EffectParameterCollection Parameters { get; private set; }

        public EffectTechnique CurrentTechnique { get; private set; }

        /// <summary>
        /// Begin and End apply nothing here: no shader runs, and parameter values are only stored.
        /// </summary>
        public void Begin()
        {
        }

        public void End()
        {
        }
    }

    public class SpriteBatch
    {
        struct DrawnString
        {
            public string Text;
            public Vector2 Position;
            public Color Color;
        }

        // The frame being drawn, and the last completed one.
        static List<DrawnString> strings = new List<DrawnString>();
        static List<string> textures = new List<string>();
        static List<DrawnString> frameDrawnStrings = new List<DrawnString>();

        /// <summary>The texts drawn in the last completed frame, in draw order.</summary>
        public static IList<string> FrameStrings { get; private set; } = new List<string>();

        /// <summary>
        /// The names of the textures drawn in the last completed frame, each once, in first-draw
        /// order; textures with no name are left out.
        /// </summary>
        public static IList<string> FrameTextures { get; private set; } = new List<string>();

        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
        }

        internal static void BeginFrame()
        {
            // The lists are replaced rather than cleared, so the lists EndFrame published for the
            // last frame stay unchanged while the next frame is drawn.
            strings = new List<DrawnString>();
            textures = new List<string>();
        }

        internal static void EndFrame()
        {
            frameDrawnStrings = strings;
            List<string> texts = new List<string>();
            foreach (DrawnString drawn in strings)
            {
                texts.Add(drawn.Text);
            }
            FrameStrings = texts;
            FrameTextures = textures;
        }

        /// <summary>The last completed frame as the block of lines Run() prints.</summary>
        internal static string FrameScreen()
        {
            StringBuilder screen = new StringBuilder();
            screen.Append("--- screen ---\n");
            foreach (DrawnString drawn in frameDrawnStrings)
            {
                screen.Append('"').Append(drawn.Text).Append("\" at (")
                    .Append(drawn.Position.X.ToString(CultureInfo.InvariantCulture)).Append(", ")
                    .Append(drawn.Position.Y.ToString(CultureInfo.InvariantCulture)).Append(") ")
                    .Append(drawn.Color.ToString()).Append('\n');
            }
            // TrimEnd drops the space after the colon, so a frame with no named textures ends in
            // the line "textures:".
            screen.Append(("textures: " + string.Join(", ", FrameTextures)).TrimEnd()).Append('\n');
            return screen.ToString();
        }

        static void RecordTexture(Texture2D texture)
        {
            if (!string.IsNullOrEmpty(texture.Name) && !textures.Contains(texture.Name))
            {
                textures.Add(texture.Name);
            }
        }

        static void RecordString(string text, Vector2 position, Color color)
        {
            DrawnString drawn = new DrawnString();
            drawn.Text = text;
            drawn.Position = position;
            drawn.Color = color;
            strings.Add(drawn);
        }

        /// <summary>
        /// None of the Begin or End overloads checks or sets anything. A Draw before Begin is
        /// simply recorded here, where XNA throws InvalidOperationException.
        /// </summary>
        public void Begin()
        {
        }

        public void Begin(SpriteBlendMode blendMode)
        {
        }

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
        }

        public void End()
        {
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
            // A null texture fails here on texture.Name with NullReferenceException, where XNA
            // throws ArgumentNullException. The rectangle, color and other arguments are ignored.
            RecordTexture(texture);
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            RecordTexture(texture);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle,
            Color color, float rotation, Vector2 origin, SpriteEffects effects, float layerDepth)
        {
            RecordTexture(texture);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color,
            float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            RecordTexture(texture);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            // The font is ignored, so any text is recorded. That includes characters missing from
            // the font, which XNA rejects unless the font has a default character.
            RecordString(text, position, color);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color,
            float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            RecordString(text, position, color);
        }
    }
}
