/*
 * Stored HTML content, read or deleted by file name.
 */
using Abfallratgeber.Models;

namespace Abfallratgeber.Interfaces.Repository
{
    public interface IHtmlDataRepository : IDbRepository<HtmlData>
    {
        HtmlData GetData(string fileName);
        void DeleteByName(string fileName);
    }
}
