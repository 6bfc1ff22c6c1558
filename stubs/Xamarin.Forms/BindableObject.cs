// Stand-in for Xamarin.Forms: bindable objects, bindable properties and bindings.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    /// <summary>
    /// Only Default and TwoWay exist in this stub; Xamarin.Forms also has OneWay, OneWayToSource
    /// and OneTime.
    /// </summary>
    public enum BindingMode { Default, TwoWay }

    public abstract class BindingBase
    {
        public BindingMode Mode { get; set; }
    }

    /// <summary>
    /// This stub's Binding carries only Path, Converter, Source and Mode; Xamarin.Forms also has
    /// ConverterParameter, StringFormat, FallbackValue and TargetNullValue.
    /// </summary>
    public sealed class Binding : BindingBase
    {
        public string Path { get; set; }
        public IValueConverter Converter { get; set; }
        public object Source { get; set; }
    }

    public sealed class BindableProperty
    {
        public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);

        BindableProperty(string propertyName, Type returnType, object defaultValue, BindingPropertyChangedDelegate propertyChanged)
        {
            PropertyName = propertyName;
            ReturnType = returnType;
            DefaultValue = defaultValue ?? (returnType.IsValueType ? Activator.CreateInstance(returnType) : null);
            PropertyChanged = propertyChanged;
        }

        public string PropertyName { get; }
        public Type ReturnType { get; }
        public object DefaultValue { get; }
        internal BindingPropertyChangedDelegate PropertyChanged { get; }

        /// <summary>
        /// The declaring type is ignored here; Xamarin.Forms keeps it as the property's
        /// DeclaringType.
        /// </summary>
        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingPropertyChangedDelegate propertyChanged = null) =>
            new BindableProperty(propertyName, returnType, defaultValue, propertyChanged);
    }

    public class BindableObject : INotifyPropertyChanged
    {
        readonly Dictionary<BindableProperty, object> _values = new Dictionary<BindableProperty, object>();
        readonly Dictionary<BindableProperty, BindingExpression> _bindings = new Dictionary<BindableProperty, BindingExpression>();
        object _bindingContext;
        bool _bindingContextSet;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Setting the context raises no PropertyChanged here, unlike Xamarin.Forms, where
        /// BindingContext is itself a bindable property.
        /// </summary>
        public object BindingContext
        {
            get => _bindingContext;
            set
            {
                _bindingContextSet = true;
                ChangeBindingContext(value);
            }
        }

        internal void SetInheritedBindingContext(object value)
        {
            if (!_bindingContextSet)
                ChangeBindingContext(value);
        }

        void ChangeBindingContext(object value)
        {
            if (ReferenceEquals(_bindingContext, value))
                return;
            _bindingContext = value;
            foreach (var binding in new List<BindingExpression>(_bindings.Values))
                binding.Apply();
            OnBindingContextChanged();
        }

        protected virtual void OnBindingContextChanged() { }

        public object GetValue(BindableProperty property) =>
            _values.TryGetValue(property, out var value) ? value : property.DefaultValue;

        public void SetValue(BindableProperty property, object value)
        {
            var old = GetValue(property);
            if (Equals(old, value))
                return;
            _values[property] = value;
            property.PropertyChanged?.Invoke(this, old, value);
            OnPropertyChanged(property.PropertyName);
            if (_bindings.TryGetValue(property, out var binding) && !binding.Applying)
                binding.WriteBack(value);
        }

        public void SetBinding(BindableProperty property, BindingBase binding)
        {
            if (_bindings.TryGetValue(property, out var old))
                old.Unsubscribe();
            // Any binding other than Binding fails this cast in the stub; Xamarin.Forms also
            // accepts other BindingBase kinds.
            var expression = new BindingExpression(this, property, (Binding)binding);
            _bindings[property] = expression;
            expression.Apply();
        }

        /// <summary>Sets a value as XAML or a style gives it: a binding is bound, anything else converted and set.</summary>
        internal void Assign(BindableProperty property, object value)
        {
            if (value is BindingBase binding)
                SetBinding(property, binding);
            else
                SetValue(property, ConvertTo(value, property.ReturnType));
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        internal static object ConvertTo(object value, Type type)
        {
            if (value == null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value))
                return value;
            if (value is string text)
            {
                if (type == typeof(WebViewSource))
                    return new UrlWebViewSource { Url = text };
                if (type == typeof(Color))
                    return Color.FromHex(text);
                if (type.IsEnum)
                    return Enum.Parse(type, text);
            }
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        /// <summary>One binding of one property: follows its source's path and, two-way, writes back.</summary>
        sealed class BindingExpression
        {
            readonly BindableObject _target;
            readonly BindableProperty _property;
            readonly Binding _binding;
            readonly List<(INotifyPropertyChanged Source, PropertyChangedEventHandler Handler)> _subscriptions =
                new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();
            object _leaf;
            PropertyInfo _leafProperty;

            public BindingExpression(BindableObject target, BindableProperty property, Binding binding)
            {
                _target = target;
                _property = property;
                _binding = binding;
            }

            public bool Applying { get; private set; }

            public void Apply()
            {
                object value = _binding.Source ?? _target.BindingContext;
                var sources = new List<INotifyPropertyChanged>();
                _leafProperty = null;
                foreach (var part in string.IsNullOrEmpty(_binding.Path) ? Array.Empty<string>() : _binding.Path.Split('.'))
                {
                    if (value == null)
                        break;
                    // Each path part is looked up as a plain property name, so indexer paths such
                    // as Items[0] are not followed here as they are in Xamarin.Forms.
                    var property = value.GetType().GetProperty(part);
                    if (property == null)
                        return;
                    sources.Add(value as INotifyPropertyChanged);
                    _leaf = value;
                    _leafProperty = property;
                    value = property.GetValue(value);
                }
                Follow(sources);
                if (value == null)
                    value = _property.DefaultValue;
                else if (_binding.Converter != null)
                    value = _binding.Converter.Convert(value, _property.ReturnType, null, CultureInfo.CurrentUICulture);
                Applying = true;
                try
                {
                    _target.SetValue(_property, ConvertTo(value, _property.ReturnType));
                }
                finally
                {
                    Applying = false;
                }
            }

            /// <summary>Listens to each source along the path for its part's changes; kept while the sources stay.</summary>
            void Follow(List<INotifyPropertyChanged> sources)
            {
                if (sources.SequenceEqual(_subscriptions.Select(s => s.Source)))
                    return;
                Unsubscribe();
                var parts = _binding.Path.Split('.');
                for (var i = 0; i < sources.Count; i++)
                {
                    var part = parts[i];
                    PropertyChangedEventHandler handler = (s, e) =>
                    {
                        if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == part)
                            Apply();
                    };
                    if (sources[i] != null)
                        sources[i].PropertyChanged += handler;
                    _subscriptions.Add((sources[i], handler));
                }
            }

            public void WriteBack(object value)
            {
                // The value is written back unconverted and only for an explicit TwoWay mode;
                // Xamarin.Forms applies the converter's ConvertBack and also writes back where a
                // property's default mode is two-way.
                if (_binding.Mode == BindingMode.TwoWay && _leafProperty?.CanWrite == true)
                    _leafProperty.SetValue(_leaf, value);
            }

            public void Unsubscribe()
            {
                foreach (var (source, handler) in _subscriptions)
                    if (source != null)
                        source.PropertyChanged -= handler;
                _subscriptions.Clear();
            }
        }
    }
}
