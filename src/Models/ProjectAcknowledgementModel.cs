/*
 * SQLite row recording that a project, keyed by its string ProjectId, was acknowledged, and when.
 */
using SQLite;

namespace QuataTix.Models
{
    internal class ProjectAcknowledgementModel
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string ProjectId { get; set; }
        public DateTime AcknowledgedOn { get; set; }
    }
}
