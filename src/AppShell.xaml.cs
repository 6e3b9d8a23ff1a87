/*
 * Root shell that opens the first tab of its current item, registers routes for the login and
 * check-in/out pages, goes to the login page on log-out, and sets a white background after any
 * navigation that does not end on the login page.
 */
using System.Net.NetworkInformation;
using Microsoft.Maui.Graphics;
using MR.Gestures;
using QuataTix.Views;

namespace GalvaTro
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();

            CurrentItem.CurrentItem = CurrentItem.Items[0];

            Routing.RegisterRoute("LoginPage", typeof(LoginPage));
            Routing.RegisterRoute("CheckInOutView", typeof(CheckInOutView));
        }

        public async void LogOutClicked (object sender, TapEventArgs e)
        {
            // The "///" prefix is an absolute route, so the navigation stack is replaced rather
            // than pushed onto.
            await Shell.Current.GoToAsync("///LoginPage");
        }

        void OnShellNavigated(object sender, ShellNavigatedEventArgs e)
        {
            // Navigating to a login location leaves whatever background colour was last set.
            if (!e.Current.Location.ToString().Contains("LoginPage"))
            {
                this.BackgroundColor = Color.FromArgb("#ffffff");
            } 
        }
  
    }
}
