// Stand-in for Prism.DryIoc.Forms: PrismApplication's start-up, a small container in place of DryIoc, and the
// page dialog service.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.DryIoc;
using Prism.Ioc;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;

namespace Prism
{
    public interface IPlatformInitializer
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
    }
}

namespace Prism.Ioc
{
    /// <summary>
    /// Prism's own IContainerRegistry has more members than these four, RegisterInstance among
    /// them; here RegisterInstance exists only on the container class, so code holding this
    /// interface can call just these four.
    /// </summary>
    public interface IContainerRegistry
    {
        IContainerRegistry Register<TFrom, TTo>() where TTo : TFrom;
        IContainerRegistry RegisterSingleton<TFrom, TTo>() where TTo : TFrom;
        IContainerRegistry RegisterForNavigation<TView>(string name = null) where TView : Page;
        IContainerRegistry RegisterForNavigation<TView, TViewModel>(string name = null) where TView : Page;
    }

    public interface IContainerProvider
    {
        T Resolve<T>();
    }
}

namespace Prism.Services
{
    public interface IPageDialogService
    {
        Task DisplayAlertAsync(string title, string message, string cancelButton);
        Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton);
    }

    sealed class PageDialogService : IPageDialogService
    {
        public Task DisplayAlertAsync(string title, string message, string cancelButton) =>
            Application.Current.MainPage.DisplayAlert(title, message, cancelButton);

        public Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton) =>
            Application.Current.MainPage.DisplayAlert(title, message, acceptButton, cancelButton);
    }
}

namespace Prism.DryIoc
{
    public abstract class PrismApplication : Application
    {
        protected PrismApplication(IPlatformInitializer initializer = null)
        {
            var container = new ContainerExtension();
            Container = container;
            NavigationService = new PageNavigationService(this, container, null);
            container.RegisterInstance(NavigationService);
            container.RegisterSingleton<IPageDialogService, PageDialogService>();
            initializer?.RegisterTypes(container);
            RegisterTypes(container);
            OnInitialized();
        }

        protected IContainerProvider Container { get; }

        /// <summary>The application's own navigation, from the root.</summary>
        protected INavigationService NavigationService { get; }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();
    }

    /// <summary>Registrations and resolution through constructors, in place of DryIoc.</summary>
    sealed class ContainerExtension : IContainerRegistry, IContainerProvider
    {
        readonly Dictionary<Type, Type> _types = new Dictionary<Type, Type>();
        readonly Dictionary<Type, object> _singletons = new Dictionary<Type, object>();
        readonly Dictionary<string, (Type View, Type ViewModel)> _pages = new Dictionary<string, (Type, Type)>();

        public IContainerRegistry Register<TFrom, TTo>() where TTo : TFrom
        {
            _types[typeof(TFrom)] = typeof(TTo);
            return this;
        }

        public IContainerRegistry RegisterSingleton<TFrom, TTo>() where TTo : TFrom
        {
            _singletons[typeof(TFrom)] = null;
            return Register<TFrom, TTo>();
        }

        public void RegisterInstance<T>(T instance) => _singletons[typeof(T)] = instance;

        public IContainerRegistry RegisterForNavigation<TView>(string name = null) where TView : Page =>
            RegisterForNavigation(typeof(TView), null, name);

        public IContainerRegistry RegisterForNavigation<TView, TViewModel>(string name = null) where TView : Page =>
            RegisterForNavigation(typeof(TView), typeof(TViewModel), name);

        IContainerRegistry RegisterForNavigation(Type view, Type viewModel, string name)
        {
            _pages[name ?? view.Name] = (view, viewModel);
            return this;
        }

        public (Type View, Type ViewModel) GetPage(string name) =>
            _pages.TryGetValue(name, out var page) ? page : throw new KeyNotFoundException($"{name} is not registered for navigation");

        public T Resolve<T>() => (T)Resolve(typeof(T));

        /// <summary>Builds the type through its widest constructor; a page's view model gets that page's navigation.</summary>
        public object Resolve(Type type, INavigationService navigationService = null)
        {
            if (navigationService != null && type == typeof(INavigationService))
                return navigationService;
            if (_singletons.TryGetValue(type, out var single) && single != null)
                return single;
            var implementation = _types.TryGetValue(type, out var registered) ? registered : type;
            if (implementation.IsAbstract)
                throw new InvalidOperationException($"{type} is not registered");
            // Takes the constructor with the most parameters even when one of them is an interface
            // or abstract type with no registration, which then throws, whereas Prism sets up
            // DryIoc to choose a constructor whose arguments it can resolve.
            var constructor = implementation.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            var created = constructor.Invoke(constructor.GetParameters().Select(p => Resolve(p.ParameterType, navigationService)).ToArray());
            if (_singletons.ContainsKey(type))
                _singletons[type] = created;
            return created;
        }
    }
}
