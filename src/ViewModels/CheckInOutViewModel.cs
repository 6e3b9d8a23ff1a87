/*
 * View model for the check-in/out screen that holds today's timesheet record, the check-in and
 * check-out times, and a ticking clock string. While IsUpdate is true, changing a time sends
 * CreateTimeSheetMessage when no record is loaded, or UpdateTimeSheetMessage with the other time
 * copied from the record. A location change sends UpdateTimeSheetLocationMessage once a check-in
 * ID exists. Setting IsUpdate to false before assigning values lets a caller load data without
 * sending messages.
 */
using System.ComponentModel;
using System.Globalization;
using CommunityToolkit.Mvvm.Messaging;
using Newtonsoft.Json;
using LandeLix.Helpers;
using QuataTix.Models;

namespace GalvaTro.ViewModels
{
    /// <summary>
    /// BindableObject already implements INotifyPropertyChanged, and OnPropertyChanged here is its
    /// method.
    /// </summary>
    public class CheckInOutViewModel : BindableObject, INotifyPropertyChanged
    {

        public string CurrentTime
        {
            get { return currentTime; }
            set
            {
                currentTime = value;
                OnPropertyChanged("CurrentTime");
            }
        }

        TimeSheetListModel todayTimeSheetRecord;

        public TimeSheetListModel TodayTimeSheetRecord
        {
            get { return todayTimeSheetRecord; }
            set
            {
                todayTimeSheetRecord = value;
                OnPropertyChanged("TodayTimeSheetRecord");
            }
        }

        TimeSpan checkInTime;

        public TimeSpan CheckInTime
        {
            get { return checkInTime; }
            set
            {

                // The new value is ignored if it lies within two seconds of the stored time,
                // bounds included. For example, with 9:00:00 stored, 9:00:02 returns without
                // notifying or sending, while 9:00:03 is accepted. Setting the same value again is
                // also dropped.
                TimeSpan tempUpperOffset = checkInTime.Add(new TimeSpan(0, 0, 2));
                TimeSpan tempLowerOfset = checkInTime.Add(new TimeSpan(0, 0, -2));
                // On Rotate screen event TimeSpan value is updating time automatically 2 seconds, 
                // To avoid that works on this filter code is added
                if (value >= tempLowerOfset && value <= tempUpperOffset)
                {
                    return;
                }
                checkInTime = value;

                OnPropertyChanged("CheckInTime");

                if (IsUpdate)
                {
                    if (TodayTimeSheetRecord == null)
                    {
                        // new DateTime(value.Ticks) places the time of day on day one so it can be
                        // formatted; 13:05 becomes "1:05 PM". A whole-day part of the span does
                        // not appear in the string.
                        var checkInTimeString = new DateTime(value.Ticks).ToString("h:mm tt", CultureInfo.InvariantCulture);

                        var timeStringList = new List<string>() { checkInTimeString, "" };
                        // A create is sent only while CheckInId is 0, so editing check-in with a
                        // non-zero ID and no loaded record sends nothing.
                        if (CheckInId == 0)
                            WeakReferenceMessenger.Default.Send(new MessagingCenterHelper.CreateTimeSheetMessage(timeStringList));
                    }
                    else
                    {
                        var checkInTimeString = new DateTime(value.Ticks).ToString("h:mm tt", CultureInfo.InvariantCulture);

                        // TimeFinished is passed through unchanged, so the update carries both
                        // times.
                        var timeStringList = new List<string>() { checkInTimeString, TodayTimeSheetRecord.TimeFinished };
                        WeakReferenceMessenger.Default.Send(new MessagingCenterHelper.UpdateTimeSheetMessage(timeStringList));
                    }
                }
            }
        }

        TimeSpan checkOutTime;

        public TimeSpan CheckOutTime
        {
            get { return checkOutTime; }
            set
            {
                TimeSpan tempUpperOffset = checkOutTime.Add(new TimeSpan(0, 0, 2));
                TimeSpan tempLowerOfset = checkOutTime.Add(new TimeSpan(0, 0, -2));
                // On Rotate screen event TimeSpan value is updating time automatically 2 seconds, 
                // To avoid that works on this filter code is added
                if (value >= tempLowerOfset && value <= tempUpperOffset)
                {
                    return;
                }

                checkOutTime = value;

                OnPropertyChanged("CheckOutTime");

                if (IsUpdate)
                {
                    if (TodayTimeSheetRecord == null)
                    {
                        var checkOutTimeString = new DateTime(value.Ticks).ToString("h:mm tt", CultureInfo.InvariantCulture);

                        // This has no CheckInId test, unlike the check-in setter. A check-out with
                        // no record always sends a create with an empty start time.
                        var timeStringList = new List<string>() { "", checkOutTimeString };
                        WeakReferenceMessenger.Default.Send(new MessagingCenterHelper.CreateTimeSheetMessage(timeStringList));
                    }
                    else
                    {
                        var checkOutTimeString = new DateTime(value.Ticks).ToString("h:mm tt", CultureInfo.InvariantCulture);

                        // TimeStarted comes from the record as stored, so only the finish side
                        // changes.
                        var timeStringList = new List<string>() { TodayTimeSheetRecord.TimeStarted, checkOutTimeString };
                        WeakReferenceMessenger.Default.Send(new MessagingCenterHelper.UpdateTimeSheetMessage(timeStringList));
                    }
                }
            }
        }

        int checkInId;

        public int CheckInId
        {
            get { return checkInId; }
            set
            {
                checkInId = value;
                OnPropertyChanged("CheckInId");
            }
        }

        int locationId;

        public int LocationId
        {
            get { return locationId; }
            set
            {
                locationId = value;
                OnPropertyChanged("LocationId");

                if (IsUpdate)
                {
                    // Setting the location to 0, or setting it before a check-in ID exists, only
                    // notifies the binding.
                    if (CheckInId != 0 && value != 0)
                        WeakReferenceMessenger.Default.Send(new MessagingCenterHelper.UpdateTimeSheetLocationMessage());
                }
            }
        }

        int addDaysCount;

        public int AddDaysCount
        {
            get { return addDaysCount; }
            set
            {
                addDaysCount = value;
                OnPropertyChanged("AddDaysCount");
            }
        }
        bool isToday = true;
        public bool IsToday
        {
            get { return isToday; }
            set
            {
                isToday = value;
                OnPropertyChanged("IsToday");
            }
        }

        /// <summary>
        /// Defaults to true, so times set on a new instance send messages at once.
        /// </summary>
        bool isUpdate = true;

        public bool IsUpdate
        {
            get { return isUpdate; }
            set
            {
                isUpdate = value;
                OnPropertyChanged("IsUpdate");
            }
        }

        /// <summary>
        /// The text shown until the first timer tick replaces it.
        /// </summary>
        string currentTime = "00:00:00 AM";

        public CheckInOutViewModel()
        {

        }

        public void StartTimer()
        {
            // Only the local variable and the Elapsed subscription refer to the timer. It fires
            // every 1000 ms until the process ends, and each call to StartTimer starts another
            // timer.
            System.Timers.Timer timer = new System.Timers.Timer(1000);
            timer.Elapsed += TimerElapsed;
            timer.AutoReset = true;
            timer.Start();

        }

        void TimerElapsed(System.Object source, System.Timers.ElapsedEventArgs e)
        {
            // Elapsed is raised on a thread-pool thread. SignalTime is local time, formatted like
            // "9:05:07 AM" with the current culture's AM/PM designators.
            CurrentTime = e.SignalTime.ToString("h:mm:ss tt");
        }
    }
}
