/*
 * Lists which processor imports each remote file, by file name. GetMapping builds a new list of
 * thirteen DataSourceMapping entries on every call, resolving each processor from the Autofac
 * component context at that moment. Five HTML files share the IHtmlFileProcessor service. The two
 * bin pickup workbooks use separate standard and large-bin processors, and every other file has
 * its own processor type. Only those two bin pickup entries set TriggersCalendarRebuild.
 */
using System.Collections.Generic;
using Abfallratgeber.Excel.Interfaces;
using Abfallratgeber.Excel.Models;
using Autofac;

namespace Abfallratgeber.Excel
{
    public class DataSourceMappingProvider:IDataSourceMappingProvider
    {
        /// <summary>
        /// Kept so that processors are resolved when GetMapping runs, not when this provider is
        /// built; a service that is not registered makes Resolve, and so GetMapping, throw.
        /// </summary>
        private readonly IComponentContext _context;

        public DataSourceMappingProvider(IComponentContext context)
        {
            _context = context;
        }
        /// <summary>
        /// Each entry pairs a file name with its processor; whether processor instances are shared
        /// between calls depends on how each service is registered in the container.
        /// </summary>
        public IList<DataSourceMapping> GetMapping() 
            => new List<DataSourceMapping>()
            {
                new DataSourceMapping()
                {
                    // The .xlsx entries go to spreadsheet processors, and the .html entries to
                    // IHtmlFileProcessor, which stores each file under its upper-cased name.
                    // TriggersCalendarRebuild is false here and for every entry except the two bin
                    // pickup workbooks, whose imports replace stored pickup dates.
                    RemoteFileName = "abc.xlsx", 
                    SourceFileProcessor = this._context.Resolve<IWasteAbcFileProcessor>(),
                    TriggersCalendarRebuild = false
                },
                new DataSourceMapping()
                {
                    RemoteFileName = "abfallsaecke.xlsx", 
                    SourceFileProcessor = this._context.Resolve<ITrashbagPoSFileProcessor>(),
                    TriggersCalendarRebuild = false
                },
                new DataSourceMapping()
                {
                    RemoteFileName = "ansprechpartner.html", 
                    SourceFileProcessor = this._context.Resolve<IHtmlFileProcessor>(),
                    TriggersCalendarRebuild = false
                },
                new DataSourceMapping()
                {
                    RemoteFileName = "impressum.html", 
                    SourceFileProcessor = this._context.Resolve<IHtmlFileProcessor>(),
                    TriggersCalendarRebuild = false
                },
                new DataSourceMapping()
                {
                    RemoteFileName = "datenschutz.html", 
                    SourceFileProcessor = this._context.Resolve<IHtmlFileProcessor>(),
                    TriggersCalendarRebuild = false
                },
                new DataSourceMapping()
                {
                    RemoteFileName = "glasscontainer.html",
                    SourceFileProcessor = this._context.Resolve<IHtmlFileProcessor>(),
                    TriggersCalendarRebuild = false
                },
                new DataSourceMapping()
                {
                    RemoteFileName = "clothescontainer.html",
                    SourceFileProcessor = this._context.Resolve<IHtmlFileProcessor>(),
                    TriggersCalendarRebuild = false
                },
                new DataSourceMapping()
                {
                    RemoteFileName = "jahresuebersicht.xlsx",
                    SourceFileProcessor = this._context.Resolve<IStandardBinPickupFileProcessor>(),
                    TriggersCalendarRebuild = true
                },
                new DataSourceMapping()
                {
                    RemoteFileName = "jahresuebersicht_MGB_RM_AP.xlsx",
                    SourceFileProcessor = this._context.Resolve<ILargeBinPickupFileProcessor>(),
                    TriggersCalendarRebuild = true
                },
                new DataSourceMapping()
                {
                    RemoteFileName = "RC-Hoefe.xlsx",
                    SourceFileProcessor = this._context.Resolve<IRecyclingYardFileProcessor>(),
                    TriggersCalendarRebuild = false
                },
                new DataSourceMapping()
                {
                    RemoteFileName = "schadstoffsammlung.xlsx",
                    SourceFileProcessor = this._context.Resolve<IToxicWasteFileProcessor>(),
                    TriggersCalendarRebuild = false
                },
                new DataSourceMapping()
                {
                    RemoteFileName = "strassen_bezirke.xlsx",
                    SourceFileProcessor = this._context.Resolve<IAddressCodeFileProcessor>(),
                    TriggersCalendarRebuild = false
                },
                new DataSourceMapping()
                {
                    RemoteFileName = "WGS84_depotcontainer.xlsx",
                    SourceFileProcessor = this._context.Resolve<IDepotPoSFileProcessor>(),
                    TriggersCalendarRebuild = false
                }
            };
    }
}
