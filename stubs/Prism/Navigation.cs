// Stand-in for Prism.Forms: navigation by path, the view models' lifecycle, the dialog service, {prism:GoBack}
// and EventToCommandBehavior.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Prism.Common;
using Prism.DryIoc;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism.Navigation.Xaml")]
[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism.Behaviors")]

namespace Prism.Navigation
{
    public interface INavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        void Add(string key, object value);
        bool TryGetValue<T>(string key, out T value);
    }

    public class NavigationParameters : INavigationParameters
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        /// <summary>
        /// A repeated key throws here, as Dictionary.Add does; Prism's parameters keep a list of
        /// pairs and accept it.
        /// </summary>
        public void Add(string key, object value) => _values.Add(key, value);

        public bool TryGetValue<T>(string key, out T value)
        {
            // Only a value already of type T is found; Prism's TryGetValue also tries to convert
            // the stored value, so a string "3" can be read as an int.
            var found = _values.TryGetValue(key, out var stored) && stored is T;
            value = found ? (T)stored : default;
            return found;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public interface INavigationResult
    {
        bool Success { get; }
        Exception Exception { get; }
    }

    public interface INavigationService
    {
        Task<INavigationResult> NavigateAsync(string name);
        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters);
        Task<INavigationResult> GoBackAsync();
    }

    public interface IInitialize
    {
        void Initialize(INavigationParameters parameters);
    }

    public interface INavigationAware
    {
        void OnNavigatedTo(INavigationParameters parameters);
        void OnNavigatedFrom(INavigationParameters parameters);
    }

    public interface IDestructible
    {
        void Destroy();
    }

    sealed class NavigationResult : INavigationResult
    {
        public bool Success { get; set; }
        public Exception Exception { get; set; }
    }

    /// <summary>Navigation from one page, or from the application's root where the page is null.</summary>
    sealed class PageNavigationService : INavigationService
    {
        readonly PrismApplication _application;
        readonly ContainerExtension _container;
        readonly Page _page;

        public PageNavigationService(PrismApplication application, ContainerExtension container, Page page)
        {
            _application = application;
            _container = container;
            _page = page;
        }

        public Task<INavigationResult> NavigateAsync(string name) => NavigateAsync(name, null);

        public async Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters)
        {
            try
            {
                parameters ??= new NavigationParameters();
                // Each segment is used as a page name as it stands; Prism also splits off a query
                // string such as "?id=3" into the parameters, which does not happen here.
                var segments = name.Split('/', StringSplitOptions.RemoveEmptyEntries);
                var made = new List<Page>();
                if (_page == null || name.StartsWith("/"))
                {
                    var old = _application.MainPage;
                    var root = Build(segments, made);
                    PageUtilities.OnNavigatedFrom(old, parameters);
                    _application.MainPage = root;
                    Arrived(made, parameters);
                    PageUtilities.DestroyPage(old);
                }
                else if (_page is FlyoutPage flyout)
                {
                    var old = flyout.Detail;
                    var detail = Build(segments, made);
                    PageUtilities.OnNavigatedFrom(old, parameters);
                    flyout.Detail = detail;
                    flyout.IsPresented = false;
                    Arrived(made, parameters);
                    PageUtilities.DestroyPage(old);
                }
                else
                {
                    var navigationPage = (NavigationPage)_page.Parent;
                    foreach (var segment in segments)
                    {
                        var page = Make(segment);
                        PageUtilities.OnNavigatedFrom(navigationPage.CurrentPage, parameters);
                        await navigationPage.PushAsync(page);
                        Arrived(new[] { page }, parameters);
                    }
                }
                return new NavigationResult { Success = true };
            }
            catch (Exception exception)
            {
                return new NavigationResult { Exception = exception };
            }
        }

        public async Task<INavigationResult> GoBackAsync()
        {
            if (_page?.Parent is NavigationPage navigationPage && navigationPage.NavigationStack.Count > 1)
            {
                await navigationPage.PopAsync();
                return new NavigationResult { Success = true };
            }
            return new NavigationResult();
        }

        /// <summary>Makes the pages a path names, each inside the one before it.</summary>
        Page Build(IEnumerable<string> segments, List<Page> made)
        {
            foreach (var segment in segments)
            {
                var page = Make(segment);
                if (made.LastOrDefault() is NavigationPage navigationPage)
                    navigationPage.PushAsync(page);
                else if (made.LastOrDefault() is FlyoutPage flyout)
                    flyout.Detail = page;
                made.Add(page);
            }
            return made.First();
        }

        Page Make(string name)
        {
            var (viewType, viewModelType) = _container.GetPage(name);
            var page = (Page)_container.Resolve(viewType);
            var navigationService = new PageNavigationService(_application, _container, page);
            PageUtilities.SetNavigationService(page, navigationService);
            if (viewModelType != null)
                page.BindingContext = _container.Resolve(viewModelType, navigationService);
            if (page is NavigationPage navigation)
                navigation.Popped += (sender, e) =>
                {
                    var back = new NavigationParameters();
                    PageUtilities.OnNavigatedFrom(e.Page, back);
                    PageUtilities.OnNavigatedTo(navigation.CurrentPage, back);
                    PageUtilities.DestroyPage(e.Page);
                };
            return page;
        }

        static void Arrived(IEnumerable<Page> pages, INavigationParameters parameters)
        {
            foreach (var page in pages)
                (PageUtilities.GetViewModel(page) as IInitialize)?.Initialize(parameters);
            foreach (var page in pages)
                PageUtilities.OnNavigatedTo(page, parameters);
        }
    }
}

