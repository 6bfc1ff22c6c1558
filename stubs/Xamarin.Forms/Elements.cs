// Stand-in for Xamarin.Forms: the element tree, the views and layouts the app's XAML and code use. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms.Xaml;

[assembly: Xamarin.Forms.XmlnsDefinition("http://xamarin.com/schemas/2014/forms", "Xamarin.Forms")]

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class XmlnsDefinitionAttribute : Attribute
    {
        public XmlnsDefinitionAttribute(string xmlNamespace, string clrNamespace)
        {
            XmlNamespace = xmlNamespace;
            ClrNamespace = clrNamespace;
        }

        public string XmlNamespace { get; }
        public string ClrNamespace { get; }
    }

    /// <summary>Names the property that a XAML element's content goes to.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) => Name = name;

        public string Name { get; }
    }

    public class Element : BindableObject
    {
        public Element Parent { get; set; }

        public virtual IEnumerable<Element> LogicalChildren => Enumerable.Empty<Element>();

        protected void InitializeComponent() => XamlLoader.Load(this);

        protected override void OnBindingContextChanged()
        {
            foreach (var child in LogicalChildren)
                child.SetInheritedBindingContext(BindingContext);
        }

        internal static IEnumerable<Element> Only(Element child) => child == null ? Enumerable.Empty<Element>() : new[] { child };

        internal T Adopt<T>(T child) where T : Element
        {
            if (child != null)
            {
                child.Parent = this;
                child.SetInheritedBindingContext(BindingContext);
            }
            return child;
        }

        /// <summary>Tells the application holding this element that the pages shown may have changed.</summary>
        internal void PagesChanged()
        {
            for (var element = this; element != null; element = element.Parent)
                (element as Application)?.UpdateShownPage();
        }
    }

    /// <summary>A list whose items are handed to its owner as they are added.</summary>
    sealed class ChildList<T> : Collection<T>
    {
        readonly Action<T> _added;

        public ChildList(Action<T> added) => _added = added;

        /// <summary>
        /// Only inserts reach the owner: an item removed or replaced keeps its Parent here, while
        /// Xamarin.Forms clears it.
        /// </summary>
        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            _added(item);
        }
    }

    public class ResourceDictionary : Dictionary<string, object> { }

    public class VisualElement : Element
    {
        public static readonly BindableProperty IsVisibleProperty =
            BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VisualElement), true);

        Style _style;

        public VisualElement() =>
            Behaviors = new ChildList<Behavior>(behavior => behavior.AttachTo(this));

        public bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }

        /// <summary>
        /// These are plain properties in this stub, so a binding on them is dropped; in
        /// Xamarin.Forms they are bindable properties.
        /// </summary>
        public Color BackgroundColor { get; set; }
        public double Opacity { get; set; } = 1;
        public ResourceDictionary Resources { get; } = new ResourceDictionary();
        public IList<Behavior> Behaviors { get; }

        public Style Style
        {
            get => _style;
            set
            {
                _style = value;
                // A null style throws here; Xamarin.Forms accepts null, and a new style there also
                // removes the old one's values, which stay here.
                foreach (var setter in value.Setters)
                    Assign(setter.Property, setter.Value);
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var behavior in Behaviors)
                behavior.SetInheritedBindingContext(BindingContext);
        }
    }

    public class View : VisualElement
    {
        public View() => GestureRecognizers = new ChildList<GestureRecognizer>(recognizer => Adopt(recognizer));

        public IList<GestureRecognizer> GestureRecognizers { get; }
    }

    public class GestureRecognizer : Element { }

    public sealed class TapGestureRecognizer : GestureRecognizer
    {
        public event EventHandler Tapped;

        public void SendTapped(View sender) => Tapped?.Invoke(sender, EventArgs.Empty);
    }

    public abstract class Behavior : BindableObject
    {
        /// <summary>
        /// No detach step exists in this stub: removing a behavior from the list never reaches it,
        /// whereas Xamarin.Forms calls OnDetachingFrom.
        /// </summary>
        internal abstract void AttachTo(BindableObject bindable);
    }

    public abstract class Behavior<T> : Behavior where T : BindableObject
    {
        internal override void AttachTo(BindableObject bindable)
        {
            // Xamarin.Forms does not pass a view's BindingContext on to its behaviors; this stub
            // does, here and on each later change.
            SetInheritedBindingContext(bindable.BindingContext);
            OnAttachedTo((T)bindable);
        }

        protected virtual void OnAttachedTo(T bindable) { }
    }

    /// <summary>
    /// Xamarin.Forms Style takes a TargetType in its constructor; here the loader reads TargetType
    /// from the XAML instead.
    /// </summary>
    [ContentProperty(nameof(Setters))]
    public sealed class Style
    {
        public IList<Setter> Setters { get; } = new List<Setter>();
    }

    public sealed class Setter
    {
        public BindableProperty Property { get; set; }
        public object Value { get; set; }
    }

    [ContentProperty(nameof(Children))]
    public abstract class Layout<T> : View where T : View
    {
        protected Layout() => Children = new ChildList<T>(child => Adopt(child));

        public IList<T> Children { get; }
        public override IEnumerable<Element> LogicalChildren => Children;
    }

    public class Grid : Layout<View> { }

    public class StackLayout : Layout<View> { }

    public class AbsoluteLayout : Layout<View> { }

    public struct Rectangle
    {
        /// <summary>
        /// The arguments are discarded; the Xamarin.Forms Rectangle keeps X, Y, Width and Height.
        /// </summary>
        public Rectangle(double x, double y, double width, double height) { }
    }

    [Flags]
    public enum AbsoluteLayoutFlags { PositionProportional = 3, All = 15 }

    public static class AbsoluteLayoutExtensions
    {
        /// <summary>Adds a child to an AbsoluteLayout; its bounds only matter to drawing.</summary>
        public static void Add(this IList<View> children, View view, Rectangle bounds, AbsoluteLayoutFlags flags) =>
            children.Add(view);
    }

    [ContentProperty(nameof(Content))]
    public class ContentView : View
    {
        View _content;

        public View Content
        {
            get => _content;
            set => _content = Adopt(value);
        }

        public override IEnumerable<Element> LogicalChildren => Only(_content);
    }

    public class Frame : ContentView { }

    public class ScrollView : ContentView { }

    public class Label : View
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(Label));

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }
    }

    public class ActivityIndicator : View
    {
        public bool IsRunning { get; set; }
        public Color Color { get; set; }
    }

    public class BoxView : View { }

    public struct Color
    {
        readonly string _value;

        Color(string value) => _value = value;

        public static Color LightGray => new Color(nameof(LightGray));

        /// <summary>Keeps the colour as written (a hex value or a name); nothing is drawn.</summary>
        public static Color FromHex(string hex) => new Color(hex);

        public override string ToString() => _value;
    }

    public abstract class WebViewSource { }

    public sealed class UrlWebViewSource : WebViewSource
    {
        public string Url { get; set; }
    }

    public sealed class HtmlWebViewSource : WebViewSource
    {
        public string BaseUrl { get; set; }
        public string Html { get; set; }
    }

    public class WebView : View
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(WebViewSource), typeof(WebView));

        public WebViewSource Source
        {
            get => (WebViewSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }
    }

    public sealed class DataTemplate
    {
        readonly Func<object> _loadTemplate;

        public DataTemplate(Func<object> loadTemplate) => _loadTemplate = loadTemplate;

        public object CreateContent() => _loadTemplate();
    }

    public abstract class Cell : Element { }

    [ContentProperty(nameof(View))]
    public class ViewCell : Cell
    {
        View _view;

        public View View
        {
            get => _view;
            set => _view = Adopt(value);
        }

        public override IEnumerable<Element> LogicalChildren => Only(_view);
    }

    public sealed class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object item) => Item = item;

        public object Item { get; }
    }

    public class ListView : View
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ListView),
                propertyChanged: (bindable, oldValue, newValue) => ((ListView)bindable).MakeCells());

        readonly List<Cell> _cells = new List<Cell>();
        DataTemplate _itemTemplate;

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => _itemTemplate;
            set
            {
                _itemTemplate = value;
                MakeCells();
            }
        }

        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        public override IEnumerable<Element> LogicalChildren => _cells;

        /// <summary>The platform's report that the user tapped a row.</summary>
        public void NotifyRowTapped(Cell cell) =>
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(cell.BindingContext));

        /// <summary>
        /// Cells are rebuilt only when ItemsSource or ItemTemplate is set; changes inside an
        /// observable collection are not followed here, as they are in Xamarin.Forms.
        /// </summary>
        void MakeCells()
        {
            _cells.Clear();
            if (ItemTemplate == null || ItemsSource == null)
                return;
            foreach (var item in ItemsSource)
            {
                var cell = (Cell)ItemTemplate.CreateContent();
                cell.BindingContext = item;
                _cells.Add(Adopt(cell));
            }
        }
    }
}
