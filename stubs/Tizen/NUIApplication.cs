// Part of the stand-in for the Tizen platform: the application host. Run creates the default
// window, starts the program, then reads host commands from standard input (see the README).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Tizen.Applications;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

namespace Tizen.NUI
{
    public class NUIApplication : Application
    {
        internal const string LightThemeId = "org.tizen.default-light-theme";
        internal const string DarkThemeId = "org.tizen.default-dark-theme";

        private static readonly Dictionary<string, Window.WindowOrientation> Orientations = new Dictionary<string, Window.WindowOrientation>
        {
            ["portrait"] = Window.WindowOrientation.Portrait,
            ["landscape"] = Window.WindowOrientation.Landscape,
            ["portrait-inverse"] = Window.WindowOrientation.PortraitInverse,
            ["landscape-inverse"] = Window.WindowOrientation.LandscapeInverse,
        };

        private readonly Size2D windowSize;
        private readonly Position2D windowPosition;
        private readonly IBorderInterface border;
        private bool exiting;

        // Touch time in milliseconds, as Touch.GetTime() reports it.
        private uint time;

        public NUIApplication(ThemeOptions option)
            : this(null, null, option, null)
        {
        }

        public NUIApplication(Size2D windowSize, Position2D windowPosition, ThemeOptions option, IBorderInterface borderInterface)
        {
            (this.windowSize, this.windowPosition, border) = (windowSize, windowPosition, borderInterface);
            ThemeManager.PlatformThemeId = option == ThemeOptions.PlatformThemeEnabled ? LightThemeId : null;
        }

        public enum ThemeOptions
        {
            None,
            PlatformThemeEnabled,
        }

        /// <summary>
        /// The arguments are ignored in this stub, while Tizen hands them to the native application
        /// framework.
        /// </summary>
        public void Run(string[] args)
        {
            var window = new Window(windowSize ?? Window.Display, windowPosition ?? new Position2D(0, 0));
            if (border != null)
            {
                AttachBorder(window);
            }

            OnCreate();
            OnResume();
            Animation.FinishPlayed();
            string line;
            while (!exiting && (line = Console.ReadLine()) != null && line.Trim() != "exit")
            {
                Execute(line.Trim());
                Animation.FinishPlayed();
            }

            OnPause();
            OnTerminate();
        }

        /// <summary>
        /// Ends the command loop after the current command.
        /// </summary>
        public override void Exit() => exiting = true;

        protected virtual void OnCreate()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnTerminate()
        {
        }

        private void AttachBorder(Window window)
        {
            var frame = new View();
            var bottom = new View();
            frame.Add(bottom);
            window.Add(frame);
            window.Border = border;
            border.BorderWindow = window;
            border.CreateBorderView(frame);
            border.CreateBottomBorderView(bottom);
        }

        private void Execute(string line)
        {
            var words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return;
            }

            var argument = words.Length > 1 ? words[1].Trim() : null;
            switch (words[0])
            {
                case "dump":
                    Dump();
                    return;
                case "pause":
                    OnPause();
                    return;
                case "resume":
                    OnResume();
                    return;
                case "key" when argument != null:
                    Window.Instance.RaiseKey(argument);
                    return;
                case "touch" when Find(argument) is View target:
                    Touch(target, 100);
                    return;
                case "longpress" when Find(argument) is View target:
                    Touch(target, 1000);
                    return;
                case "activate" when Find(argument) is View target:
                    target.RaiseAccessibilityActivated();
                    return;
                case "rotate" when Orientations.TryGetValue(argument ?? string.Empty, out var orientation):
                    Window.Rotate(orientation);
                    return;
                case "theme" when argument == "light" || argument == "dark":
                    ThemeManager.ChangePlatformTheme(argument == "light" ? LightThemeId : DarkThemeId);
                    return;
                case "install" when File.Exists(Path.Combine(argument ?? string.Empty, Package.Manifest)):
                    PackageManager.Install(argument);
                    return;
                case "uninstall" when argument != null && Directory.Exists(Path.Combine(Package.Root, argument)):
                    PackageManager.Uninstall(argument);
                    return;
            }