namespace Prism.Common
{
    using Prism.Navigation;

    /// <summary>The view models' lifecycle calls, and each page's own navigation service.</summary>
    public static class PageUtilities
    {
        static readonly ConditionalWeakTable<Page, INavigationService> NavigationServices =
            new ConditionalWeakTable<Page, INavigationService>();

        public static INavigationService GetNavigationService(Page page) =>
            page != null && NavigationServices.TryGetValue(page, out var service) ? service : null;

        internal static void SetNavigationService(Page page, INavigationService service) =>
            NavigationServices.AddOrUpdate(page, service);

        /// <summary>The page shown inside a page: a flyout's detail, a navigation page's current page.</summary>
        public static Page GetCurrentPage(Page page) =>
            page is FlyoutPage flyout ? GetCurrentPage(flyout.Detail)
            : page is NavigationPage navigation ? GetCurrentPage(navigation.CurrentPage)
            : page;

        /// <summary>The page's own view model: none where it only inherits its container's.</summary>
        public static object GetViewModel(Page page) =>
            page == null || page.BindingContext == page.Parent?.BindingContext ? null : page.BindingContext;

        public static void OnNavigatedFrom(Page page, INavigationParameters parameters) =>
            (GetViewModel(GetCurrentPage(page)) as INavigationAware)?.OnNavigatedFrom(parameters);

        public static void OnNavigatedTo(Page page, INavigationParameters parameters) =>
            (GetViewModel(page) as INavigationAware)?.OnNavigatedTo(parameters);

        /// <summary>Destroys the view models of a page and of every page inside it.</summary>
        public static void DestroyPage(Page page)
        {
            if (page == null)
                return;
            foreach (var child in page.LogicalChildren.OfType<Page>().ToList())
                DestroyPage(child);
            (GetViewModel(page) as IDestructible)?.Destroy();
        }
    }
}

namespace Prism.Navigation.Xaml
{
    /// <summary>{prism:GoBack}: a command that goes back from the page holding the element that carries it.</summary>
    public class GoBackExtension : IMarkupExtension, ICommand
    {
        Element _element;

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            _element = (serviceProvider.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget)?.TargetObject as Element;
            return this;
        }

        public bool CanExecute(object parameter) => true;

        public async void Execute(object parameter)
        {
            var element = _element;
            while (element != null && !(element is Page))
                element = element.Parent;
            if (PageUtilities.GetNavigationService(element as Page) is INavigationService navigationService)
                await navigationService.GoBackAsync();
        }
    }
}

namespace Prism.Behaviors
{
    /// <summary>Runs a command when an event of the element it is attached to is raised.</summary>
    public class EventToCommandBehavior : Behavior<VisualElement>
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

        /// <summary>
        /// Only these two settings exist here; Prism's behavior also has a CommandParameter and an
        /// EventArgsConverter, which are used before the path.
        /// </summary>
        public string EventName { get; set; }
        public string EventArgsParameterPath { get; set; }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        protected override void OnAttachedTo(VisualElement bindable)
        {
            // A name the type has no event for gives null and fails on the next line; Prism throws
            // an ArgumentException naming the missing event.
            var raised = bindable.GetType().GetEvent(EventName);
            var handler = GetType().GetMethod(nameof(OnEventRaised), BindingFlags.Instance | BindingFlags.NonPublic);
            // OnDetachingFrom is not overridden, so the handler stays on the element; Prism's
            // behavior removes it when detached.
            raised.AddEventHandler(bindable, Delegate.CreateDelegate(raised.EventHandlerType, this, handler));
        }

        void OnEventRaised(object sender, EventArgs eventArgs)
        {
            object parameter = eventArgs;
            foreach (var part in EventArgsParameterPath?.Split('.') ?? Array.Empty<string>())
                parameter = parameter?.GetType().GetProperty(part)?.GetValue(parameter);
            if (Command?.CanExecute(parameter) == true)
                Command.Execute(parameter);
        }
    }
}
