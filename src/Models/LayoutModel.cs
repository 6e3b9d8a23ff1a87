/*
 * SQLite-stored dashboard layout recording which of five modules are enabled, with a nullable
 * column and column span for each. The constructor gives a new layout the name "New Layout",
 * enables only check-in/out, leaves every position and span null and sets ChangesMade to true.
 */
using SQLite;

namespace QuataTix.Models
{
    public class LayoutModel
    {
        /// <summary>
        /// SQLite assigns Id on insert, so a newly constructed layout has Id 0 until it is saved.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Name { get; set; } 
        public bool IsCheckInOutEnabled { get; set; }
        public bool IsProjectsEnabled { get; set; }
        public bool IsTimesheetsEnabled { get; set; }
        public bool IsNotificationsEnabled { get; set; }
        public bool IsCalendarEnabled { get; set; }
        /// <summary>
        /// Nullable column indexes let a module exist with no placement. Each index pairs with the
        /// matching ColumnSpan property below.
        /// </summary>
        public int? CheckInOutColumn { get; set; }
        public int? ProjectsColumn { get; set; }
        public int? TimesheetsColumn { get; set; }
        public int? NotificationsColumn { get; set; }
        public int? CalendarColumn { get; set; }
        public int? CheckInOutColumnSpan { get; set; }
        public int? ProjectsColumnSpan { get; set; }
        public int? TimesheetsColumnSpan { get; set; }
        public int? NotificationsColumnSpan { get; set; }
        public int? CalendarColumnSpan { get; set; }
        /// <summary>
        /// ChangesMade has no Ignore attribute, so SQLite stores it as a column like the module
        /// settings.
        /// </summary>
        public bool ChangesMade { get; set; }

        /// <summary>
        /// Every property is assigned here explicitly, including the nulls and false values that
        /// are already the defaults.
        /// </summary>
        public LayoutModel()
        {
            Name = "New Layout";
            IsCheckInOutEnabled = true;
            IsProjectsEnabled = false;
            IsTimesheetsEnabled = false;
            IsNotificationsEnabled = false;
            IsCalendarEnabled = false;
            CheckInOutColumn = null;
            ProjectsColumn = null;
            TimesheetsColumn = null;
            NotificationsColumn = null;
            CalendarColumn = null;
            CheckInOutColumnSpan = null;
            ProjectsColumnSpan = null;
            TimesheetsColumnSpan = null;
            NotificationsColumnSpan = null;
            CalendarColumnSpan = null;
            ChangesMade = true;
        }
    }
}
