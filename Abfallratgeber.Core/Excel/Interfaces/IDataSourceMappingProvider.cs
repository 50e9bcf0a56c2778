using Abfallratgeber.Excel.Models;
using System.Collections.Generic;

namespace Abfallratgeber.Excel.Interfaces
{
    /// <summary>
    /// An interface to contstruct a list of <see cref="DataSourceMapping"/>
    /// </summary>
    public interface IDataSourceMappingProvider
    {
        /// <summary>
        /// Returns a list of <see cref="DataSourceMapping"/>
        /// </summary>
        IList<DataSourceMapping> GetMapping();
    }
}
