/*
 * Shows a horizontal row of icon-only buttons, one per item of a bound list, each bound to its
 * item's IconUrl and AppSelectCommand. Setting AppList disposes all current buttons and builds new
 * ones in list order. During remove mode the owner calls OnRemoveModeToggled, which disables every
 * button and dims the whole row to 0.4 opacity until remove mode is left.
 */
namespace TrayApplication.Views
{
    using System.Collections;
    using System.Collections.Generic;

    using Tizen.NUI;
    using Tizen.NUI.Binding;
    using Tizen.NUI.BaseComponents;
    using Tizen.NUI.Components;

    using TrayApplication.Common;

    /// <summary>
    /// QuickAccessView.
    /// </summary>
    public class QuickAccessView : View
    {
        /// <summary>
        /// Bindable property to get or set app List for specific category.
        /// </summary>
        public static readonly BindableProperty AppListProperty = BindableProperty.Create(
        nameof(AppList),
        typeof(IEnumerable),
        typeof(QuickAccessView),
        default(IEnumerable),
        BindingMode.TwoWay,
        propertyChanged: (bindable, oldValue, newValue) =>
        {
            var view = (QuickAccessView)bindable;
            if (oldValue != newValue)
            {
                // The old value must be a List<object>; it is emptied in place before the swap.
                if (oldValue != null)
                {
                    ((List<object>)oldValue).Clear();
                }

                // On null, appList keeps its previous reference, and UpdateButtons enumerates that
                // list.
                if (newValue != null)
                {
                    view.appList = (IEnumerable)newValue;
                }

                // Each change rebuilds every button from scratch, and the new buttons start
                // enabled and selectable whatever the current mode.
                view.UpdateButtons();
            }
        },
        defaultValueCreator: (bindable) => ((QuickAccessView)bindable).appList);

        /// <summary>
        /// Row height and the square button size in sp, converted to pixels where they are used.
        /// </summary>
        private const int QuickAccessViewHeight = 124;
        private const int IconSize = 76;

        /// <summary>
        /// Buttons in list order; this list is the only means used to disable, enable and dispose
        /// them.
        /// </summary>
        private List<Button> defaultButtons;
        private IEnumerable appList;

        /// <summary>
        /// Initializes a new instance of the <see cref="QuickAccessView"/> class.
        /// </summary>
        public QuickAccessView()
        {
            Name = "QuickAccessView";
            WidthSpecification = LayoutParamPolicies.MatchParent;
            HeightSpecification = QuickAccessViewHeight.SpToPx();
            CornerRadius = new Vector4(0.0f, 0.0f, 20.0f, 20.0f);
            Layout = new LinearLayout
            {
                LinearOrientation = LinearLayout.Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                CellPadding = new Size2D(16, 0).SpToPx(),
            };

            this.defaultButtons = new List<Button>();
            Tizen.Log.Info("Tray_Application", "QuickAccessView");
        }

        /// <summary>
        /// Gets or sets App List for the view.
        /// </summary>
        public IEnumerable AppList
        {
            get
            {
                return (IEnumerable)this.GetValue(AppListProperty);
            }

            set
            {
                this.SetValue(AppListProperty, value);
            }
        }

        private Button CreateNewButton()
        {
            // The icon may grow to the full 76 sp button size.
            var button = new Button(new ButtonStyle
            {
                Icon = new ImageViewStyle
                {
                    MaximumSize = new Size2D(IconSize.SpToPx(), IconSize.SpToPx()),
                },
                IsEnabled = true,
                IsSelectable = true,
            })
            {
                WidthSpecification = IconSize.SpToPx(),
                HeightSpecification = IconSize.SpToPx(),
            };

            return button;
        }

        private void UpdateButtons()
        {
            // Buttons are detached and disposed inside the foreach, and the list is cleared only
            // afterwards, because clearing it during enumeration would throw.
            foreach (var button in this.defaultButtons)
            {
                // Old buttons are detached, then disposed.
                this.Remove(button);
                button.Dispose();
            }

            this.defaultButtons.Clear();

            // Each button's BindingContext is its list item, so IconUrl and AppSelectCommand
            // resolve against that item.
            foreach (var app in this.appList)
            {
                var button = CreateNewButton();
                this.Add(button);
                this.defaultButtons.Add(button);
                button.BindingContext = app;
                button.Icon.SetBinding(ImageView.ResourceUrlProperty, "IconUrl");
                button.SetBinding(Control.CommandProperty, nameof(Models.AppInfoModel.AppSelectCommand));
            }

            Tizen.Log.Info("Tray_Application", "Buttons Added");
        }

        /// <summary>
        /// Action upon remove mode toggle.
        /// </summary>
        /// <param name="removeMode">Remove mode flag.</param>
        public void OnRemoveModeToggled(bool removeMode)
        {
            // Unlike the applications row, this dims the whole view rather than a single button,
            // and the flags change on every button.
            if (removeMode)
            {
                this.DisableButtons();
                this.Opacity = 0.4f;
            }
            else
            {
                this.EnableButtons();
                this.Opacity = 1.0f;
            }
        }

        private void DisableButtons()
        {
            foreach (var button in this.defaultButtons)
            {
                button.IsEnabled = false;
                button.IsSelectable = false;
            }
        }

        private void EnableButtons()
        {
            foreach (var button in this.defaultButtons)
            {
                button.IsEnabled = true;
                button.IsSelectable = true;
            }
        }

        /// <summary>
        /// Dispose the resources.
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
                while (defaultButtons.Count != 0)
                {
                    // Removing from the front until the list is empty detaches and disposes each
                    // button once.
                    var item = defaultButtons[0];
                    defaultButtons.RemoveAt(0);
                    this.Remove(item);
                    item.Dispose();
                }

                this.defaultButtons.Clear();
                // Only cleared on explicit disposal; the base dispose runs on any first call.
                this.defaultButtons = null;
            }

            Tizen.Log.Info("Tray_Application", "QuickAccessView Dispose");
            base.Dispose(type);
        }

        /// <summary>
        /// Deletes the quick access view.
        /// </summary>
        public void DeleteView()
        {
            // Takes the explicit dispose path, releasing all buttons and then this view.
            Dispose();
        }
    }
}
