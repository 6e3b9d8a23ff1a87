/*
 * Login page that lists every saved login from the local SQLite users table and lets the user
 * either pick one or type credentials. Each time the page appears it rebuilds the list. Tapping an
 * entry makes that login the active user in SxAppConfig. If Authentication reports the active
 * token as still valid, it navigates straight to CheckInOutView; otherwise it fills the form for a
 * password. LogInClicked checks the three fields and calls Authentication.Authenticate while a
 * loading indicator shows. It navigates to the same route only on a "success" reply.
 */
using MR.Gestures;
using QuataTix.Assets.UIHelpers;
using QuataTix.Helpers;
using QuataTix.Models;
using QuataTix.Services.Auth;
using SQLite;

namespace QuataTix.Views;

public partial class LoginPage : ContentPage
{
    public LoginPage()
    {
        InitializeComponent();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // The list is rebuilt on every appearance, so a changed active user or added logins show
        // when the user returns here.
        LoadEnvironments();
    }

    /// <summary>
    /// Show the saved logins, the active one highlighted and the expired ones in red.
    /// </summary>
    void LoadEnvironments()
    {
        try
        {
            List<UserModel> users;
            using (var db = new SQLiteConnection(SxAppConfig.DatabaseLocation, true))
            {
                // sqlite-net's CreateTable creates the table when it is absent, so a first run
                // gives an empty list instead of an error.
                db.CreateTable<UserModel>();
                users = db.Table<UserModel>().ToList();
            }

            // Old entries are removed first, because this runs on every appearance and after each
            // tap; without it, entries would repeat.
            environmentsLayout.Children.Clear();
            foreach (UserModel user in users)
            {
                // Both email and environment must match the active user; with no active user,
                // nothing is highlighted.
                bool isCurrent = SxAppConfig.ActiveUser != null && SxAppConfig.ActiveUser.Email == user.Email && SxAppConfig.ActiveUser.Environment == user.Environment;
                // Only calendar days are compared, so a token that expires today already shows as
                // expired. For example, an expiry of today at 23:59 gives Today <= Today, which is
                // true.
                bool isExpired = user.TokenExpirationDate.Date <= DateTime.Today.Date;

                var frameContainer = new EnvironmentFrameTemplateContainer(user);
                frameContainer.Children.Add(new EnvironmentFrameTemplate(user, isCurrent, isExpired, false).FrameTemplate);
                // The container carries the user, and the tap handler reads it back from the
                // sender.
                frameContainer.Tapped += EnvironmentTapped;

                environmentsLayout.Children.Add(new EnvironmentDeletableLayout(frameContainer, user.Email, false).DeletableLayout);
            }
        }
        catch (Exception ex)
        {
            // Any failure while reading or building shows one generic message, leaving the list as
            // far as it had been built.
            MessageBox.ShowError("Something went wrong...");
        }
    }

    /// <summary>
    /// Make the tapped login the active user: in with a valid token, else fill the form for the password.
    /// </summary>
    async void EnvironmentTapped(object sender, TapEventArgs e)
    {
        UserModel user = ((EnvironmentFrameTemplateContainer)sender).User;
        // The active user is switched before the token check, so IsActiveTokenValid judges the
        // tapped login, and the switch stays even when that token has expired.
        SxAppConfig.SetUser(user);

        if (Authentication.IsActiveTokenValid())
        {
            await Shell.Current.GoToAsync("CheckInOutView");
            return;
        }

        environmentEntry.Text = user.Environment;
        emailEntry.Text = user.Email;
        // The password is never prefilled; the reload that follows redraws the tapped entry as the
        // active one.
        passwordEntry.Text = "";
        LoadEnvironments();
    }

    /// <summary>
    /// Log in with the environment, email and password typed.
    /// </summary>
    async void LogInClicked(object sender, EventArgs e)
    {
        // Environment and email need non-blank text, but the password only needs to be non-empty,
        // so a password of spaces passes this check.
        if (string.IsNullOrWhiteSpace(environmentEntry.Text) || string.IsNullOrWhiteSpace(emailEntry.Text) || string.IsNullOrEmpty(passwordEntry.Text))
        {
            MessageBox.ShowError("Please fill in the environment, email and password");
            return;
        }

        LoadingIndicator.Show();
        // Only the email is trimmed; the environment and password are sent exactly as typed.
        string message = await Authentication.Authenticate(environmentEntry.Text, emailEntry.Text.Trim(), passwordEntry.Text);
        LoadingIndicator.Dismiss();

        // Any reply other than exactly "success" is reported as wrong credentials, whatever its
        // cause.
        if (message != "success")
        {
            MessageBox.ShowError("Wrong environment, email or password");
            return;
        }

        // The password is cleared so it is not still in the form when the user comes back to this
        // page.
        passwordEntry.Text = "";
        await Shell.Current.GoToAsync("CheckInOutView");
    }
}