            Console.WriteLine("error: unknown or incomplete command: " + line);
        }

        /// <summary>
        /// The view with that "#id", else the first, newest window first and in tree order, whose
        /// text, name, accessibility name or image file name is the target.
        /// </summary>
        private static View Find(string target)
        {
            for (int i = Window.Open.Count - 1; target != null && i >= 0; i--)
            {
                foreach (var view in Window.Open[i].GetDefaultLayer().Tree())
                {
                    if ("#" + view.Id == target || view.Name == target || Text(view) == target || view.AccessibilityName() == target ||
                        (view is ImageView image && image.ResourceUrl != null && Path.GetFileName(image.ResourceUrl) == target))
                    {
                        return view;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Down, then Up after the duration.
        /// </summary>
        private void Touch(View target, uint duration)
        {
            Dispatch(target, PointStateType.Down);
            time += duration;
            Dispatch(target, PointStateType.Up);
            time += 1000;
        }

        /// <summary>
        /// The touch goes to the target's handlers, then to its parents' until one returns true;
        /// a button takes it, clicked on Up when enabled, and an item of a collection view becomes
        /// its selected item.
        /// </summary>
        private void Dispatch(View target, PointStateType state)
        {
            var touch = new View.TouchEventArgs(new Touch(state, time));
            for (var view = target; view != null; view = view.Parent)
            {
                if (view.RaiseTouch(touch))
                {
                    return;
                }

                if (view is Button button)
                {
                    if (state == PointStateType.Up && button.IsEnabled)
                    {
                        button.Click();
                    }

                    return;
                }

                if (view is RecyclerViewItem item && item.Parent is CollectionView list && item != list.Header)
                {
                    if (state == PointStateType.Up)
                    {
                        list.SelectedItem = item.BindingContext;
                    }

                    return;
                }
            }
        }

        /// <summary>
        /// Prints every open window and its view tree, one line a view.
        /// </summary>
        private static void Dump()
        {
            foreach (var window in Window.Open.ToList())
            {
                Console.WriteLine($"window {window.WindowSize.Width} x {window.WindowSize.Height} at {window.WindowPosition.X}, {window.WindowPosition.Y} {window.GetCurrentOrientation()}{(window.IsTransparent ? " transparent" : string.Empty)}");
                foreach (var view in window.GetDefaultLayer().Children)
                {
                    Dump(view, 1);
                }
            }
        }

        private static void Dump(View view, int depth)
        {
            Console.WriteLine(new string(' ', depth * 2) + Describe(view));
            foreach (var child in view.Children)
            {
                Dump(child, depth + 1);
            }
        }

        private static string Describe(View view)
        {
            var text = new StringBuilder("#" + view.Id + " " + view.GetType().Name);
            void Show(string name, object value)
            {
                if (value != null)
                {
                    text.Append(' ').Append(name).Append('=').Append(value);
                }
            }

            Show("Name", view.Name);
            Show("StyleName", view.StyleName);
            Show("Text", Text(view) == null ? null : "\"" + Text(view) + "\"");
            Show("ResourceUrl", (view as ImageView)?.ResourceUrl);
            Show("Size", view.Size2D);
            Show("PositionY", view.IsPositionSet ? (object)view.PositionY : null);
            Show("Opacity", view.Opacity != 1 ? (object)view.Opacity : null);
            Show("hidden", view.IsHidden ? "true" : null);
            Show("IsEnabled", view.IsEnabled ? null : "false");
            Show("BackgroundColor", view.BackgroundColor);
            Show("TextColor", (view as TextLabel)?.TextColor);
            Show("Background", view.Background?.Describe());
            Show("BoxShadow", view.BoxShadow?.Color);
            Show("AccessibilityName", view.AccessibilityName());
            return text.ToString();
        }

        private static string Text(View view) => (view as TextLabel)?.Text ?? (view as Button)?.Text;
    }
}
