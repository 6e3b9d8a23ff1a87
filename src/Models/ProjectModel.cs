/*
 * Project list item. Its string properties turn raw numbers into display text, with a zero value
 * shown as "-" for task, worker, file, priority, minute and completion counts. Title and deadline
 * text are built from the id, name and optional deadline.
 */
namespace QuataTix.Models
{
    public class ProjectModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string ProjectId { get; set; }
        public int? ClientId { get; set; }
        public string ProjectName { get; set; }
        /// <summary>
        /// Joins the two parts with a colon, for example "P12" and "Roof" give "P12: Roof".
        /// </summary>
        public string ProjectTitle { get { return ProjectId + ": " + ProjectName; } }
        public string AssignedToWorkerName { get; set; }
        public DateTime? DeadLine { get; set; }
        public string DeadLineString { 
            get 
            { 
                // new DateTime(1, 1, 1) is the default DateTime value and counts as unset, like
                // null.
                if (DeadLine == null || DeadLine == new DateTime(1, 1, 1)) return "(Deadline not set)";
                // The format gives the abbreviated month, two-digit day and four-digit year, in
                // the current culture because no culture is passed.
                return "DL: " + DeadLine.Value.ToString("MMM dd, yyyy");
            } 
        }
        public DateTime Modified { get; set; }
        public int ProjectTaskCount { get; set; }
        public string ProjectTaskCountString { 
            get 
            { 
                if (ProjectTaskCount == 0) return "-";
                return ProjectTaskCount.ToString();
            } 
        }
        public int ProjectWorkerCount { get; set; }
        public string ProjectWorkerCountString
        {
            get
            {
                if (ProjectWorkerCount == 0) return "-";
                return ProjectWorkerCount.ToString();
            }
        }
        public int PriorityId { get; set; }
        public string PriorityIdString
        {
            get
            {
                if (PriorityId == 0) return "-";
                // PriorityId 11 is shown as "E", and any other nonzero id as its digits.
                if(PriorityId == 11) return "E";
                return PriorityId.ToString();
            }
        }
        public int Priority { get; set; }
        public int ProjectStatusId { get; set; }
        public int TimeAttendanceDetailsMinuteTotal { get; set; }
        public string TimeAttendanceDetailsMinuteTotalString
        {
            get
            {
                if (TimeAttendanceDetailsMinuteTotal == 0) return "-";
                // Integer division drops leftover minutes, so 150 gives "2h", 60 gives "1h" and 59
                // gives "59m".
                if(TimeAttendanceDetailsMinuteTotal >= 60) return (TimeAttendanceDetailsMinuteTotal / 60).ToString() + "h";
                return TimeAttendanceDetailsMinuteTotal.ToString() + "m";
            }
        }
        public int Completion { get; set; }
        public string CompletionString
        {
            get
            {
                if (Completion == 0) return "-";
                // A completion of 45 shows as "45%", with no check on the range.
                return Completion.ToString() + "%";
            }
        }
        public int FilesCount { get; set; }
        public string FilesCountString
        {
            get
            {
                if (FilesCount == 0) return "-";
                return FilesCount.ToString();
            }
        }
        /// <summary>
        /// The priority colors are plain strings taken as given, and nothing here validates their
        /// format.
        /// </summary>
        public string PriorityColor { get; set; }
        public string PriorityTextColor { get; set; }
        public string Description { get; set; }
        public int Enabled { get; set; }
        public bool IsAcknowledged { get; set; }
        public int AssignedToWorkerId { get; set; }
    }
}
