/*
 * Contract for a platform service that builds a thumbnail image from a video URL at the offset
 * usecond.
 */
using Xamarin.Forms;

namespace ObteVan.Services
{
    public interface IVideoThumbnailService
    {
        ImageSource GenerateThumbImage(string url, long usecond);
    }
}
