// Stand-in for Plugin.Media (terminal platform): photos are files whose path the user types.
using Plugin.Media.Abstractions;
using Xamarin.Forms.Platform.Terminal;

namespace Plugin.Media
{
    public static class CrossMedia { public static IMedia Current { get; } = new Media(); }

    class Media : IMedia
    {
        public Task<bool> Initialize() => Task.FromResult(true);
        /// <summary>
        /// The options and token are ignored here, so nothing is resized, compressed, saved or
        /// cancelled, unlike Plugin.Media.
        /// </summary>
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options, CancellationToken token = default) => TerminalPlatform.AskFile("take a photo (there is no camera: give an image file)", p => new MediaFile(p));
        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null, CancellationToken token = default) => TerminalPlatform.AskFile("pick a photo", p => new MediaFile(p));
    }
}

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        Task<bool> Initialize();
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options, CancellationToken token = default);
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null, CancellationToken token = default);
    }

    public enum PhotoSize { Small, Medium, Large, Full, MaxWidthHeight, Custom }

    public class StoreMediaOptions
    {
        public string Directory { get; set; }
        public string Name { get; set; }
    }

    public class StoreCameraMediaOptions : StoreMediaOptions
    {
        public bool SaveMetaData { get; set; }
        public bool RotateImage { get; set; }
        public PhotoSize PhotoSize { get; set; }
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }
        public int CompressionQuality { get; set; } = 100;
    }

    public class MediaFile(string path) : IDisposable
    {
        public string Path => path;
        public Stream GetStream() => File.OpenRead(path);
        /// <summary>
        /// Returns the file unrotated, unlike Plugin.Media, which rotates the image by its
        /// metadata.
        /// </summary>
        public Stream GetStreamWithImageRotatedForExternalStorage() => GetStream();
        public void Dispose() { }
    }
}
