// Stand-in for Xamarin.Essentials (terminal platform): launcher, file picker, permissions, connectivity and device info.
using Xamarin.Forms.Platform.Terminal;

namespace Xamarin.Essentials;

public static class Launcher
{
    public static List<string> Opened { get; } = new();
    static Task<bool> Open(string what)
    {
        lock (Opened) Opened.Add(what);
        TerminalPlatform.Print("launcher: " + what);
        return Task.FromResult(true);
    }
    public static Task OpenAsync(string uri) => Open(uri);
    public static Task OpenAsync(Uri uri) => Open(uri.ToString());
    public static Task OpenAsync(OpenFileRequest request) => Open(request.File.FullPath);
    public static Task<bool> TryOpenAsync(Uri uri) => Open(uri.ToString());
}

public class FileBase(string fullPath)
{
    public string FullPath => fullPath;
    public string FileName { get; set; } = Path.GetFileName(fullPath);
    public string ContentType { get; set; }
    public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
}

public class ReadOnlyFile(string fullPath) : FileBase(fullPath) { }
public class FileResult(string fullPath) : FileBase(fullPath) { }

public class OpenFileRequest
{
    public string Title { get; set; }
    public ReadOnlyFile File { get; set; }
}

public class PickOptions { public string PickerTitle { get; set; } }

public static class FilePicker
{
    public static Task<FileResult> PickAsync(PickOptions options = null) => TerminalPlatform.AskFile("pick a file", p => new FileResult(p));
}

public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }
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
    public static DevicePlatform iOS { get; } = new("iOS");
    public override string ToString() => Name;
}

public static class DeviceInfo
{
    public static DevicePlatform Platform => DevicePlatform.Android;
    public static Version Version { get; } = new(11, 0);
}

public static class Platform { }
