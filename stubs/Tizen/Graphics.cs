// Part of the stand-in for the Tizen platform: sizes, colours, property containers and visuals.
// They hold values only; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.NUI
{
    public class Size2D
    {
        public Size2D(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }

        public int Height { get; }

        public override string ToString() => Width + "x" + Height;
    }

    public class Position2D
    {
        public Position2D(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; }

        public int Y { get; }
    }

    public class Vector2
    {
        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        internal float X { get; }

        internal float Y { get; }
    }

    public class Vector4
    {
        public Vector4(float x, float y, float z, float w)
        {
            (X, Y, Z, W) = (x, y, z, w);
        }

        internal float X { get; }

        internal float Y { get; }

        internal float Z { get; }

        internal float W { get; }
    }

    public class Color
    {
        public static readonly Color Transparent = new Color(0, 0, 0, 0);

        public Color(float r, float g, float b, float a)
        {
            (R, G, B, A) = (r, g, b, a);
        }

        /// <summary>
        /// Internal and read-only in this stub, whereas Tizen's Color exposes R, G, B and A
        /// publicly.
        /// </summary>
        internal float R { get; }

        internal float G { get; }

        internal float B { get; }

        internal float A { get; }

        /// <summary>
        /// Reads "#RRGGBB" or "#RRGGBBAA".
        /// </summary>
        internal static Color Parse(string hex)
        {
            float Channel(int index) => index + 2 <= hex.Length ? Convert.ToInt32(hex.Substring(index, 2), 16) / 255f : 1f;
            return new Color(Channel(1), Channel(3), Channel(5), Channel(7));
        }

        public override string ToString() =>
            "#" + string.Concat(new[] { R, G, B, A }.Select(c => ((int)Math.Round(c * 255)).ToString("X2")));
    }

    public class Extents
    {
        public Extents(ushort start, ushort end, ushort top, ushort bottom)
        {
            (Start, End, Top, Bottom) = (start, end, top, bottom);
        }

        internal ushort Start { get; }

        internal ushort End { get; }

        internal ushort Top { get; }

        internal ushort Bottom { get; }
    }

    public class Shadow
    {
        public Shadow(float blurRadius, Color color, Vector2 offset = null, Vector2 extents = null)
        {
            (BlurRadius, Color, Offset, Extents) = (blurRadius, color, offset, extents);
        }

        internal float BlurRadius { get; }

        internal Color Color { get; }

        internal Vector2 Offset { get; }

        internal Vector2 Extents { get; }
    }

    /// <summary>
    /// One sp is one pixel here.
    /// </summary>
    public static class GraphicsTypeExtensions
    {
        /// <summary>
        /// In Tizen the conversion scales by the device's screen density; here the value comes back
        /// unchanged, and the Size2D and Extents overloads return the very object passed in.
        /// </summary>
        public static int SpToPx(this int sp) => sp;

        public static Size2D SpToPx(this Size2D sp) => sp;

        public static Extents SpToPx(this Extents sp) => sp;
    }

    public class PropertyValue
    {
        public PropertyValue(string value)
        {
            Value = value;
        }

        public PropertyValue(Color value)
        {
            Value = value;
        }

        internal PropertyValue(object value)
        {
            Value = value;
        }

        internal object Value { get; }
    }

    public class PropertyArray
    {
        internal readonly List<PropertyValue> Items = new List<PropertyValue>();

        public void PushBack(PropertyValue value) => Items.Add(value);

        public uint Count() => (uint)Items.Count;
    }

    public class PropertyMap : IDisposable
    {
        internal readonly Dictionary<string, PropertyValue> Items = new Dictionary<string, PropertyValue>();

        public PropertyMap Add(string key, PropertyValue value)
        {
            Items[key] = value;
            return this;
        }

        /// <summary>
        /// Empty in this stub; in Tizen, disposing a PropertyMap releases its native map.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// "Image(URL)" or "Gradient(stop colours)", as the host's dump shows a background.
        /// </summary>
        internal string Describe() => (string)Items["visualType"].Value == "Image"
            ? "Image(" + Items["url"].Value + ")"
            : "Gradient(" + string.Join(", ", ((PropertyArray)Items["stopColor"].Value).Items.Select(v => v.Value)) + ")";
    }

    /// <summary>
    /// Only Pad here; Tizen's enum also has Reflect and Repeat.
    /// </summary>
    public enum GradientVisualSpreadMethodType
    {
        Pad,
    }

    public abstract class VisualMap : IDisposable
    {
        public abstract PropertyMap OutputVisualMap { get; }

        /// <summary>
        /// Empty in this stub; in Tizen, disposing a visual map releases its native resources.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class ImageVisual : VisualMap
    {
        public string URL { get; set; }

        public override PropertyMap OutputVisualMap => new PropertyMap()
            .Add("visualType", new PropertyValue("Image"))
            .Add("url", new PropertyValue(URL));
    }

    public class GradientVisual : VisualMap
    {
        public Vector2 StartPosition { get; set; }

        public Vector2 EndPosition { get; set; }

        public PropertyArray StopColor { get; set; }

        public GradientVisualSpreadMethodType SpreadMethod { get; set; }

        public override PropertyMap OutputVisualMap => new PropertyMap()
            .Add("visualType", new PropertyValue("Gradient"))
            .Add("startPosition", new PropertyValue((object)StartPosition))
            .Add("endPosition", new PropertyValue((object)EndPosition))
            .Add("stopColor", new PropertyValue((object)StopColor))
            .Add("spreadMethod", new PropertyValue((object)SpreadMethod));
    }
}
