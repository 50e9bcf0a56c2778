/*
 * Stores one HTML file as a named text record, replacing any earlier record of the same name.
 */
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Abfallratgeber.Excel.Interfaces;
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Interfaces.Services;
using Abfallratgeber.Models;


namespace Abfallratgeber.Excel
{
    public class HtmlFileProcessor : IHtmlFileProcessor
    {
        public IHtmlDataRepository HtmlDataRepository { get; set; }

        public async Task ProcessAsync(string fullFilePath)
        {
            // The upper-cased file name is the key, so impressum.html is stored as IMPRESSUM.HTML.
            string fileName = Path.GetFileName(fullFilePath).ToUpperInvariant();
            
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);

            var html = File.ReadAllText(fullFilePath, Encoding.UTF8);
            // The old record is deleted synchronously before the new one is added.
            HtmlDataRepository.DeleteByName(fileName);
            var data = new HtmlData()
            {
                Html = html,
                Name = fileName
            };
            await HtmlDataRepository.AddAsync(data);
        }
    }
}
