/*
 * Save returns the full path of the file it writes, and Remove deletes a file by that path.
 */
namespace Abfallratgeber.Interfaces.Services
{
    public interface IFileService
    {
        string Save(byte[] data, string fileName);
        void Remove(string fullFilePath);
    }
}
