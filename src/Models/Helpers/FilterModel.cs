/*
 * Named filter with a set of string values, one entry of ReadModel.Filters.
 */
namespace QuataTix.Models.Helpers
{
    public class FilterModel
    {
        public string Name { get; set; }
        public IEnumerable<string> Values { get; set; }
    }
}
