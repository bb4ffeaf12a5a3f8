// Stand-in for FFImageLoading (terminal platform): a cached image is an image line on the screen.
using Xamarin.Forms;

namespace FFImageLoading
{
    public static class ObjectExtensions { public static void TryDispose(this object obj) { try { (obj as IDisposable)?.Dispose(); } catch { } } }
}

namespace FFImageLoading.Forms
{
    /// <summary>
    /// Only holds its source; nothing is downloaded, decoded or cached as FFImageLoading does.
    /// </summary>
    public class CachedImage : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(CachedImage));
        public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public Aspect Aspect { get; set; }
        public List<FFImageLoading.Transformations.ITransformation> Transformations { get; set; } = new();
    }
}

namespace FFImageLoading.Transformations
{
    public interface ITransformation { }

    public class RoundedTransformation : ITransformation
    {
        public double Radius { get; set; }
        public double BorderSize { get; set; }
        public string BorderHexColor { get; set; }
    }
}
