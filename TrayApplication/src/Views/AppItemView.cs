/*
 * Lays each item out as a fixed-width vertical LinearLayout with the icon over the label, and
 * tells a tap from a long press by hand, from the times of Down and Up. The command lives in
 * appSelectCommand: the bindable property's changed callback writes it and its default-value
 * creator reads it back, so the CLR property, bindings and GetValue all see one value. The owner
 * switches remove mode on and off through AddCrossButton and RemoveCrossButton.
 */
namespace TrayApplication.Views
{
    using System;
    using System.Windows.Input;

    using Tizen.NUI;
    using Tizen.NUI.BaseComponents;
    using Tizen.NUI.Binding;
    using Tizen.NUI.Components;

    /// <summary>
    /// One app of the tray's row: its icon over its label. A tap runs AppSelectCommand with the
    /// item's binding context and a long press raises LongPressed; in remove mode a cross button on
    /// the icon raises RemoveClicked.
    /// </summary>
    public class AppItemView : View
    {
        public static readonly BindableProperty AppSelectCommandProperty = BindableProperty.Create(nameof(AppSelectCommand), typeof(ICommand), typeof(AppItemView), null, BindingMode.OneWay, null, (BindableObject bindable, object oldValue, object newValue) =>
        {
            var view = (AppItemView)bindable;
            if (oldValue != newValue)
            {
                view.appSelectCommand = (ICommand)newValue;
            }
        }, null, null, (BindableObject bindable) => ((AppItemView)bindable).appSelectCommand);

        /// <summary>
        /// With the row's 16 sp gap, an item takes the 154 sp slot that MainView counts.
        /// </summary>
        private const int ItemWidth = 138;
        /// <summary>
        /// All sizes are in sp and go through SpToPx where they are used. The 96 sp icon, centred
        /// in the 138 sp item, leaves (138 - 96) / 2 = 21 sp on each side.
        /// </summary>
        private const int IconSize = 96;
        private const int LabelHeight = 24;
        private const int CrossSize = 32;

        /// <summary>
        /// A touch held this long, in milliseconds, is a long press.
        /// </summary>
        private const uint LongPressTime = 500;

        private ICommand appSelectCommand;
        private Button crossButton;
        /// <summary>
        /// The time of the last Down, on the Touch.GetTime clock; OnTouched subtracts it from the
        /// Up's time.
        /// </summary>
        private uint touchDownTime;

        public AppItemView()
        {
            WidthSpecification = ItemWidth.SpToPx();
            Layout = new LinearLayout
            {
                LinearOrientation = LinearLayout.Orientation.Vertical,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
            };

            Icon = new ImageView
            {
                Size2D = new Size2D(IconSize, IconSize).SpToPx(),
            };
            Add(Icon);

            Label = new TextLabel
            {
                HeightSpecification = LabelHeight.SpToPx(),
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HorizontalAlignment = HorizontalAlignment.Center,
            };
            Add(Label);

            AddTouchEvent();
        }

        public event EventHandler<EventArgs> LongPressed;

        public event EventHandler<EventArgs> RemoveClicked;

        public ImageView Icon { get; private set; }

        public TextLabel Label { get; private set; }

        public ICommand AppSelectCommand
        {
            get => (ICommand)GetValue(AppSelectCommandProperty);
            set => SetValue(AppSelectCommandProperty, value);
        }

        /// <summary>
        /// Each call adds one more subscription, so calling this again without RemoveTouchEvent
        /// makes every touch run OnTouched twice.
        /// </summary>
        public void AddTouchEvent()
        {
            TouchEvent += OnTouched;
        }

        public void RemoveTouchEvent()
        {
            TouchEvent -= OnTouched;
        }

        public void AddCrossButton()
        {
            crossButton = new Button
            {
                Size2D = new Size2D(CrossSize, CrossSize).SpToPx(),
            };
            crossButton.Icon.ResourceUrl = Resources.GetImagePath() + "cross.png";
            crossButton.Clicked += OnCrossClicked;
            // The cross is a child of Icon, not of the item, so it is drawn on the icon and takes
            // no slot in the vertical layout.
            Icon.Add(crossButton);
        }

        public void RemoveCrossButton()
        {
            // This does nothing when no cross is shown, so Dispose can call it in either mode.
            if (crossButton != null)
            {
                Icon.Remove(crossButton);
                crossButton.Dispose();
                crossButton = null;
            }
        }

        protected override void Dispose(DisposeTypes type)
        {
            // A second Dispose returns here, before it would touch Label and Icon, which are
            // already null.
            if (Disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                RemoveTouchEvent();
                RemoveCrossButton();

                Remove(Label);
                Label.Dispose();
                Label = null;

                Remove(Icon);
                Icon.Dispose();
                Icon = null;
            }

            base.Dispose(type);
        }

        private void OnCrossClicked(object sender, ClickedEventArgs e)
        {
            RemoveClicked?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Down marks the time; Up is a long press when held LongPressTime or more, else a tap.
        /// </summary>
        private bool OnTouched(object sender, TouchEventArgs e)
        {
            // Only the first touch point is read; Motion and the other states fall through and are
            // consumed.
            var state = e.Touch.GetState(0);
            if (state == PointStateType.Down)
            {
                touchDownTime = e.Touch.GetTime();
            }
            else if (state == PointStateType.Up)
            {
                // A Down at 1000 ms and an Up at 1499 ms give 499, which is a tap; an Up at 1500
                // ms gives 500, which is a long press.
                if (e.Touch.GetTime() - touchDownTime >= LongPressTime)
                {
                    LongPressed?.Invoke(this, new EventArgs());
                }
                else
                {
                    // The binding context is passed as the command's parameter; with no command
                    // set, a tap does nothing.
                    AppSelectCommand?.Execute(BindingContext);
                }
            }

            // Returning true marks every touch as consumed, so it is not passed on to parent
            // views.
            return true;
        }
    }
}
