/*
 * Single optional status id filter nested in ReadModel.Filter.
 */
namespace QuataTix.Models.Helpers
{
    public class SimpleFilterModel
    {
        public int? StatusId { get; set; }
    }
}
