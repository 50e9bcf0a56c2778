/*
 * Finds and deletes stored HTML entries by name, comparing against the upper-cased file name.
 */
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Models;
using System;
using System.Linq;

namespace Abfallratgeber.Repositories
{
    public class HtmlDataRepository : DbRepository<HtmlData>, IHtmlDataRepository
    {
        public HtmlData GetData(string fileName)
        {
            // Upper-casing with the invariant culture makes "faq.html" look up "FAQ.HTML", so only
            // names stored in upper case match. A null fileName throws.
            var upperCaseFileName = fileName.ToUpperInvariant();
            return Table.Where(item => item.Name == upperCaseFileName).FirstOrDefault();
        }

        public void DeleteByName(string fileName)
        {
            var upperCaseFileName = fileName.ToUpperInvariant();
            Table.Delete(item => item.Name == upperCaseFileName);
        }
    }
}
