/*
 * Week descriptor whose name defaults to an empty string. WeekLastDay is stored on its own and is
 * not computed from WeekFirstDay.
 */
namespace QuataTix.Models.TimeSheets
{
    public class TimeSheetWeekReadModel
    {
        public string Name { get; set; } = "";
        public int WeekNumber { get; set; }
        public DateTime WeekFirstDay { get; set; }
        public DateTime WeekLastDay
        {
            get; set;
        }
    }
}
