/*
 * One page of timesheet days. Total is stored apart from Data, so it need not equal Data.Count.
 */
namespace QuataTix.Models.TimeSheets
{
    public class TimeSheetPaginationReadModel
    {
        public int Total { get; set; }
        public List<TimeSheetListModel> Data { get; set; }
    }
}
