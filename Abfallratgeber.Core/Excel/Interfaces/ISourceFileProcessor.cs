using System.Threading.Tasks;

namespace Abfallratgeber.Excel.Interfaces
{
    /// <summary>
    /// Each implementation reads one Excel file at the given path and writes its content to
    /// storage.
    /// </summary>
    public interface ISourceFileProcessor
    {
        /// <summary>
        /// Processes the source file and stores its data in the repository
        /// </summary>
        /// <param name="fullFilePath">
        /// The full path to the Excel source file
        /// </param>
        /// <returns>
        /// An awaitable Task
        /// </returns>
        public Task ProcessAsync(string fullFilePath);
    }
}
