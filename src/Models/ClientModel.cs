/*
 * Data holder pairing a client's numeric Id with its name.
 */
#nullable disable
namespace QuataTix.Models
{
    public class ClientModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
