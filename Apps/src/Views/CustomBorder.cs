/*
 * Customizes the frame drawn around a resizable window. CreateBorderView rounds and tints the
 * frame and stores it. CreateBottomBorderView fills the bottom strip with maximize, close and two
 * corner resize icons, each wired to touch handlers and accessibility names. OnResized then swaps
 * the maximize icon's image depending on whether the window is maximized. OnResized does nothing
 * until CreateBorderView has stored a view.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

namespace Apps.Views
{
    /// <summary>
    /// This class is an extension over the default border.
    /// It is resposible to support the frame for application which is used to resize the application.
    /// </summary>
    internal class CustomBorder : DefaultBorder
    {
        /// <summary>
        /// Creates the default border view.
        /// </summary>
        /// <param name="borderView"></param>
        public override void CreateBorderView(View borderView)
        {
            // Storing the view is what lets OnResized and UpdateIcons run, since both skip their
            // work while it is null.
            this.borderView = borderView;
            this.borderView.CornerRadius = new Vector4(0.03f, 0.03f, 0.03f, 0.03f);
            // With the relative policy the 0.03 radii scale with the view's size instead of being
            // fixed pixel values.
            this.borderView.CornerRadiusPolicy = VisualTransformPolicyType.Relative;
            // White at 30 percent alpha makes the frame translucent over the content behind it.
            this.borderView.BackgroundColor = new Color(1, 1, 1, 0.3f);
        }

        /// <summary>
        /// Creates and configures the bottom border view with icons for maximize, close, and resize.
        /// </summary>
        /// <param name="bottomView">Bottom Border container</param>
        /// <returns></returns>
        public override bool CreateBottomBorderView(View bottomView)
        {
            if (bottomView == null)
            {
                // No icons are created in this case, so the icon fields stay null and UpdateIcons
                // skips the image swap.
                return false;
            }

            bottomView.Layout = new RelativeLayout();
            maximalizeIcon = new ImageView
            {
                Focusable = true,
                ResourceUrl = Common.Resources.GetImagePath() + "/maximalize.png",
                AccessibilityHighlightable = true,
            };
            // Screen reader activation triggers the same maximize action as a touch.
            maximalizeIcon.AccessibilityActivated += (s, e) => this.MaximizeBorderWindow();
            maximalizeIcon.AccessibilityNameRequested += (s, e) =>
                e.Name = "Maximize";
  
            closeIcon = new ImageView
            {
                Focusable = true,
                ResourceUrl = Common.Resources.GetImagePath() + "/close.png",
                AccessibilityHighlightable = true,
            };
            closeIcon.AccessibilityActivated += (s, e) => this.CloseBorderWindow();
            closeIcon.AccessibilityNameRequested += (s, e) =>
                e.Name = "Close";

            leftCornerIcon = new ImageView
            {
                Focusable = true,
                ResourceUrl =  Common.Resources.GetImagePath() + "/leftCorner.png",
                AccessibilityHighlightable = true,
            };
            // Only a name is set here, with no activation handler, so resizing from this corner is
            // reached through its touch handler alone.
            leftCornerIcon.AccessibilityNameRequested += (s, e) =>
                e.Name = "Resize";

            rightCornerIcon = new ImageView
            {
                Focusable = true,
                ResourceUrl = Common.Resources.GetImagePath() + "/rightCorner.png",
                AccessibilityHighlightable = true,
            };
            rightCornerIcon.AccessibilityNameRequested += (s, e) =>
                e.Name = "Resize";

            // The layout chains right to left: the right corner icon is aligned to the end with
            // offset 1, close sits against its left side, and maximize sits against close. The
            // left corner icon has no target, so it stays at the start of the strip.
            RelativeLayout.SetRightTarget(maximalizeIcon, closeIcon);
            RelativeLayout.SetRightRelativeOffset(maximalizeIcon, 0);
            RelativeLayout.SetHorizontalAlignment(maximalizeIcon, RelativeLayout.Alignment.End);
            RelativeLayout.SetRightTarget(closeIcon, rightCornerIcon);
            RelativeLayout.SetRightRelativeOffset(closeIcon, 0);
            RelativeLayout.SetHorizontalAlignment(closeIcon, RelativeLayout.Alignment.End);
            RelativeLayout.SetRightRelativeOffset(rightCornerIcon, 1);
            RelativeLayout.SetHorizontalAlignment(rightCornerIcon, RelativeLayout.Alignment.End);

            bottomView.Add(leftCornerIcon);
            bottomView.Add(maximalizeIcon);
            bottomView.Add(closeIcon);
            bottomView.Add(rightCornerIcon);

            // The handlers come from the DefaultBorder base, which carries out maximize, close and
            // corner resizing.
            maximalizeIcon.TouchEvent += this.OnMaximizeIconTouched;
            closeIcon.TouchEvent += this.OnCloseIconTouched;
            leftCornerIcon.TouchEvent += this.OnLeftBottomCornerIconTouched;
            rightCornerIcon.TouchEvent += this.OnRightBottomCornerIconTouched;
            // Restricting reading info to Name makes the screen reader announce only the names set
            // above.
            maximalizeIcon.SetAccessibilityReadingInfoTypes(AccessibilityReadingInfoTypes.Name);
            closeIcon.SetAccessibilityReadingInfoTypes(AccessibilityReadingInfoTypes.Name);
            leftCornerIcon.SetAccessibilityReadingInfoTypes(AccessibilityReadingInfoTypes.Name);
            rightCornerIcon.SetAccessibilityReadingInfoTypes(AccessibilityReadingInfoTypes.Name);
            return true;
        }

        /// <summary>
        /// Called when the border components occupy the surface. It is responsible to update the icons.
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public override void OnResized(int width, int height)
        {
            // Checking for the stored view keeps resize events that arrive before CreateBorderView
            // from updating icons.
            if (borderView != null)
            {
                base.OnResized(width, height);
                UpdateIcons();
            }
        }

        /// <summary>
        /// It is used to update the custom actions based of the state of the icons.
        /// </summary>
        private void UpdateIcons()
        {
            if (BorderWindow != null && borderView != null)
            {
                // A maximized window shows the small window image so the icon offers a restore,
                // and otherwise it shows the maximize image.
                if (BorderWindow.IsMaximized())
                {
                    if (maximalizeIcon != null)
                    {
                        maximalizeIcon.ResourceUrl = Common.Resources.GetImagePath() + "/smallwindow.png";
                    }
                }
                else
                {
                    if (maximalizeIcon != null)
                    {
                        maximalizeIcon.ResourceUrl = Common.Resources.GetImagePath() + "/maximalize.png";
                    }
                }
            }
        }

        private ImageView maximalizeIcon;
        private ImageView closeIcon;
        private ImageView leftCornerIcon;
        private ImageView rightCornerIcon;
        private View borderView;
    }
}
