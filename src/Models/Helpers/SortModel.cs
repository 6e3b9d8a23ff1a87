/*
 * Sort field and direction. GetDirection turns IsAscending, which defaults to true, into "asc" or
 * "desc".
 */
namespace QuataTix.Models.Helpers
{
    public class SortModel
    {
        public string Field { get; set; }

        public string GetDirection()
        {
            if (!IsAscending) return "desc";
            return "asc";
        }

        public bool IsAscending { get; set; } = true;
    }
}
