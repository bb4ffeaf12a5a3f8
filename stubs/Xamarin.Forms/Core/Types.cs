// Stand-in for Xamarin.Forms (headless, terminal platform): value types, enums, event args, services and attributes.
using System.Globalization;
using Xamarin.Forms.Platform.Terminal;

namespace Xamarin.Forms
{
    /// <summary>
    /// Components are kept as given, not clamped to 0 to 1 as in Xamarin.Forms, so FromRgb(300, 0,
    /// 0) gives an R of about 1.18.
    /// </summary>
    public readonly struct Color(double r, double g, double b, double a)
    {
        public Color(double r, double g, double b) : this(r, g, b, 1) { }
        public double R => r; public double G => g; public double B => b; public double A => a;
        public static Color Default => new(-1, -1, -1, -1);
        public static readonly Color White = new(1, 1, 1), Black = new(0, 0, 0), Red = new(1, 0, 0),
            Green = new(0, 128 / 255d, 0), Gray = new(128 / 255d, 128 / 255d, 128 / 255d);
        public static Color FromRgb(int r, int g, int b) => new(r / 255d, g / 255d, b / 255d);
        public static Color FromHex(string hex)
        {
            hex = hex.TrimStart('#');
            if (hex.Length is 3 or 4) hex = string.Concat(hex.Select(c => $"{c}{c}"));
            var v = uint.Parse(hex, NumberStyles.HexNumber);
            return hex.Length == 8 ? new((v >> 16 & 255) / 255d, (v >> 8 & 255) / 255d, (v & 255) / 255d, (v >> 24) / 255d)
                : new((v >> 16 & 255) / 255d, (v >> 8 & 255) / 255d, (v & 255) / 255d);
        }
    }

