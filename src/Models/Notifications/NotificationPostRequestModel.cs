/*
 * Notification list request pairing pagination with notification filters.
 */
namespace QuataTix.Models
{
    public class NotificationPostRequestModel
    {
        public PaginationModel Pagination { get; set; }
        public NotificationPostRequestFiltersModel Filters { get; set; }
    }
}
