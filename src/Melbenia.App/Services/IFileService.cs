/*
 * Contract for storage-folder lookup, download checks, local PDF/TXT display and an asynchronous
 * save yielding a string.
 */
using System.Threading.Tasks;

namespace Melbenia.App.Services
{
    public interface IFileService
    {
        string GetStorageFolderPath(string directory);
        void CheckCompletedDownload(string directory);
        void ShowPDFTXTFromLocal(string dirPath);
        Task<string> SaveToStorage(string filePath, string newFileName);
    }
}
