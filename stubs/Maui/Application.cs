// Stand-in for MAUI's Application, Window, Shell navigation and app hosting (MauiApp, MauiAppBuilder).
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Hosting;

namespace Microsoft.Maui.Controls
{
    public class Application : Element, IApplication
    {
        readonly List<Window> windows = new List<Window>();
        Page mainPage;

        public Application() => Current = this;

        public static Application Current { get; set; }
        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();
        public AppTheme UserAppTheme { get; set; }
        public IReadOnlyList<Window> Windows => windows;

        public Page MainPage
        {
            get => mainPage;
            set
            {
                mainPage = value;
                foreach (var window in windows)
                {
                    window.Page = value;
                }
            }
        }

        protected virtual void OnStart() { }
        protected virtual void OnSleep() { }
        /// <summary>
        /// This stub never calls OnSleep or OnResume, unlike MAUI, which calls them when the app
        /// goes to the background and comes back.
        /// </summary>
        protected virtual void OnResume() { }

        protected virtual Window CreateWindow(IActivationState activationState) => new Window(MainPage);

        IWindow IApplication.CreateWindow(IActivationState activationState)
        {
            var window = CreateWindow(activationState);
            window.Parent = this;
            windows.Add(window);
            return window;
        }

        internal void SendStart() => OnStart();
    }

    public class Window : Element, IWindow
    {
        public Window() { }
        public Window(Page page) => Page = page;

        public Page Page { get; set; }

        /// <summary>The stand-in screen's size.</summary>
        public double Width { get; set; } = 411;

        /// <summary>The platform created the window: the app starts and its page shows.</summary>
        void IWindow.Created()
        {
            (Parent as Application)?.SendStart();
            if (Page is Shell shell)
            {
                shell.ShowFirstPage();
            }
            else
            {
                Page?.SendAppearing();
            }
        }
    }

    public static class Routing
    {
        static readonly Dictionary<string, Type> routes = new Dictionary<string, Type>();

        public static void RegisterRoute(string route, Type type)
        {
            lock (routes) routes[route] = type;
        }

        internal static Type GetRoute(string route)
        {
            lock (routes) return routes.TryGetValue(route, out var type) ? type : null;
        }
    }

    public class ShellNavigationState
    {
        public ShellNavigationState(string location) => Location = new Uri(location, UriKind.RelativeOrAbsolute);
        public Uri Location { get; }
        public static implicit operator ShellNavigationState(string location) => new ShellNavigationState(location);
    }

    public class ShellNavigatedEventArgs : EventArgs
    {
        public ShellNavigatedEventArgs(ShellNavigationState previous, ShellNavigationState current)
        {
            Previous = previous;
            Current = current;
        }

        public ShellNavigationState Previous { get; }
        public ShellNavigationState Current { get; }
    }

    [ContentProperty(nameof(Items))]
    public class Shell : Page
    {
        readonly List<Page> navigationStack = new List<Page>();
        ShellItem currentItem;

        public Shell() => Items = new ElementCollection<ShellItem>(this);

        public static Shell Current => Application.Current?.Windows.FirstOrDefault()?.Page as Shell ?? Application.Current?.MainPage as Shell;

        public IList<ShellItem> Items { get; }
        public object FlyoutFooter { get; set; }
        public event EventHandler<ShellNavigatedEventArgs> Navigated;

        public ShellItem CurrentItem
        {
            get => currentItem ?? Items.FirstOrDefault();
            set => currentItem = value;
        }

        /// <summary>The page showing: the last one pushed, else the current item's content.</summary>
        public Page CurrentPage { get { lock (navigationStack) return navigationStack.Count > 0 ? navigationStack[^1] : CurrentItem?.CurrentItem?.CurrentItem?.GetOrCreatePage(); } }

        public ShellNavigationState CurrentState => new ShellNavigationState("//" + string.Join("/",
            new[] { CurrentItem?.CurrentItem?.CurrentItem?.Route }.Concat(navigationStack.Select(p => p.GetType().Name))));

