using Abfallratgeber.Excel.Interfaces;

namespace Abfallratgeber.Excel.Models
{
    /// <summary>
    /// Class which connect the <see cref="ISourceFileProcessor"/> to a remote file
    /// </summary>
    public class DataSourceMapping
    {
        /// <summary>
        /// Gets or sets the remote file name to retrieve the data from
        /// </summary>
        public string RemoteFileName { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ISourceFileProcessor"/> to process the remote file
        /// </summary>
        public ISourceFileProcessor SourceFileProcessor { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the of the mapping triggers a calendar rebuild / extraction
        /// </summary>
        public bool TriggersCalendarRebuild { get; set; }
    }
}
