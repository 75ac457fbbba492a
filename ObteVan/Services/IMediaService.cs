/*
 * Contract for a platform service that saves raw image bytes under a file name.
 */
namespace ObteVan.Services
{
    public interface IMediaService
    {
        void SaveImageFromByte(byte[] imageByte, string filename);
    }
}
