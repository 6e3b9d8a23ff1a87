/*
 * Data holder for a connection identifier and whether it is connected.
 */
#nullable disable
namespace QuataTix.Models
{
    public class DeviceConnectionModel
    {
        public string ConnectionId { get; set; }
        public bool IsConnected { get; set; }
    }
}
