// Part of the stand-in for the Tizen platform: windows, their keys, sizes and orientations.
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public class Key
    {
        internal Key(StateType state, string keyPressedName)
        {
            (State, KeyPressedName) = (state, keyPressedName);
        }

        public enum StateType
        {
            Down,
            Up,
        }

        public StateType State { get; }

        public string KeyPressedName { get; }
    }

    public class Window : IDisposable
    {
        private readonly Layer layer = new Layer();
        private Size2D windowSize;
        private Size2D sizeBeforeMaximize;
        private Position2D positionBeforeMaximize;
        private WindowOrientation orientation;

        public Window()
            : this(Display, new Position2D(0, 0))
        {
        }

        internal Window(Size2D size, Position2D position)
        {
            (windowSize, WindowPosition) = (size, position);
            orientation = Instance?.orientation ?? (Display.Width > Display.Height ? WindowOrientation.Landscape : WindowOrientation.Portrait);
            Instance ??= this;
            Open.Add(this);
        }

        public event EventHandler<KeyEventArgs> KeyEvent;

        public event EventHandler<ResizedEventArgs> Resized;

        public enum WindowOrientation
        {
            Portrait = 0,
            Landscape = 90,
            PortraitInverse = 180,
            LandscapeInverse = 270,
            NoOrientationPreference = -1,
        }

        public static Window Instance { get; private set; }

        /// <summary>
        /// The display's size: screen.width and screen.height from system information, else
        /// 1920 x 1080; swapped when the orientation turns between portrait and landscape.
        /// </summary>
        internal static Size2D Display { get; set; } = ReadDisplay();

        /// <summary>
        /// The open windows, oldest first.
        /// </summary>
        internal static List<Window> Open { get; } = new List<Window>();

        internal IBorderInterface Border { get; set; }

        /// <summary>
        /// Setting another size raises Resized (and the border's OnResized first).
        /// </summary>
        public Size2D WindowSize
        {
            get => windowSize;
            set
            {
                if (windowSize.Width == value.Width && windowSize.Height == value.Height)
                {
                    return;
                }

                windowSize = value;
                Border?.OnResized(value.Width, value.Height);
                Resized?.Invoke(this, new ResizedEventArgs());
            }
        }

        public Size2D Size => WindowSize;

        public Position2D WindowPosition { get; set; }

        public Color BackgroundColor { get; set; }

        internal bool IsTransparent { get; private set; }

        internal List<WindowOrientation> AvailableOrientations { get; private set; }

        public void SetTransparency(bool transparent) => IsTransparent = transparent;

        /// <summary>
        /// The list is only stored, and nothing in this stub consults it, Rotate included; NUI
        /// passes the allowed orientations on to the platform window.
        /// </summary>
        public void SetAvailableOrientations(List<WindowOrientation> orientations) => AvailableOrientations = orientations;

        public WindowOrientation GetCurrentOrientation() => orientation;

        public bool IsMaximized() => sizeBeforeMaximize != null;

        public Layer GetDefaultLayer() => layer;

        public void Add(View view) => layer.Add(view);

        public void Remove(View view) => layer.Remove(view);

        /// <summary>
        /// Dispose here only takes the window out of Open and leaves Instance set; NUI's
        /// Window.Dispose releases the native window.
        /// </summary>
        public void Dispose() => Open.Remove(this);

        /// <summary>
        /// Maximised, the window fills the display; again, it takes back its size and position.
        /// </summary>
        internal void ToggleMaximize()
        {
            if (IsMaximized())
            {
                var size = sizeBeforeMaximize;
                sizeBeforeMaximize = null;
                WindowPosition = positionBeforeMaximize;
                WindowSize = size;
            }
            else
            {
                (sizeBeforeMaximize, positionBeforeMaximize) = (windowSize, WindowPosition);
                WindowPosition = new Position2D(0, 0);
                WindowSize = Display;
            }
        }

        internal void RaiseKey(string name)
        {
            KeyEvent?.Invoke(this, new KeyEventArgs(new Key(Key.StateType.Down, name)));
            KeyEvent?.Invoke(this, new KeyEventArgs(new Key(Key.StateType.Up, name)));
        }

        /// <summary>
        /// Every window takes the orientation, then each raises Resized.
        /// </summary>
        internal static void Rotate(WindowOrientation orientation)
        {
            bool IsPortrait(WindowOrientation o) => o == WindowOrientation.Portrait || o == WindowOrientation.PortraitInverse;
            if (IsPortrait(orientation) != (Display.Height > Display.Width))
            {
                Display = new Size2D(Display.Height, Display.Width);
            }

            var windows = Open.ToArray();
            foreach (var window in windows)
            {
                window.orientation = orientation;
            }

            foreach (var window in windows)
            {
                window.Resized?.Invoke(window, new ResizedEventArgs());
            }
        }

        private static Size2D ReadDisplay()
        {
            bool known = Tizen.System.Information.TryGetValue<int>("tizen.org/feature/screen.width", out var width);
            known &= Tizen.System.Information.TryGetValue<int>("tizen.org/feature/screen.height", out var height);
            return known ? new Size2D(width, height) : new Size2D(1920, 1080);
        }

        public class KeyEventArgs : EventArgs
        {
            internal KeyEventArgs(Key key)
            {
                Key = key;
            }

            public Key Key { get; }
        }

        public class ResizedEventArgs : EventArgs
        {
        }
    }
}
