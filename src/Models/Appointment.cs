/*
 * Plain data holder for a calendar event: name, description, type, participant list, billable
 * flag, time span and a MAUI display color; the class is internal to the assembly.
 */
#nullable disable
using Color = Microsoft.Maui.Graphics.Color;

namespace QuataTix.Models
{
    class Appointment
    {
        public string EventName { get; set; }
        public string EventDescription { get; set; }
        public string Zoom { get; set; }
        public string EventType { get; set; }
        public List<string> Participants { get; set; }
        public bool Billable { get; set; }
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public Color Color { get; set; }
    }
}
