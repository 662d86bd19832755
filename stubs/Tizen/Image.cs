// Part of the stand-in for the Tizen platform: image loading (decoded by StbImageSharp) and the
// colour palette, computed from the image's pixels.
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using StbImageSharp;

namespace Tizen.NUI
{
    public static class ImageLoader
    {
        /// <summary>
        /// Returns null when the file cannot be read or decoded.
        /// </summary>
        public static PixelBuffer LoadImageFromFile(string url)
        {
            try
            {
                var image = ImageResult.FromMemory(File.ReadAllBytes(url), ColorComponents.RedGreenBlueAlpha);
                return new PixelBuffer(image.Data);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Decoded pixels, four bytes each: red, green, blue, alpha.
    /// </summary>
    public class PixelBuffer : IDisposable
    {
        internal PixelBuffer(byte[] rgba)
        {
            Rgba = rgba;
        }

        internal byte[] Rgba { get; }

        /// <summary>
        /// Nothing native to release here.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Sorts the opaque pixels into six swatches: light, normal or dark by HSL lightness, each
    /// vibrant or muted by saturation. A swatch is the mean colour of its pixels.
    /// </summary>
    public class Palette
    {
        private const float LightLevel = 0.6f;
        private const float DarkLevel = 0.35f;
        private const float VibrantLevel = 0.35f;

        // Light, normal and dark vibrant, then light, normal and dark muted; null when empty.
        private readonly Swatch[] swatches = new Swatch[6];

        private Palette(PixelBuffer pixelBuffer)
        {
            var sums = new float[6, 4];
            var pixels = pixelBuffer.Rgba;
            for (int i = 0; i + 3 < pixels.Length; i += 4)
            {
                if (pixels[i + 3] < 255)
                {
                    continue;
                }

                float r = pixels[i] / 255f, g = pixels[i + 1] / 255f, b = pixels[i + 2] / 255f;
                float max = Math.Max(r, Math.Max(g, b)), min = Math.Min(r, Math.Min(g, b));
                float lightness = (max + min) / 2;
                float saturation = max == min ? 0 : (max - min) / (lightness < 0.5f ? max + min : 2 - max - min);
                int index = (lightness >= LightLevel ? 0 : lightness <= DarkLevel ? 2 : 1) + (saturation >= VibrantLevel ? 0 : 3);
                sums[index, 0] += r;
                sums[index, 1] += g;
                sums[index, 2] += b;
                sums[index, 3]++;
            }

            for (int index = 0; index < swatches.Length; index++)
            {
                float count = sums[index, 3];
                if (count > 0)
                {
                    swatches[index] = new Swatch(new Color(sums[index, 0] / count, sums[index, 1] / count, sums[index, 2] / count, 1), (int)count);
                }
            }
        }

        public static Task<Palette> GenerateAsync(PixelBuffer pixelBuffer)
        {
            if (pixelBuffer == null)
            {
                throw new ArgumentNullException(nameof(pixelBuffer));
            }

            return Task.FromResult(new Palette(pixelBuffer));
        }

        public Swatch GetLightVibrantSwatch() => swatches[0];

        public Swatch GetVibrantSwatch() => swatches[1];

        public Swatch GetDarkVibrantSwatch() => swatches[2];

        public Swatch GetLightMutedSwatch() => swatches[3];

        public Swatch GetMutedSwatch() => swatches[4];

        public Swatch GetDarkMutedSwatch() => swatches[5];

        /// <summary>
        /// The swatches that have pixels, most pixels first.
        /// </summary>
        public ReadOnlyCollection<Swatch> GetSwatches() => swatches.Where(s => s != null).OrderByDescending(s => s.Population).ToList().AsReadOnly();

        public class Swatch
        {
            private readonly Color rgb;

            internal Swatch(Color rgb, int population)
            {
                this.rgb = rgb;
                Population = population;
            }

            internal int Population { get; }

            public Color GetRgb() => rgb;
        }
    }
}
