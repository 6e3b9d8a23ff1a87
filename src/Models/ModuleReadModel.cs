/*
 * Module id and name, with Enabled as a short rather than a bool.
 */
namespace QuataTix.Models
{
    public class ModuleReadModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public short Enabled { get; set; }
    }
}
