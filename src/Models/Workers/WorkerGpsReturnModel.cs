/*
 * Result of a GPS submission as three booleans: IsCheckedIn, IsIn and IsPrompt.
 */
namespace QuataTix.Models.Workers
{
    public class WorkerGpsReturnModel
    {
        public bool IsCheckedIn { get; set; }
        public bool IsIn { get; set; }
        public bool IsPrompt { get; set; }
    }
}
