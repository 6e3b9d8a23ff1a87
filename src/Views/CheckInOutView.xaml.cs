using Syncfusion.Maui.Popup;
using GalvaTro.ViewModels;
using QuataTix.Helpers;
using QuataTix.Models;
using QuataTix.Models.Helpers;
using QuataTix.Models.TimeSheets;
using QuataTix.Services;
using System.Globalization;
using System.Net.NetworkInformation;
using CommunityToolkit.Mvvm.Messaging;
using static LandeLix.Helpers.MessagingCenterHelper;

namespace QuataTix.Views;

public partial class CheckInOutView : ContentPage
{
    CheckInOutViewModel _viewModel;
    ILocationPermission _locationPermission;


    SfPopup checkInPopUp;

    Color fieldColor = (Color)Application.Current.Resources["formFieldGreen"];
    Color obrolorSecondaryColor = (Color)Application.Current.Resources["obrolorSecondaryColor"];
    Color successColor = (Color)Application.Current.Resources["successColor"];
    Color disabledColor = (Color)Application.Current.Resources["disabledColor"];

    private byte? IsAutoCheckIn = 0;


    private bool isTimeSheetCreateInProgress;
    public CheckInOutView()
    {
        try
        {
            InitializeComponent();

            _viewModel = new CheckInOutViewModel();
            BindingContext = _viewModel;

            WeakReferenceMessenger.Default.Register<CreateTimeSheetMessage>(this, (r, m) =>
            {
                DateTime date = DateTime.Now.Date.AddDays(_viewModel.AddDaysCount);
                CreateTimeSheetRecord(date, m.Value[0], m.Value[1]);
            });
            WeakReferenceMessenger.Default.Register<UpdateTimeSheetMessage>(this, (r, m) =>
            {
                UpdateTimeSheetRecord(m.Value[0], m.Value[1]);
            });
            WeakReferenceMessenger.Default.Register<UpdateTimeSheetLocationMessage>(this, (r, m) =>
            {
                InitPopUps(UpdateCheckIn, CLosePopUp, "Are you sure that you want to change location?");
                checkInPopUp.Show(false);
            });

            //  Refresh data
            WeakReferenceMessenger.Default.Register<GetCheckInMessage>(this, (r, m) =>
            {
                GetCheckInOut();
            });
            WeakReferenceMessenger.Default.Register<ToggleLocationPermissionMessage>(this, (r, m) =>
            {
                InitPermissionsPopUp();
            });



            _viewModel.StartTimer();
            Microsoft.Maui.Dispatching.Dispatcher.GetForCurrentThread().StartTimer(TimeSpan.FromMinutes(30), () =>
            {
                if (DateTime.Now.Date.AddDays(_viewModel.AddDaysCount) != DateTime.Now.Date)
                {
                    _viewModel.AddDaysCount = 0;
                }
                GetCheckInOut();
                return true;
            });

            InitializeLocationPermission();

            Dispatcher.Dispatch(() =>
            {
                checkInBtn.Focus();
            });

            InitPermissionsPopUp();
        }
        catch (Exception ex)
        {
        }
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        _viewModel.AddDaysCount = 0;
        GetCheckInOut();
    }


    /// <summary>
    /// Init the location permission service.
    /// </summary>
    void InitializeLocationPermission()
    {
        _locationPermission = DependencyService.Get<ILocationPermission>();
    }

