/*
 * Shows the apps as a vertically scrolling, single-selection grid whose items and launch command
 * are bound from the view model passed in as binding context. Each grid cell is an AppItemLayout
 * bound to the item's Name, IconUrl and IconBackground, under an "All Apps" header. Selecting a
 * cell runs the bound command on that item, clears the selection and exits the application.
 */
using System;
using System.Windows.Input;
using Tizen;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.NUI.Components;

namespace Apps.Views
{
    internal class AppView : CollectionView
    {
        private const string LogTag = "AppsApplication";
        /// <summary>
        /// Its change callback copies each new command into appSelectCommand, and its default value
        /// creator reads that field back, so GetValue and the field stay in step.
        /// </summary>
        public static readonly BindableProperty AppSelectCommandProperty = BindableProperty.Create(nameof(AppSelectCommand), typeof(ICommand), typeof(AppView), null, BindingMode.OneWay, null, ((BindableObject bindable, object oldValue, object newValue) =>
        {
            var control = (AppView)bindable;
            if (oldValue != newValue)
            {
                control.appSelectCommand = (ICommand)newValue;
            }
        }), null, null, (BindableObject bindable) =>
        {
            var control = (AppView)bindable;
            return control.appSelectCommand;
        });
        private ICommand appSelectCommand;

        public AppView(object viewModel)
        {
            Name = "AppView";
            StyleName = "TrayBackGround";
            ThemeChangeSensitive = true;
            CornerRadius = new Vector4(24f, 24f, 24f, 24f);
            // Starts at the window's size; ViewManager.UpdateAppView resizes it later.
            Size2D = new Size2D(Window.Instance.Size.Width, Window.Instance.Size.Height);
            ItemsLayouter = new GridLayouter();
            ScrollingDirection = Direction.Vertical;
            SelectionMode = ItemSelectionMode.Single;
            // Set before the bindings below, which resolve their paths against this view model.
            BindingContext = viewModel;

            // Invoked for each item view the collection view creates; each new AppItemLayout binds
            // its children to its data item.
            ItemTemplate = new DataTemplate(() =>
            {
                var item = new AppItemLayout();
                item.Label.SetBinding(TextLabel.TextProperty, "Name");
                item.Icon.SetBinding(ImageView.ResourceUrlProperty, "IconUrl");
                item.IconBackground.SetBinding(View.BackgroundProperty, "IconBackground");
                return item;
            });

            Header = GetHeader();
            SetBinding(ItemsSourceProperty, "AppListSource");
            SetBinding(AppSelectCommandProperty, "AppSelectCommand");
            SelectionChanged += OnAppSelection;
            Log.Info(LogTag, "AppView");
        }

        public ICommand AppSelectCommand
        {
            get => (ICommand)GetValue(AppSelectCommandProperty);
            set => SetValue(AppSelectCommandProperty, value);
        }

        private void OnAppSelection(object sender, SelectionChangedEventArgs e)
        {
            // Ignores selection changes that leave nothing selected, such as after SelectedItem is
            // cleared below.
            if (SelectedItem == null)
            {
                return;
            }

            AppSelectCommand.Execute(SelectedItem);
            // Cleared before the application exits; the null check above makes any resulting
            // selection change return early.
            SelectedItem = null;
            Tizen.Applications.Application.Current.Exit();
        }

        private RecyclerViewItem GetHeader()
        {
            // Header row 44 sp tall with 40 sp padding on each side, stretched to the view's
            // width.
            var header = new DefaultTitleItem("Header")
            {
                ThemeChangeSensitive = true,
                Padding = new Extents(40, 40, 0, 0).SpToPx(),
                Text = "All Apps",
                HeightSpecification = 44.SpToPx(),
                WidthSpecification = LayoutParamPolicies.MatchParent,
            };

            header.Label.FontFamily = "BreezeSans";
            header.Label.FontStyle = new PropertyMap()
                .Add("width", new PropertyValue("normal"))
                .Add("weight", new PropertyValue("normal"))
                .Add("slant", new PropertyValue("normal"));
            return header;
        }
    }
}
