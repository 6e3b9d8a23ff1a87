/*
 * Pairs a check-in record with a check-out record and a nullable byte auto check-in flag.
 */
namespace QuataTix.Models.TimeSheets
{
    public class TImeSheetCheckInOutReadModel
    {
        public TimeSheetCheckReadModel CheckIn { get; set; }
        public TimeSheetCheckReadModel CheckOut { get; set; }
        public byte? IsAutoCheckIn { get; set; }

    }
}
