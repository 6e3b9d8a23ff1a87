/*
 * Expense report data plus read-only display strings derived from its id, total, date range and
 * entry list.
 */
#nullable disable
namespace QuataTix.Models
{
    public class ExpenseReportModel
    {
        public int ReportId { get; set; }
        public string Label { get; set; }
        public string Title
        {
            get
            {
                // ReportId 12 with label Travel gives "ER-12: Travel".
                return "ER-" + ReportId.ToString() + ": " + Label;
            }
        }
        public decimal TotalAmount { get; set; }
        public string TotalAmountString
        {
            get
            {
                // The n format follows the current culture; 1234.5 gives "$1,234.50" under an
                // English culture.
                return "$" + string.Format("{0:n}", TotalAmount);
            }
        }
        public DateTime DateStart { get; set; }
        public DateTime DateEnd { get; set; }
        public string DateString 
        {
            get
            {
                // Both ends use the current culture's month abbreviation, upper-cased, joined by "
                // - ".
                return DateStart.ToString("MMM dd, yyyy").ToUpper() + " - " + DateEnd.ToString("MMM dd, yyyy").ToUpper();
            }
        }
        public WorkerModel Worker { get; set; }
        public List<ExpenseEntryModel> Entries { get; set; }
        public string NumberOfEntries
        {
            get
            {
                // Entries must be non-null when this is read; three entries give "3".
                return Entries.Count.ToString();
            }
        }
    }
}
