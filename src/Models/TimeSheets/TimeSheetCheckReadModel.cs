/*
 * Check record as read back. It has the same identity and source fields as
 * TimeSheetCheckSubmitModel, but a nested Location in place of coordinates and a nullable byte
 * IsAutoCheckIn.
 */
namespace QuataTix.Models.TimeSheets
{
    public class TimeSheetCheckReadModel
    {
        public int Id { get; set; }
        public int WorkerId { get; set; }
        public string Type { get; set; }
        public string SourceIp { get; set; }
        public string SourceApp { get; set; }
        public int? LocationId { get; set; }
        public TimeSheetLocationReadModel Location { get; set; }
        public byte? IsAutoCheckIn { get; set; }
    }
}
