/*
 * Exposes one call, ShowPDFTXTFromLocal, taking a file name.
 */
namespace Melbenia.App.Services
{
    public interface IFileViewerService
    {
        void ShowPDFTXTFromLocal(string filename);
    }
}
