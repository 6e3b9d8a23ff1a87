/*
 * GPS position sent with source ip and app, plus IsManual to separate manual submissions from
 * others.
 */
namespace QuataTix.Models.Workers
{
    public class WorkerGpsSubmitModel
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string SourceIp { get; set; }
        public string SourceApp { get; set; }
        public bool IsManual { get; set; }
    }
}
