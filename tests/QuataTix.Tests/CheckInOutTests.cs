/*
 * Drives the day view through the running app, with a fresh backend environment for each test: it
 * taps buttons, sets time pickers and confirms popups, then checks both the screen and what the
 * backend or the local database holds. Most tests begin with OpenToday, which logs in and waits
 * until today's view is shown with the loading popup closed. Backend checks go through the app's
 * own service classes. Geolocation and permission answers are static device state shared by every
 * test, so a test that changes the cached location puts it back.
 */
using System.Globalization;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using QuataTix.Helpers;
using QuataTix.Models;
using QuataTix.Models.Helpers;
using QuataTix.Services;
using QuataTix.Services.Auth;
using SQLite;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Popup;
using Xunit;

namespace QuataTix.Tests;

public class CheckInOutTests
{
    /// <summary>
    /// Controls are looked up by their x:Name, so a renamed control breaks these helpers rather
    /// than the assertions.
    /// </summary>
    static SfButton Button(string name) => TestApp.Named<SfButton>(name);
    static TimePicker Picker(string name) => TestApp.Named<TimePicker>(name);
    /// <summary>
    /// The loading indicator is a ContentView wrapping a popup; the popup being open means a load
    /// is in progress, so waits on !Loading end once the view's reload finishes.
    /// </summary>
    static bool Loading => ((SfPopup)TestApp.Named<ContentView>("LoadingIndicator").Content).IsOpen;

    /// <summary>Logs in to a new environment and waits for today's view; a stored permission decision keeps its popup away.</summary>
    static string OpenToday(bool decidePermissions = true)
    {
        // Returning the environment lets a test act on the same backend tenant afterward, as
        // DayWithNoAnswerShowsThatDayEmpty does when it expires the sign-in.
        TestApp.Start();
        string environment = TestBackend.NewEnvironment();
        TestApp.LogIn(environment);
        if (decidePermissions)
        {
            DependencyService.Get<ILocationPermission>().DeclinePermissions();
        }
        // Both conditions are needed: the clock label only shows on today's date, and the view can
        // still be loading today's sheet after it becomes visible.
        TestApp.Until(() => TestApp.Named<Label>("timeLabel").IsVisible && !Loading, "today's view");
        return environment;
    }

    static void WaitForRefresh()
    {
        // The pause gives a refresh started by the preceding change time to open the indicator;
        // without it the wait below could pass at once on the state from before the refresh.
        Thread.Sleep(300);
        TestApp.Until(() => !Loading, "the view to refresh");
    }

    /// <summary>
    /// The backend filters by the date at midnight in invariant M/d/yyyy h:mm:ss tt form, so the
    /// time part always reads 12:00:00 AM. SingleOrDefault gives null when no sheet exists for
    /// today and throws if there is more than one.
    /// </summary>
    static TimeSheetListModel TodaySheet() => TimeSheetsService.Read(new ReadModel
    {
        Filters = new List<FilterModel> { new FilterModel { Name = "date", Values = new[] { DateTime.Today.ToString("M/d/yyyy h:mm:ss tt", CultureInfo.InvariantCulture) } } }
    }).Result.SingleOrDefault();

    /// <summary>Chooses Office, taps CHECK IN and confirms.</summary>
    static void CheckInAtOffice()
    {
        Button("locationOfficeBtn").SendClicked();
        Button("checkInBtn").SendClicked();
        TestApp.TapPopup("Are you sure that you want to CHECK IN?", "CONFIRM");
    }

    /// <summary>
    /// The cast throws if a button's background is not a solid brush, which the highlight tests
    /// treat as a failure.
    /// </summary>
    static Color Fill(string button) => ((SolidColorBrush)Button(button).Background).Color;

