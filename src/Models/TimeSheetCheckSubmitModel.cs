/*
 * Check record sent for a worker: a Type string, source ip and app, an optional location id, and
 * latitude and longitude as non-nullable doubles that default to 0.
 */
namespace QuataTix.Models
{
    public class TimeSheetCheckSubmitModel
    {
        public int Id { get; set; }
        public int WorkerId { get; set; }
        public string Type { get; set; }
        public string SourceIp { get; set; }
        public string SourceApp { get; set; }
        public int? LocationId { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
