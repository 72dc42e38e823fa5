// Stand-in for Android.Graphics: Color, Bitmap (pixels or encoded bytes), BitmapFactory, Canvas, Paint, Typeface, Matrix.
using System;
using System.Globalization;
using System.IO;

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;

        public Color(int argb) { this.argb = argb; }
        public Color(byte r, byte g, byte b, byte a = 255) { argb = (a << 24) | (r << 16) | (g << 8) | b; }

        public byte A => (byte)(argb >> 24);
        public byte R => (byte)(argb >> 16);
        public byte G => (byte)(argb >> 8);
        public byte B => (byte)argb;

        public static implicit operator int(Color c) => c.argb;

        public static Color Argb(int a, int r, int g, int b) => new Color((byte)r, (byte)g, (byte)b, (byte)a);

        public static Color ParseColor(string colorString)
        {
            if (string.IsNullOrEmpty(colorString))
                throw new Java.Lang.IllegalArgumentException("Unknown color");
            if (colorString[0] == '#')
            {
                string h = colorString.Substring(1);
                if ((h.Length == 6 || h.Length == 8) && long.TryParse(h, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out long v))
                    return new Color(h.Length == 6 ? (int)(v | 0xFF000000) : (int)v);
                throw new Java.Lang.IllegalArgumentException("Unknown color");
            }
            // Names resolve to this struct's own properties, and only the names listed here are
            // known; Android's ParseColor gives 0xFF00FF00 for green, 0xFF888888 for gray,
            // 0xFF444444 for darkgray and 0xFFCCCCCC for lightgray, and also knows names such as
            // cyan and magenta.
            switch (colorString.ToLowerInvariant())
            {
                case "black": return Black;
                case "white": return White;
                case "red": return Red;
                case "green": return Green;
                case "blue": return Blue;
                case "gray": case "grey": return Gray;
                case "lightgray": case "lightgrey": return LightGray;
                case "darkgray": case "darkgrey": return DarkGray;
                case "yellow": return Yellow;
                case "transparent": return Transparent;
            }
            throw new Java.Lang.IllegalArgumentException("Unknown color");
        }

        public static Color Transparent => new Color(0);
        public static Color Black => new Color(unchecked((int)0xFF000000));
        public static Color White => new Color(unchecked((int)0xFFFFFFFF));
        public static Color Red => new Color(unchecked((int)0xFFFF0000));
        public static Color DarkRed => new Color(unchecked((int)0xFF8B0000));
        public static Color Green => new Color(unchecked((int)0xFF008000));
        public static Color Blue => new Color(unchecked((int)0xFF0000FF));
        public static Color Yellow => new Color(unchecked((int)0xFFFFFF00));
        public static Color Gray => new Color(unchecked((int)0xFF808080));
        public static Color DarkGray => new Color(unchecked((int)0xFFA9A9A9));
        public static Color DimGray => new Color(unchecked((int)0xFF696969));
        public static Color LightGray => new Color(unchecked((int)0xFFD3D3D3));

        public override string ToString() => "#" + argb.ToString("X8");
    }

    [Flags]
    public enum PaintFlags { UnderlineText = 8, StrikeThruText = 16 }

    public class Paint : Java.Lang.Object
    {
        public PaintFlags Flags { get; set; }
        public Color Color { get; set; } = Color.Black;
        public Typeface Typeface { get; set; }
    }

    public enum TypefaceStyle { Normal = 0, Bold = 1 }

    public class Typeface : Java.Lang.Object
    {
        Typeface(string family, TypefaceStyle style) { Family = family; Style = style; }
        public string Family { get; }
        public TypefaceStyle Style { get; }

        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path)
        {
            try { mgr.Open(path).Dispose(); }
            catch (IOException) { throw new Java.Lang.RuntimeException("Font asset not found " + path); }
            return new Typeface(System.IO.Path.GetFileNameWithoutExtension(path), TypefaceStyle.Normal);
        }

        public override string ToString() => Family + (Style != TypefaceStyle.Normal ? "/" + Style : "");
    }

    public class PorterDuff : Java.Lang.Object
    {
        public enum Mode { Clear, Src, Dst, SrcOver, DstOver, SrcIn, DstIn, SrcOut, DstOut, SrcAtop, DstAtop, Xor, Darken, Lighten, Multiply, Screen, Add }
    }

    public class ColorFilter : Java.Lang.Object
    {
    }

    public class PorterDuffColorFilter : ColorFilter
    {
        public PorterDuffColorFilter(Color color, PorterDuff.Mode mode) { Color = color; Mode = mode; }
        public Color Color { get; }
        public PorterDuff.Mode Mode { get; }
    }

    public class RectF : Java.Lang.Object
    {
        public RectF() { }
        public RectF(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public float Left, Top, Right, Bottom;
    }

    /// <summary>A 3x3 affine matrix, row major, as Android's.</summary>
    public class Matrix : Java.Lang.Object
    {
        readonly float[] v = { 1, 0, 0, 0, 1, 0, 0, 0, 1 };

        public void SetValues(float[] values) { Array.Copy(values, v, 9); }

        // M' = S(sx, sy, px, py) * M: the scale about the pivot (px, py) applied after this matrix.
        public bool PostScale(float sx, float sy, float px, float py)
        {
            for (int i = 0; i < 3; i++) { v[i] = sx * v[i] + (px - sx * px) * v[6 + i]; v[3 + i] = sy * v[3 + i] + (py - sy * py) * v[6 + i]; }
            return true;
        }

        public override string ToString() => "Matrix{[" + string.Join(", ", v) + "]}";
    }

    /// <summary>A recorded vector picture of a given size.</summary>
    public class Picture : Java.Lang.Object
    {
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public class Bitmap : Java.Lang.Object
    {
        public sealed class Config : Java.Lang.Object
        {
            Config(string n) { Name = n; }
            public string Name { get; }
            public static readonly Config Rgb565 = new Config("RGB_565");
            public static readonly Config Argb8888 = new Config("ARGB_8888");
            public override string ToString() => Name;
        }

        public sealed class CompressFormat : Java.Lang.Object
        {
            CompressFormat(string n) { Name = n; }
            public string Name { get; }
            public static readonly CompressFormat Jpeg = new CompressFormat("JPEG");
            public static readonly CompressFormat Png = new CompressFormat("PNG");
            public static readonly CompressFormat Webp = new CompressFormat("WEBP");
            public override string ToString() => Name;
        }

        int[] pixels;

        internal Bitmap(int width, int height, Config config, byte[] encoded)
        {
            if (width <= 0 || height <= 0) throw new Java.Lang.IllegalArgumentException("width and height must be > 0");
            Width = width;
            Height = height;
            BitmapConfig = config ?? Config.Argb8888;
            Encoded = encoded;
        }

        public int Width { get; }
        public int Height { get; }
        public Config BitmapConfig { get; }
        public bool IsRecycled { get; private set; }
        /// <summary>The file bytes this bitmap was decoded from, while its pixels are unchanged.</summary>
        public byte[] Encoded { get; private set; }

        int[] Pixels => pixels ??= new int[Width * Height];

        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height, config, null);

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            var b = new Bitmap(dstWidth, dstHeight, src.BitmapConfig, null);
            // A bitmap decoded from bytes has no pixel array here, so its scaled copy comes out
            // fully transparent; the filter flag is ignored in favour of nearest-neighbour
            // sampling, whereas Android scales the decoded image and filters when asked.
            if (src.pixels != null)
            {
                for (int y = 0; y < dstHeight; y++)
                    for (int x = 0; x < dstWidth; x++)
                        b.Pixels[y * dstWidth + x] = src.pixels[(y * src.Height / dstHeight) * src.Width + x * src.Width / dstWidth];
            }
            return b;
        }

        /// <summary>
        /// There is no bounds check: an out-of-range x reads a pixel of another row or throws
        /// IndexOutOfRangeException, where Android throws IllegalArgumentException; a decoded
        /// bitmap always gives 0 here, since its image is never decoded.
        /// </summary>
        public int GetPixel(int x, int y) => Pixels[y * Width + x];

        public void SetPixels(int[] src, int offset, int stride, int x, int y, int width, int height)
        {
            for (int row = 0; row < height; row++)
                Array.Copy(src, offset + row * stride, Pixels, (y + row) * Width + x, width);
            Encoded = null;
        }

        internal void DrawFrom(Bitmap src, int left, int top)
        {
            for (int y = 0; y < src.Height; y++)
            {
                int ty = top + y;
                if (ty < 0 || ty >= Height) continue;
                for (int x = 0; x < src.Width; x++)
                {
                    int tx = left + x;
                    if (tx >= 0 && tx < Width) Pixels[ty * Width + tx] = src.GetPixel(x, y);
                }
            }
            Encoded = null;
        }

        /// <summary>Writes the image: the bytes it was decoded from if unchanged, else a PNG of its pixels.</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            if (IsRecycled) throw new Java.Lang.IllegalStateException("Can't compress a recycled bitmap");
            // The format and quality are ignored: unchanged decoded bytes are written as they are
            // and any other bitmap as PNG, while Android encodes in the requested format.
            byte[] data = Encoded ?? PngWriter.Encode(Width, Height, Pixels);
            stream.Write(data, 0, data.Length);
            stream.Flush();
            return true;
        }

        public override string ToString() => "Bitmap " + Width + "x" + Height;
    }

    public class BitmapFactory : Java.Lang.Object
    {
        public class Options : Java.Lang.Object
        {
            public Bitmap.Config InPreferredConfig { get; set; }
            public bool InScaled { get; set; } = true;
            public bool InJustDecodeBounds { get; set; }
            public int OutWidth { get; set; }
            public int OutHeight { get; set; }
        }

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => DecodeByteArray(data, offset, length, null);

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts)
        {
            if (data == null || length <= 0) return null;
            var bytes = new byte[length];
            Array.Copy(data, offset, bytes, 0, length);
            // Only the header is read, for the size; the pixels stay blank, unlike Android, which
            // decodes the image. Data that is not a PNG, GIF, BMP or JPEG gives null.
            if (!ImageHeader.TryGetSize(bytes, out int w, out int h)) return null;
            if (opts != null)
            {
                opts.OutWidth = w;
                opts.OutHeight = h;
                if (opts.InJustDecodeBounds) return null;
            }
            return new Bitmap(w, h, opts?.InPreferredConfig ?? Bitmap.Config.Argb8888, bytes);
        }

        public static Bitmap DecodeStream(Stream stream)
        {
            if (stream == null) return null;
            var ms = new MemoryStream();
            stream.CopyTo(ms);
            var b = ms.ToArray();
            return DecodeByteArray(b, 0, b.Length);
        }

        public static Bitmap DecodeFile(string pathName) => DecodeFile(pathName, null);

        public static Bitmap DecodeFile(string pathName, Options opts)
        {
            if (string.IsNullOrEmpty(pathName) || !File.Exists(pathName)) return null;
            var b = File.ReadAllBytes(pathName);
            return DecodeByteArray(b, 0, b.Length, opts);
        }

        /// <summary>Decodes a drawable or mipmap resource from the app's Resources/drawable* or mipmap* folders; an image the
        /// app names but that has no file is a blank placeholder.</summary>
        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id)
        {
            string name = Android.Content.Res.ResourceTable.NameOf(id, out var tipo);
            if (name == null || (tipo != "Drawable" && tipo != "Mipmap")) return null;
            // The Resources argument is ignored, and a file that is found is decoded at its own
            // size, with none of the density scaling that Android applies by default.
            string root = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");
            if (Directory.Exists(root))
                foreach (var dir in Directory.GetDirectories(root, tipo.ToLowerInvariant() + "*"))
                    foreach (var f in Directory.GetFiles(dir, name + ".*"))
                    {
                        var bmp = DecodeFile(f);
                        if (bmp != null) return bmp;
                    }
            return Bitmap.CreateBitmap(48, 48, Bitmap.Config.Argb8888);
        }
    }

    public class Canvas : Java.Lang.Object
    {
        public Canvas() { }
        public Canvas(Bitmap bitmap)
        {
            if (bitmap == null) throw new Java.Lang.NullPointerException();
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; private set; }
        public int Width => Bitmap?.Width ?? 0;
        public int Height => Bitmap?.Height ?? 0;

        /// <summary>
        /// The paint is ignored, the position is truncated to whole pixels, and source pixels
        /// overwrite the target, alpha included, whereas Android blends them over it; DrawPicture
        /// does nothing here instead of playing back the picture.
        /// </summary>
        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint) { Bitmap?.DrawFrom(bitmap, (int)left, (int)top); }
        public void DrawPicture(Picture picture) { }
    }

    static class ImageHeader
    {
        public static bool TryGetSize(byte[] b, out int w, out int h)
        {
            w = h = 0;
            if (b.Length > 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                w = Be32(b, 16); h = Be32(b, 20);
            }
            else if (b.Length > 10 && b[0] == 'G' && b[1] == 'I' && b[2] == 'F')
            {
                w = b[6] | (b[7] << 8); h = b[8] | (b[9] << 8);
            }
            else if (b.Length > 26 && b[0] == 'B' && b[1] == 'M')
            {
                w = BitConverter.ToInt32(b, 18); h = Math.Abs(BitConverter.ToInt32(b, 22));
            }
            else if (b.Length > 4 && b[0] == 0xFF && b[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < b.Length)
                {
                    if (b[i] != 0xFF) { i++; continue; }
                    byte m = b[i + 1];
                    if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                    {
                        h = (b[i + 5] << 8) | b[i + 6]; w = (b[i + 7] << 8) | b[i + 8];
                        break;
                    }
                    if (m == 0xD8 || m == 0x01 || (m >= 0xD0 && m <= 0xD7)) { i += 2; continue; }
                    i += 2 + ((b[i + 2] << 8) | b[i + 3]);
                }
            }
            return w > 0 && h > 0;
        }

        static int Be32(byte[] b, int i) => (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3];
    }

    static class PngWriter
    {
        static uint[] crcTable;

        public static byte[] Encode(int w, int h, int[] argb)
        {
            var raw = new MemoryStream();
            uint a = 1, bsum = 0;
            using (var z = new System.IO.Compression.DeflateStream(raw, System.IO.Compression.CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + w * 4];
                for (int y = 0; y < h; y++)
                {
                    for (int x = 0; x < w; x++)
                    {
                        int c = argb[y * w + x];
                        row[1 + x * 4] = (byte)(c >> 16); row[2 + x * 4] = (byte)(c >> 8); row[3 + x * 4] = (byte)c; row[4 + x * 4] = (byte)(c >> 24);
                    }
                    z.Write(row, 0, row.Length);
                    foreach (byte v in row) { a = (a + v) % 65521; bsum = (bsum + a) % 65521; }
                }
            }
            var deflated = raw.ToArray();
            var zlib = new MemoryStream();
            zlib.WriteByte(0x78); zlib.WriteByte(0x01);
            zlib.Write(deflated, 0, deflated.Length);
            WriteBe(zlib, (bsum << 16) | a);

            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            var ihdr = new MemoryStream();
            WriteBe(ihdr, (uint)w); WriteBe(ihdr, (uint)h);
            ihdr.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
            Chunk(png, "IHDR", ihdr.ToArray());
            Chunk(png, "IDAT", zlib.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteBe(Stream s, uint v)
        {
            s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v);
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            WriteBe(s, (uint)data.Length);
            var td = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) td[i] = (byte)type[i];
            Array.Copy(data, 0, td, 4, data.Length);
            s.Write(td, 0, td.Length);
            WriteBe(s, Crc(td));
        }

        static uint Crc(byte[] data)
        {
            if (crcTable == null)
            {
                var t = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                    t[n] = c;
                }
                crcTable = t;
            }
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data) crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFF;
        }
    }
}
