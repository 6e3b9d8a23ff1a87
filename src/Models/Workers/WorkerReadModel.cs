/*
 * Full worker record as read. It mixes representations: some flags are strings, Enabled is a byte,
 * IsAutoCheckIn is a nullable byte and SelectedAssociatesIds is one string rather than a list.
 */
namespace QuataTix.Models.Workers
{
    public class WorkerReadModel
    {
        public int Id { get; set; }
        public int WorkertypeId { get; set; }
        public string Name { get; set; }
        public string Sin { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string Phone { get; set; }
        public string Company { get; set; }
        public int? CompanyId { get; set; }
        public string Skype { get; set; }
        public string Country { get; set; }
        public string Address { get; set; }
        public string MonthlyByweekly { get; set; }
        public int Payperiodid { get; set; }
        /// <summary>
        /// AllProjectsFlag, AllMaintenanceFlag and IsDeleted are strings, so any comparison must
        /// use their text values, not booleans.
        /// </summary>
        public string AllProjectsFlag { get; set; }
        public string AllMaintenanceFlag { get; set; }
        public string SelectedAssociatesIds { get; set; }
        public string State { get; set; }
        public int ParentId { get; set; }
        public string Title { get; set; }
        public string Department { get; set; }
        /// <summary>
        /// HourlyRate and CommissionPercentage are decimal, while HouseRate is a nullable double,
        /// so mixing them in arithmetic needs explicit conversion.
        /// </summary>
        public decimal HourlyRate { get; set; }
        public double? HouseRate { get; set; }
        public decimal CommissionPercentage { get; set; }
        public int? WorkerLevelId { get; set; }
        public int? MaximizerConnectionId { get; set; }
        public string MaximizerUid { get; set; }
        /// <summary>
        /// Created is a nullable DateTime without an offset, while Modified is a non-nullable
        /// DateTimeOffset.
        /// </summary>
        public DateTime? Created { get; set; }
        public DateTimeOffset Modified { get; set; }
        public byte Enabled { get; set; }
        public string IsDeleted { get; set; }
        /// <summary>
        /// Same nullable byte type as the IsAutoCheckIn flags on the timesheet check models.
        /// </summary>
        public byte? IsAutoCheckIn { get; set; }

    }
}
