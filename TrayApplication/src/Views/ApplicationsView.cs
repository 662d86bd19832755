/*
 * Shows a horizontal row of app icons built from a bound list and lets the user remove apps from
 * that list through a confirmation dialog. Setting AppList discards every icon and creates one
 * AppItemView per item, each bound to that item's IconUrl, Name and AppSelectCommand. A long press
 * on any icon raises RemoveModeToggled; the owner decides the new mode and calls
 * OnRemoveModeToggled, which adds cross buttons to all icons but the last and dims and disables
 * that last one. Clicking a cross opens a dialog in a separate transparent window, whose Delete
 * button runs AppRemoveCommand on the icon's bound item before the window is disposed and
 * RemoveModeToggled is raised again.
 */
namespace TrayApplication.Views
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Windows.Input;

    using Tizen.NUI;
    using Tizen.NUI.BaseComponents;
    using Tizen.NUI.Binding;
    using Tizen.NUI.Components;

    using TrayApplication.Common;

    /// <summary>
    /// ApplicationsView.
    /// </summary>
    public class ApplicationsView : View
    {
        /// <summary>
        /// Bindable property to get or set app List for specific category.
        /// </summary>
        public static readonly BindableProperty AppListProperty = BindableProperty.Create(
        "AppList",
        typeof(System.Collections.IEnumerable),
        typeof(ApplicationsView),
        default(System.Collections.IEnumerable),
        BindingMode.TwoWay,
        propertyChanged: (bindable, oldValue, newValue) =>
        {
            var view = (ApplicationsView)bindable;
            if (oldValue != newValue)
            {
                // The old value is cast to List<object> and emptied in place, so any list bound
                // here must be a List<object>, and the bound list object itself is cleared.
                if (oldValue != null)
                {
                    ((List<object>)oldValue).Clear();
                }

                // A null new value leaves appList on its previous reference, so the rebuild below
                // uses that list as it now stands.
                if (newValue != null)
                {
                    view.appList = (System.Collections.IEnumerable)newValue;
                }

                // Every change rebuilds all icons, and AddAppIcons reapplies remove mode to the
                // new set.
                view.UpdateAppIcons();
            }
        },
        defaultValueCreator: (bindable) => ((ApplicationsView)bindable).appList);

        /// <summary>
        /// Bindable property to get or set App Remove Command.
        /// </summary>
        public static readonly BindableProperty AppRemoveCommandProperty = BindableProperty.Create(
        "AppRemoveCommand",
        typeof(ICommand),
        typeof(ApplicationsView),
        default(ICommand),
        BindingMode.TwoWay,
        propertyChanged: (bindable, oldValue, newValue) =>
        {
            var view = (ApplicationsView)bindable;
            if (oldValue != newValue)
            {
                // The command is cached in a field, but the Delete button reads it back through
                // the AppRemoveCommand property.
                view.appRemoveCommand = (ICommand)newValue;
            }
        },
        defaultValueCreator: (bindable) => ((ApplicationsView)bindable).appRemoveCommand);

        /// <summary>
        /// Row height in sp, converted to pixels in the constructor.
        /// </summary>
        private const int ApplicationViewHeight = 189;
        private const int IconGap = 16;

        /// <summary>
        /// Icons in display order; index i matches the i-th item of appList, which the cross-button
        /// loops and the last-icon handling rely on.
        /// </summary>
        private List<AppItemView> appIcons;
        /// <summary>
        /// Set to the item count after each rebuild and used as the loop bound for adding and
        /// removing cross buttons.
        /// </summary>
        private int currentAppsCount;
        private AlertDialog removePopup;
        /// <summary>
        /// Separate window hosting removePopup; it is null whenever no confirmation dialog is open,
        /// which AddConfirmationPopup checks before building one.
        /// </summary>
        private Window removePopupWindow;
        private Window.WindowOrientation popupOrientation;
        /// <summary>
        /// Holds the last mode passed to OnRemoveModeToggled, so a rebuild during remove mode
        /// restores the cross buttons.
        /// </summary>
        private bool removeMode;

        /// <summary>
        /// Dialog size in pixels, recomputed each time the popup window is resized.
        /// </summary>
        private int removePopupWidth;
        private int removePopupHeight;

        private System.Collections.IEnumerable appList;
        private ICommand appRemoveCommand;

        /// <summary>
        /// Raised when the remove mode is requested to toggle.
        /// </summary>
        public event EventHandler<EventArgs> RemoveModeToggled;

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationsView"/> class.
        /// </summary>
        public ApplicationsView()
        {
            this.Name = "ApplicationsView";
            this.WidthSpecification = LayoutParamPolicies.MatchParent;
            this.HeightSpecification = ApplicationViewHeight.SpToPx();
            CornerRadius = new Vector4(20.0f, 20.0f, 0.0f, 0.0f);
            Layout = new LinearLayout
            {
                LinearOrientation = LinearLayout.Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                CellPadding = new Size2D(IconGap, 0).SpToPx(),
            };

            // This empty list is also the property's default through defaultValueCreator, so the
            // first bound list replaces it and it is cleared.
            this.currentAppsCount = 0;
            this.appList = new List<object>();
            this.appIcons = new List<AppItemView>();
            this.removeMode = false;
            Tizen.Log.Info("Tray_Application", "ApplicationsView");
        }

        /// <summary>
        /// Action upon remove mode toggle.
        /// </summary>
        /// <param name="removeMode">Remove mode flag.</param>
        public void OnRemoveModeToggled(bool removeMode)
        {
            // Requires at least one icon, since the last one is indexed directly. Example with
            // four icons: icons 0 to 2 get cross buttons, and icon 3 loses its touch handling and
            // drops to 0.4 opacity; leaving remove mode reverses both.
            if (removeMode)
            {
                AddDeleteOption();
                this.appIcons[this.appIcons.Count - 1].RemoveTouchEvent();
                this.appIcons[this.appIcons.Count - 1].Opacity = 0.4f;
            }
            else
            {
                RemoveDeleteOption();
                this.appIcons[this.appIcons.Count - 1].AddTouchEvent();
                this.appIcons[this.appIcons.Count - 1].Opacity = 1.0f;
            }

            this.removeMode = removeMode;
        }

        /// <summary>
        /// Gets or sets App List for the view.
        /// </summary>
        public System.Collections.IEnumerable AppList
        {
            get
            {
                return (System.Collections.IEnumerable)this.GetValue(AppListProperty);
            }

            set
            {
                this.SetValue(AppListProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets App Remove Command.
        /// </summary>
        public ICommand AppRemoveCommand
        {
            get
            {
                return (ICommand)this.GetValue(AppRemoveCommandProperty);
            }

            set
            {
                this.SetValue(AppRemoveCommandProperty, value);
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

            // Icons are released only on explicit disposal, while the base dispose runs on any
            // first call.
            if (type == DisposeTypes.Explicit)
            {
                //Called by User
                //Release your own managed resources here.
                while (appIcons.Count != 0)
                {
                    // Each icon is taken off the list before it is detached and disposed, so the
                    // loop ends with the list empty.
                    var item = appIcons[0];
                    appIcons.RemoveAt(0);
                    this.Remove(item);
                    item.Dispose();
                }

                appIcons.Clear();
                appIcons = null;
            }

            Tizen.Log.Info("Tray_Application", "ApplicationsView Dispose");
            base.Dispose(type);
        }

        /// <summary>
        /// Deletes the appliciation menu view.
        /// </summary>
        public void DeleteView()
        {
            // Takes the explicit dispose path, which releases all icons and then the view itself.
            Dispose();
        }

        /// <summary>
        /// Works from the front until the list is empty, detaching each icon from this view before
        /// disposing it.
        /// </summary>
        private void RemoveAppIcons()
        {
            while (appIcons.Count > 0)
            {
                var icon = appIcons[0];
                this.Remove(icon);
                appIcons.RemoveAt(0);
                icon.Dispose();
            }
        }

        private void AddAppIcons()
        {
            // The cast means AppList must hold a List<object>; its items are used only as binding
            // contexts.
            var appListItems = (List<object>)this.appList;
            int len = appListItems.Count;

            foreach (var app in appListItems)
            {
                var appIconView = new AppItemView();
                appIconView.LongPressed += (object sender, EventArgs e) =>
                {
                    // Each long press only requests a toggle; the subscriber decides the new mode
                    // and calls back into OnRemoveModeToggled.
                    RemoveModeToggled.Invoke(this, new EventArgs());
                };
                appIcons.Add(appIconView);
                appIconView.Show();
                this.Add(appIconView);

                // With the item as BindingContext, the path-based bindings below resolve against
                // that item's properties.
                appIconView.BindingContext = app;

                // Binding data to images
                appIconView.Icon.SetBinding(ImageView.ResourceUrlProperty, "IconUrl");
                appIconView.Label.SetBinding(TextLabel.TextProperty, "Name");
                appIconView.SetBinding(AppItemView.AppSelectCommandProperty, "AppSelectCommand");
            }

            this.currentAppsCount = len;

            // Without this step, a list change during remove mode would leave the new icons
            // without cross buttons.
            if (this.removeMode)
            {
                this.AddDeleteOption();
                this.appIcons[this.appIcons.Count - 1].RemoveTouchEvent();
                this.appIcons[this.appIcons.Count - 1].Opacity = 0.4f;
            }
        }

        private void UpdateAppIcons()
        {
            RemoveAppIcons();
            AddAppIcons();

            Tizen.Log.Info("Tray_Application", "Icons Updated");
        }

        private void AddDeleteOption()
        {
            // Stops one short of the count, leaving the last icon without a cross button. The
            // RemoveClicked handler attached here is detached again on exit from remove mode.
            for (int i = 0; i < this.currentAppsCount - 1; i++)
            {
                this.appIcons[i].AddCrossButton();
                this.appIcons[i].RemoveClicked += OnRemoveClicked;
            }
        }

        private void OnRemoveClicked(object sender, EventArgs e)
        {
            AddConfirmationPopup(sender);
        }

        private void RemoveDeleteOption()
        {
            for (int i = 0; i < this.currentAppsCount - 1; i++)
            {
                this.appIcons[i].RemoveCrossButton();
                this.appIcons[i].RemoveClicked -= OnRemoveClicked;
            }
        }

        private void UpdateRemovePopupWindowDimensions()
        {
            // Blocks the calling thread for 100 ms before the display size is read.
            Thread.Sleep(100);
            if (DeviceInfo.IsPortrait)
            {
                removePopupWidth = (int)(DeviceInfo.DisplayHeight * 0.36f);
            }
            else
            {
                // Example in landscape with DisplayWidth 1920: the width becomes (int)(1920 *
                // 0.36) = 691 px, and x is (1920 - 691) / 2 minus half of 144 sp in pixels.
                removePopupWidth = (int)(DeviceInfo.DisplayWidth * 0.36f);
            }

            // The dialog height is fixed at 256 sp in either orientation.
            removePopupHeight = 256.SpToPx();
            // The window is 144 sp wider and 32 sp taller than the dialog and is shifted left and
            // up by half those amounts so the window and the dialog stay centred.
            int x = (DeviceInfo.DisplayWidth - removePopupWidth) / 2 - 144.SpToPx() / 2;
            int y = (DeviceInfo.DisplayHeight - removePopupHeight) / 2 - 32.SpToPx() / 2;

            this.removePopupWindow.WindowPosition = new Position2D(x, y);
            this.removePopupWindow.WindowSize = new Size2D(removePopupWidth + 144.SpToPx(), removePopupHeight + 32.SpToPx());
        }

        private void AddConfirmationPopup(object appIcon)
        {
            Tizen.Log.Info("Tray_Application", "Popup Added");
            // Only one dialog exists at a time, so further cross-button clicks are ignored while
            // the window is open.
            if (removePopupWindow == null)
            {
                removePopupWindow = new Window();
                // All five orientations are allowed so the popup window can rotate, and each
                // resize reruns the size calculation through OnRemovePopupWindowResized.
                List<Window.WindowOrientation> windowOrientations = new List<Window.WindowOrientation>{
                    Window.WindowOrientation.Landscape,
                    Window.WindowOrientation.LandscapeInverse,
                    Window.WindowOrientation.NoOrientationPreference,
                    Window.WindowOrientation.Portrait,
                    Window.WindowOrientation.PortraitInverse };
                this.removePopupWindow.SetAvailableOrientations(windowOrientations);
                this.popupOrientation = this.removePopupWindow.GetCurrentOrientation();

                // Must run after the window is created, since it writes the window's position and
                // size.
                UpdateRemovePopupWindowDimensions();

                this.removePopupWindow.SetTransparency(true);
                this.removePopupWindow.BackgroundColor = Color.Transparent;

                // Create AlertDialog Buttons
                var cancelButton = new Button("CancelButton");
                var deleteButton = new Button()
                {
                    Size2D = new Size2D(252, 48).SpToPx(),
                    Text = "Delete",
                };

                // Create AlertDialog
                if (removePopup == null)
                {
                    // The dialog takes the pixel size computed above, which leaves the window 144
                    // sp wider and 32 sp taller than the dialog.
                    removePopup = new AlertDialog()
                    {
                        StyleName = "AlertDialogBackground",
                        Size2D = new Size2D(removePopupWidth, removePopupHeight),
                        Title = "Delete App from the Tray",
                        Message = "Do you want to delete this app from the Tray? App won't be uninstalled from your device",
                        Actions = new List<Button>
                        {
                            cancelButton,
                            deleteButton,
                        },
                    };
                }

                // Add AlertDialog to the window
                this.removePopupWindow.Add(removePopup);
                this.removePopupWindow.Resized += OnRemovePopupWindowResized;

                cancelButton.Clicked += (object sender, ClickedEventArgs e) => RemoveConfirmationPopup();
                deleteButton.Clicked += (object sender, ClickedEventArgs e) =>
                {
                    // The clicked icon is captured for this dialog, and its BindingContext is the
                    // app item it was built from in AddAppIcons, so the command receives the item
                    // to remove.
                    AppRemoveCommand.Execute(((AppItemView)appIcon).BindingContext);
                    RemoveConfirmationPopup();
                };
            }
        }

        private void OnRemovePopupWindowResized(object sender, Window.ResizedEventArgs e)
        {
            UpdateRemovePopupWindowDimensions();
            this.popupOrientation = this.removePopupWindow.GetCurrentOrientation();
            Tizen.Log.Info("Tray_Application", "Orientation: " + this.popupOrientation.ToString());
        }

        private void RemoveConfirmationPopup()
        {
            // The dialog is detached from its window before both are disposed, and both fields are
            // nulled so the next cross click builds a fresh window.
            this.removePopupWindow.Remove(this.removePopup);
            removePopup.Dispose();
            removePopup = null;

            removePopupWindow.Dispose();
            removePopupWindow = null;

            // Raised on both Cancel and Delete, asking the owner to leave remove mode.
            RemoveModeToggled.Invoke(this, new EventArgs());
        }
    }
}
