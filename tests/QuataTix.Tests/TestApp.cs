using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using QuataTix.Helpers;
using QuataTix.Assets.UIHelpers;
using QuataTix.Host;
using QuataTix.Views;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Popup;

namespace QuataTix.Tests;

/// <summary>Starts the app as the host does, on a fresh stand-in device, and reads and taps what it shows.</summary>
public static class TestApp
{
    public static Window Start()
    {
        // The backend goes first because it sets the API URL variable before the host starts.
        TestBackend.EnsureStarted();
        // A new directory per start, so no database or saved logins carry over from an earlier
        // test.
        FileSystem.AppDataDirectory = Directory.CreateTempSubdirectory("quatatix-device").FullName;
        // Drops recipients and popups left by earlier tests' pages, so they never react or match
        // here.
        WeakReferenceMessenger.Default.Reset();
        foreach (var popup in SfPopup.OpenPopups) popup.IsOpen = false;
        Permissions.Reset();
        SxAppConfig.ActiveUser = null;
        return AndroidHost.Start();
    }

    public static Page CurrentPage => Shell.Current.CurrentPage;

    public static T Named<T>(string name) => CurrentPage.FindByName<T>(name);

    /// <summary>Waits until the condition holds, as a person waits for the screen.</summary>
    public static void Until(Func<bool> condition, string what, int seconds = 10)
    {
        var end = DateTime.UtcNow.AddSeconds(seconds);
        while (!condition())
        {
            // The condition is tried before the deadline, so one that already holds returns at
            // once.
            if (DateTime.UtcNow > end) throw new TimeoutException("waited for " + what);
            Thread.Sleep(25);
        }
    }

    public const string Email = "ben.worker@quatatix.example", Password = "Worker#2024";

    /// <summary>Types the login into LoginPage and taps LOG IN.</summary>
    public static void TypeLogin(string environment, string email, string password)
    {
        Named<Entry>("environmentEntry").Text = environment;
        Named<Entry>("emailEntry").Text = email;
        Named<Entry>("passwordEntry").Text = password;
        Named<SfButton>("logInBtn").SendClicked();
    }

    /// <summary>Logs in through LoginPage and waits for CheckInOutView.</summary>
    public static void LogIn(string environment)
    {
        TypeLogin(environment, Email, Password);
        Until(() => CurrentPage is CheckInOutView, "CheckInOutView");
    }

    /// <summary>The saved logins LoginPage lists.</summary>
    public static List<EnvironmentFrameTemplateContainer> SavedLogins() =>
        Named<StackLayout>("environmentsLayout").Children.Cast<StackLayout>()
            .Select(l => (EnvironmentFrameTemplateContainer)((Grid)l.Children[0]).Children[0]).ToList();

    /// <summary>The open popup that says the text.</summary>
    public static SfPopup Popup(string text) => SfPopup.OpenPopups.LastOrDefault(p => p.Content is Grid grid && grid.Children.OfType<Label>().Any(l => l.Text == text));

    /// <summary>Waits for the popup that says the text and taps its button.</summary>
    public static void TapPopup(string text, string button)
    {
        // Popup is looked up again after the wait and gives the latest match; exactly one button
        // must carry the text, else Single throws.
        Until(() => Popup(text) != null, "the popup " + text);
        ((Grid)Popup(text).Content).Children.OfType<SfButton>().Single(b => b.Text == button).SendClicked();
    }

    /// <summary>The text of the page's message box while it shows.</summary>
    public static string Message(string messageBoxName = "MessageBox")
    {
        var popup = (SfPopup)Named<ContentView>(messageBoxName).Content;
        // Null while closed, or when the content is not a Label.
        return popup.IsOpen ? (popup.Content as Label)?.Text : null;
    }
}
