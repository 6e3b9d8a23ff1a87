/*
 * Paging, sort direction and search text for list requests, where ItemsPerPage is optional but
 * PageSize is not.
 */
namespace QuataTix.Models
{
    public class PaginationModel
    {
        public bool IsAscending { get; set; }
        public int PageSize { get; set; }
        public int Page { get; set; }
        public string Search { get; set; }
        public int? ItemsPerPage { get; set; }
    }
}
