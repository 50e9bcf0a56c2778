using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Abfallratgeber.Tests
{
    /// <summary>
    /// The app keeps data.db and its downloads in MyDocuments, which .NET finds as $HOME/Documents:
    /// each test gets a home of its own, so every repository built afterwards opens a fresh database.
    /// </summary>
    public static class TestHome
    {
        public static string Use()
        {
            var home = Path.Combine(Path.GetTempPath(), "abfall-test-" + Guid.NewGuid().ToString("N"));
            var documents = Path.Combine(home, "Documents");
            Directory.CreateDirectory(documents);
            Environment.SetEnvironmentVariable("HOME", home);
            return documents;
        }
    }
}
