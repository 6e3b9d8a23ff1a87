/*
 * Project record sent as a flat set of fields: client and assigned worker ids, name, description,
 * optional completion, start, deadline, check and review times, and foreign-system links. Enabled
 * and IsFixedCost are numeric flags rather than bools. ClientId is required here but nullable in
 * ProjectModel, and there are no derived display strings.
 */
namespace QuataTix.Models
{
    public class ProjectSubmitModel
    {
        public int Id { get; set; }
        public string ProjectId { get; set; }
        public int ClientId { get; set; }
        public int AssignedToWorkerId { get; set; }
        public int? AssignedToWorkerEnvironmentId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int? Completion { get; set; }
        public DateTime? Start { get; set; }
        public DateTime? Deadline { get; set; }
        public int Enabled { get; set; }
        public int Priority { get; set; }
        public DateTime? CheckedAt { get; set; }
        public DateTime? ReviewedAt { get; set; }
        public string ForeignSystemRecordId { get; set; }
        public int? ForeignSystemRecordNumber { get; set; }
        public int? ForeignSystemConnectionId { get; set; }
        public byte IsFixedCost { get; set; }
    }
}
