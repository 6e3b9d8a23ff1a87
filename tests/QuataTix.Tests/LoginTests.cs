/*
 * Drives the login page through the running app and checks the users it saves in the local SQLite
 * database. Tests cover a fresh login, refused input, logging out to a saved login, and a saved
 * login whose token has expired. An expired login is inserted straight into the database before
 * the page is shown again, so the page builds its saved-login list from it.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using QuataTix.Helpers;
using QuataTix.Models;
using QuataTix.Views;
using SQLite;
using Xunit;

namespace QuataTix.Tests;

public class LoginTests
{
    static List<UserModel> SavedUsers()
    {
        using var db = new SQLiteConnection(SxAppConfig.DatabaseLocation);
        return db.Table<UserModel>().ToList();
    }

    /// <summary>A saved login whose token expired yesterday, with the location permission already refused.</summary>
    static void SaveExpiredLogin(string environment)
    {
        using var db = new SQLiteConnection(SxAppConfig.DatabaseLocation);
        // Creating the table first lets the insert work on a fresh database where the app has not
        // yet made it.
        db.CreateTable<UserModel>();
        db.Insert(new UserModel { Environment = environment, Email = TestApp.Email, Token = "old", TokenExpirationDate = DateTime.Today.AddDays(-1), IsPermissionLocation = false });
    }

    /// <summary>
    /// The colour is read from the stroke of the inner border, nested inside the first child's
    /// border; the `as` cast gives null, and so a null-reference failure, if the stroke is not a
    /// solid brush.
    /// </summary>
    static Color FrameColor(Microsoft.Maui.Controls.StackLayout savedLogin) =>
        (((Border)((Border)savedLogin.Children[0]).Content).Stroke as SolidColorBrush).Color;

    [Fact]
    public void LogInOpensCheckInOutAndSavesTheUser()
    {
        TestApp.Start();
        string environment = TestBackend.NewEnvironment();

        TestApp.LogIn(environment);

        var user = Assert.Single(SavedUsers());
        Assert.Equal((environment, TestApp.Email), (user.Environment, user.Email));
        // The saved token must expire after today, unlike the expired login in SaveExpiredLogin.
        Assert.True(user.TokenExpirationDate > DateTime.Today);
    }

    [Fact]
    public void EmptyFieldOrWrongPasswordShowsErrorAndStays()
    {
        TestApp.Start();
        string environment = TestBackend.NewEnvironment();

        TestApp.TypeLogin(environment, TestApp.Email, "");
        // An empty password is caught on the page before any request is made.
        Assert.Equal("Please fill in the environment, email and password", TestApp.Message());
        Thread.Sleep(1000);

        TestApp.TypeLogin(environment, TestApp.Email, "wrong");
        TestApp.Until(() => TestApp.Message() == "Wrong environment, email or password", "the refusal");
        Thread.Sleep(1400);
        // Re-reading after the pause confirms the refusal stays shown and the page did not move
        // on.
        Assert.Equal("Wrong environment, email or password", TestApp.Message());
        Assert.IsType<LoginPage>(TestApp.CurrentPage);
        // Neither attempt may save a user.
        Assert.Empty(SavedUsers());
    }

    [Fact]
    public void LogOutShowsSavedLoginThatGoesStraightIn()
    {
        TestApp.Start();
        TestApp.LogIn(TestBackend.NewEnvironment());

        ((MR.Gestures.Label)Shell.Current.FlyoutFooter).SendTapped();

        Assert.IsType<LoginPage>(TestApp.CurrentPage);
        var savedLogin = Assert.Single(TestApp.SavedLogins());
        // A saved login with a valid token gets the secondary colour frame, and tapping it logs in
        // with no form.
        Assert.Equal(Application.Current.Resources["obrolorSecondaryColor"], FrameColor(savedLogin));
        savedLogin.SendTapped();
        TestApp.Until(() => TestApp.CurrentPage is CheckInOutView, "CheckInOutView");
    }

    [Fact]
    public void ExpiredSavedLoginFillsTheForm()
    {
        TestApp.Start();
        SaveExpiredLogin("acme");
        // Navigating again makes the page reload its saved-login list, which now holds the
        // inserted row.
        Shell.Current.GoToAsync("///LoginPage");

        var savedLogin = Assert.Single(TestApp.SavedLogins());
        // An expired token gives a red frame, and tapping fills the form and makes that login
        // active instead of going in.
        Assert.Equal(Color.FromArgb("#F10000"), FrameColor(savedLogin));
        savedLogin.SendTapped();

        Assert.IsType<LoginPage>(TestApp.CurrentPage);
        Assert.Equal("acme", TestApp.Named<Entry>("environmentEntry").Text);
        Assert.Equal(TestApp.Email, TestApp.Named<Entry>("emailEntry").Text);
        Assert.Equal("acme", SxAppConfig.ActiveUser.Environment);
    }

    [Fact]
    public void LogInRenewsAnExpiredSavedLogin()
    {
        TestApp.Start();
        string environment = TestBackend.NewEnvironment();
        SaveExpiredLogin(environment);

        TestApp.LogIn(environment);
        ((MR.Gestures.Label)Shell.Current.FlyoutFooter).SendTapped();

        Assert.Single(TestApp.SavedLogins()).SendTapped();
        TestApp.Until(() => TestApp.CurrentPage is CheckInOutView, "CheckInOutView");
        // Logging in again renews the expired row rather than adding one, and keeps its earlier
        // refusal of the location permission.
        Assert.False(Assert.Single(SavedUsers()).IsPermissionLocation);
    }
}
