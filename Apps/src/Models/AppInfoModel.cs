using System;
using System.Linq;
using Tizen;
using Tizen.Applications;
using Tizen.NUI;
using Apps.Common;

namespace Apps.Models
{
    /// <summary>
    /// AppInfoModel extends PropertyNotifier to provide properties for binding to the UI.
    /// </summary>
    internal class AppInfoModel : PropertyNotifier
    {
        public AppInfoModel(string name, string applicationId, string url)
        {
            Name = name;
            ApplicationId = applicationId;
            IconUrl = url;
            // Extraction is started without awaiting it. IconBackground stays null until the
            // palette is ready, and the change is then raised through PropertyChanged.
            SetExtractedBackground(url);
        }

        public string Name { get; internal set; }

        public string ApplicationId { get; internal set; }

        public string IconUrl
        {
            get => iconUrl;
            set => SetProperty(ref iconUrl, value);
        }

        public PropertyMap IconBackground
        {
            get => iconBackground;
            set => SetProperty(ref iconBackground, value);
        }
        /// <summary>
        /// Sets a gradient built from the icon's colors to IconBackground, or a default gradient image when fewer than two colors are found.
        ///  Workflow:
        ///     1) Load an image from a file <see cref="ImageLoader.LoadImageFromFile(string)"/>
        ///     2) Since we need to loop through the pixels, we need PixelBuffer class. We can create a PixelBuffer from the loaded image <see cref="Tizen.NUI.PixelBuffer"/>
        ///     3) Generate a Palette instance <see cref="Tizen.NUI.Palette"/>
        ///     4) Get the extracted color <see cref="Tizen.NUI.PropertyArray"/>
        ///     5) Verify that there are two values in PropertyArray <see cref="PropertyArray.Count"/>
        ///     6) Set the default visual in the array <see cref="Tizen.NUI.ImageVisual"/>
        ///     7) Set the output visual map in the icon background for image in ObservableCollection model. <see cref="VisualMap.OutputVisualMap"/>
        /// </summary>
        /// <param name="path"></param>
        public async void SetExtractedBackground(string path)
        {
            Log.Debug("AppsApplication", $"Path for the color image thumbnail" + path);
            using var extractedImage = ImageLoader.LoadImageFromFile(path);
            Palette palette;
            try
            {
                // Only ArgumentNullException is caught. A null palette then yields an empty colour
                // array, which leads to the default image.
                palette = await Palette.GenerateAsync(extractedImage);
            }
            catch (ArgumentNullException ex)
            {
                palette = null;
                Log.Error("AppsApplication", "ArgumentNullException: " + ex.Message);
            }
            var gradientStopColors = GetGradientStopColors(palette);
            // Fewer than two colours cannot form a gradient, so the default gradient image is used
            // instead.
            if (gradientStopColors.Count() < 2)
            {
                Log.Info("AppsApplication", "Palette or palatte values not valid, adding default gradient");
                SetDefaultImageVisual();
                IconBackground = defaultVisual.OutputVisualMap;
            }
            else
            {
                Log.Info("AppsApplication", "setting palette color");
                SetGradientVisual(gradientStopColors);
                IconBackground = gradientVisual.OutputVisualMap;
            }
        }

        /// <summary>
        /// The default image refers to the default_gradient.png.
        /// </summary>
        private void SetDefaultImageVisual()
        {
            defaultVisual = new ImageVisual
            {
                URL = Resources.GetImagePath() + "default_gradient.png"
            };
        }

        /// <summary>
        /// Set the gradient type visual and set the stop colors.
        /// </summary>
        /// <param name="stopColor">The stop colors.</param>
        private void SetGradientVisual(PropertyArray stopColor)
        {
           // Start and end differ only in y, so the colours change vertically and the first stop
           // colour is at the start point. Pad keeps the end colours beyond the end points.
           gradientVisual = new GradientVisual
            {
                StartPosition = new Vector2(0.0f, -1.0f),         
                EndPosition = new Vector2(0.0f, 1.0f),            
                StopColor = stopColor,                            
                SpreadMethod = GradientVisualSpreadMethodType.Pad
            };
        }

