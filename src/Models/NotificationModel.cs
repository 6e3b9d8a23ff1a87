/*
 * Notification with its sender name and id, creation time, subject, message, event id and name, an
 * ObjectId string and an acknowledged flag.
 */
namespace QuataTix.Models
{
    public class NotificationModel
    {
        public int Id { get; set; }
        public int EventId { get; set; }
        public string SentBy { get; set; }
        public int SentById { get; set; }
        public DateTime CreatedAt { get; set; }
        public string Subject { get; set; }
        public string Message { get; set; }
        public string ObjectId { get; set; }
        public bool IsAcknowledged { get; set; }
        public string EventName { get; set; }
    }
}
