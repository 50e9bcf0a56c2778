/*
 * Completes at once without touching the file, for sources that need no import.
 */
using System.Threading.Tasks;
using Abfallratgeber.Excel.Interfaces;

namespace Abfallratgeber.Excel
{
    public class NullFileProcessor : ISourceFileProcessor
    {
        public Task ProcessAsync(string fullFilePath)
        {
            return Task.CompletedTask;
        }
    }
}
