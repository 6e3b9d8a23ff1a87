/*
 * Declares an asynchronous contract that supplies a picked image as a stream.
 */
using System.IO;
using System.Threading.Tasks;

namespace QuataTix.Services
{
    public interface IPhotoPickerService
    {
        Task<Stream> GetImageStreamAsync();
    }
}
