// Stand-in for Android.Graphics.Drawables (+Shapes): drawables of colours, bitmaps, pictures and app resources.
using System;
using System.IO;
using System.Linq;

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        public virtual int IntrinsicWidth => -1;
        public virtual int IntrinsicHeight => -1;
        public int Alpha { get; set; } = 255;
        public ColorFilter ColorFilter { get; private set; }
        public bool IsVisible { get; private set; } = true;

        /// <summary>The drawable of an app resource: the image file under Resources/drawable* if there is one, else the named XML drawable.</summary>
        public static Drawable FromResource(int id, string name)
        {
            string root = Android.Content.Res.ResourceTable.Folder;
            if (name != null && Directory.Exists(root))
            {
                foreach (var dir in Directory.GetDirectories(root, "drawable*").Concat(Directory.GetDirectories(root, "mipmap*")))
                {
                    var file = Directory.GetFiles(dir, name + ".*").FirstOrDefault(f => !f.EndsWith(".xml", StringComparison.OrdinalIgnoreCase));
                    var bmp = file != null ? BitmapFactory.DecodeFile(file) : null;
                    if (bmp != null) return new BitmapDrawable(bmp) { SourceName = name };
                }
            }
            return new ResourceXmlDrawable(id, name);
        }
    }

    /// <summary>A drawable defined by an XML resource (shape, selector, vector...), known by its name.</summary>
    public sealed class ResourceXmlDrawable : Drawable
    {
        internal ResourceXmlDrawable(int id, string name) { ResourceId = id; Name = name; }
        public int ResourceId { get; }
        public string Name { get; }
        public override string ToString() => "@drawable/" + Name;
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable() { }
        public ColorDrawable(Color color) { Color = color; }
        public Color Color { get; set; }
        public override string ToString() => Color.ToString();
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }
        public Bitmap Bitmap { get; }
        internal string SourceName { get; set; }
        /// <summary>
        /// Gives the bitmap's own pixel size with no density scaling, whereas Android's
        /// BitmapDrawable scales it from the bitmap's density to its target density.
        /// </summary>
        public override int IntrinsicWidth => Bitmap?.Width ?? -1;
        public override int IntrinsicHeight => Bitmap?.Height ?? -1;
        public override string ToString() => SourceName != null ? "@drawable/" + SourceName : Bitmap?.ToString() ?? "BitmapDrawable";
    }

    public class PictureDrawable : Drawable
    {
        public PictureDrawable(Picture picture) { Picture = picture; }
        public Picture Picture { get; set; }
        public override int IntrinsicWidth => Picture?.Width ?? -1;
        public override int IntrinsicHeight => Picture?.Height ?? -1;
    }
}

