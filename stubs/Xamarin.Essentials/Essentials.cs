// Stand-in for Xamarin.Essentials (the phone's own services): only the members the app calls.
// The browser prints the address it is asked to open; the file picker returns the file the phone
// was handed (README, "file PATH").
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum BrowserLaunchMode { SystemPreferred, External }

    public static class Browser
    {
        public static Task OpenAsync(string uri) => OpenAsync(uri, BrowserLaunchMode.SystemPreferred);

        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            Console.WriteLine("browser: " + uri);
            return Task.CompletedTask;
        }
    }

    public struct DisplayInfo
    {
        public double Width { get; set; }
        public double Height { get; set; }
        public double Density { get; set; }
    }

    public static class DeviceDisplay
    {
        /// <summary>A 1080 x 2340 pixel screen at density 3.</summary>
        public static DisplayInfo MainDisplayInfo { get; } = new DisplayInfo { Width = 1080, Height = 2340, Density = 3 };
    }

    public enum PermissionStatus { Unknown, Denied, Granted }

    public static class Permissions
    {
        public class BasePermission { }
        public class Camera : BasePermission { }

        /// <summary>
        /// Both permission calls give Granted at once without asking. Xamarin.Essentials instead
        /// reads the platform's permission state and, for RequestAsync, may prompt the user.
        /// </summary>
        public static Task<PermissionStatus> CheckStatusAsync<T>() where T : BasePermission, new() => Task.FromResult(PermissionStatus.Granted);

        public static Task<PermissionStatus> RequestAsync<T>() where T : BasePermission, new() => Task.FromResult(PermissionStatus.Granted);
    }

    public class DevicePlatform
    {
        readonly string name;
        DevicePlatform(string name) => this.name = name;
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform UWP { get; } = new DevicePlatform("UWP");
        public static DevicePlatform Tizen { get; } = new DevicePlatform("Tizen");
        public static DevicePlatform macOS { get; } = new DevicePlatform("macOS");
        public override string ToString() => name;
    }

    public class FilePickerFileType
    {
        public FilePickerFileType(IDictionary<DevicePlatform, IEnumerable<string>> fileTypes) => FileTypes = fileTypes;
        public IDictionary<DevicePlatform, IEnumerable<string>> FileTypes { get; }
    }

    public class PickOptions
    {
        public string PickerTitle { get; set; }
        public FilePickerFileType FileTypes { get; set; }
    }

    public class FileResult
    {
        public FileResult(string fullPath) => FullPath = fullPath;
        public string FullPath { get; }
    }

    public static class FilePicker
    {
        /// <summary>The file the user picks next; null when the user cancels.</summary>
        public static string NextFile { get; set; }

        /// <summary>
        /// The options are ignored here, whereas the library passes the picker title and file types
        /// to the platform's picker.
        /// </summary>
        public static Task<FileResult> PickAsync(PickOptions options = null)
        {
            var path = NextFile;
            NextFile = null;
            return Task.FromResult(path == null ? null : new FileResult(path));
        }
    }
}
