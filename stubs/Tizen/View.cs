// Part of the stand-in for the Tizen platform: views as a tree of objects holding their
// properties, and the layouts, whose values are only kept. No layout is computed, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;

namespace Tizen.NUI
{
    public enum DisposeTypes
    {
        Explicit,
        Implicit,
    }

    /// <summary>
    /// Only Down and Up here; Tizen also reports states such as Motion, Leave, Stationary and
    /// Interrupted.
    /// </summary>
    public enum PointStateType
    {
        Down,
        Up,
    }

    /// <summary>
    /// Only Center here; Tizen's HorizontalAlignment also has Begin and End.
    /// </summary>
    public enum HorizontalAlignment
    {
        Center,
    }

    /// <summary>
    /// Tizen's VerticalAlignment also has Bottom, which this stub leaves out.
    /// </summary>
    public enum VerticalAlignment
    {
        Top,
        Center,
    }

    /// <summary>
    /// Only Relative here; Tizen's enum also has Absolute.
    /// </summary>
    public enum VisualTransformPolicyType
    {
        Relative,
    }

    public static class LayoutParamPolicies
    {
        public const int MatchParent = -1;
    }

    /// <summary>
    /// One touch point's state and time in milliseconds.
    /// </summary>
    public class Touch
    {
        private readonly PointStateType state;
        private readonly uint time;

        internal Touch(PointStateType state, uint time)
        {
            (this.state, this.time) = (state, time);
        }

        /// <summary>
        /// The point index is ignored in this stub, which holds a single point; in Tizen it selects
        /// which touch point's state is returned.
        /// </summary>
        public PointStateType GetState(uint point) => state;

        public uint GetTime() => time;
    }

    public class LayoutItem
    {
    }

    public class LinearLayout : LayoutItem
    {
        public enum Orientation
        {
            Horizontal,
            Vertical,
        }

        public Orientation LinearOrientation { get; set; }

        public Extents Padding { get; set; }

        public Size2D CellPadding { get; set; }

        public HorizontalAlignment HorizontalAlignment { get; set; }

        public VerticalAlignment VerticalAlignment { get; set; }
    }

    public class RelativeLayout : LayoutItem
    {
        /// <summary>
        /// Only End here; Tizen's RelativeLayout alignment has further values such as Start and
        /// Center.
        /// </summary>
        public enum Alignment
        {
            End,
        }

        public static void SetRightTarget(View view, View reference) => view.LayoutParameters["RightTarget"] = reference;

        public static void SetRightRelativeOffset(View view, float value) => view.LayoutParameters["RightRelativeOffset"] = value;

        public static void SetHorizontalAlignment(View view, Alignment value) => view.LayoutParameters["HorizontalAlignment"] = value;
    }

    /// <summary>
    /// The root of a window's view tree.
    /// </summary>
    public class Layer : View
    {
    }
}

namespace Tizen.NUI.BaseComponents
{
    /// <summary>
    /// Only Name here; Tizen's flags also include Role, Description and State.
    /// </summary>
    [Flags]
    public enum AccessibilityReadingInfoTypes
    {
        Name = 1,
    }

    public class GetNameEventArgs : EventArgs
    {
        public string Name { get; set; }
    }

    public class View : BindableObject, IDisposable
    {
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(View));
        public static readonly BindableProperty BackgroundProperty = BindableProperty.Create(nameof(Background), typeof(PropertyMap), typeof(View));
        private static int lastId;
        private readonly List<View> children = new List<View>();
        private string styleName;
        private float positionY;

        public event EventHandler AccessibilityActivated;

        public event EventHandler<GetNameEventArgs> AccessibilityNameRequested;

        public event Func<object, TouchEventArgs, bool> TouchEvent;

        /// <summary>
        /// The id the host's dump shows and a command may name as "#id".
        /// </summary>
        internal int Id { get; } = ++lastId;

        internal View Parent { get; private set; }

        internal IReadOnlyList<View> Children => children;

        internal Dictionary<string, object> LayoutParameters { get; } = new Dictionary<string, object>();

        internal bool IsHidden { get; private set; }

        internal bool IsPositionSet { get; private set; }

        internal AccessibilityReadingInfoTypes ReadingInfoTypes { get; private set; }

