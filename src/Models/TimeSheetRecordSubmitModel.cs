/*
 * Timesheet line sent for a project and client: duration in hours and minutes, IsComplimentary as
 * a short flag, a description, an optional date and a WorkShift string.
 */
namespace QuataTix.Models
{
    public class TimeSheetRecordSubmitModel
    {
        public int Id { get; set; }
        public int ProjectId { get; set; }
        public int ClientId { get; set; }
        public int DurationHours { get; set; }
        public int DurationMinutes { get; set; }
        public short IsComplimentary { get; set; }
        public string Description { get; set; }
        public DateTime? TimeAttendanceDate {  get; set; }
        public string WorkShift { get; set; }
    }
}
