/*
 * Converts image data between streams, byte arrays, base64 text and ImageSource, each time through
 * a full in-memory copy of the bytes.
 */
using System;
using System.IO;
using Xamarin.Forms;

namespace Melbenia.App.Utilities
{
    /// <summary>
    /// Conversiones de imágenes entre stream, bytes y base64
    /// </summary>
    public static class ImageHelper
    {
        public static ImageSource Base64ToImageSource(string base64)
        {
            var bytes = Convert.FromBase64String(base64);
            // The factory opens a new MemoryStream over the decoded bytes on every call, so the
            // image can be loaded more than once.
            return ImageSource.FromStream(() => new MemoryStream(bytes));
        }

        public static string ConvertStreamToBase64(Stream stream)
        {
            return Convert.ToBase64String(StreamToByteArray(stream));
        }

        public static byte[] StreamToByteArray(Stream stream)
        {
            using (var memoryStream = new MemoryStream())
            {
                // Copies from the stream's current position, so a stream that has already been
                // read to the end gives an empty array.
                stream.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }
    }
}