        internal override object InheritedBindingContext => Parent?.BindingContext;

        public string Name { get; set; }

        /// <summary>
        /// Takes the current theme's style of that name at once.
        /// </summary>
        public string StyleName
        {
            get => styleName;
            set
            {
                styleName = value;
                ThemeManager.ApplyStyle(this);
            }
        }

        public bool ThemeChangeSensitive { get; set; }

        public Color BackgroundColor
        {
            get => (Color)GetValue(BackgroundColorProperty);
            set => SetValue(BackgroundColorProperty, value);
        }

        public PropertyMap Background
        {
            get => (PropertyMap)GetValue(BackgroundProperty);
            set => SetValue(BackgroundProperty, value);
        }

        public Vector4 CornerRadius { get; set; }

        public VisualTransformPolicyType CornerRadiusPolicy { get; set; }

        public Shadow BoxShadow { get; set; }

        public Size2D Size2D { get; set; }

        public Size2D MaximumSize { get; set; }

        public int WidthSpecification { get; set; }

        public int HeightSpecification { get; set; }

        public LayoutItem Layout { get; set; }

        public Extents Padding { get; set; }

        public float PositionY
        {
            get => positionY;
            set
            {
                positionY = value;
                IsPositionSet = true;
            }
        }

        public float Opacity { get; set; } = 1;

        public bool IsEnabled { get; set; } = true;

        public bool Focusable { get; set; }

        public bool AccessibilityHighlightable { get; set; }

        protected bool Disposed { get; private set; }

        public void Add(View child)
        {
            child.Parent?.Remove(child);
            children.Add(child);
            child.Parent = this;
            child.ApplyBindings();
        }

        public void Remove(View child)
        {
            if (children.Remove(child))
            {
                child.Parent = null;
            }
        }

        public void Show() => IsHidden = false;

        public void Hide() => IsHidden = true;

        public void SetAccessibilityReadingInfoTypes(AccessibilityReadingInfoTypes types) => ReadingInfoTypes = types;

        public void Dispose() => Dispose(DisposeTypes.Explicit);

        /// <summary>
        /// Unbinds the view and detaches it from its parent; its children stay with it.
        /// </summary>
        protected virtual void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }

            Disposed = true;
            ClearBindings();
            Parent?.Remove(this);
        }

        /// <summary>
        /// Applies its own bindings, then those of the children that inherit its context.
        /// </summary>
        internal override void ApplyBindings()
        {
            base.ApplyBindings();
            foreach (var child in children.Where(c => !c.HasOwnBindingContext).ToList())
            {
                child.ApplyBindings();
            }
        }

        /// <summary>
        /// The view and everything under it, in tree order.
        /// </summary>
        internal IEnumerable<View> Tree() => children.ToList().SelectMany(c => c.Tree()).Prepend(this);

        internal string AccessibilityName()
        {
            var name = new GetNameEventArgs();
            AccessibilityNameRequested?.Invoke(this, name);
            return name.Name;
        }

        internal void RaiseAccessibilityActivated() => AccessibilityActivated?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// Calls the touch handlers until one returns true.
        /// </summary>
        internal bool RaiseTouch(TouchEventArgs touch) =>
            TouchEvent?.GetInvocationList().Cast<Func<object, TouchEventArgs, bool>>().Any(handler => handler(this, touch)) ?? false;

        public class TouchEventArgs : EventArgs
        {
            internal TouchEventArgs(Touch touch)
            {
                Touch = touch;
            }

            public Touch Touch { get; }
        }
    }

    public class ImageViewStyle
    {
        public Size2D MaximumSize { get; set; }
    }

    public class TextLabel : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(TextLabel));

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public Color TextColor { get; set; }

        public string FontFamily { get; set; }

        public PropertyMap FontStyle { get; set; }

        public HorizontalAlignment HorizontalAlignment { get; set; }

        public VerticalAlignment VerticalAlignment { get; set; }
    }

    public class ImageView : View
    {
        public static readonly BindableProperty ResourceUrlProperty = BindableProperty.Create(nameof(ResourceUrl), typeof(string), typeof(ImageView));

        public string ResourceUrl
        {
            get => (string)GetValue(ResourceUrlProperty);
            set => SetValue(ResourceUrlProperty, value);
        }
    }
}
