// Stand-in for the Silverlight runtime: brushes, colours, images and the frame event, headless.
using System;

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A, R, G, B;

        public override string ToString()
        {
            return "#" + A.ToString("X2") + R.ToString("X2") + G.ToString("X2") + B.ToString("X2");
        }
    }

    /// <summary>
    /// Only Red is defined, unlike Silverlight's full Colors list.
    /// </summary>
    public static class Colors
    {
        public static Color Red { get { return new Color { A = 255, R = 255 }; } }
    }

    public abstract class Brush { }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        /// <summary>
        /// Read-only here; Silverlight's SolidColorBrush.Color can be set.
        /// </summary>
        public Color Color { get; }
    }

    public abstract class ImageSource { }

    public static class CompositionTarget
    {
        public static event EventHandler Rendering;

        internal static void Reset()
        {
            Rendering = null;
        }

        internal static void Raise()
        {
            if (Rendering != null)
                Rendering(null, EventArgs.Empty);
        }
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage : ImageSource
    {
        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
        }

        public Uri UriSource { get; set; }
    }
}
