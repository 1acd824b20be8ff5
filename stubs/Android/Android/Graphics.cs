// Stand-in for Android.Graphics and Android.Graphics.Drawables: Color, Rect, Typeface, Bitmap, PaintFlags
// and drawables that only remember what they are (nothing is drawn).
using System;
using System.Globalization;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b) : this(r, g, b, 255)
        {
        }

        public Color(int r, int g, int b, int a)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        public byte A { get; }
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }

        public static Color Black => new Color(0, 0, 0);
        public static Color White => new Color(255, 255, 255);
        public static Color Gray => new Color(0x88, 0x88, 0x88);
        public static Color Red => new Color(255, 0, 0);

        /// <summary>Parses #RGB, #ARGB, #RRGGBB or #AARRGGBB.</summary>
        public static Color ParseColor(string colorString)
        {
            var hex = (colorString ?? string.Empty).Trim().TrimStart('#');
            // Three and four digit forms are expanded here (e.g. "#F80" becomes "FF8800"), unlike
            // Android, which accepts only six or eight hex digits plus a set of color names that
            // this stub rejects.
            if (hex.Length == 3 || hex.Length == 4)
                hex = string.Concat(System.Linq.Enumerable.Select(hex, ch => new string(ch, 2)));
            if (hex.Length == 6)
                hex = "FF" + hex;
            if (hex.Length != 8 || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var argb))
                throw new ArgumentException("Unknown color: " + colorString);
            return new Color((int)(argb >> 16) & 255, (int)(argb >> 8) & 255, (int)argb & 255, (int)(argb >> 24));
        }

        public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
    }

    public class Rect : Java.Lang.Object
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public Rect()
        {
        }

        public bool Contains(int x, int y) => Left < Right && Top < Bottom && x >= Left && x < Right && y >= Top && y < Bottom;

        public void Set(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }

    public class Typeface : Java.Lang.Object
    {
        Typeface(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public static Typeface Default { get; } = new Typeface("default");

        public static Typeface DefaultBold { get; } = new Typeface("default-bold");

        public override string ToString() => Name;
    }

    public class Bitmap : Java.Lang.Object
    {
    }

    [Flags]
    public enum PaintFlags
    {
        UnderlineText = 8,
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        public Rect Bounds { get; } = new Rect();

        public void SetBounds(int left, int top, int right, int bottom) => Bounds.Set(left, top, right, bottom);
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable()
        {
        }
    }

    /// <summary>A drawable or color resource by name.</summary>
    internal sealed class ResourceDrawable : Drawable
    {
        public string ResourceName;

        public override string ToString() => ResourceName;
    }
}
