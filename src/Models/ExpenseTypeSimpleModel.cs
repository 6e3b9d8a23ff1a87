/*
 * Reduced expense type data: Id, Name and an integer Enabled flag.
 */
#nullable disable
namespace QuataTix.Models
{
    public class ExpenseTypeSimpleModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int Enabled { get; set; }
    }
}
