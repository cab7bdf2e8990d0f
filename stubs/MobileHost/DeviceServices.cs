// Stands in for what a phone gives a MAUI app (the platform parts of Microsoft.Maui.Essentials and of page dialogs,
// which plain net10.0 leaves unimplemented): app data folder and GPS position from settings, camera and gallery
// returning the image files of a folder, the maps launcher recording what it would open, dialogs answered from a
// queue (else the accept button / first choice), permissions granted, photos kept as they are (no re-encoding).
using System.Reflection;
using HarmonyLib;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Graphics.Platform;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;
using IImage = Microsoft.Maui.Graphics.IImage;

namespace MobileHost;

public class DeviceSettings
{
    public string AppDataDirectory { get; set; } = Path.Combine(Path.GetTempPath(), "norrira-device");
    public string PhotosDirectory { get; set; } = Path.Combine(Path.GetTempPath(), "norrira-device", "photos");
    public double Latitude { get; set; } = 51.5074;
    public double Longitude { get; set; } = -0.1278;
}

public static class DeviceServices
{
    private static bool _patched;

    /// <summary>Answers for the next dialogs, in order: the text of the button taken.</summary>
    public static readonly Queue<string> Answers = new();

    /// <summary>Every dialog shown, as "title: text".</summary>
    public static readonly List<string> Dialogs = new();

    /// <summary>Every address the launcher was asked to open.</summary>
    public static readonly List<string> Launched = new();

    public static DeviceSettings Settings { get; private set; } = new();

    public static void Install(DeviceSettings settings)
    {
        Settings = settings;
        Directory.CreateDirectory(settings.AppDataDirectory);
        Directory.CreateDirectory(settings.PhotosDirectory);
        SetInternal(typeof(FileSystem), "SetCurrent", new HostFileSystem());
        SetInternal(typeof(MediaPicker), "SetDefault", new FolderMediaPicker());
        SetInternal(typeof(Geolocation), "SetDefault", new SettingGeolocation());
        SetInternal(typeof(Launcher), "SetDefault", new RecordingLauncher());
        if (_patched)
        {
            return;
        }
        _patched = true;
        var harmony = new Harmony("norrira.mobilehost");
        var permission = typeof(Permissions.BasePlatformPermission);
        harmony.Patch(permission.GetMethod("CheckStatusAsync"), prefix: Prefix(nameof(Granted)));
        harmony.Patch(permission.GetMethod("RequestAsync"), prefix: Prefix(nameof(Granted)));
        harmony.Patch(typeof(FileBase).GetMethod("PlatformOpenReadAsync", BindingFlags.Instance | BindingFlags.NonPublic), prefix: Prefix(nameof(OpenFile)));
        harmony.Patch(typeof(PlatformImage).GetMethod("FromStream", [typeof(Stream), typeof(ImageFormat)]), prefix: Prefix(nameof(KeepImage)));
        foreach (var method in typeof(Page).GetMethods().Where(m => m.Name.StartsWith("DisplayAlert") || m.Name.StartsWith("DisplayActionSheet")))
        {
            var prefix = method.ReturnType == typeof(Task<string>) ? nameof(Choose) : method.ReturnType == typeof(Task<bool>) ? nameof(Confirm) : nameof(Notify);
            harmony.Patch(method, prefix: Prefix(prefix));
        }
    }

