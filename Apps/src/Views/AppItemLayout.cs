/*
 * Builds one grid cell of the app list: a rounded, shadowed card holding an icon on a colored
 * backing above a one-line name. AppView's item template creates these cells and binds data
 * through the Label, Icon and IconBackground properties. Each cell follows the platform theme
 * through a static ThemeChanged subscription, which swaps the card's shadow color. That
 * subscription is detached again on explicit disposal.
 */
using Tizen;
using Tizen.NUI;
using Tizen.NUI.Components;
using Tizen.NUI.BaseComponents;

namespace Apps.Views
{
    internal class AppItemLayout : RecyclerViewItem
    {
        private const string LogTag = "AppsApplication";
        private View baseView;
        private View iconBackgroundView;
        private TextLabel appLabel;
        private ImageView appIcon;

        public AppItemLayout()
        {
            BackgroundColor = Color.Transparent;
            // The 154x162 sp cell minus 8/8 sp horizontal and 12/12 sp vertical padding leaves
            // exactly 138x138 sp, the size of baseView.
            WidthSpecification = 154.SpToPx();
            HeightSpecification = 162.SpToPx();

            Layout = new LinearLayout()
            {
                Padding = new Extents(8, 8, 12, 12).SpToPx(),
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
            };

            // Card that stacks the icon backing and the label from the top: 8 sp padding + 102 sp
            // backing + 24 sp label = 134 sp, which fits within the 138 sp height.
            baseView = new View()
            {
                ThemeChangeSensitive = true,
                StyleName = "TrayBackGround",
                WidthSpecification = 138.SpToPx(),
                HeightSpecification = 138.SpToPx(),
                CornerRadius = new Vector4(12f, 12f, 12f, 12f),
                BoxShadow = new Shadow(4, new Color(0, 0, 0, 0.1f), new Vector2(2, 2), null),
                Layout = new LinearLayout()
                {
                    Padding = new Extents(0, 0, 8, 0).SpToPx(),
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Top,
                    LinearOrientation = LinearLayout.Orientation.Vertical,
                }
            };
            Add(baseView);

            // Backing whose background AppView binds per item; at 122 sp wide it sits centered
            // inside the 138 sp card.
            iconBackgroundView = new View()
            {
                CornerRadius = new Vector4(12f, 12f, 12f, 12f),
                WidthSpecification = 122.SpToPx(),
                HeightSpecification = 102.SpToPx(),
                Layout = new LinearLayout()
                {
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Center,
                },
            };
            baseView.Add(iconBackgroundView);

            appIcon = new ImageView()
            {
                MaximumSize = new Size2D(96, 96).SpToPx(),
            };
            iconBackgroundView.Add(appIcon);

            appLabel = new TextLabel()
            {
                StyleName = "ItemTitle",
                ThemeChangeSensitive = true,
                HeightSpecification = 24.SpToPx(),
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
            };
            baseView.Add(appLabel);

            // Applies the theme-dependent shadow once at creation, replacing the 10% black default
            // when the id is light or dark; later changes arrive through the handler subscribed
            // next.
            UpdateTheme(ThemeManager.PlatformThemeId);
            ThemeManager.ThemeChanged += OnThemeUpdated;
        }

        /// <summary>
        /// Exposed so AppView's item template can bind the item's name to this label.
        /// </summary>
        public TextLabel Label
        {
            get
            {
                return appLabel;
            }
        }

        public ImageView Icon
        {
            get
            {
                return appIcon;
            }
        }

        public View IconBackground
        {
            get
            {
                return iconBackgroundView;
            }
        }

        protected override void Dispose(DisposeTypes type)
        {
            // Guards against running the cleanup a second time.
            if (Disposed)
            {
                return;
            }

            // Child views are released only on explicit disposal. Each child is removed from its
            // parent before it is disposed, and baseView goes last, after everything it contains.
            if (type == DisposeTypes.Explicit)
            {
                // ThemeManager.ThemeChanged is static, so the handler is removed first; otherwise
                // it could reach baseView after baseView is disposed.
                ThemeManager.ThemeChanged -= OnThemeUpdated;

                baseView.Remove(appLabel);
                appLabel?.Dispose();
                appLabel = null;

                iconBackgroundView.Remove(appIcon);
                appIcon?.Dispose();
                appIcon = null;

                baseView.Remove(iconBackgroundView);
                iconBackgroundView?.Dispose();
                iconBackgroundView = null;

                Remove(baseView);
                baseView?.Dispose();
                baseView = null;
            }

            Log.Info(LogTag, "Dispose appItemLayout");
            base.Dispose(type);
        }

        private void OnThemeUpdated(object sender, ThemeChangedEventArgs e)
        {
            if (e.IsPlatformThemeChanged)
            {
                UpdateTheme(e.PlatformThemeId);
            }
        }

        /// <summary>
        /// The light theme gets a 20% black shadow and the dark theme a 20% white one, both with
        /// radius 4 and offset 2,2. A null or other id leaves the current shadow.
        /// </summary>
        private void UpdateTheme(string currentPlatformThemeId)
        {
            if (currentPlatformThemeId == null)
            {
                return;
            }

            if (currentPlatformThemeId.Equals("org.tizen.default-light-theme"))
            {
                baseView.BoxShadow = new Shadow(4f, new Color(0f, 0f, 0f, 0.2f), new Vector2(2f, 2f), null);
            }
            else if (currentPlatformThemeId.Equals("org.tizen.default-dark-theme"))
            {
                baseView.BoxShadow = new Shadow(4f, new Color(1f, 1f, 1f, 0.2f), new Vector2(2f, 2f), null);
            }
        }
    }
}
