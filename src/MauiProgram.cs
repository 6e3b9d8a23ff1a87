/*
 * Builds the MAUI host. It registers App as the application, turns on the Community Toolkit,
 * MR.Gestures and Syncfusion core, adds four fonts under aliases, and registers LocationPermission
 * as the ILocationPermission implementation.
 */
using CommunityToolkit.Maui;
using MR.Gestures;
using Syncfusion.Maui.Core.Hosting;

namespace GalvaTro
{
    public static class MauiProgram
    {
        public static MauiApp CreateMauiApp()
        {
            var builder = MauiApp.CreateBuilder(useDefaults: true);
            builder
                .UseMauiApp<QuataTix.App>()
                .UseMauiCommunityToolkit()
                .ConfigureMRGestures()
                .ConfigureSyncfusionCore()
                .ConfigureFonts(fonts =>
                {
                    // The second argument is the alias that XAML uses as FontFamily.
                    fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
                    fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
                    fonts.AddFont("FontAwesome.otf", "FontAwesome");
                    fonts.AddFont("FontAwesomeBold.otf", "FontAwesomeBold");
                });

            // This goes into the static DependencyService rather than builder.Services, so it is
            // resolved with DependencyService.Get and not through constructor injection.
            DependencyService.Register<QuataTix.Services.ILocationPermission, QuataTix.Services.LocationPermission>();

            return builder.Build();
        }
    }




}
