/*
 * Worker identity holding only an id, a name and an email.
 */
namespace QuataTix.Models
{
    public class WorkerModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
    }
}
