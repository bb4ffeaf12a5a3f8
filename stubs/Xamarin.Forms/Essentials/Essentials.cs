// Stand-in for Xamarin.Essentials (terminal platform): launcher, file picker, permissions, connectivity and device info.
using Xamarin.Forms.Platform.Terminal;

namespace Xamarin.Essentials;

public static class Launcher
{
    /// <summary>
    /// Only prints the target and reports success, where Xamarin.Essentials hands it to the system.
    /// </summary>
    static Task<bool> Open(string what)
    {
        TerminalPlatform.Print("launcher: " + what);
        return Task.FromResult(true);
    }
    public static Task OpenAsync(Uri uri) => Open(uri.ToString());
    public static Task<bool> TryOpenAsync(Uri uri) => Open(uri.ToString());
}

public class FileBase(string fullPath)
{
    public string FullPath => fullPath;
    public string FileName { get; set; } = Path.GetFileName(fullPath);
    public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
}

public class FileResult(string fullPath) : FileBase(fullPath) { }

public static class FilePicker
{
    public static Task<FileResult> PickAsync() => TerminalPlatform.AskFile("pick a file", p => new FileResult(p));
}

public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }
/// <summary>
/// Connectivity, permissions and device info give fixed answers here (Internet, Granted, Android
/// 11), unlike Xamarin.Essentials.
/// </summary>
public static class Connectivity { public static NetworkAccess NetworkAccess => NetworkAccess.Internet; }

public enum PermissionStatus { Unknown, Denied, Disabled, Granted, Restricted }

public static class Permissions
{
    public abstract class BasePermission { }
    public class StorageWrite : BasePermission { }
    public class StorageRead : BasePermission { }
    public class Camera : BasePermission { }
    public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new() => Task.FromResult(PermissionStatus.Granted);
    public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new() => Task.FromResult(PermissionStatus.Granted);
}

public readonly record struct DevicePlatform(string Name)
{
    public static DevicePlatform Android { get; } = new("Android");
    public override string ToString() => Name;
}

public static class DeviceInfo
{
    public static DevicePlatform Platform => DevicePlatform.Android;
    public static Version Version { get; } = new(11, 0);
}
