// Stand-in for Prism.DryIoc.Forms (not served here): the application base, view-model base,
// view registry and page navigation that ValtaRa calls, with Prism's namespaces and signatures.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Prism.Ioc;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism
{
    public interface IPlatformInitializer
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
    }
}

namespace Prism.Mvvm
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value)) return false;
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

namespace Prism.Ioc
{
    /// <summary>
    /// Empty in this stub, unlike Prism, whose IContainerRegistry carries Register,
    /// RegisterSingleton and RegisterInstance. Here only RegisterForNavigation works, and only on a
    /// ContainerRegistry instance.
    /// </summary>
    public interface IContainerRegistry
    {
    }

    /// <summary>Maps navigation names to a page type and its view-model type.</summary>
    public class ContainerRegistry : IContainerRegistry
    {
        internal readonly Dictionary<string, (Type View, Type ViewModel)> Views = new Dictionary<string, (Type, Type)>();
    }

    public static class IContainerRegistryExtensions
    {
        public static void RegisterForNavigation<TView>(this IContainerRegistry containerRegistry, string name = null) where TView : Page
            => Register(containerRegistry, typeof(TView), null, name);

        public static void RegisterForNavigation<TView, TViewModel>(this IContainerRegistry containerRegistry, string name = null) where TView : Page where TViewModel : class
            => Register(containerRegistry, typeof(TView), typeof(TViewModel), name);

        static void Register(IContainerRegistry containerRegistry, Type view, Type viewModel, string name)
            => ((ContainerRegistry)containerRegistry).Views[name ?? view.Name] = (view, viewModel);
    }
}

namespace Prism.Navigation
{
    public interface INavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        void Add(string key, object value);
        object this[string key] { get; }
    }

    public class NavigationParameters : Dictionary<string, object>, INavigationParameters
    {
        public new object this[string key] => TryGetValue(key, out var value) ? value : null;
    }

    public interface INavigatedAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);
        void OnNavigatedTo(INavigationParameters parameters);
    }

    public interface INavigationAware : INavigatedAware
    {
    }

    public interface IDestructible
    {
        void Destroy();
    }

    public interface INavigationService
    {
        Task NavigateAsync(string name);
        Task NavigateAsync(string name, INavigationParameters parameters);
        Task GoBackAsync();
    }

    /// <summary>
    /// The navigation service of one page (or of the application when the page is null). The
    /// first page shown becomes MainPage; later pages are pushed over it as Prism does for pages
    /// outside a NavigationPage.
    /// </summary>
    public class PageNavigationService : INavigationService
    {
        readonly ContainerRegistry _registry;

        public PageNavigationService(ContainerRegistry registry)
        {
            _registry = registry;
        }

        public Task NavigateAsync(string name) => NavigateAsync(name, null);

        public async Task NavigateAsync(string name, INavigationParameters parameters)
        {
            // Navigation runs after the caller's current work, as on the platform's UI loop, so a
            // page that navigates while it is being built is shown before the page it opens.
            await Task.Yield();
            // A leading slash is only trimmed here. In Prism an absolute name such as "/HomeView"
            // replaces the whole page stack, while this stub pushes the page over the current ones
            // once MainPage is set.
            var (viewType, viewModelType) = _registry.Views[name.Trim('/')];
            var page = (Page)Activator.CreateInstance(viewType);
            if (viewModelType != null)
            {
                // The view model must have a constructor taking one INavigationService or none.
                // Prism resolves view models from its container, so other constructor parameters
                // work there but not in this stub.
                var withNavigation = viewModelType.GetConstructor(new[] { typeof(INavigationService) });
                page.BindingContext = withNavigation != null
                    ? withNavigation.Invoke(new object[] { new PageNavigationService(_registry) })
                    : Activator.CreateInstance(viewModelType);
            }
            var app = Application.Current;
            var previous = TopPage();
            if (app.MainPage == null)
                app.MainPage = page;
            else
                await app.MainPage.Navigation.PushModalAsync(page);
            parameters = parameters ?? new NavigationParameters();
            (previous?.BindingContext as INavigatedAware)?.OnNavigatedFrom(parameters);
            (page.BindingContext as INavigatedAware)?.OnNavigatedTo(parameters);
        }

        public async Task GoBackAsync()
        {
            var app = Application.Current;
            if (app.MainPage == null || app.MainPage.Navigation.ModalStack.Count == 0) return;
            var page = await app.MainPage.Navigation.PopModalAsync();
            var parameters = new NavigationParameters();
            (page.BindingContext as INavigatedAware)?.OnNavigatedFrom(parameters);
            (TopPage().BindingContext as INavigatedAware)?.OnNavigatedTo(parameters);
            (page.BindingContext as IDestructible)?.Destroy();
        }

        /// <summary>The page on top: the last pushed one, else MainPage.</summary>
        public static Page TopPage()
        {
            var main = Application.Current?.MainPage;
            return main?.Navigation.ModalStack.LastOrDefault() ?? main;
        }
    }
}

namespace Prism.DryIoc
{
    public abstract class PrismApplication : Application
    {
        protected PrismApplication(IPlatformInitializer initializer = null)
        {
            var registry = new ContainerRegistry();
            NavigationService = new PageNavigationService(registry);
            initializer?.RegisterTypes(registry);
            RegisterTypes(registry);
            OnInitialized();
        }

        protected INavigationService NavigationService { get; }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();
    }
}
