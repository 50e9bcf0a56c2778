using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Abfallratgeber.Excel;
using Abfallratgeber.Repositories;
using Xunit;

namespace Abfallratgeber.Tests
{
    public class ImportTests
    {
        [Fact]
        public async Task WasteAbcFileIsImported()
        {
            var documents = TestHome.Use();
            var file = Xlsx.Write(Path.Combine(documents, "abc.xlsx"), ("ABC", new[]
            {
                new object[] { "Initial", "Topic" },
                new object[] { "A", "Altglas", "Details", "Note", "Info", null, null, null, null, "https://link", null, null, null, null, "add1", "add2" }
            }));
            var repository = new WasteAbcRepository();
            await new WasteAbcFileProcessor { WasteAbcRepository = repository }.ProcessAsync(file);

            var entry = (await repository.GetAllAsync()).Single();
            Assert.Equal("Altglas", entry.Topic);
            Assert.Equal("https://link", entry.Link1);
            Assert.Equal("add2", entry.AddLink2);
            Assert.Equal("Altglas", (await repository.GetRandomNonEmptyItemAsync()).Topic);
        }
    }
}
