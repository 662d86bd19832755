// Part of the stand-in for the Tizen platform: the components the programs use. A collection view
// makes one item view per element of its source, after its header.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;

namespace Tizen.NUI.Components
{
    public enum ItemSelectionMode
    {
        Single,
    }

    public class SelectionChangedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// The layouters are empty here, so items are never arranged in a grid or sized by them, as
    /// they are in NUI.
    /// </summary>
    public class ItemsLayouter
    {
    }

    public class GridLayouter : ItemsLayouter
    {
    }

    public class Control : View
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(Control));

        internal ICommand Command => (ICommand)GetValue(CommandProperty);
    }

    public class ClickedEventArgs : EventArgs
    {
    }

    public class ButtonStyle
    {
        public ImageViewStyle Icon { get; set; }

        public bool? IsEnabled { get; set; }

        public bool? IsSelectable { get; set; }
    }

    /// <summary>
    /// A touch that ends on an enabled button clicks it: Clicked, then its Command.
    /// </summary>
    public class Button : Control
    {
        private ImageView icon;

        public Button()
        {
        }

        public Button(string style)
        {
            StyleName = style;
        }

        public Button(ButtonStyle buttonStyle)
        {
            // Only the icon's maximum size, IsEnabled and IsSelectable are taken from the style;
            // NUI's Button applies the whole style.
            Icon.MaximumSize = buttonStyle.Icon?.MaximumSize;
            IsEnabled = buttonStyle.IsEnabled ?? true;
            IsSelectable = buttonStyle.IsSelectable ?? false;
        }

        public event EventHandler<ClickedEventArgs> Clicked;

        /// <summary>
        /// The button's image, a child view made when first asked for.
        /// </summary>
        public ImageView Icon
        {
            get
            {
                if (icon == null)
                {
                    icon = new ImageView();
                    Add(icon);
                }

                return icon;
            }
        }

        public string Text { get; set; }

        public bool IsSelectable { get; set; }

        internal void Click()
        {
            Clicked?.Invoke(this, new ClickedEventArgs());
            Command?.Execute(null);
        }
    }

    /// <summary>
    /// Shows its title and message as text labels, then its actions.
    /// </summary>
    public class AlertDialog : Control
    {
        private readonly TextLabel title = new TextLabel();
        private readonly TextLabel message = new TextLabel();

        public AlertDialog()
        {
            Add(title);
            Add(message);
        }

        public string Title
        {
            get => title.Text;
            set => title.Text = value;
        }

        public string Message
        {
            get => message.Text;
            set => message.Text = value;
        }

        public IEnumerable<View> Actions
        {
            set
            {
                foreach (var action in value)
                {
                    Add(action);
                }
            }
        }
    }

    public class RecyclerViewItem : Control
    {
    }

    public class DefaultTitleItem : RecyclerViewItem
    {
        public DefaultTitleItem(string style)
        {
            StyleName = style;
            Add(Label);
        }

        public TextLabel Label { get; } = new TextLabel();

        public string Text
        {
            get => Label.Text;
            set => Label.Text = value;
        }
    }

    public class CollectionView : Control
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CollectionView), null, BindingMode.OneWay, null, (bindable, oldValue, newValue) =>
        {
            var view = (CollectionView)bindable;
            if (oldValue is INotifyCollectionChanged oldCollection)
            {
                oldCollection.CollectionChanged -= view.OnCollectionChanged;
            }

            if (newValue is INotifyCollectionChanged newCollection)
            {
                newCollection.CollectionChanged += view.OnCollectionChanged;
            }

            view.Rebuild();
        });

        private RecyclerViewItem header;
        private object selectedItem;

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        public enum Direction
        {
            Vertical,
        }

        internal IEnumerable ItemsSource => (IEnumerable)GetValue(ItemsSourceProperty);

        public DataTemplate ItemTemplate { get; set; }

        public ItemsLayouter ItemsLayouter { get; set; }

        public Direction ScrollingDirection { get; set; }

        public ItemSelectionMode SelectionMode { get; set; }

        public RecyclerViewItem Header
        {
            get => header;
            set
            {
                if (header != null)
                {
                    Remove(header);
                }

                header = value;
                Add(header);
            }
        }

        public object SelectedItem
        {
            get => selectedItem;
            set
            {
                if (!Equals(selectedItem, value))
                {
                    selectedItem = value;
                    SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
                }
            }
        }

        /// <summary>
        /// Disposes the item views and the header with the view.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }

            foreach (var child in Children.ToList())
            {
                child.Dispose();
            }

            base.Dispose(type);
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Rebuild();

        /// <summary>
        /// Disposes the item views and makes one from the template for each element, with the
        /// element as its binding context.
        /// </summary>
        private void Rebuild()
        {
            foreach (var child in Children.Where(c => c != header).ToList())
            {
                child.Dispose();
            }

            if (ItemsSource == null || ItemTemplate == null)
            {
                return;
            }

            // Every element gets its own view, all made at once. NUI's CollectionView, a recycler,
            // makes views only for the items in sight and reuses them as it scrolls.
            foreach (var element in ItemsSource.Cast<object>().ToList())
            {
                var item = (View)ItemTemplate.CreateContent();
                item.BindingContext = element;
                Add(item);
            }
        }
    }
}

namespace Tizen.NUI
{
    public interface IBorderInterface
    {
        Window BorderWindow { get; set; }

        void CreateBorderView(View borderView);

        bool CreateBottomBorderView(View bottomView);

        void OnResized(int width, int height);
    }

    /// <summary>
    /// A window frame. Its icons' touch handlers act on Up: maximise toggles the window between the
    /// display size and its size before, close closes it and the program exits, the corner icons
    /// print that a resize was asked.
    /// </summary>
    public class DefaultBorder : IBorderInterface
    {
        public Window BorderWindow { get; set; }

        public virtual void CreateBorderView(View borderView)
        {
        }

        public virtual bool CreateBottomBorderView(View bottomView) => false;

        public virtual void OnResized(int width, int height)
        {
        }

        public void MaximizeBorderWindow() => BorderWindow.ToggleMaximize();

        public void CloseBorderWindow()
        {
            BorderWindow.Dispose();
            Applications.Application.Current.Exit();
        }

        public bool OnMaximizeIconTouched(object sender, View.TouchEventArgs e) => OnUp(e, MaximizeBorderWindow);

        public bool OnCloseIconTouched(object sender, View.TouchEventArgs e) => OnUp(e, CloseBorderWindow);

        /// <summary>
        /// This only prints. NUI's handler asks the display server to resize the window from that
        /// corner.
        /// </summary>
        public bool OnLeftBottomCornerIconTouched(object sender, View.TouchEventArgs e) => OnUp(e, () => Console.WriteLine("resize requested from the left bottom corner"));

        public bool OnRightBottomCornerIconTouched(object sender, View.TouchEventArgs e) => OnUp(e, () => Console.WriteLine("resize requested from the right bottom corner"));

        private static bool OnUp(View.TouchEventArgs e, Action action)
        {
            if (e.Touch.GetState(0) == PointStateType.Up)
            {
                action();
            }

            return true;
        }
    }
}
