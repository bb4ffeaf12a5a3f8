/*
 * Takes a MemoryStream and a file name through Save and returns a string.
 */
using System.IO;

namespace Melbenia.App.Services
{
    public interface IPDFSaveService
    {
        string Save(MemoryStream memoryStream, string fileName);
    }
}
