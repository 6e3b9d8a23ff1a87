/*
 * Location with only an id and a name.
 */
namespace QuataTix.Models.TimeSheets
{
    public class TimeSheetLocationReadModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
