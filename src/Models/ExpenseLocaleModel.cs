/*
 * Data for an expense locale: id, names, a byte home-locale flag and up to four optional local tax
 * values.
 */
#nullable disable
namespace QuataTix.Models
{
    public class ExpenseLocaleModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public byte IsHomeLocale { get; set; }
        public string Shortname { get; set; }
        public double? Localtax { get; set; }
        public double? Localtax2 { get; set; }
        public double? Localtax3 { get; set; }
        public double? Localtax4 { get; set; }
    }
}
