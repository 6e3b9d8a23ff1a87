/*
 * Filters for a notification list request. WorkerId and IsAcknowledged are required ints, and the
 * module, event, sender and date range are nullable.
 */
namespace QuataTix.Models
{
    public class NotificationPostRequestFiltersModel
    {
        public int WorkerId {get; set; }
        public int? ModuleId { get; set; }
        public int? EventId { get; set; }
        public int? SentById { get; set; }
        public int IsAcknowledged { get; set; }
        public DateTime? DateRangeFrom { get; set; }
        public DateTime? DateRangeTo { get; set; }
    }
}
