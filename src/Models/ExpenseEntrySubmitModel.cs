#nullable disable
namespace QuataTix.Models
{
    /// <summary>
    /// Nullable ids stay null when unset, while ClientId and PaymentSourceId are plain ints and
    /// default to 0.
    /// </summary>
    public class ExpenseEntrySubmitModel
    {
        // For allow submitting new expense entries
        // Id of a expense type will be always captured in Desktop app
        public int? ExpenseId { get; set; }
        public DateTime ExpenseDate { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal TotalOriginalAmount { get; set; }
        public decimal Kilometer { get; set; }
        public string Description { get; set; }
        public int? DetailId { get; set; }
        public int? ReportId { get; set; }
        public string ReportLabel { get; set; }
        public int ClientId { get; set; }
        public int? ProjectId { get; set; }
        public int PaymentSourceId { get; set; }
        public int? LocaleId { get; set; }
        /// <summary>
        /// The tax amounts stay null when not supplied, which is distinct from an explicit zero.
        /// </summary>
        public decimal? Hst { get; set; }
        public decimal? Localtax2 { get; set; }
        public decimal? Localtax3 { get; set; }
        public decimal? Localtax4 { get; set; }
        // bit(1) — Excepcion hst rate apply (bool)
        public byte LocalTaxApplied { get; set; }
        public string FileReceipt { get; set; }
        public string FileReceiptPath { get; set; }
        public ExpenseTypeSimpleModel ExpenseType { get; set; }
    }
}
