/*
 * Startup class that registers the Syncfusion license, forces the light theme, builds the SQLite
 * database path under the app data directory and stores it both in SxAppConfig and in Preferences,
 * then records the device type and version history before showing the shell.
 */
using QuataTix.Helpers;
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using Syncfusion.Licensing;

namespace QuataTix
{
    public partial class App : Application
    {
        public App()
        {
            SyncfusionLicenseProvider.RegisterLicense("YOUR-SYNCFUSION-LICENSE-KEY");
            InitializeComponent();
            Current.UserAppTheme = AppTheme.Light;

            string dbName = "obrolor_mobile.sqlite";
            string dbPath = System.IO.Path.Combine(FileSystem.AppDataDirectory,
                               dbName);
            SxAppConfig.DatabaseLocation = dbPath;
            // The same path is saved under the "database_location" key, so it can be read back
            // from Preferences as well as from SxAppConfig.
            Preferences.Set("database_location", dbPath);
            SxAppConfig.SetDeviceType();
            VersionTracking.Track();

            // Created last, after the database location and device type have been set.
            MainPage = new GalvaTro.AppShell();
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {

        }

        protected override void OnResume()
        {

        }
    }
}