    public readonly struct Thickness(double left, double top, double right, double bottom)
    {
        public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize) { }
        public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize) { }
        public double Left => left; public double Top => top; public double Right => right; public double Bottom => bottom;
    }

    public readonly struct LayoutOptions(int alignment, bool expands)
    {
        public int Alignment => alignment; public bool Expands => expands;
        public static readonly LayoutOptions Start = new(0, false), Center = new(1, false), End = new(2, false), Fill = new(3, false),
            StartAndExpand = new(0, true), CenterAndExpand = new(1, true), EndAndExpand = new(2, true), FillAndExpand = new(3, true);
    }

    public enum GridUnitType { Absolute, Star, Auto }
    public readonly struct GridLength(double value, GridUnitType type)
    {
        public GridLength(double value) : this(value, GridUnitType.Absolute) { }
        public double Value => value; public GridUnitType GridUnitType => type;
        public static readonly GridLength Star = new(1, GridUnitType.Star), Auto = new(1, GridUnitType.Auto);
    }

    public class Keyboard
    {
        public static readonly Keyboard Default = new(), Text = new(), Numeric = new(), Email = new(), Telephone = new(), Url = new(), Chat = new(), Plain = new();
    }

    public enum StackOrientation { Vertical, Horizontal }
    public enum TextAlignment { Start, Center, End }
    [Flags] public enum FontAttributes { None, Bold, Italic }
    public enum NamedSize { Default, Micro, Small, Medium, Large, Body, Header, Title, Subtitle, Caption }
    public enum SeparatorVisibility { Default, None }
    public enum ListViewSelectionMode { None, Single }
    public enum ScrollOrientation { Vertical, Horizontal, Both, Neither }
    public enum ToolbarItemOrder { Default, Primary, Secondary }
    public enum Aspect { AspectFit, AspectFill, Fill }
    public enum TableIntent { Menu, Settings, Form, Data }

    public class SelectedItemChangedEventArgs(object selectedItem, int selectedItemIndex) : EventArgs
    { public object SelectedItem => selectedItem; public int SelectedItemIndex => selectedItemIndex; }
    public class ItemTappedEventArgs(object group, object item, int itemIndex) : EventArgs
    { public object Group => group; public object Item => item; public int ItemIndex => itemIndex; }
    public class TextChangedEventArgs(string oldTextValue, string newTextValue) : EventArgs
    { public string OldTextValue => oldTextValue; public string NewTextValue => newTextValue; }
    public class ToggledEventArgs(bool value) : EventArgs { public bool Value => value; }
    public class FocusEventArgs(VisualElement visualElement, bool isFocused) : EventArgs
    { public VisualElement VisualElement => visualElement; public bool IsFocused => isFocused; }
    public class DateChangedEventArgs(DateTime oldDate, DateTime newDate) : EventArgs
    { public DateTime OldDate => oldDate; public DateTime NewDate => newDate; }

    public static class Device
    {
        public const string Android = "Android", iOS = "iOS", UWP = "UWP";
        /// <summary>
        /// Always Android here, unlike Xamarin.Forms, which reports the platform the app runs on.
        /// </summary>
        public static string RuntimePlatform => Android;
        public static void BeginInvokeOnMainThread(Action action) => TerminalPlatform.Post(action);
        /// <summary>
        /// Sizes are fixed numbers whatever the element type, where Xamarin.Forms asks the
        /// platform.
        /// </summary>
        public static double GetNamedSize(NamedSize size, Type targetElementType) => size switch
        {
            NamedSize.Micro or NamedSize.Caption => 12, NamedSize.Small => 14, NamedSize.Medium or NamedSize.Subtitle => 18,
            NamedSize.Large or NamedSize.Title => 22, NamedSize.Header => 96, _ => 14
        };
        public static double GetNamedSize(NamedSize size, Element targetElement) => GetNamedSize(size, targetElement?.GetType());
    }

    /// <summary>
    /// Empty, unlike Xamarin.Forms, where Init sets up the platform.
    /// </summary>
    public static class Forms { public static void Init() { } }

    public static class DependencyService
    {
        static readonly Dictionary<Type, Type> _types = new();
        static readonly Dictionary<Type, object> _made = new();
        public static void Register<T>() where T : class => Register<T, T>();
        public static void Register<T, TImpl>() where T : class where TImpl : class, T { lock (_made) { _types[typeof(T)] = typeof(TImpl); _made.Remove(typeof(T)); } }
        /// <summary>
        /// Only types given to Register are found; unlike Xamarin.Forms, assemblies are not scanned
        /// for Dependency attributes, so an unregistered T gives null.
        /// </summary>
        public static T Get<T>() where T : class
        {
            lock (_made)
            {
                if (!_types.TryGetValue(typeof(T), out var t)) return null;
                return (T)(_made.TryGetValue(typeof(T), out var o) ? o : _made[typeof(T)] = Activator.CreateInstance(t));
            }
        }
    }

    public static class MessagingCenter
    {
        /// <summary>
        /// Nothing is delivered, unlike Xamarin.Forms, which calls the subscribers of the message.
        /// </summary>
        public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class { }
        public static void Send<TSender>(TSender sender, string message) where TSender : class { }
    }

    public abstract class ImageSource
    {
        public static ImageSource FromFile(string file) => new FileImageSource { File = file };
        public static ImageSource FromStream(Func<Stream> stream) => new StreamImageSource { Stream = stream };
        /// <summary>
        /// Every string becomes a file source, where Xamarin.Forms turns an absolute non-file URI
        /// into a URI source.
        /// </summary>
        public static implicit operator ImageSource(string source) => source == null ? null : FromFile(source);
    }
    public sealed class FileImageSource : ImageSource { public string File { get; set; } public override string ToString() => File; }
    public sealed class StreamImageSource : ImageSource { public Func<Stream> Stream { get; set; } public override string ToString() => "(image data)"; }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportFontAttribute(string fontFileName) : Attribute { public string FontFileName => fontFileName; public string Alias { get; set; } }
}

namespace Xamarin.Forms.Internals
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute { public bool AllMembers; public bool Conditional; }
}