    [Fact]
    public void DayViewShowsTheSheetTheBackendHolds()
    {
        TestApp.Start();
        string environment = TestBackend.NewEnvironment();
        // Signing in through the service first lets the sheet exist before the app logs in, so the
        // view's first load already finds it.
        Authentication.Authenticate(environment, TestApp.Email, TestApp.Password).Wait();
        Assert.Equal("success", TimeSheetsService.CreateDailyTimeSheet(new TimeSheetListSubmitModel { Date = DateTime.Today, Started = "8:00 AM", Finished = "4:30 PM" }).Result);
        TestApp.LogIn(environment);
        TestApp.Until(() => TestApp.Named<Label>("timeLabel").IsVisible && !Loading, "today's view");

        Assert.Equal(DateTime.Today.DayOfWeek.ToString(), TestApp.Named<Label>("weekDayLabel").Text);
        Assert.Equal(DateTime.Today.ToString("MMMM d, yyyy"), TestApp.Named<Label>("dateLabel").Text);
        Assert.Equal((new TimeSpan(8, 0, 0), new TimeSpan(16, 30, 0)), (Picker("checkInTime").Time, Picker("checkOutTime").Time));
        // Accounted time is finish minus start: 4:30 PM minus 8:00 AM is 8 hours 30 minutes, shown
        // as 08:30:00.
        Assert.Equal("08:30:00", TestApp.Named<Span>("accountedTime").Text);
        Assert.True(TestApp.Named<Label>("accountedTimeLabel").IsVisible);
        var indicator = (SfPopup)TestApp.Named<ContentView>("LoadingIndicator").Content;
        Assert.False(((Grid)indicator.Content).Children.OfType<ActivityIndicator>().Single().IsRunning);
        Assert.Equal(("CHECK IN", true), (Button("checkInBtn").Text, Button("checkInBtn").IsEnabled));
        // The label starts at 00:00:00 AM, so the wait ends only once the clock has produced a
        // real time.
        TestApp.Until(() => DateTime.TryParse(TestApp.Named<Label>("timeLabel").Text, out _) && TestApp.Named<Label>("timeLabel").Text != "00:00:00 AM", "the clock");
    }

    [Fact]
    public void BrowsingGoesBackButNotPastToday()
    {
        OpenToday();

        Button("leftArrrowDate").SendClicked();
        // Yesterday's view hides the clock label, which is how this wait tells the two days apart.
        TestApp.Until(() => !TestApp.Named<Label>("timeLabel").IsVisible && !Loading, "yesterday's view");
        Assert.Equal(DateTime.Today.AddDays(-1).ToString("MMMM d, yyyy"), TestApp.Named<Label>("dateLabel").Text);
        // Past days leave check-in and check-out disabled but keep the time pickers editable.
        Assert.False(Button("checkInBtn").IsEnabled);
        Assert.False(Button("checkOutBtn").IsEnabled);
        Assert.True(Picker("checkInTime").IsEnabled);

        Button("rightArrrowDate").SendClicked();
        TestApp.Until(() => TestApp.Named<Label>("timeLabel").IsVisible && !Loading, "today's view");
        Assert.False(Button("rightArrrowDate").IsEnabled);
        // A disabled button ignores SendClicked, so this second tap must leave the date on today.
        Button("rightArrrowDate").SendClicked();
        Assert.Equal(DateTime.Today.ToString("MMMM d, yyyy"), TestApp.Named<Label>("dateLabel").Text);
    }

    [Fact]
    public void DayWithNoAnswerShowsThatDayEmpty()
    {
        string environment = OpenToday();
        // After the sign-in expires the backend refuses the token, so the next day's load gets no
        // answer.
        TestBackend.ExpireSignIn(environment);

        Button("leftArrrowDate").SendClicked();
        TestApp.Until(() => !TestApp.Named<Label>("timeLabel").IsVisible && !Loading, "yesterday's view");
        Assert.Equal(DateTime.Today.AddDays(-1).ToString("MMMM d, yyyy"), TestApp.Named<Label>("dateLabel").Text);
        // With no data the buttons keep their default captions and stay disabled.
        Assert.Equal(("CHECK IN", false, "CHECK OUT", false), (Button("checkInBtn").Text, Button("checkInBtn").IsEnabled, Button("checkOutBtn").Text, Button("checkOutBtn").IsEnabled));
    }