    private static HarmonyMethod Prefix(string name) => new(typeof(DeviceServices).GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic));

    private static void SetInternal(Type type, string method, object value) =>
        type.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, [value]);

    /// <summary>
    /// Every permission check and request gives Granted without asking, whereas the platform asks
    /// the user or reports the stored status.
    /// </summary>
    private static bool Granted(ref Task<PermissionStatus> __result)
    {
        __result = Task.FromResult(PermissionStatus.Granted);
        return false;
    }

    private static bool OpenFile(FileBase __instance, ref Task<Stream> __result)
    {
        __result = Task.FromResult<Stream>(File.OpenRead(__instance.FullPath));
        return false;
    }

    /// <summary>
    /// The stream's bytes are kept undecoded, whereas the platform decodes them into a bitmap.
    /// </summary>
    private static bool KeepImage(Stream stream, ref IImage __result)
    {
        var bytes = new MemoryStream();
        stream.CopyTo(bytes);
        __result = new KeptImage(bytes.ToArray());
        return false;
    }

    // Action sheet (title, cancel, destruction, [flow direction,] buttons): the queued answer, else the first button.
    private static bool Choose(object[] __args, ref Task<string> __result)
    {
        var choices = ((string[])__args[^1] ?? []).Append((string)__args[2]).Append((string)__args[1]).Where(x => x != null).ToList();
        var answer = Answers.Count > 0 ? Answers.Dequeue() : choices.FirstOrDefault();
        Record($"{__args[0]}: [{string.Join(" | ", choices)}] -> {answer}");
        __result = Task.FromResult(answer);
        return false;
    }

    // Alert with accept and cancel: true when the queued answer is the accept button's text, else accept.
    private static bool Confirm(object[] __args, ref Task<bool> __result)
    {
        var answer = Answers.Count > 0 ? Answers.Dequeue() : (string)__args[2];
        Record($"{__args[0]}: {__args[1]} [{__args[2]} | {__args[3]}] -> {answer}");
        __result = Task.FromResult(answer == (string)__args[2]);
        return false;
    }

    // Alert with one button: a queued answer is taken by it.
    private static bool Notify(object[] __args, ref Task __result)
    {
        var answer = Answers.Count > 0 ? Answers.Dequeue() : (string)__args[2];
        Record($"{__args[0]}: {__args[1]} [{__args[2]}] -> {answer}");
        __result = Task.CompletedTask;
        return false;
    }

    private static void Record(string dialog)
    {
        lock (Dialogs)
        {
            Dialogs.Add(dialog);
        }
        Console.WriteLine("[dialog] " + dialog);
    }

    /// <summary>
    /// OpenAppPackageFileAsync reads the name as a path from the current directory, not from the
    /// app package.
    /// </summary>
    private sealed class HostFileSystem : IFileSystem
    {
        public string CacheDirectory => Path.Combine(Settings.AppDataDirectory, "cache");
        public string AppDataDirectory => Settings.AppDataDirectory;
        public Task<Stream> OpenAppPackageFileAsync(string filename) => Task.FromResult<Stream>(File.OpenRead(filename));
        public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(File.Exists(filename));
    }

    /// <summary>Camera and gallery both give the first image file (by name) of the photos folder not given before, else the first one.</summary>
    private sealed class FolderMediaPicker : IMediaPicker
    {
        private readonly HashSet<string> _given = new();

        public bool IsCaptureSupported => true;
        public Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null) => Task.FromResult(Next());
        public Task<List<FileResult>> PickPhotosAsync(MediaPickerOptions options = null) => Task.FromResult(new List<FileResult> { Next() }.Where(x => x != null).ToList());
        public Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null) => Task.FromResult(Next());
        /// <summary>
        /// Picking or capturing a video gives null or an empty list, so no video is ever offered.
        /// </summary>
        public Task<FileResult> PickVideoAsync(MediaPickerOptions options = null) => Task.FromResult<FileResult>(null);
        public Task<List<FileResult>> PickVideosAsync(MediaPickerOptions options = null) => Task.FromResult(new List<FileResult>());
        public Task<FileResult> CaptureVideoAsync(MediaPickerOptions options = null) => Task.FromResult<FileResult>(null);

        private FileResult Next()
        {
            var files = Directory.GetFiles(Settings.PhotosDirectory).Order().ToList();
            var file = files.FirstOrDefault(x => !_given.Contains(x)) ?? files.FirstOrDefault();
            if (file == null)
            {
                return null;
            }
            _given.Add(file);
            return new FileResult(file);
        }
    }

    private sealed class SettingGeolocation : IGeolocation
    {
        /// <summary>
        /// Listening never starts, because StartListeningForegroundAsync gives false, and
        /// LocationChanged is never raised; every position asked for is the fixed one from the
        /// settings.
        /// </summary>
        public bool IsListeningForeground => false;
        public bool IsEnabled => true;
        public event EventHandler<GeolocationLocationChangedEventArgs> LocationChanged { add { } remove { } }
        public event EventHandler<GeolocationListeningFailedEventArgs> ListeningFailed { add { } remove { } }
        public Task<Location> GetLastKnownLocationAsync() => Task.FromResult(new Location(Settings.Latitude, Settings.Longitude));
        public Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken) => GetLastKnownLocationAsync();
        public Task<bool> StartListeningForegroundAsync(GeolocationListeningRequest request) => Task.FromResult(false);
        public void StopListeningForeground() { }
    }

    private sealed class RecordingLauncher : ILauncher
    {
        /// <summary>
        /// CanOpenAsync is true for every address, and opening only records it, whereas the
        /// platform opens another app.
        /// </summary>
        public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);
        public Task<bool> OpenAsync(Uri uri)
        {
            lock (Launched)
            {
                Launched.Add(uri.ToString());
            }
            Console.WriteLine("[launcher] " + uri);
            return Task.FromResult(true);
        }
        public Task<bool> OpenAsync(OpenFileRequest request) => OpenAsync(new Uri(request.File.FullPath));
        public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
    }

    /// <summary>The picked photo as it is: the device would re-encode it, here its bytes are kept.</summary>
    private sealed class KeptImage(byte[] bytes) : IImage
    {
        /// <summary>
        /// Width and Height are 0, and every resize returns this image unchanged, unlike a decoded
        /// platform image.
        /// </summary>
        public float Width => 0;
        public float Height => 0;
        public IImage Downsize(float maxWidthOrHeight, bool disposeOriginal = false) => this;
        public IImage Downsize(float maxWidth, float maxHeight, bool disposeOriginal = false) => this;
        public IImage Resize(float width, float height, ResizeMode resizeMode = ResizeMode.Fit, bool disposeOriginal = false) => this;
        public void Save(Stream stream, ImageFormat format = ImageFormat.Png, float quality = 1) => stream.Write(bytes);
        public Task SaveAsync(Stream stream, ImageFormat format = ImageFormat.Png, float quality = 1) => stream.WriteAsync(bytes).AsTask();
        public IImage ToPlatformImage() => this;
        public void Draw(ICanvas canvas, RectF dirtyRect) { }
        public void Dispose() { }
    }
}
