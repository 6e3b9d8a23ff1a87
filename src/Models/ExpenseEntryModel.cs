/*
 * Expense entry data, with a read-only Title composed from its Id and expense type name.
 */
#nullable disable
namespace QuataTix.Models
{
    public class ExpenseEntryModel
    {
        public int Id { get; set; }
        public string Title
        {
            get
            {
                // ExpenseType must be set before Title is read; Id 7 with type Fuel gives
                // "Receipt-7: Fuel".
                return "Receipt-" + Id.ToString() + ": " + ExpenseType.Name;
            }
        }
        public int ReportId { get; set; }
        public DateTime ExpenseDate { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal Kilometer { get; set; }
        public string Description { get; set; }
        public ClientModel Client { get; set; }
        public ExpenseTypeSimpleModel ExpenseType { get; set; }

    }
}