        /// <summary>
        /// Extracts colors from the obtained Palette and adds them to a PropertyArray.
        /// </summary>
        /// <param name="palette">An instance of Tizen.NUI.Palette.</param>
        /// <returns>A PropertyArray containing the extracted colors.</returns>
        /// <remarks>
        /// This method adds colors from the Palette's featured swatches until a maximum of 2 colors is reached or there are no more swatches left.
        /// Featured swatches include LightMutedSwatch, DarkMutedSwatch, LightVibrantSwatch, DarkVibrantSwatch, MutedSwatch, and VibrantSwatch.
        /// </remarks>
        private PropertyArray GetGradientStopColors(Palette palette)
        {
            // An array is always returned, empty when the palette is null.
            var stopColor = new PropertyArray();

            ///Log error if the palette is null
            if (palette is null)
            {
                Log.Error("AppsApplication", "Color palette from background is null");
                return stopColor;
            }

            //Chose the palette which will provide the best color.
            var lightMutedSwatch = palette.GetLightMutedSwatch();
            var darkMutedSwatch = palette.GetDarkMutedSwatch();

            /// Set colors based on available Palette.. Priority is based on how the best color 
            if (lightMutedSwatch != null && darkMutedSwatch != null)
            {
                // Pairs are tried in a fixed order: light and dark muted, then light and dark
                // vibrant, then muted with vibrant. The first pair with both swatches present
                // gives exactly two stops.
                stopColor.PushBack(new PropertyValue(lightMutedSwatch.GetRgb()));
                stopColor.PushBack(new PropertyValue(darkMutedSwatch.GetRgb()));
                return stopColor;
            }

            var lightVibrantSwatch = palette.GetLightVibrantSwatch();
            var darkVibrantSwatch = palette.GetDarkVibrantSwatch();
            if (lightVibrantSwatch != null && darkVibrantSwatch != null)
            {
                stopColor.PushBack(new PropertyValue(lightVibrantSwatch.GetRgb()));
                stopColor.PushBack(new PropertyValue(darkVibrantSwatch.GetRgb()));
                return stopColor;
            }

            var mutedSwatch = palette.GetMutedSwatch();
            var vibrantSwatch = palette.GetVibrantSwatch();
            if (mutedSwatch != null && vibrantSwatch != null)
            {
                stopColor.PushBack(new PropertyValue(mutedSwatch.GetRgb()));
                stopColor.PushBack(new PropertyValue(vibrantSwatch.GetRgb()));
                return stopColor;
            }

            // As a fallback, the first two non-null swatches are taken in the order GetSwatches
            // returns them. If fewer are found, the array is left short and the caller uses the
            // default image.
            var colorList = palette.GetSwatches();
            foreach (var item in colorList)
            {
                if (stopColor.Count() >= 2)
                {
                    break;
                }
                if (item != null)
                {
                    stopColor.PushBack(new PropertyValue(item.GetRgb()));
                }
            }

            return stopColor;
        }

        private ImageVisual defaultVisual;
        private GradientVisual gradientVisual;
        private string iconUrl;
        private PropertyMap iconBackground;

        /// <summary>
        /// This finalizer is used to clear the resources which are used by Icon background
        /// </summary>
        ~AppInfoModel()
        {
            // Disposes whichever visual was created and the background map when the model is
            // collected.
            Log.Info("AppsApplication", "Clearing NUI PropertyMap resources");
            /// <see cref="Tizen.NUI.VisualMap.Dispose"/>
            defaultVisual?.Dispose();
            defaultVisual = null;
            /// <see cref="Tizen.NUI.PropertyMap.Dispose"/>
            gradientVisual?.Dispose();
            gradientVisual  = null;
            IconBackground?.Dispose();
            IconBackground = null;
        }
    }
}