    /// <summary>
    /// Show the location permission pop up when no permission decision was made yet.
    /// </summary>
    async void InitPermissionsPopUp()
    {
        try
        {
            await Task.Delay(2000);

            bool? permission = _locationPermission.GetPermissionLocation();
            if (permission is null)
            {
                InitPopUps(InitPermissions, CLosePopUpPermission, "OBROLOR collects location to enhance our service, ensuring your data's confidentiality and exclusive usage within our application.", "CONTINUE", "CLOSE");
                checkInPopUp.Show(false);
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Init permissions locations and notifications.
    /// </summary>
    async void InitPermissions(object sender, EventArgs e)
    {
        try
        {
            if (checkInPopUp != null)
            {
                checkInPopUp.IsOpen = false;
            }

            bool? permission = _locationPermission.GetPermissionLocation();
            if (permission is null)
            {
                _locationPermission.SetPermissionLocation();
            }

            permission = _locationPermission.GetPermissionLocationAlways();
            if (permission is null)
            {
                await Task.Delay(5000);
                _locationPermission.SetPermissionLocationAlways();
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Get All CheckIn and CheckOut (showing ONLY 1 record for each)
    /// </summary>
    async void GetCheckInOut()
    {
        try
        {
            LoadingIndicator.Show();

            _viewModel.IsUpdate = false;

            List<FilterModel> filters = new List<FilterModel>();
            // date filter
            DateTime currentDate = DateTime.Now.Date.AddDays(_viewModel.AddDaysCount);
            string date = currentDate.Date.ToString("M/d/yyyy h:mm:ss tt", CultureInfo.InvariantCulture);
            filters.Add(new FilterModel()
            {
                Name = "date",
                Values = new string[] { date }
            });

            //  Set Date
            weekDayLabel.Text = currentDate.DayOfWeek.ToString();
            dateLabel.Text = currentDate.ToString("MMMM d, yyyy");

            //  Get time sheet records.
            List<TimeSheetListModel> timeSheetRecords = await TimeSheetsService.Read(new ReadModel() { Filters = filters }); // reads today's time sheets

            //  Get time sheet checkin records.
            TImeSheetCheckInOutReadModel checkInOut = await TimeSheetsService.GetCheckInOut(currentDate);

            IsAutoCheckIn = checkInOut?.IsAutoCheckIn;

            //  Update UI.
            Dispatcher.Dispatch(() =>
            {
                _viewModel.CheckInId = 0;
                checkInBtn.IsEnabled = true;
                checkInBtn.Background = successColor;
                checkInBtn.TextColor = Colors.White;
                checkInBtn.StrokeThickness = 0;
                checkOutBtn.TextColor = Colors.White;
                checkOutBtn.StrokeThickness = 0;
                checkInCheckMark.IsVisible = false;
                checkOutBtn.IsEnabled = true;
                checkOutBtn.Background = successColor;
                checkOutCheckMark.IsVisible = false;
                checkOutAutoMark.IsVisible = false;

                _viewModel.TodayTimeSheetRecord = null;

                checkInBtn.Text = "CHECK IN";
                checkOutBtn.Text = "CHECK OUT";
                accountedTimeLabel.IsVisible = false;
                accountedTime.Text = "";
                checkInTime.IsEnabled = true;
                checkOutTime.IsEnabled = true;
                InitLocation(0);

                if (checkInOut != null)
                {
                    if (checkInOut.CheckIn != null)
                    {
                        _viewModel.CheckInId = checkInOut.CheckIn.Id;
                        checkInBtn.Text = "CHECKED IN";
                        checkInBtn.Background = disabledColor;
                        checkInBtn.IsEnabled = false;
                        if (checkInOut.CheckIn.LocationId != null)
                            InitLocation((int)checkInOut.CheckIn.LocationId);
                    }

                    else
                    if (_viewModel.AddDaysCount != 0)
                    {
                        checkInBtn.Background = Colors.White;
                        checkInBtn.TextColor = disabledColor;
                        checkInBtn.Stroke = disabledColor;
                        checkInBtn.StrokeThickness = 1;
                        locationClientBtn.IsEnabled = false;
                        locationHomeBtn.IsEnabled = false;
                        locationOfficeBtn.IsEnabled = false;
                    }

                    if (checkInOut.CheckIn == null)
                    {
                        checkInTime.Time = new TimeSpan(9, 0, 0);
                    }

                    if (checkInOut.CheckOut != null)
                    {
                        checkOutBtn.Text = "CHECKED OUT";
                        checkOutBtn.Background = disabledColor;
                        checkOutBtn.IsEnabled = false;
                    }

                    else
                    if (_viewModel.AddDaysCount != 0)
                    {
                        checkOutBtn.Background = Colors.White;
                        checkOutBtn.TextColor = disabledColor;
                        checkOutBtn.Stroke = disabledColor;
                        checkOutBtn.StrokeThickness = 1;
                    }


                    if (checkInOut.CheckOut == null)
                    {
                        checkOutTime.Time = new TimeSpan(17, 0, 0);
                    }
                }
                else
                {
                    if (_viewModel.AddDaysCount != 0)
                    {
                        checkInBtn.Background = Colors.White;
                        checkInBtn.TextColor = disabledColor;
                        checkInBtn.Stroke = disabledColor;

                        checkOutBtn.Background = Colors.White;
                        checkOutBtn.TextColor = disabledColor;
                        checkOutBtn.Stroke = disabledColor;

                        checkInBtn.StrokeThickness = 1;
                        checkOutBtn.StrokeThickness = 1;
                    }
                    else
                    {
                        checkInTime.Time = new TimeSpan(9, 0, 0);
                        checkOutTime.Time = new TimeSpan(17, 0, 0);
                    }
                }

                if (_viewModel.AddDaysCount != 0)
                {
                    checkInBtn.IsEnabled = false;
                    checkOutBtn.IsEnabled = false;
                    timeLabel.IsVisible = false;
                }
                else
                {
                    timeLabel.IsVisible = true;
                }

                if (timeSheetRecords != null && timeSheetRecords.Count() > 0)
                {
                    _viewModel.TodayTimeSheetRecord = timeSheetRecords[0];
                    if (!string.IsNullOrEmpty(_viewModel.TodayTimeSheetRecord.TimeStarted))
                    {
                        checkInTime.Time = DateTime.Parse(_viewModel.TodayTimeSheetRecord.TimeStarted).TimeOfDay;
                        checkInCheckMark.IsVisible = true;

                        checkInLayout.IsVisible = true;
                        checkInLayoutEmpty.IsVisible = false;
                    }
                    else
                    {
                        checkInLayout.IsVisible = false;
                        checkInLayoutEmpty.IsVisible = true;
                    }

                    if (!string.IsNullOrEmpty(_viewModel.TodayTimeSheetRecord.TimeFinished))
                    {
                        checkOutTime.Time = DateTime.Parse(_viewModel.TodayTimeSheetRecord.TimeFinished).TimeOfDay;
                        checkOutCheckMark.IsVisible = true;

                        checkOutLayout.IsVisible = true;
                        checkOutLayoutEmpty.IsVisible = false;
                    }
                    else
                    {
                        checkOutLayout.IsVisible = false;
                        checkOutLayoutEmpty.IsVisible = true;
                    }

                    if (!string.IsNullOrEmpty(_viewModel.TodayTimeSheetRecord.TimeFinished) && !string.IsNullOrEmpty(_viewModel.TodayTimeSheetRecord.TimeStarted))
                    {
                        accountedTimeLabel.IsVisible = true;
                        TimeSpan diff = DateTime.Parse(_viewModel.TodayTimeSheetRecord.TimeFinished) - DateTime.Parse(_viewModel.TodayTimeSheetRecord.TimeStarted);
                        accountedTime.Text = $"{diff.ToString()}";
                    }

                    if (_viewModel.TodayTimeSheetRecord.StatusId == 2 || _viewModel.TodayTimeSheetRecord.StatusId == 3)
                    {
                        checkInTime.IsEnabled = false;
                        checkOutTime.IsEnabled = false;
                    }
                }
                else
                {
                    checkInLayout.IsVisible = false;
                    checkInLayoutEmpty.IsVisible = true;

                    checkOutLayout.IsVisible = false;
                    checkOutLayoutEmpty.IsVisible = true;
                }

                _viewModel.IsUpdate = true;

                if (_viewModel.AddDaysCount == 0)
                {
                    rightArrrowDate.TextColor = disabledColor;
                    rightArrrowDate.IsEnabled = false;
                }
                else
                {
                    rightArrrowDate.TextColor = obrolorSecondaryColor;
                    rightArrrowDate.IsEnabled = true;
                }

                LoadingIndicator.Dismiss();
            });
        }
        catch (Exception ex)
        {
            _viewModel.IsUpdate = true;
            LoadingIndicator.Dismiss();
            ShowMessageBox("Something went wrong...", false);
        }
    }

    /// <summary>
    /// Check In manually
    /// </summary>
    async void CheckIn(object sender, EventArgs e)
    {
        try
        {
            checkInPopUp.IsOpen = false;

            LoadingIndicator.Show();

            checkInBtn.IsEnabled = false;
            checkInBtn.Background = disabledColor;
            checkInCheckMark.IsVisible = true;

            // override time
            checkInTime.IsEnabled = true;

            //  Track IP address
            string IpAddress = "";
            try
            {
                foreach (var networkInterface in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (networkInterface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 || networkInterface.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                    {
                        foreach (var ipAddressInfo in networkInterface.GetIPProperties().UnicastAddresses)
                        {
                            if (ipAddressInfo.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                            {
                                IpAddress = ipAddressInfo.Address.ToString();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                IpAddress = "blocked";
            }
            if (IpAddress == "")
            {
                IpAddress = "blocked";
            }

            Location location = new Location();
            try
            {
                location = await GetLocationPermission();

            }
            catch (Exception ex)
            {
            }

            // Check In obroLor service.
            string message = await TimeSheetsService.CheckInOut(new TimeSheetCheckSubmitModel()
            {
                Type = "in",
                SourceApp = "mobile",
                SourceIp = IpAddress,
                LocationId = _viewModel.LocationId,
                Latitude = location.Latitude,
                Longitude = location.Longitude
            });


            //  Init checkin time.
            string time = DateTime.Now.ToString("h:mm tt", CultureInfo.InvariantCulture);
            if (message != "success")
            {
                ShowMessageBox(message, false);
                LoadingIndicator.Dismiss();
                GetCheckInOut();
                return;
            }

            //  Update daily time sheet.
            DateTime date = DateTime.Now.Date.AddDays(_viewModel.AddDaysCount); // reads today's time sheets
            bool isSuccess = false;
            if (_viewModel.TodayTimeSheetRecord == null)
            {
                //  Create daily time sheet.
                isSuccess = await CreateTimeSheetRecord(date, time, "", false);
            }
            else
            {
                //  Update time sheet record with check in data.
                isSuccess = await UpdateTimeSheetRecord(time, _viewModel.TodayTimeSheetRecord.TimeFinished, false);
            }

            if (!isSuccess)
            {
                ShowMessageBox("Something went wrong...", false);
                LoadingIndicator.Dismiss();
                return;
            }

            GetCheckInOut();


            LoadingIndicator.Dismiss();
        }
        catch (Exception ex)
        {
            ShowMessageBox("Something went wrong...", false);
            LoadingIndicator.Dismiss();
        }


    }

    /// <summary>
    /// Update Check In on click "Change" (inside popup).
    /// </summary>
    async void UpdateCheckIn(object sender, EventArgs e)
    {
        //  Track IP address
        string IpAddress = "";
        try
        {
            foreach (var networkInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (networkInterface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 || networkInterface.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                {
                    foreach (var ipAddressInfo in networkInterface.GetIPProperties().UnicastAddresses)
                    {
                        if (ipAddressInfo.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        {
                            IpAddress = ipAddressInfo.Address.ToString();
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            IpAddress = "blocked";
        }
        if (IpAddress == "")
        {
            IpAddress = "blocked";
        }

        // Edit Check In obroLor service.
        string message = await TimeSheetsService.UpdateCheckInOut(new TimeSheetCheckSubmitModel()
        {
            Id = _viewModel.CheckInId,
            Type = "in",
            SourceApp = "mobile",
            SourceIp = IpAddress,
            LocationId = _viewModel.LocationId
        });
        if (message != "success")
        {
            ShowMessageBox(message, false);
            return;
        }
        checkInPopUp.IsOpen = false;
        InitLocation(_viewModel.LocationId);
    }

    /// <summary>
    /// Check Out manually
    /// </summary>
    async void CheckOut(object sender, EventArgs e)
    {
        try
        {
            checkInPopUp.IsOpen = false;

            LoadingIndicator.Show();

            checkOutBtn.IsEnabled = false;
            checkOutBtn.Background = disabledColor;
            checkOutCheckMark.IsVisible = true;

            // override time
            checkOutTime.IsEnabled = true;

            //  Track IP address
            string IpAddress = "";
            try
            {
                foreach (var networkInterface in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (networkInterface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 || networkInterface.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                    {
                        foreach (var ipAddressInfo in networkInterface.GetIPProperties().UnicastAddresses)
                        {
                            if (ipAddressInfo.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                            {
                                IpAddress = ipAddressInfo.Address.ToString();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                IpAddress = "blocked";
            }
            if (IpAddress == "")
            {
                IpAddress = "blocked";
            }

            Location location = new Location();
            try
            {
                location = await GetLocationPermission();
            }
            catch (Exception ex)
            {
            }

            // Check Out obroLor service.
            string message = await TimeSheetsService.CheckInOut(new TimeSheetCheckSubmitModel()
            {
                Type = "out",
                SourceApp = "mobile",
                SourceIp = IpAddress,
                Latitude = location.Latitude,
                Longitude = location.Longitude
            });


            //  Init  time.
            string time = DateTime.Now.ToString("h:mm tt", CultureInfo.InvariantCulture);

            if (message != "success")
            {
                ShowMessageBox(message, false);
                LoadingIndicator.Dismiss();
                GetCheckInOut();
                return;
            }

            //  Update daily time sheet.
            DateTime date = DateTime.Now.Date.AddDays(_viewModel.AddDaysCount); // reads today's time sheets
            bool isSuccess = false;
            if (_viewModel.TodayTimeSheetRecord == null)
            {
                //  Create daily time sheet.
                isSuccess = await CreateTimeSheetRecord(date, "", time, false);
            }
            else
            {
                //  Update time sheet record with check out data.
                isSuccess = await UpdateTimeSheetRecord(_viewModel.TodayTimeSheetRecord.TimeStarted, time, false);
            }

            if (!isSuccess)
            {
                ShowMessageBox("Something went wrong...", false);
                LoadingIndicator.Dismiss();
                return;
            }

            GetCheckInOut();


            LoadingIndicator.Dismiss();
        }
        catch (Exception ex)
        {
            ShowMessageBox("Something went wrong...", false);
            LoadingIndicator.Dismiss();
        }
    }

    async Task<bool> CreateTimeSheetRecord(DateTime date, string startTime = "", string endTime = "", bool isGetCheckInOut = true)
    {
        try
        {
            if (isTimeSheetCreateInProgress)
            {
                return true;
            }
            isTimeSheetCreateInProgress = true;
            //  Create new daily time sheet.
            string message = await TimeSheetsService.CreateDailyTimeSheet(new TimeSheetListSubmitModel()
            {
                Date = date,
                Started = startTime,
                Finished = endTime,
                TimeOffInHours = 0,
                TimeOffInMinutes = 0,
            });

            if (message != "success")
            {
                isTimeSheetCreateInProgress = false;
                return false;
            }

            //  Update ui.
            if (startTime != "" && endTime == "")
            {
                checkInLayout.IsVisible = true;
                checkInLayoutEmpty.IsVisible = false;
                checkInCheckMark.IsVisible = true;
            }

            if (startTime == "" && endTime != "")
            {
                checkOutLayout.IsVisible = true;
                checkOutLayoutEmpty.IsVisible = false;
                checkOutCheckMark.IsVisible = true;
            }
            isTimeSheetCreateInProgress = false;
            if (isGetCheckInOut)
            {
                GetCheckInOut();
            }

            return true;
        }
        catch (Exception ex)
        {
            ShowMessageBox("Something went wrong...", false);
            LoadingIndicator.Dismiss();
            isTimeSheetCreateInProgress = false;
            return false;
        }
    }

    async Task<bool> UpdateTimeSheetRecord(string startTime = null, string endTime = null, bool isGetCheckInOut = true)
    {
        try
        {
            //  Update daily time sheet.
            string message = await TimeSheetsService.UpdateDailyTimeSheet(new TimeSheetListSubmitModel()
            {
                Id = _viewModel.TodayTimeSheetRecord.Id,
                Date = _viewModel.TodayTimeSheetRecord.Date,
                Started = startTime != null ? startTime : _viewModel.TodayTimeSheetRecord.TimeStarted,
                Finished = endTime != null ? endTime : _viewModel.TodayTimeSheetRecord.TimeFinished,
                TimeOffInHours = _viewModel.TodayTimeSheetRecord.TimeOffInHours,
                TimeOffInMinutes = _viewModel.TodayTimeSheetRecord.TimeOffInMinutes,
            });

            if (message != "success")
            {
                return false;
            }


            if (isGetCheckInOut)
            {
                GetCheckInOut();
            }

            return true;
        }
        catch (Exception ex)
        {
            ShowMessageBox("Something went wrong...", false);
            LoadingIndicator.Dismiss();
            return false;
        }
    }

    /// <summary>
    /// Get lopcation from devicie.
    /// Utilize Microsoft.Maui.Devices.Sensors from NuGet
    /// </summary>
    /// <returns>Location.</returns>
    public async Task<Location> GetLocationPermission()
    {
#if ANDROID
        try
        {
            if (await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>() == PermissionStatus.Granted)
            {
                return await Geolocation.GetLastKnownLocationAsync() ?? new Location();
            }


            if (await Permissions.RequestAsync<Permissions.LocationWhenInUse>() == PermissionStatus.Granted)
            {
                return await Geolocation.GetLastKnownLocationAsync() ?? new Location();
            }

            return new Location();
        }
        catch (Exception ex)
        {
            return new Location();
        }
#endif
#if IOS
            return new Location();
#endif
    }

    /// <summary>
    /// Move to the previous day manually.
    /// </summary>
    void OnLeftArrowDateClicked(object sender, EventArgs e)
    {
        _viewModel.AddDaysCount--;
        GetCheckInOut();
    }
    /// <summary>
    /// Move to the next day manually.
    /// </summary>
    void OnRightArrowDateClicked(object sender, EventArgs e)
    {
        if (_viewModel.AddDaysCount >= 0)
        {
            return;
        }
        _viewModel.AddDaysCount++;
        GetCheckInOut();
    }

    /// <summary>
    /// Init pop up UI elements.
    /// The pop up opens when Check In and Out timsheets.
    /// </summary>
    /// <param name="acceptFunction">The method triggered on click Accept button.</param>
    /// <param name="cancelFunction">The method triggered on click Cancel button.</param>
    /// <param name="labelText">The text of the message.</param>
    /// <param name="confrimBtnText">The text on Accept button.</param>
    /// <param name="decilineBtnText">The text on Cancel button.</param>
    void InitPopUps(EventHandler<EventArgs> acceptFunction, EventHandler<EventArgs> cancelFunction, string labelText, string confrimBtnText = "CONFIRM", string decilineBtnText = "CANCEL")
    {
        checkInPopUp = new SfPopup();
        checkInPopUp.WidthRequest = 330;
        checkInPopUp.AutoSizeMode = PopupAutoSizeMode.Height;
        checkInPopUp.ShowFooter = false;
        checkInPopUp.ShowHeader = false;
        checkInPopUp.PopupStyle.CornerRadius = 10;
        checkInPopUp.InputTransparent = true;
        // Set ContentTemplate for the content.
        checkInPopUp.ContentTemplate = new DataTemplate(() =>
        {
            try
            {
                Grid content = new Grid();
                content.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                content.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                content.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                content.ColumnDefinitions.Add(new ColumnDefinition());
                content.ColumnDefinitions.Add(new ColumnDefinition());
                // Add Label to header content.
                var headerText = new Label()
                {
                    Text = "Confirmation",
                    Margin = new Thickness(15, 20, 0, 0),
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 20,
                    TextColor = Colors.Black
                };
                content.Children.Add(headerText);
                Grid.SetColumnSpan(headerText, 2);

                var contentText = new Label()
                {
                    Text = labelText,
                    Margin = new Thickness(15, 5, 0, 15),
                    TextColor = Colors.Black
                };
                content.Children.Add(contentText);
                Grid.SetRow(contentText, 1);
                Grid.SetColumnSpan(contentText, 2);

                var submitBtn = new Syncfusion.Maui.Buttons.SfButton()
                {
                    Text = confrimBtnText,
                    FontSize = 20,
                    CornerRadius = 7,
                    FontAttributes = FontAttributes.Bold,
                    Margin = new Thickness(5, 0, 15, 10),
                    Padding = new Thickness(5),
                    Background = successColor
                };
                submitBtn.Clicked += (object sender, EventArgs e) =>
                {
                    submitBtn.IsEnabled = false;
                    submitBtn.TextColor = Colors.White;
                };
                submitBtn.Clicked += acceptFunction;
                content.Children.Add(submitBtn);
                Grid.SetRow(submitBtn, 2);
                Grid.SetColumn(submitBtn, 1);

                var cancelBtn = new Syncfusion.Maui.Buttons.SfButton()
                {
                    Text = decilineBtnText,
                    FontSize = 20,
                    CornerRadius = 7,
                    FontAttributes = FontAttributes.Bold,
                    Margin = new Thickness(15, 0, 5, 10),
                    Padding = new Thickness(5),
                    Background = disabledColor,
                };
                cancelBtn.Clicked += cancelFunction;
                content.Children.Add(cancelBtn);
                Grid.SetRow(cancelBtn, 2);
                Grid.SetColumn(cancelBtn, 0);

                return content;
            }
            catch (Exception ex)
            {
                return new Grid();
            }
        });
    }

    /// <summary>
    /// Show confirrmation modal on Check In.
    /// </summary>
    void CheckInClicked(object sender, EventArgs e)
    {
        if (_viewModel.LocationId == 0)
        {
            ShowMessageBox("Please select your current location", false);
            return;
        }
        InitPopUps(CheckIn, CLosePopUp, "Are you sure that you want to CHECK IN?");
        checkInPopUp.Show(false);
    }
    /// <summary>
    /// Show confirrmation modal on Check Out.
    /// </summary>
    void CheckOutClicked(object sender, EventArgs e)
    {
        InitPopUps(CheckOut, CLosePopUp, "Are you sure that you want to CHECK OUT");
        checkInPopUp.Show(false);
    }

    /// <summary>
    /// Close pop up.
    /// </summary>
    void CLosePopUp(object sender, EventArgs e)
    {
        checkInPopUp.IsOpen = false;
        checkInPopUp = null;
    }

    /// <summary>
    /// Close pop up.
    /// </summary>
    void CLosePopUpPermission(object sender, EventArgs e)
    {
        checkInPopUp.IsOpen = false;
        checkInPopUp = null;
        _locationPermission.DeclinePermissions();
    }

    /// <summary>
    /// On click Office button.
    /// </summary>
    void LocationOfficeClicked(object sender, EventArgs e)
    {
        int locationId = 1;
        _viewModel.LocationId = locationId;
        if (_viewModel.CheckInId != 0)
        {
            return;
        }
        InitLocation(locationId);
    }

    /// <summary>
    /// On click Home button.
    /// </summary>
    void LocationHomeClicked(object sender, EventArgs e)
    {
        int locationId = 2;
        _viewModel.LocationId = locationId;
        if (_viewModel.CheckInId != 0)
        {
            return;
        }
        InitLocation(locationId);
    }

    /// <summary>
    /// On click Client button.
    /// </summary>
    void LocationClientClicked(object sender, EventArgs e)
    {
        int locationId = 3;
        _viewModel.LocationId = locationId;
        if (_viewModel.CheckInId != 0)
        {
            return;
        }
        InitLocation(locationId);
    }

    /// <summary>
    /// Init location buttons.
    /// </summary>
    /// <param name="locationId">The selected location id of the location, to be highlighted.</param>
    public void InitLocation(int locationId = 0)
    {
        locationClientBtn.Background = Colors.White;
        locationHomeBtn.Background = Colors.White;
        locationOfficeBtn.Background = Colors.White;
        locationClientBtn.Stroke = disabledColor;
        locationHomeBtn.Stroke = disabledColor;
        locationOfficeBtn.Stroke = disabledColor;

        locationClientBtn.IsEnabled = true;
        locationHomeBtn.IsEnabled = true;
        locationOfficeBtn.IsEnabled = true;

        switch (locationId)
        {
            case 1: // Office
                locationOfficeBtn.Background = fieldColor;
                locationOfficeBtn.Stroke = successColor;
                break;
            case 2: // Home
                locationHomeBtn.Background = fieldColor;
                locationHomeBtn.Stroke = successColor;
                break;
            case 3:  // Client
                locationClientBtn.Background = fieldColor;
                locationClientBtn.Stroke = successColor;
                break;
        }
    }

    /// <summary>
    /// Set the focus on the check in time picker on click check in label.
    /// </summary>
    public void openTimePickerCheckIn(object sender, EventArgs e)
    {
        checkInTime.Focus();
    }

    /// <summary>
    /// Set the focus on the check out time picker on click check out label.
    /// </summary>
    public void openTimePickerCheckOut(object sender, EventArgs e)
    {
        checkOutTime.Focus();
    }

    // Show message box.
    void ShowMessageBox(string message, bool isSuccess)
    {
        if (isSuccess)
        {
            MessageBox.ShowSuccess(message);
        }
        else
        {
            MessageBox.ShowError(message);
        }

    }
}
