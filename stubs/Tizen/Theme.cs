// Part of the stand-in for the Tizen platform: themes read from XAML files, and the theme manager.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Xaml;

namespace Tizen.NUI
{
    /// <summary>
    /// Each element with an x:Key is a style; its other attributes are the values it sets.
    /// </summary>
    public class Theme
    {
        private readonly Dictionary<string, Dictionary<string, string>> styles = new Dictionary<string, Dictionary<string, string>>();

        public Theme(string xamlFile)
        {
            XDocument document;
            try
            {
                document = XDocument.Load(xamlFile, LoadOptions.SetLineInfo);
            }
            catch (XmlException e)
            {
                throw new XamlParseException(e.Message, new LineInfo(e.LineNumber, e.LinePosition));
            }

            Id = (string)document.Root.Attribute("Id");
            foreach (var element in document.Root.Descendants())
            {
                var key = element.Attributes().FirstOrDefault(a => a.Name.LocalName == "Key" && a.Name.Namespace != XNamespace.None);
                if (key != null)
                {
                    styles[key.Value] = element.Attributes().Where(a => a.Name.Namespace == XNamespace.None).ToDictionary(a => a.Name.LocalName, a => a.Value);
                }
            }
        }

        internal string Id { get; }

        /// <summary>
        /// Sets the values of the view's style, when this theme has it.
        /// </summary>
        internal void ApplyTo(View view)
        {
            if (view.StyleName == null || !styles.TryGetValue(view.StyleName, out var style))
            {
                return;
            }

            foreach (var (name, value) in style)
            {
                var property = view.GetType().GetProperty(name);
                if (property?.CanWrite == true)
                {
                    property.SetValue(view, property.PropertyType == typeof(Color) ? Color.Parse(value) : Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture));
                }
            }
        }

        private class LineInfo : IXmlLineInfo
        {
            internal LineInfo(int lineNumber, int linePosition)
            {
                (LineNumber, LinePosition) = (lineNumber, linePosition);
            }

            public int LineNumber { get; }

            public int LinePosition { get; }

            public bool HasLineInfo() => true;
        }
    }

    public class ThemeChangedEventArgs : EventArgs
    {
        internal ThemeChangedEventArgs(string themeId, string platformThemeId, bool isPlatformThemeChanged)
        {
            (ThemeId, PlatformThemeId, IsPlatformThemeChanged) = (themeId, platformThemeId, isPlatformThemeChanged);
        }

        public string ThemeId { get; }

        public string PlatformThemeId { get; }

        public bool IsPlatformThemeChanged { get; }
    }

    public static class ThemeManager
    {
        private static Theme current;

        public static event EventHandler<ThemeChangedEventArgs> ThemeChanged;

        /// <summary>
        /// Null unless the program enabled the platform theme.
        /// </summary>
        public static string PlatformThemeId { get; internal set; }

        /// <summary>
        /// Makes the theme current and re-styles the theme-sensitive views of every window.
        /// </summary>
        public static void ApplyTheme(Theme theme)
        {
            current = theme;
            foreach (var view in Window.Open.ToList().SelectMany(w => w.GetDefaultLayer().Tree()))
            {
                if (view.ThemeChangeSensitive)
                {
                    theme.ApplyTo(view);
                }
            }

            ThemeChanged?.Invoke(null, new ThemeChangedEventArgs(theme.Id, PlatformThemeId, false));
        }

        internal static void ApplyStyle(View view) => current?.ApplyTo(view);

        internal static void ChangePlatformTheme(string platformThemeId)
        {
            PlatformThemeId = platformThemeId;
            ThemeChanged?.Invoke(null, new ThemeChangedEventArgs(platformThemeId, platformThemeId, true));
        }
    }
}

namespace Tizen.NUI.Xaml
{
    public class XamlParseException : Exception
    {
        public XamlParseException(string message, IXmlLineInfo xmlInfo)
            : base(message)
        {
            XmlInfo = xmlInfo;
        }

        public IXmlLineInfo XmlInfo { get; }
    }
}
