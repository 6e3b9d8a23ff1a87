using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using QuataTix.Helpers;
using QuataTix.Views;
using Xunit;

namespace QuataTix.Tests;

public class StartTests
{
    [Fact]
    public void StartShowsLoginPageWithColoursAndDatabase()
    {
        TestApp.Start();

        Assert.IsType<GalvaTro.AppShell>(Shell.Current);
        Assert.IsType<LoginPage>(TestApp.CurrentPage);
        Assert.Equal(Color.FromArgb("#BDBDBD"), Application.Current.Resources["disabledColor"]);
        // Each start makes AppDataDirectory a new temporary folder, so the expected path differs
        // every run.
        Assert.Equal(Path.Combine(FileSystem.AppDataDirectory, "obrolor_mobile.sqlite"), SxAppConfig.DatabaseLocation);
    }
}