        /// <summary>"///Route" shows the shell item of that route; a plain route pushes the page registered for it.</summary>
        public Task GoToAsync(ShellNavigationState state)
        {
            // One navigation at a time, as on the one UI thread of a device.
            lock (navigationStack)
            {
                var previous = CurrentState;
                var previousPage = CurrentPage;
                string location = state.Location.OriginalString;
                if (location.StartsWith("//"))
                {
                    // Only the first segment after the slashes is used, so "//Route/Page" ignores
                    // "Page". MAUI also pushes pages for the later segments.
                    string route = location.TrimStart('/').Split('/')[0];
                    var content = Items.SelectMany(i => i.Items).SelectMany(s => s.Items).FirstOrDefault(c => c.Route == route)
                        ?? throw new ArgumentException($"unable to figure out route for: {location}");
                    var item = Items.First(i => i.Items.Any(s => s.Items.Contains(content)));
                    var section = item.Items.First(s => s.Items.Contains(content));
                    section.CurrentItem = content;
                    item.CurrentItem = section;
                    CurrentItem = item;
                    navigationStack.Clear();
                }
                else
                {
                    foreach (var route in location.Split('/', StringSplitOptions.RemoveEmptyEntries))
                    {
                        // A ".." segment is looked up as a route here and throws, whereas MAUI
                        // treats it as going back one page.
                        var type = Routing.GetRoute(route) ?? throw new ArgumentException($"unable to figure out route for: {location}");
                        navigationStack.Add((Page)Activator.CreateInstance(type));
                    }
                }
                previousPage?.SendDisappearing();
                CurrentPage?.SendAppearing();
                Navigated?.Invoke(this, new ShellNavigatedEventArgs(previous, CurrentState));
            }
            // In this stub the navigation is finished before the task is returned. In MAUI, the
            // task completes only after the platform has changed the page.
            return Task.CompletedTask;
        }

        internal void ShowFirstPage()
        {
            CurrentPage?.SendAppearing();
            Navigated?.Invoke(this, new ShellNavigatedEventArgs(null, CurrentState));
        }
    }

    public class BaseShellItem : Element
    {
        public string Route { get; set; }
        public string Title { get; set; }
    }

    /// <summary>A shell element holding items of the level below, the first one current until another is chosen.</summary>
    [ContentProperty(nameof(Items))]
    public class ShellGroupItem<T> : BaseShellItem where T : BaseShellItem
    {
        T currentItem;
        public ShellGroupItem() => Items = new ElementCollection<T>(this);
        public IList<T> Items { get; }
        public T CurrentItem { get => currentItem ?? Items.FirstOrDefault(); set => currentItem = value; }
    }

    public class ShellItem : ShellGroupItem<ShellSection>
    {
        public static implicit operator ShellItem(ShellContent content) => new ShellItem { Route = content.Route, Items = { content } };
    }

    public class ShellSection : ShellGroupItem<ShellContent>
    {
        public static implicit operator ShellSection(ShellContent content) => new ShellSection { Route = content.Route, Items = { content } };
    }

    [ContentProperty(nameof(Content))]
    public class ShellContent : BaseShellItem
    {
        public object Content { get; set; }
        public DataTemplate ContentTemplate { get; set; }

        /// <summary>The content's page, made from the template once and kept, as Shell does.</summary>
        internal Page GetOrCreatePage()
        {
            if (Content == null && ContentTemplate != null)
            {
                Content = ContentTemplate.CreateContent();
            }
            return Content as Page;
        }
    }
}

namespace Microsoft.Maui.Hosting
{
    public interface IFontCollection
    {
        IFontCollection AddFont(string filename, string alias = null);
    }

    public sealed class MauiApp : IServiceProvider
    {
        readonly Func<IApplication> createApplication;
        IApplication application;

        internal MauiApp(Func<IApplication> createApplication) => this.createApplication = createApplication;

        public IServiceProvider Services => this;

        public static MauiAppBuilder CreateBuilder(bool useDefaults = true) => new MauiAppBuilder();

        /// <summary>
        /// Only IApplication resolves here, created on the first request and then kept; every other
        /// type gives null. MAUI's Services is a full dependency-injection container that resolves
        /// any registered service.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType) =>
            serviceType == typeof(IApplication) ? application ??= createApplication() : null;
    }

    public sealed class MauiAppBuilder
    {
        readonly FontCollection fonts = new FontCollection();
        internal Func<IApplication> CreateApplication { get; set; }

        public MauiAppBuilder ConfigureFonts(Action<IFontCollection> configureDelegate)
        {
            configureDelegate(fonts);
            return this;
        }

        public MauiApp Build() => new MauiApp(CreateApplication);

        sealed class FontCollection : List<(string File, string Alias)>, IFontCollection
        {
            public IFontCollection AddFont(string filename, string alias = null)
            {
                Add((filename, alias));
                return this;
            }
        }
    }
}

namespace Microsoft.Maui.Controls.Hosting
{
    public static class AppHostBuilderExtensions
    {
        public static MauiAppBuilder UseMauiApp<TApp>(this MauiAppBuilder builder) where TApp : class, IApplication, new()
        {
            builder.CreateApplication = () => new TApp();
            return builder;
        }
    }
}