    [Fact]
    public void ChoosingLocationHighlightsIt()
    {
        OpenToday();

        Button("locationHomeBtn").SendClicked();

        // Only the chosen location takes the green form-field resource; the other two stay white.
        Assert.Equal(Application.Current.Resources["formFieldGreen"], Fill("locationHomeBtn"));
        Assert.Equal(Colors.White, Fill("locationOfficeBtn"));
        Assert.Equal(Colors.White, Fill("locationClientBtn"));
    }

    [Fact]
    public void CheckInNeedsLocationThenConfirms()
    {
        OpenToday();

        Button("checkInBtn").SendClicked();
        // Checking in with no location chosen only shows a message and opens no confirmation.
        Assert.Equal("Please select your current location", TestApp.Message());

        CheckInAtOffice();

        TestApp.Until(() => Button("checkInBtn").Text == "CHECKED IN", "CHECKED IN");
        // The Office choice is expected to be stored as location id 1, and the check-in also
        // stamps a start time on today's sheet.
        Assert.Equal(1, TimeSheetsService.GetCheckInOut(DateTime.Today).Result.CheckIn.LocationId);
        Assert.False(string.IsNullOrEmpty(TodaySheet().TimeStarted));
    }

    [Fact]
    public void CheckOutConfirms()
    {
        OpenToday();

        // Unlike check-in, check-out asks for no location and needs no earlier check-in.
        Button("checkOutBtn").SendClicked();
        TestApp.TapPopup("Are you sure that you want to CHECK OUT", "CONFIRM");

        TestApp.Until(() => Button("checkOutBtn").Text == "CHECKED OUT", "CHECKED OUT");
        Assert.Equal("out", TimeSheetsService.GetCheckInOut(DateTime.Today).Result.CheckOut.Type);
        Assert.False(string.IsNullOrEmpty(TodaySheet().TimeFinished));
    }

    [Fact]
    public void RefusedCheckOutOrInShowsWhyAndSavesNoTime()
    {
        OpenToday();
        // The check-out is recorded through the service behind the view's back, so the view's own
        // attempt below is refused by the backend.
        Assert.Equal("success", TimeSheetsService.CheckInOut(new TimeSheetCheckSubmitModel { Type = "out" }).Result);

        Button("checkOutBtn").SendClicked();
        TestApp.TapPopup("Are you sure that you want to CHECK OUT", "CONFIRM");
        TestApp.Until(() => TestApp.Message() == "You have already checked out today.", "the check out refused");
        // Even when refused, the button ends up showing the checked-out state the backend reports.
        TestApp.Until(() => Button("checkOutBtn").Text == "CHECKED OUT" && !Loading, "CHECKED OUT");

        Assert.Equal("success", TimeSheetsService.CheckInOut(new TimeSheetCheckSubmitModel { Type = "in", LocationId = 1 }).Result);
        CheckInAtOffice();
        TestApp.Until(() => TestApp.Message() == "You have already checked in today.", "the check in refused");
        TestApp.Until(() => Button("checkInBtn").Text == "CHECKED IN" && !Loading, "CHECKED IN");
        // Neither refused action created a sheet, and the service calls made directly do not
        // create one either.
        Assert.Null(TodaySheet());
    }

    [Fact]
    public void NoCachedLocationStillChecksInAndOut()
    {
        OpenToday();
        // A null cached position must not stop either action; the finally block puts back the
        // shared static value for later tests.
        Geolocation.LastKnownLocation = null;
        try
        {
            CheckInAtOffice();
            TestApp.Until(() => Button("checkInBtn").Text == "CHECKED IN" && !Loading, "CHECKED IN");

            Button("checkOutBtn").SendClicked();
            TestApp.TapPopup("Are you sure that you want to CHECK OUT", "CONFIRM");
            TestApp.Until(() => Button("checkOutBtn").Text == "CHECKED OUT" && !Loading, "CHECKED OUT");
        }
        finally
        {
            Geolocation.LastKnownLocation = new Location(0, 0);
        }
    }

