// The short example that does Android's part of starting the app (MainApplication -> MauiProgram.CreateMauiApp(),
// then the app's window) on the MAUI stand-in, prints which page is showing, and runs until stopped.
using GalvaTro;

namespace QuataTix.Host
{
    public static class AndroidHost
    {
        /// <summary>Starts the app as Android does: builds it, creates its window and shows the first page.</summary>
        public static Window Start()
        {
            var mauiApp = MauiProgram.CreateMauiApp();
            var application = (IApplication)mauiApp.Services.GetService(typeof(IApplication));
            var window = (Window)application.CreateWindow(null);
            ((IWindow)window).Created();
            return window;
        }

        public static void Main()
        {
            Start();
            Console.WriteLine($"Showing {Shell.Current.CurrentPage.GetType().Name}");
            Shell.Current.Navigated += (sender, e) => Console.WriteLine($"Showing {Shell.Current.CurrentPage.GetType().Name}");
            var stopped = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stopped.Set(); };
            stopped.Wait();
        }
    }
}
