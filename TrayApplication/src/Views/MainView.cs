namespace TrayApplication.Views
{
    using System;
    using System.IO;

    using Tizen.NUI;
    using Tizen.NUI.BaseComponents;
    using Tizen.NUI.Binding;
    using Tizen.NUI.Components;
    using Tizen.NUI.Xaml;

    using TrayApplication.Common;
    using TrayApplication.ViewModels;

    /// <summary>
    /// <see cref="MainView"/> inherits and implements <see cref="View"/>.
    /// </summary>
    public class MainView : View
    {
        /// <summary>
        /// Width of one app slot in sp; the number of icons per row is the window width divided by
        /// its pixel size, for example 1920 / 154 gives 12 when one sp is one pixel.
        /// </summary>
        private const int appIconWidth = 154;

        private ApplicationViewModel applicationViewModel;
        private QuickAccessViewModel quickAccessViewModel;
        private ApplicationsView applicationsView;
        private QuickAccessView quickAccessView;
        private Animation animation;
        private bool removeMode;

        /// <summary>
        /// Initializes a new instance of the <see cref="MainView"/> class.
        /// </summary>
        public MainView()
        {
            Name = "MainView";
            Size2D = new Size2D(Window.Instance.Size.Width, Window.Instance.Size.Height);
            this.CornerRadius = new Vector4(20.0f, 20.0f, 20.0f, 20.0f);
            this.BackgroundColor = Color.Transparent;
            Layout = new LinearLayout { LinearOrientation = LinearLayout.Orientation.Vertical };

            // The theme is applied before child views are created so their styles resolve against
            // the current platform theme.
            UpdateTheme(ThemeManager.PlatformThemeId);

            int appIconsPerRow = Window.Instance.Size.Width / appIconWidth.SpToPx();

            // Instantiate the ApplicationViewModel
            applicationViewModel = new ApplicationViewModel(appIconsPerRow);

            // Instantiate the ApplicationView
            applicationsView = new ApplicationsView();
            this.Add(applicationsView);

            // Set the ApplicationViewModel as the BindingContext of the ApplicationView
            applicationsView.BindingContext = applicationViewModel;
            applicationsView.SetBinding(View.BackgroundColorProperty, nameof(ApplicationViewModel.BackgroundColor));
            // The view model list is bound only after BindingContext is set, so the property
            // changes once and the icons are built from it.
            applicationsView.SetBinding(ApplicationsView.AppListProperty, nameof(ApplicationViewModel.ButtonsInfo));
            applicationsView.SetBinding(ApplicationsView.AppRemoveCommandProperty, nameof(ApplicationViewModel.AppRemoveCommand));

            // Instantiate the QuickAccessViewModel
            quickAccessViewModel = new QuickAccessViewModel();

            // Instantiate the QuickAccessView
            quickAccessView = new QuickAccessView();
            this.Add(quickAccessView);

            // Set the QuickAccessViewModel as the BindingContext of the QuickAccessView
            quickAccessView.BindingContext = quickAccessViewModel;
            quickAccessView.SetBinding(View.BackgroundColorProperty, nameof(QuickAccessViewModel.BackgroundColor));
            quickAccessView.SetBinding(QuickAccessView.AppListProperty, nameof(QuickAccessViewModel.ButtonsInfo));

            ThemeManager.ThemeChanged += OnThemeUpdated;
            this.removeMode = false;
            this.applicationsView.RemoveModeToggled += ApplicationsViewRemoveModeToggled;
        }

        private void ApplicationsViewRemoveModeToggled(object sender, EventArgs e)
        {
            // MainView holds the single remove-mode flag; both child views follow it, so every
            // toggle request flips both together.
            this.removeMode = !this.removeMode;
            this.applicationsView.OnRemoveModeToggled(this.removeMode);
            this.quickAccessView.OnRemoveModeToggled(this.removeMode);
        }

        private void OnThemeUpdated(object sender, ThemeChangedEventArgs e)
        {
            // Only platform theme changes are handled; other theme changes leave the light or dark
            // file as it is.
            if (e.IsPlatformThemeChanged == true)
            {
                Tizen.Log.Error("Tray_Application", "Theme Changed: " + e.ThemeId);
                UpdateTheme(e.PlatformThemeId);
            }
        }

        private void HideAnimation()
        {
            // The previous animation is stopped and disposed before a new one replaces the field.
            animation?.Stop();
            animation?.Dispose();

            // Animation invisible before view hide
            animation = new Animation(500);
            animation.Play();
            // The view slides down by 313 sp over 500 ms and is hidden only when the animation
            // finishes.
            animation.AnimateTo(this, "PositionY", 313.SpToPx());
            animation.Finished += OnExitAnimationFinished;
        }
        private void OnExitAnimationFinished(object sender, EventArgs e)
        {
            this.Hide();
        }

        /// <summary>
        /// To update application's view in case of screen rotation is enables.
        /// </summary>
        public void UpdateView()
        {
            // After rotation the view takes the new window size and the icon count per row is
            // recomputed from the new width.
            Size2D = new Size2D(Window.Instance.Size.Width, Window.Instance.Size.Height);
            int appIconsPerRow = Window.Instance.Size.Width / appIconWidth.SpToPx();

            applicationViewModel.UpdateViewModel(appIconsPerRow);
        }

        private void SetTheme(string path)
        {
            try
            {
                Theme theme = new Theme(path);
                ThemeManager.ApplyTheme(theme);
            }
            catch (ArgumentNullException e)
            {
                Tizen.Log.Error("Tray_Application", "ArgumentNullException: " + e.ParamName);
            }
            catch (IOException e)
            {
                Tizen.Log.Error("Tray_Application", "IOException: " + e.Message);
            }
            catch (XamlParseException e)
            {
                Tizen.Log.Error("Tray_Application", "XamlParseException: " + e.Message);
                if (e.XmlInfo != null)
                {
                    Tizen.Log.Error("Tray_Application", "XamlParseException, LineNo." + e.XmlInfo.LineNumber + " Pos: " + e.XmlInfo.LinePosition + " HasInfo: " + e.XmlInfo.HasLineInfo());
                }
            }
        }

        private void UpdateTheme(string platformThemeId)
        {
            if (platformThemeId == null)
            {
                Tizen.Log.Error("Tray_Application", "Platform theme id is null");
                return;
            }

            // Only the default light and dark platform themes are mapped; any other id leaves the
            // current theme unchanged.
            if (platformThemeId.Equals("org.tizen.default-light-theme"))
            {
                SetTheme(Resources.GetThemePath() + "light.xaml");
            }
            else if (platformThemeId.Equals("org.tizen.default-dark-theme"))
            {
                SetTheme(Resources.GetThemePath() + "dark.xaml");
            }
        }

        /// <summary>
        /// Dispose main view and all its child views.
        /// </summary>
        /// <param name="type">Type of Dispose.</param>
        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                //Called by User
                //Release your own managed resources here.
                ThemeManager.ThemeChanged -= OnThemeUpdated;
                if (animation != null)
                {
                    animation.Stop();
                    animation.Dispose();
                    animation = null;
                }

                if (applicationsView != null)
                {
                    // Each child view is detached before it is disposed and the field cleared.
                    this.Remove(applicationsView);
                    applicationsView.DeleteView();
                    applicationsView = null;
                }

                if (quickAccessView != null)
                {
                    this.Remove(quickAccessView);
                    quickAccessView.DeleteView();
                    quickAccessView = null;
                }

                Window.Instance.GetDefaultLayer().Remove(this);
            }

            Tizen.Log.Info("Tray_Application", "MainViewDispose");
            base.Dispose(type);
        }

        /// <summary>
        /// Show main view.
        /// </summary>
        public void ShowView()
        {
            // A hide still running is stopped and disposed first, so it cannot hide the view again
            // when it finishes.
            animation?.Stop();
            animation?.Dispose();
            Show();

            // Animation visible after view show
            animation = new Animation(500);
            animation.Play();
            // Show comes first so the slide back to the top is visible.
            animation.AnimateTo(this, "PositionY", 0.SpToPx());
        }

        /// <summary>
        /// Hide main view.
        /// </summary>
        public void HideView()
        {
            HideAnimation();
        }
    }
}