    [Fact]
    public void ChangingLocationAfterCheckInUpdatesIt()
    {
        OpenToday();
        CheckInAtOffice();
        TestApp.Until(() => Button("checkInBtn").Text == "CHECKED IN" && !Loading, "CHECKED IN");

        Button("locationClientBtn").SendClicked();
        // Changing location after a check-in needs its own confirmation and updates the existing
        // check-in.
        TestApp.TapPopup("Are you sure that you want to change location?", "CONFIRM");

        // The Client choice is expected to be stored as location id 3.
        TestApp.Until(() => TimeSheetsService.GetCheckInOut(DateTime.Today).Result.CheckIn.LocationId == 3, "the new location");
        TestApp.Until(() => Fill("locationClientBtn") == (Color)Application.Current.Resources["formFieldGreen"], "Client highlighted");
    }

    [Fact]
    public void EditingTimesCreatesThenUpdatesTheSheet()
    {
        OpenToday();

        Picker("checkInTime").Time = new TimeSpan(8, 30, 0);
        // Setting the start time on a day with no sheet creates the sheet; the picker's 8:30 is
        // stored as "8:30 AM".
        TestApp.Until(() => TodaySheet()?.TimeStarted == "8:30 AM", "the sheet created");
        // Waiting for the refresh lets the view learn the new sheet's id, so the next edit updates
        // it rather than creating a second sheet.
        WaitForRefresh();
        int id = TodaySheet().Id;

        Picker("checkOutTime").Time = new TimeSpan(17, 15, 0);
        TestApp.Until(() => TodaySheet().TimeFinished == "5:15 PM", "the sheet updated");
        // Same id and start time show that the 17:15 (5:15 PM) edit updated the sheet in place.
        Assert.Equal((id, "8:30 AM"), (TodaySheet().Id, TodaySheet().TimeStarted));
    }

    static UserModel SavedUser()
    {
        // Reads the app's local SQLite database directly; Single asserts that exactly one saved
        // user exists.
        using var db = new SQLiteConnection(SxAppConfig.DatabaseLocation);
        return db.Table<UserModel>().Single();
    }

    const string PermissionText = "OBROLOR collects location to enhance our service, ensuring your data's confidentiality and exclusive usage within our application.";

    [Fact]
    public void PermissionPopupContinueRequestsAndStores()
    {
        // Leaving the decision open makes the view show the permission popup after login.
        OpenToday(decidePermissions: false);

        TestApp.TapPopup(PermissionText, "CONTINUE");

        // The 15 is a longer limit, since requesting both permissions takes several asynchronous
        // steps.
        TestApp.Until(() => SavedUser().IsPermissionLocationAlways == true, "the decisions stored", 15);
        Assert.True(SavedUser().IsPermissionLocation);
        // The device's default answer to a request is Granted, so a stored Granted proves the
        // request was made.
        Assert.Equal(PermissionStatus.Granted, Permissions.CheckStatusAsync<Permissions.LocationAlways>().Result);
    }

    [Fact]
    public void PermissionPopupCloseStoresRefusalAndAsksNoMore()
    {
        OpenToday(decidePermissions: false);

        TestApp.TapPopup(PermissionText, "CLOSE");
        TestApp.Until(() => SavedUser().IsPermissionLocation == false, "the refusal stored");
        Assert.False(SavedUser().IsPermissionLocationAlways);

        ((MR.Gestures.Label)Shell.Current.FlyoutFooter).SendTapped();
        // Logging out and back in through the saved login reloads the view; after the pause, the
        // stored refusal must keep the popup from showing again.
        TestApp.SavedLogins()[0].SendTapped();
        Thread.Sleep(2500);
        Assert.Null(TestApp.Popup(PermissionText));
    }
}
