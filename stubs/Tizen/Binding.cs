// Part of the stand-in for the Tizen platform: bindable properties, one-way bindings to a binding
// context, commands and data templates.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

namespace Tizen.NUI.Binding
{
    /// <summary>
    /// Tizen's enum also has Default, OneWayToSource and OneTime; in this stub, every binding
    /// copies only from source to target, whatever the mode.
    /// </summary>
    public enum BindingMode
    {
        TwoWay,
        OneWay,
    }

    public class BindableProperty
    {
        private BindableProperty(object defaultValue, BindingPropertyChangedDelegate propertyChanged, CreateDefaultValueDelegate defaultValueCreator)
        {
            DefaultValue = defaultValue;
            PropertyChanged = propertyChanged;
            DefaultValueCreator = defaultValueCreator;
        }

        public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);

        public delegate object CreateDefaultValueDelegate(BindableObject bindable);

        internal object DefaultValue { get; }

        internal BindingPropertyChangedDelegate PropertyChanged { get; }

        internal CreateDefaultValueDelegate DefaultValueCreator { get; }

        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null, BindingMode defaultBindingMode = BindingMode.OneWay, Delegate validateValue = null, BindingPropertyChangedDelegate propertyChanged = null, Delegate propertyChanging = null, Delegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
        {
            // Only the default value, the changed callback and the default-value creator are kept.
            // The binding mode and the validate, changing and coerce delegates are ignored, unlike
            // in NUI, which applies them.
            return new BindableProperty(defaultValue, propertyChanged, defaultValueCreator);
        }
    }

    /// <summary>
    /// Holds property values and one-way bindings from the binding context's properties.
    /// </summary>
    public class BindableObject
    {
        private readonly Dictionary<BindableProperty, object> values = new Dictionary<BindableProperty, object>();
        private readonly List<Binding> bindings = new List<Binding>();
        private object bindingContext;

        /// <summary>
        /// Its own context, else the one it inherits (a view's parent's).
        /// </summary>
        public object BindingContext
        {
            get => bindingContext ?? InheritedBindingContext;
            set
            {
                bindingContext = value;
                ApplyBindings();
            }
        }

        internal bool HasOwnBindingContext => bindingContext != null;

        internal virtual object InheritedBindingContext => null;

        /// <summary>
        /// What the property's defaultValueCreator returns when it has one, else the stored value.
        /// </summary>
        public object GetValue(BindableProperty property)
        {
            if (property.DefaultValueCreator != null)
            {
                return property.DefaultValueCreator(this);
            }

            return values.TryGetValue(property, out var value) ? value : property.DefaultValue;
        }

        public void SetValue(BindableProperty property, object value)
        {
            var oldValue = GetValue(property);
            values[property] = value;
            if (!Equals(oldValue, value))
            {
                property.PropertyChanged?.Invoke(this, oldValue, value);
            }
        }

        /// <summary>
        /// Sets the property from the binding context's property named path, now and whenever the
        /// context reports that it changed.
        /// </summary>
        public void SetBinding(BindableProperty targetProperty, string path)
        {
            var binding = new Binding(this, targetProperty, path);
            bindings.Add(binding);
            binding.Attach(BindingContext);
        }

        /// <summary>
        /// Follows a change of the effective binding context.
        /// </summary>
        internal virtual void ApplyBindings()
        {
            var context = BindingContext;
            foreach (var binding in bindings)
            {
                binding.Attach(context);
            }
        }

        internal void ClearBindings()
        {
            foreach (var binding in bindings)
            {
                binding.Attach(null);
            }

            bindings.Clear();
        }

        private class Binding
        {
            private readonly BindableObject target;
            private readonly BindableProperty property;
            private readonly string path;
            private object source;

            internal Binding(BindableObject target, BindableProperty property, string path)
            {
                (this.target, this.property, this.path) = (target, property, path);
            }

            internal void Attach(object context)
            {
                if (ReferenceEquals(source, context))
                {
                    return;
                }

                if (source is INotifyPropertyChanged oldSource)
                {
                    oldSource.PropertyChanged -= OnSourceChanged;
                }

                source = context;
                if (source is INotifyPropertyChanged newSource)
                {
                    newSource.PropertyChanged += OnSourceChanged;
                }

                Update();
            }

            private void OnSourceChanged(object sender, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == path)
                {
                    Update();
                }
            }

            private void Update()
            {
                var sourceProperty = source?.GetType().GetProperty(path);
                if (sourceProperty != null)
                {
                    target.SetValue(property, sourceProperty.GetValue(source));
                }
            }
        }
    }

    public class Command : ICommand
    {
        private readonly Action<object> execute;

        public Command(Action<object> execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => execute(parameter);
    }

    public class DataTemplate
    {
        private readonly Func<object> loadTemplate;

        public DataTemplate(Func<object> loadTemplate)
        {
            this.loadTemplate = loadTemplate;
        }

        internal object CreateContent() => loadTemplate();
    }
}
