/*
 * Writes byte arrays to the user's documents folder and deletes files by full path.
 */
using System;
using System.IO;
using Abfallratgeber.Interfaces.Services;

namespace Abfallratgeber.Services
{
    public class FileService : IFileService
    {
        private static string DocumentsFolderPath
            => Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

        public string Save(byte[] data, string fileName)
        {
            // Save overwrites any file of the same name and returns the combined path, which is
            // the form Remove takes.
            var fullFilePath = Path.Combine(DocumentsFolderPath, fileName);

            File.WriteAllBytes(fullFilePath, data);

            return fullFilePath;
        }

        public void Remove(string fullFilePath)
        {
            File.Delete(fullFilePath);
        }
    }
}
