/*
 * Expense type data with name, description, GlAccountCode and integer ShowOnListing and Enabled
 * flags.
 */
#nullable disable
namespace QuataTix.Models
{
    public class ExpenseTypeModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string GlAccountCode { get; set; }
        public int ShowOnListing { get; set; }
        public int Enabled { get; set; }
    }
}
