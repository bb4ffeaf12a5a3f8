// This head's implementations of the app's DependencyService interfaces: files under ~/Melbenia, the file viewer and closing the app.
using System;
using System.IO;
using System.Threading.Tasks;
using Melbenia.App.Helpers;
using Melbenia.App.Services;
using Xamarin.Forms.Platform.Terminal;

namespace Melbenia.Terminal
{
    /// <summary>
    /// Maps the app's storage, viewer and exit services onto the local file system and the
    /// terminal.
    /// </summary>
    public class FileService : IFileService
    {
        /// <summary>
        /// Builds UserProfile/Melbenia/&lt;directory&gt; and creates it. CreateDirectory does
        /// nothing when the folder already exists, so callers can write into the returned path at
        /// once.
        /// </summary>
        public string GetStorageFolderPath(string directory)
        {
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Melbenia", directory);
            Directory.CreateDirectory(path);
            return path;
        }

        public void CheckCompletedDownload(string directory)
        {
            TerminalPlatform.Print("descarga completada: " + GetStorageFolderPath(directory));
        }

        public void ShowPDFTXTFromLocal(string dirPath)
        {
            new FileViewerService().ShowPDFTXTFromLocal(dirPath);
        }

        public Task<string> SaveToStorage(string filePath, string newFileName)
        {
            var path = Path.Combine(GetStorageFolderPath("Download"), newFileName);
            // Overwrites any file with the same name already in Download. The copy is synchronous,
            // so the returned task is already complete.
            File.Copy(filePath, path, true);
            return Task.FromResult(path);
        }
    }

    public class FileViewerService : IFileViewerService
    {
        public void ShowPDFTXTFromLocal(string filename)
        {
            // Prints the name and size instead of opening a viewer. FileInfo.Length throws
            // FileNotFoundException when the file is missing.
            TerminalPlatform.Print($"viewer: {filename} ({new FileInfo(filename).Length} bytes)");
        }
    }

    public class AndroidMethods : IAndroidMethods
    {
        public void CloseApp()
        {
            // Ends the whole process with exit code 0.
            Environment.Exit(0);
        }
    }
}
