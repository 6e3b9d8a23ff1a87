/*
 * Android application entry point that hands MAUI startup to MauiProgram.CreateMauiApp.
 */
using Android.App;
using Android.Runtime;

namespace GalvaTro
{
    [Application]
    public class MainApplication : MauiApplication
    {
        /// <summary>
        /// The Android runtime uses this constructor to wrap the native handle.
        /// </summary>
        public MainApplication(IntPtr handle, JniHandleOwnership ownership)
            : base(handle, ownership)
        {
        }

        protected override Microsoft.Maui.Hosting.MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
    }
}
