// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init, the activity that loads the app, and the renderers
// that the app exports, made when their element is first shown.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        /// <summary>Registers the activity's assembly: its [Dependency] classes and its [ExportRenderer] pairs.</summary>
        public static void Init(Context activity, Bundle bundle) => Registrar.RegisterAll(activity.GetType().Assembly);
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        /// <summary>
        /// The old element is dropped and there is no OldElement property, unlike Xamarin.Forms,
        /// whose event args carry both the old and the new element.
        /// </summary>
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) => NewElement = newElement;

        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer
    {
        void SetElement(VisualElement element);
    }

    public class WebViewRenderer : IVisualElementRenderer
    {
        public WebViewRenderer(Context context) => Context = context;

        protected Context Context { get; }
        public global::Android.Webkit.WebView Control { get; private set; }
        public WebView Element { get; private set; }

        public void SetElement(VisualElement element)
        {
            var old = Element;
            Element = (WebView)element;
            OnElementChanged(new ElementChangedEventArgs<WebView>(old, Element));
            // The handler is never taken off an element this renderer had before, unlike
            // Xamarin.Forms, whose renderers unhook the old element when a new one is set.
            Element.PropertyChanged += OnElementPropertyChanged;
            Load();
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<WebView> e) =>
            Control ??= new global::Android.Webkit.WebView(Context);

        void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(WebView.Source))
                Load();
        }

        void Load()
        {
            if (Element.Source is UrlWebViewSource url)
                Control.LoadUrl(url.Url);
            else if (Element.Source is HtmlWebViewSource html)
                Control.LoadDataWithBaseURL(html.BaseUrl, html.Html, "text/html", "UTF-8", null);
        }
    }

    public static class Platform
    {
        static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> Renderers =
            new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();

        public static IVisualElementRenderer GetRenderer(VisualElement element) =>
            Renderers.TryGetValue(element, out var renderer) ? renderer : null;

        /// <summary>Makes the exported renderer of each element under this one that has none yet.</summary>
        internal static void CreateRenderers(Context context, Element element)
        {
            if (element is VisualElement visual && GetRenderer(visual) == null
                && Registrar.GetRendererType(element.GetType()) is Type type)
            {
                var renderer = (IVisualElementRenderer)Activator.CreateInstance(type, context);
                Renderers.Add(visual, renderer);
                renderer.SetElement(visual);
            }
            foreach (var child in new List<Element>(element.LogicalChildren))
                CreateRenderers(context, child);
        }
    }

    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        Application _application;

        /// <summary>Makes the app's pages what the phone shows.</summary>
        protected void LoadApplication(Application application)
        {
            _application = application;
            application.PageAppearing += (sender, page) => Platform.CreateRenderers(this, page);
            if (application.MainPage != null)
                Platform.CreateRenderers(this, application.MainPage);
        }

        public override void OnBackPressed()
        {
            if (_application?.MainPage?.SendBackButtonPressed() != true)
                base.OnBackPressed();
        }
    }
}
