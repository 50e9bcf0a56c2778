// Stand-in for Mono.Android's Android.Graphics and Android.Graphics.Drawables: colours, paints and paths; a canvas that records what is drawn.
using System.Collections.Generic;
using System.Globalization;
using Android.Content.Res;

namespace Android.Graphics
{
    public struct Color
    {
        private readonly int _argb;
        public Color(int argb) { _argb = argb; }
        public Color(int r, int g, int b, int a = 255) { _argb = (a & 255) << 24 | (r & 255) << 16 | (g & 255) << 8 | (b & 255); }

        public static Color Argb(int alpha, int red, int green, int blue) => new Color(red, green, blue, alpha);
        public static Color Black => new Color(unchecked((int)0xFF000000));
        public static Color White => new Color(unchecked((int)0xFFFFFFFF));
        public static Color Red => new Color(unchecked((int)0xFFFF0000));
        public static Color Transparent => new Color(0);

        public byte A => (byte)(_argb >> 24);
        public byte R => (byte)(_argb >> 16);
        public byte G => (byte)(_argb >> 8);
        public byte B => (byte)_argb;
        public int ToArgb() => _argb;

        public static explicit operator int(Color color) => color._argb;
        public static bool operator ==(Color a, Color b) => a._argb == b._argb;
        public static bool operator !=(Color a, Color b) => a._argb != b._argb;
        public override bool Equals(object obj) => obj is Color c && c._argb == _argb;
        public override int GetHashCode() => _argb;
        public override string ToString() => "#" + _argb.ToString("X8", CultureInfo.InvariantCulture);
    }

    public class Typeface : Java.Lang.Object
    {
        public static Typeface Default { get; } = new Typeface { Source = "default" };
        /// <summary>Stand-in: where the typeface came from.</summary>
        public string Source { get; private set; }
        /// <summary>
        /// Records the path without opening the asset, so a missing font file passes here, while
        /// Android fails to create the typeface.
        /// </summary>
        public static Typeface CreateFromAsset(AssetManager mgr, string path) => new Typeface { Source = path };
    }

    [System.Flags]
    public enum PaintFlags { AntiAlias = 1, FilterBitmap = 2, Dither = 4 }

    public class PathEffect : Java.Lang.Object { }

    public class DashPathEffect : PathEffect
    {
        public DashPathEffect(float[] intervals, float phase) { Intervals = intervals; Phase = phase; }
        public float[] Intervals { get; }
        public float Phase { get; }
    }

    public class Paint : Java.Lang.Object
    {
        public sealed class Style : Java.Lang.Object
        {
            public static readonly Style Fill = new Style("FILL");
            public static readonly Style Stroke = new Style("STROKE");
            private readonly string _name;
            private Style(string name) { _name = name; }
            public override string ToString() => _name;
        }

        public Paint() { }
        public Paint(PaintFlags flags) { Flags = flags; }

        public PaintFlags Flags { get; set; }
        public Color Color { get; set; } = Color.Black;
        public float StrokeWidth { get; set; }
        public Style CurrentStyle { get; private set; } = Style.Fill;
        public PathEffect PathEffect { get; private set; }

        public void SetStyle(Style style) => CurrentStyle = style;
        public PathEffect SetPathEffect(PathEffect effect) => PathEffect = effect;
    }

    public class Path : Java.Lang.Object
    {
        /// <summary>Stand-in record of the path, e.g. "M 0 0", "L 10 0".</summary>
        public List<string> Commands { get; } = new List<string>();
        public void Reset() => Commands.Clear();
        public void MoveTo(float x, float y) => Commands.Add(string.Format(CultureInfo.InvariantCulture, "M {0} {1}", x, y));
        public void LineTo(float x, float y) => Commands.Add(string.Format(CultureInfo.InvariantCulture, "L {0} {1}", x, y));
    }

    public class Canvas : Java.Lang.Object
    {
        /// <summary>Stand-in record of one draw call.</summary>
        public sealed class Op
        {
            public string Kind { get; internal set; }
            public Color Color { get; internal set; }
            public Paint.Style Style { get; internal set; }
            public float StrokeWidth { get; internal set; }
            public PathEffect PathEffect { get; internal set; }
            public List<string> Path { get; internal set; }
            public override string ToString() => Kind == "color" ? $"color {Color}" : $"path {Style} {Color} w={StrokeWidth}{(PathEffect is DashPathEffect ? " dashed" : "")} [{string.Join(", ", Path)}]";
        }

        /// <summary>Stand-in: a canvas of the given size (a device would draw into a Bitmap).</summary>
        public Canvas(int width, int height) { Width = width; Height = height; }

        public int Width { get; }
        public int Height { get; }
        public List<Op> Ops { get; } = new List<Op>();

        public void DrawColor(Color color) => Ops.Add(new Op { Kind = "color", Color = color });

        public void DrawPath(Path path, Paint paint) => Ops.Add(new Op
        {
            Kind = "path", Color = paint.Color, Style = paint.CurrentStyle, StrokeWidth = paint.StrokeWidth,
            PathEffect = paint.PathEffect, Path = new List<string>(path.Commands)
        });
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        /// <summary>Stand-in: the drawable resource this came from, if any.</summary>
        public string ResourceName { get; set; }
        /// <summary>
        /// Draws nothing in this base, so a Drawable from Resources.GetDrawable paints nothing on
        /// the recording canvas; on Android a resource drawable draws its image.
        /// </summary>
        public virtual void Draw(Canvas canvas) { }
        public override string ToString() => ResourceName ?? GetType().Name;
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable() { }
        public ColorDrawable(Color color) { Color = color; }
        public Color Color { get; set; }
        public override void Draw(Canvas canvas) => canvas.DrawColor(Color);
    }

    /// <summary>
    /// Stores colour and stroke settings but has no Draw override, so it adds nothing to a canvas,
    /// unlike Android, which paints the shape with its fill and stroke.
    /// </summary>
    public class GradientDrawable : Drawable
    {
        public ColorStateList ColorList { get; private set; }
        public int StrokeWidth { get; private set; }
        public Color StrokeColor { get; private set; }
        public float DashWidth { get; private set; }
        public float DashGap { get; private set; }

        public void SetColor(Color color) => ColorList = ColorStateList.ValueOf(color);
        public void SetColor(ColorStateList colorStateList) => ColorList = colorStateList;
        public void SetStroke(int width, Color color) => SetStroke(width, color, 0, 0);

        public void SetStroke(int width, Color color, float dashWidth, float dashGap)
        {
            StrokeWidth = width; StrokeColor = color; DashWidth = dashWidth; DashGap = dashGap;
        }
    }
}
