/*
 * One timesheet line for a project, with optional task, client and service details and time split
 * into hours and minutes. Computed properties build the title, task label, complimentary marker,
 * shift letter and a compact duration.
 */
namespace QuataTix.Models
{
    public class TimeSheetDetailListModel
    {
        public int Id { get; set; }
        public int TimeAttendanceId { get; set; }
        public int? ClientId { get; set; }
        public string ClientName { get; set; }
        public int ProjectId { get; set; }
        public string ProjectUniqueId { get; set; }
        public string ProjectName { get; set; }
        public string ProjectTitle
        {
            get
            {
                // ProjectUniqueId and ProjectName are joined with a colon, for example "P7" and
                // "Site" give "P7: Site".
                return ProjectUniqueId + ": " + ProjectName;
            }
        }
        public int? ProjectTaskId { get; set; }
        public string ProjectTaskName { get; set; }
        public string ProjectTaskNameString
        {
            get
            {
                // Only an exact empty string gives "". A null name is not equal to "", so it
                // yields "()".
                if (ProjectTaskName == "") return "";
                return "(" + ProjectTaskName + ")";
            }
        }
        public int? ServiceId { get; set; }
        public string ServiceName { get; set; }
        public int? ServiceTaskId { get; set; }
        public string ServiceTaskName { get; set; }
        public int TimeSpentInHours { get; set; }
        public int TimeSpentInMin { get; set; }
        public string DescriptionOfActivities { get; set; }
        public short ComplimentaryWork { get; set; }
        public string ComplimentaryWorkString
        {
            get
            {
                // Only the value 1 gives "C", and every other value gives "".
                if (ComplimentaryWork == 1) return "C";
                return "";
            }
        }
        public string WorkShift { get; set; }
        public string WorkShiftLetter
        {
            get
            {
                // Matching is exact and case-sensitive. Any other shift text, null included, falls
                // through to "WE".
                if (WorkShift == "Regular Hours") return "R";
                if(WorkShift == "After Hours") return "A";
                return "WE";
            }
        }
        public int DisplayOrder { get; set; }
        public string TotalTimeFormatted
        {
            get
            {
                // 2 hours 0 minutes gives "2h", 2 and 15 give "2h 15m", 0 and 45 give "45m", and 0
                // and 0 give "0m".
                if(TimeSpentInHours > 0 && TimeSpentInMin == 0) return TimeSpentInHours.ToString() + "h";
                if(TimeSpentInHours > 0 &&  TimeSpentInMin > 0) return TimeSpentInHours.ToString() + "h " + TimeSpentInMin.ToString() + "m";
                return TimeSpentInMin.ToString() + "m";
            }
        }
    }
}
