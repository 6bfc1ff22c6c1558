// Stand-in for Xamarin.Forms: the application, its pages and their containers, alerts and DependencyService.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public class Application : Element
    {
        Page _mainPage;
        Page _shownPage;

        public Application() => Current = this;

        public static Application Current { get; set; }

        public ResourceDictionary Resources { get; } = new ResourceDictionary();

        public Page MainPage
        {
            get => _mainPage;
            set
            {
                _mainPage = value;
                value.Parent = this;
                UpdateShownPage();
            }
        }

        /// <summary>Raised when a page becomes the one shown.</summary>
        public event EventHandler<Page> PageAppearing;

        internal void UpdateShownPage()
        {
            var page = MainPage;
            while (page is FlyoutPage || page is NavigationPage)
                page = page is FlyoutPage flyout ? flyout.Detail : ((NavigationPage)page).CurrentPage;
            if (page == _shownPage)
                return;
            var old = _shownPage;
            _shownPage = page;
            old?.SendDisappearing();
            if (page == null)
                return;
            page.SendAppearing();
            PageAppearing?.Invoke(this, page);
        }
    }

    public class Page : VisualElement
    {
        public string Title { get; set; }

        public IPlatformElementConfiguration<T, Page> On<T>() where T : IConfigPlatform => new PlatformConfiguration<T, Page>();

        public Task DisplayAlert(string title, string message, string cancel) => DisplayAlert(title, message, null, cancel);

        /// <summary>Hands the alert to the handler the platform registered; completes with the user's answer.</summary>
        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            var alert = new AlertArguments(title, message, accept, cancel);
            AlertArguments.Handler?.Invoke(alert);
            return alert.Result.Task;
        }

        protected virtual void OnAppearing() { }

        protected virtual void OnDisappearing() { }

        protected virtual bool OnBackButtonPressed() => false;

        internal void SendAppearing() => OnAppearing();

        internal void SendDisappearing() => OnDisappearing();

        /// <summary>The platform's back button; true where the page handled it.</summary>
        public bool SendBackButtonPressed() => OnBackButtonPressed();
    }

    [ContentProperty(nameof(Content))]
    public class ContentPage : Page
    {
        View _content;

        public View Content
        {
            get => _content;
            set => _content = Adopt(value);
        }

        public override IEnumerable<Element> LogicalChildren => Only(_content);
    }

    public sealed class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(Page page) => Page = page;

        public Page Page { get; }
    }

    /// <summary>
    /// This stub has no constructor taking a root page, which Xamarin.Forms NavigationPage offers.
    /// </summary>
    public class NavigationPage : Page
    {
        readonly List<Page> _stack = new List<Page>();

        public IReadOnlyList<Page> NavigationStack => _stack;
        public Page CurrentPage => _stack.LastOrDefault();
        public override IEnumerable<Element> LogicalChildren => _stack;

        public event EventHandler<NavigationEventArgs> Popped;

        /// <summary>Whether the page shows a navigation bar; only drawing reads it.</summary>
        public static void SetHasNavigationBar(BindableObject page, bool value) { }

        /// <summary>
        /// The push completes at once and raises no Pushed event; Xamarin.Forms has a Pushed event
        /// and can animate.
        /// </summary>
        public Task PushAsync(Page page)
        {
            _stack.Add(Adopt(page));
            PagesChanged();
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync()
        {
            if (_stack.Count < 2)
                return Task.FromResult<Page>(null);
            var page = _stack[_stack.Count - 1];
            _stack.RemoveAt(_stack.Count - 1);
            PagesChanged();
            Popped?.Invoke(this, new NavigationEventArgs(page));
            return Task.FromResult(page);
        }

        protected override bool OnBackButtonPressed()
        {
            if (CurrentPage?.SendBackButtonPressed() == true)
                return true;
            if (_stack.Count < 2)
                return false;
            PopAsync();
            return true;
        }
    }

    public class FlyoutPage : Page
    {
        Page _flyout;
        Page _detail;

        /// <summary>
        /// IsPresented is a plain property here; in Xamarin.Forms it is bindable and raises change
        /// notifications.
        /// </summary>
        public bool IsPresented { get; set; }

        public Page Flyout
        {
            get => _flyout;
            set => _flyout = Adopt(value);
        }

        public Page Detail
        {
            get => _detail;
            set
            {
                _detail = Adopt(value);
                PagesChanged();
            }
        }

        public override IEnumerable<Element> LogicalChildren => Only(_flyout).Concat(Only(_detail));

        protected override bool OnBackButtonPressed()
        {
            if (!IsPresented)
                return Detail?.SendBackButtonPressed() == true;
            IsPresented = false;
            return true;
        }
    }

    public class MasterDetailPage : FlyoutPage
    {
        public Page Master
        {
            get => Flyout;
            set => Flyout = value;
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class DependencyAttribute : Attribute
    {
        public DependencyAttribute(Type implementorType) => Implementor = implementorType;

        public Type Implementor { get; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : Attribute
    {
        public ExportRendererAttribute(Type handler, Type target)
        {
            Handler = handler;
            Target = target;
        }

        public Type Handler { get; }
        public Type Target { get; }
    }

    /// <summary>
    /// Only [Dependency] attributes register types here; Xamarin.Forms also offers
    /// Register&lt;T&gt; and a choice of global or new instances through DependencyFetchTarget.
    /// </summary>
    public static class DependencyService
    {
        static readonly Dictionary<Type, object> Instances = new Dictionary<Type, object>();

        /// <summary>The one instance of the class that a [Dependency] attribute registers for T; null where none does.</summary>
        public static T Get<T>() where T : class
        {
            var type = Registrar.Dependencies.FirstOrDefault(typeof(T).IsAssignableFrom);
            if (type == null)
                return null;
            lock (Instances)
            {
                if (!Instances.TryGetValue(type, out var instance))
                    Instances[type] = instance = Activator.CreateInstance(type);
                return (T)instance;
            }
        }
    }
}
