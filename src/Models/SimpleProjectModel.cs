/*
 * Minimal project reference with only an id and a name.
 */
namespace QuataTix.Models
{
    public class SimpleProjectModel
    {
        public int Id { get; set; }
        public string ProjectName { get; set; }
    }
}
