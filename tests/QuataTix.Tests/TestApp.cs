using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using QuataTix.Helpers;
using QuataTix.Host;
using Syncfusion.Maui.Popup;

namespace QuataTix.Tests;

/// <summary>Starts the app as the host does, on a fresh stand-in device, and reads and taps what it shows.</summary>
public static class TestApp
{
    public static Window Start()
    {
        TestBackend.EnsureStarted();
        FileSystem.AppDataDirectory = Directory.CreateTempSubdirectory("quatatix-device").FullName;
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
            if (DateTime.UtcNow > end) throw new TimeoutException("waited for " + what);
            Thread.Sleep(25);
        }
    }

    /// <summary>The text of the page's message box while it shows.</summary>
    public static string Message(string messageBoxName = "MessageBox")
    {
        var popup = (SfPopup)Named<ContentView>(messageBoxName).Content;
        return popup.IsOpen ? (popup.Content as Label)?.Text : null;
    }
}
