/*
 * Holds what one tray button shows and does: a name, an application id, an icon URL, a background
 * visual map and a command that launches the application through AppLauncher. Each bindable
 * property goes through SetProperty, so bound views are notified when it changes.
 * SetExtractedBackground builds the background from an image. It loads the pixels, generates a
 * color palette, picks two stop colors and applies a vertical gradient, falling back to a default
 * gradient image when fewer than two colors are found.
 */
using System.Windows.Input;
using Tizen.NUI;
using Tizen.NUI.Binding;
using TrayApplication.Core;
using TrayApplication.Common;
using Tizen;

namespace TrayApplication.Models
{
    internal class AppInfoModel : PropertyNotifier
    {
        public string Name { get; internal set; }
        public string ApplicationId { get; internal set; }
        private string iconUrl;
        private PropertyMap iconBackground;
        private ICommand appSelectCommand;

        public AppInfoModel(string name, string applicationId, string url)
        {
            Name = name;
            ApplicationId = applicationId;
            IconUrl = url;
            // The command ignores its parameter; selecting the button launches this model's own
            // ApplicationId.
            AppSelectCommand = new Command(OnAppSelect);
        }

        public string IconUrl
        {
            get { return iconUrl; }
            set
            {
                SetProperty(ref iconUrl, value, nameof(IconUrl));
            }
        }

        public PropertyMap IconBackground
        {
            get { return iconBackground; }
            set
            {
                SetProperty(ref iconBackground, value, nameof(IconBackground));
            }
        }

        public ICommand AppSelectCommand
        {
            get { return appSelectCommand; }
            set
            {
                SetProperty(ref appSelectCommand, value, nameof(AppSelectCommand));
            }
        }

        private void OnAppSelect(object selectedItem)
        {
            AppLauncher.LaunchApplication(ApplicationId);
        }

        private void SetDefaultBackground()
        {
            // The visual is disposed after its output map has been assigned to IconBackground.
            var imageVisual = new ImageVisual() { URL = Resources.GetImagePath() + "default_gradient.png" };
            IconBackground = imageVisual.OutputVisualMap;
            imageVisual.Dispose();
        }

        private void SetGradientBackground(PropertyArray stopColor)
        {
            // Start and end differ only in y, so the gradient runs vertically from the first stop
            // color to the second; Pad fills beyond the end points with the end colors.
            var gradientVisual = new GradientVisual()
            {
                StartPosition = new Vector2(0.0f, -1.0f),
                EndPosition = new Vector2(0.0f, 1.0f),
                StopColor = stopColor,
                SpreadMethod = GradientVisualSpreadMethodType.Pad
            };
            IconBackground = gradientVisual.OutputVisualMap;
            gradientVisual.Dispose();
        }

        /// <summary>
        /// Picks two stop colors, trying swatch pairs in order: light and dark muted, then light
        /// and dark vibrant, then muted with vibrant. A pair is used only if both of its swatches
        /// exist.
        /// </summary>
        private PropertyArray GetGradientStopColors(Palette palette)
        {
            PropertyArray stopColor = new PropertyArray();
            if (palette == null)
            {
                Log.Error("Tray_Application", "Color palette from background is null");
                // An empty array makes the caller fall back to the default background.
                return stopColor;
            }

            var lightMutedSwatch = palette.GetLightMutedSwatch();
            var darkMutedSwatch = palette.GetDarkMutedSwatch();
            if (lightMutedSwatch != null && darkMutedSwatch != null)
            {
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

            // As a last resort this takes the first two non-null swatches in the palette, which
            // may still yield fewer than two colors.
            var presentSwatches = palette.GetSwatches();
            foreach (var swatch in presentSwatches)
            {
                if (stopColor.Count() >= 2)
                {
                    break;
                }
                if (swatch != null)
                {
                    stopColor.PushBack(new PropertyValue(swatch.GetRgb()));
                }
            }
            return stopColor;
        }

        /// <summary>
        /// Runs as async void, so callers cannot await it, and IconBackground is set later once the
        /// palette is ready.
        /// </summary>
        public async void SetExtractedBackground(string path)
        {
            Log.Debug("Tray_Application", "Path for the color image thumbnail" + path);
            // The using declaration keeps the pixel buffer alive across the await and disposes it
            // when the method ends.
            using var pixelBuffer = ImageLoader.LoadImageFromFile(path);
            Palette palette = null;
            try
            {
                // If palette generation throws ArgumentNullException, palette stays null and the
                // default background is used below.
                palette = await Palette.GenerateAsync(pixelBuffer);
            }
            catch (System.ArgumentNullException e)
            {
                Log.Error("Tray_Application", "ArgumentNullException: " + e.Message);
            }

            PropertyArray stopColor = GetGradientStopColors(palette);
            if (stopColor.Count() < 2)
            {
                Log.Info("Tray_Application", "Palette or palatte values not valid, adding default gradient");
                SetDefaultBackground();
            }
            else
            {
                Log.Info("Tray_Application", "setting palette color");
                SetGradientBackground(stopColor);
            }
        }
    }
}
