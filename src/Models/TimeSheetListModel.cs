/*
 * One day of a timesheet, with its date, start and finish strings, billable, time-off and
 * allocated totals, week number, detail lines and status. The formatted totals return HTML markup
 * strings and use only the Total...InMinutes fields, not the separate hour and minute fields.
 */
namespace QuataTix.Models
{
    public class TimeSheetListModel
    {
        public int Id { get; set; }
        public DateTime Date { get; set; }
        public string DateString
        {
            get
            {
                // Abbreviated month, two-digit day, year and abbreviated weekday name, in the
                // current culture.
                return Date.ToString("MMM dd, yyyy, ddd");
            }
        }
        public string TimeStarted { get; set; }
        public string TimeFinished { get; set; }
        public string TimeRange
        {
            get
            {
                // The raw strings are concatenated as they are, so a null side becomes empty and
                // the result is like "08:00 - ".
                return TimeStarted + " - " + TimeFinished;
            }
        }
        public int BillableTimeInHours { get; set; }
        public int BillableTimeInMinutes { get; set; }
        public int TotalBillableTimeInMinutes { get; set; }
        public string TotalBillableTimeFormatted
        {
            get
            {
                // Zero shows a bold dash. Otherwise integer division drops the remainder, so 90
                // minutes shows 1 and 59 shows 0.
                if (TotalBillableTimeInMinutes == 0) return "<strong>-</strong>";
                // Unlike the two totals below, the " h" suffix here is wrapped in a smaller-font
                // span.
                return "<strong>" + (TotalBillableTimeInMinutes / 60).ToString() + "</strong><span style='font-size:10'> h</span>";
            }
        }
        public int TimeOffInHours { get; set; }
        public int TimeOffInMinutes { get; set; }
        public int TotalTimeOffInMinutes { get; set; }
        public string TotalTimeOffFormatted
        {
            get
            {
                if (TotalTimeOffInMinutes == 0) return "<strong>-</strong>";
                return "<strong>" + (TotalTimeOffInMinutes / 60).ToString() + "</strong>h";
            }
        }
        public int TotalAllocatedTimeInMinutes { get; set; }
        public string TotalAllocatedTimeFormatted
        {
            get
            {
                if (TotalAllocatedTimeInMinutes == 0) return "<strong>-</strong>";
                return "<strong>" + (TotalAllocatedTimeInMinutes / 60).ToString() + "</strong>h";
            }
        }
        public int WeekNumber { get; set; }
        public List<TimeSheetDetailListModel> TimeSheetDetails { get; set; }
        public int StatusId { get; set; }
        public string Status { get; set; }
    }
}
