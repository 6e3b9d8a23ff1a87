/*
 * Request combining pagination, a list of named filters and a single status filter.
 */
namespace QuataTix.Models.Helpers
{
    public class ReadModel
    {
        public PaginationModel Pagination { get; set; }
        public IEnumerable<FilterModel> Filters { get; set; }
        public SimpleFilterModel Filter { get; set; }
    }
}
