/*
 * Keeps a fixed catalogue of waste containers, each with its type, bin size, pickup rhythm and
 * display colours, and hands it out filtered into three groups for selection: residual waste,
 * paper, and everything else. Callers pass those group lists back in to clear, restrict, query or
 * count the user's choices, which live in each item's Selected flag. Choices are stored per user
 * address through a repository set as a property: saving replaces the stored records for that
 * address, and loading marks each item whose Id matches a stored record. Entries flagged Hidden
 * appear in no group or list, but can still be returned by the lookup by address.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Models;
using Abfallratgeber.Models.Enum;
using Abfallratgeber.Models.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Abfallratgeber.Services
{
    public partial class WasteTypeService : IWasteTypeService
    {
        #region Private fields
        /// <summary>
        /// Master list built by Initialize; every getter filters or matches against it. It holds 17
        /// entries, one of them Hidden, so the group getters together offer 16.
        /// </summary>
        private List<Models.SelectableWasteType> _wasteTypesTemplate;
        #endregion

        #region Constructor
        /// <summary>
        /// The colour properties must be assigned before Initialize runs, because several template
        /// entries read PaperBlue, PaperGray, OrganicBrown, OrganicGreen and PlasticYellow while
        /// the list is built; if the order were swapped they would be read before these
        /// assignments.
        /// </summary>
        public WasteTypeService()
        {
            this.PaperBlue = Color.FromRgb(51, 144, 184);
            this.PaperGray = Color.FromRgb(91, 91, 91);
            this.OrganicBrown = Color.FromRgb(138, 85, 31);
            this.OrganicGreen = Color.FromRgb(49, 151, 62);
            this.PlasticYellow = Color.FromRgb(242, 195, 40);
            this.Initialize();
        }
        #endregion

        #region Dependencies
        /// <summary>
        /// Set from outside after construction and not checked for null, so the save, delete, load
        /// and lookup methods below throw a NullReferenceException if they run before it is
        /// assigned.
        /// </summary>
        public IUserWasteTypeRepository UserWasteTypeRepository { get; set; }
        #endregion

        #region Public methods
        /// <summary>
        /// Rebuilds the template from scratch, so calling it again creates new item objects and
        /// drops any Selected state held by the old ones. Entries that share a Title, such as the
        /// container sizes, are told apart by ShortTitle, BinSize and DayCode.
        /// </summary>
        public void Initialize()
        {
            this._wasteTypesTemplate = new List<SelectableWasteType>
            {
                new SelectableWasteType
                {
                    Title = "Restmüll R2",
                    ShortTitle = "R2",
                    Description = "bis 240 Ltr, 14-täglich",
                    Type = WasteTypeEnum.Residual,
                    BinSize = BinSizeEnum.WasteBinUp240L,
                    DayCode = DayCodeEnum.BiWeekly,
                    BorderType = BorderTypeEnum.FullColoured,
                    BackgroundColor = Color.Black,
                    TextColor = Color.White
                },
                new SelectableWasteType
                {
                    Title = "Restmüll R4",
                    ShortTitle = "R4",
                    Description = "bis 240 Ltr, alle 4 Wochen",
                    Type = WasteTypeEnum.Residual,
                    BinSize = BinSizeEnum.WasteBinUp240L,
                    DayCode = DayCodeEnum.EveryFourWeek,
                    BorderType = BorderTypeEnum.FullColoured,
                    BackgroundColor = Color.Black,
                    TextColor = Color.White
                },
                new SelectableWasteType
                {
                    Title = "Biotonne",
                    ShortTitle = "B",
                    Description = "bis 240 Ltr",
                    Type = WasteTypeEnum.Organic,
                    BinSize = BinSizeEnum.WasteBinUp240L,
                    DayCode = DayCodeEnum.None,
                    BorderType = BorderTypeEnum.FullColoured,
                    BackgroundColor = OrganicBrown,
                    TextColor = Color.White
                },
                new SelectableWasteType
                {
                    Title = "Gelbe Tonne/Gelber Sack",
                    ShortTitle = "G",
                    Type = WasteTypeEnum.PlasticPackage,
                    BinSize = BinSizeEnum.WasteBinUp240L,
                    DayCode = DayCodeEnum.None,
                    BorderType = BorderTypeEnum.FullColoured,
                    BackgroundColor = PlasticYellow, 
                    TextColor = Color.White
                },
                new SelectableWasteType
                {
                    Title = "Blaue Tonne",
                    ShortTitle = "BT",
                    Type = WasteTypeEnum.PaperVolume, 
                    BinSize = BinSizeEnum.WasteBinUp240L,
                    DayCode = DayCodeEnum.None,
                    BorderType = BorderTypeEnum.FullColoured,
                    BackgroundColor = PaperBlue,
                    TextColor = Color.White
                },
                new SelectableWasteType
                {
                    Title = "Altpapier Bündelsammlung",
                    ShortTitle = "AB",
                    Type = WasteTypeEnum.PaperAssembly,
                    BinSize = BinSizeEnum.None,
                    DayCode = DayCodeEnum.None,
                    BorderType = BorderTypeEnum.FullColoured,
                    BackgroundColor = PaperGray,
                    TextColor = Color.White
                },
                new SelectableWasteType
                {
                    Title = "Grünabfall Bündelsammlung",
                    ShortTitle = "GB",
                    Type = WasteTypeEnum.AssemblyWood,
                    BinSize = BinSizeEnum.None,
                    DayCode = DayCodeEnum.None,
                    BorderType = BorderTypeEnum.FullColoured,
                    BackgroundColor = OrganicGreen,
                    TextColor = Color.White
                },
                new SelectableWasteType
                {
                    Title = "Restmüll Großbehälter",
                    ShortTitle = "R-6",
                    Description = "660 Ltr, wöchentlich ",
                    Type = WasteTypeEnum.Residual,
                    BinSize = BinSizeEnum.WasteContainer660L,
                    DayCode = DayCodeEnum.Weekly,
                    BorderType = BorderTypeEnum.FrameOnly,
                    BackgroundColor = Color.White,
                    BorderColor = Color.Black,
                    TextColor = Color.Black
                },
                new SelectableWasteType
                {
                    Title = "Restmüll Großbehälter",
                    ShortTitle = "R2-6",
                    Description = "660 Ltr, 14-täglich",
                    Type = WasteTypeEnum.Residual,
                    BinSize = BinSizeEnum.WasteContainer660L,
                    DayCode = DayCodeEnum.BiWeekly,
                    BorderType = BorderTypeEnum.FrameOnly,
                    BackgroundColor = Color.White,
                    BorderColor = Color.Black,
                    TextColor = Color.Black
                },
                new SelectableWasteType
                {
                    Title = "Restmüll Großbehälter",
                    ShortTitle = "R-6²",
                    Description = "660 Ltr, 2mal/Woche",
                    Type = WasteTypeEnum.Residual,
                    BinSize = BinSizeEnum.WasteContainer660L,
                    DayCode = DayCodeEnum.TwiceInWeek,
                    BorderType = BorderTypeEnum.FrameOnly,
                    BackgroundColor = Color.White,
                    BorderColor = Color.Black,
                    TextColor = Color.Black
                },
                new SelectableWasteType
                {
                    Hidden = true,
                    Title = "Restmüll Großbehälter",
                    ShortTitle = "R-6³",
                    Description = "660 Ltr, 3mal/Woche",
                    Type = WasteTypeEnum.Residual,
                    BinSize = BinSizeEnum.WasteContainer660L,
                    DayCode = DayCodeEnum.ThreeTimesInWeek,
                    BorderType = BorderTypeEnum.FrameOnly,
                    BackgroundColor = Color.White,
                    BorderColor = Color.Black,
                    TextColor = Color.Black
                },
                new SelectableWasteType
                {
                    Title = "Restmüll Großbehälter",
                    ShortTitle = "R-1",
                    Description = "1100 Ltr, wöchentlich ",
                    Type = WasteTypeEnum.Residual,
                    BinSize = BinSizeEnum.WasteContainer1100L,
                    DayCode = DayCodeEnum.Weekly,
                    BorderType = BorderTypeEnum.MiddleColoured,
                    BackgroundColor = Color.White,
                    BorderColor = Color.Black,
                    TextColor = Color.Black
                },
                new SelectableWasteType
                {
                    Title = "Restmüll Großbehälter",
                    ShortTitle = "R2-1",
                    Description = "1100 Ltr, 14-täglich",
                    Type = WasteTypeEnum.Residual,
                    BinSize = BinSizeEnum.WasteContainer1100L,
                    DayCode = DayCodeEnum.BiWeekly,
                    BorderType = BorderTypeEnum.MiddleColoured,
                    BackgroundColor = Color.White,
                    BorderColor = Color.Black,
                    TextColor = Color.Black
                },
                new SelectableWasteType
                {
                    Title = "Restmüll Großbehälter",
                    ShortTitle = "R-1²",
                    Description = "1100 Ltr, 2mal/Woche",
                    Type = WasteTypeEnum.Residual,
                    BinSize = BinSizeEnum.WasteContainer1100L,
                    DayCode = DayCodeEnum.TwiceInWeek,
                    BorderType = BorderTypeEnum.MiddleColoured,
                    BackgroundColor = Color.White,
                    BorderColor = Color.Black,
                    TextColor = Color.Black
                },
                new SelectableWasteType
                {
                    Title = "Restmüll Großbehälter",
                    ShortTitle = "R-1³",
                    Description = "1100 Ltr, 3mal/Woche",
                    Type = WasteTypeEnum.Residual,
                    BinSize = BinSizeEnum.WasteContainer1100L,
                    DayCode = DayCodeEnum.ThreeTimesInWeek,
                    BorderType = BorderTypeEnum.MiddleColoured,
                    BackgroundColor = Color.White,
                    BorderColor = Color.Black,
                    TextColor = Color.Black
                },
                new SelectableWasteType
                {
                    Title = "Altpapier Großbehälter",
                    ShortTitle = "AP1",
                    Description = "1100 Ltr, wöchentlich",
                    Type = WasteTypeEnum.PaperVolume,
                    BinSize = BinSizeEnum.WasteContainer1100L,
                    DayCode = DayCodeEnum.Weekly,
                    BorderType = BorderTypeEnum.MiddleColoured,
                    BackgroundColor = Color.White,
                    BorderColor = this.PaperBlue,
                    TextColor = this.PaperBlue
                },
                new SelectableWasteType
                {
                    Title = "Altpapier Großbehälter",
                    ShortTitle = "AP2",
                    Description = "1100 Ltr, 14-täglich",
                    Type = WasteTypeEnum.PaperVolume,
                    BinSize = BinSizeEnum.WasteContainer1100L,
                    DayCode = DayCodeEnum.BiWeekly,
                    BorderType = BorderTypeEnum.MiddleColoured,
                    BackgroundColor = Color.White,
                    BorderColor = this.PaperBlue,
                    TextColor = this.PaperBlue
                },
            };
        }

        /// <summary>
        /// Returns a lazy query, so the Hidden filter runs again on each enumeration and follows a
        /// later Initialize call.
        /// </summary>
        public IEnumerable<Models.SelectableWasteType> GetAllWasteTypes()
        {
            return this._wasteTypesTemplate.Where(wasteTypeItem => !wasteTypeItem.Hidden);
        }

        /// <summary>
        /// Takes every visible entry whose Type is Residual: nine of the ten residual entries,
        /// because the three-times-weekly 660 litre container is Hidden. Expanded starts false on
        /// each new group.
        /// </summary>
        public Models.WasteTypeGroup GetResidualWasteTypeGroup()
        {
            return new Models.WasteTypeGroup
            {
                Description = "Restmüll",
                Expanded = false,
                WasteTypes = this._wasteTypesTemplate.Where(wasteTypeItem => !wasteTypeItem.Hidden && wasteTypeItem.Type == WasteTypeEnum.Residual).ToList()
            };
        }

        /// <summary>
        /// Collects PaperVolume and PaperAssembly entries: the blue bin, the paper bundle
        /// collection and both 1100 litre paper containers, four in all.
        /// </summary>
        public Models.WasteTypeGroup GetPaperWasteTypeGroup()
        {
            return new Models.WasteTypeGroup
            {
                Description = "Blaue Tonne",
                Expanded = false,
                WasteTypes = this._wasteTypesTemplate.Where(
                    wasteTypeItem => !wasteTypeItem.Hidden && (wasteTypeItem.Type == WasteTypeEnum.PaperVolume || 
                                                               wasteTypeItem.Type == WasteTypeEnum.PaperAssembly)).ToList()
            };
        }

        /// <summary>
        /// Defined as the complement of the two groups above, so any visible entry whose Type is
        /// neither Residual nor a paper type lands here. With the current template that is the
        /// organic bin, the yellow bin or bag, and the green waste bundle collection.
        /// </summary>
        public Models.WasteTypeGroup GetOthersWasteTypeGroup()
        {
            return new Models.WasteTypeGroup
            {
                Description = "Sonstige",
                Expanded = false,
                WasteTypes = this._wasteTypesTemplate.Where(
                    wasteTypeItem => !wasteTypeItem.Hidden &&
                                     (wasteTypeItem.Type != WasteTypeEnum.Residual &&
                                      wasteTypeItem.Type != WasteTypeEnum.PaperVolume &&
                                      wasteTypeItem.Type != WasteTypeEnum.PaperAssembly)).ToList()
            };
        }

        /// <summary>
        /// Precondition: groupList must actually be a List&lt;WasteTypeGroup&gt;, because the cast
        /// throws InvalidCastException for any other IList. WasteTypes must also be a List, since
        /// its ForEach is used.
        /// </summary>
        public void ResetSelections(IList<WasteTypeGroup> groupList)
        {
            ((List<WasteTypeGroup>)groupList).ForEach(groupItem => { groupItem.WasteTypes.ForEach(item => { item.Selected = false; }); });
        }

        /// <summary>
        /// Has the same cast precondition as ResetSelections. It gathers the Selected items of all
        /// groups in group order, and an item that appears in two groups would be added twice.
        /// </summary>
        public List<SelectableWasteType> GetSelected(IList<WasteTypeGroup> groupList)
        {
            var resultList = new List<SelectableWasteType>();

            ((List<WasteTypeGroup>)groupList).ForEach(groupItem =>
            {
                // Where is enumerated at once by AddRange, so the result is a snapshot of the
                // flags at call time.
                resultList.AddRange(groupItem.WasteTypes.Where(item => item.Selected));
            });

            return resultList;
        }

        /// <summary>
        /// Keeps at most one choice per waste Type across all groups. It does not select the active
        /// item; it only clears the others. Example: with R2 selected and the user ticking R-1,
        /// both are Residual, so R2 and every other Residual entry except R-1 get Selected = false,
        /// while a chosen blue bin stays untouched.
        /// </summary>
        public void ToggleSelection(IList<WasteTypeGroup> groupList, SelectableWasteType activeWasteType)
        {
            var activeWasteTypeCategory = activeWasteType.Type;

            // ForEach on IList comes from the Xamarin.Forms.Internals extension, so here, unlike
            // in ResetSelections, no cast to List is needed.
            groupList.ForEach(groupItem =>
            {
                groupItem.WasteTypes.Where(wasteType => wasteType.Type == activeWasteTypeCategory)
                    .ForEach(wasteType =>
                    {
                        // Identity is decided by Id, not by reference, so any item whose Id equals
                        // the active item's Id keeps its current state.
                        if (wasteType.Id != activeWasteType.Id)
                            wasteType.Selected = false;
                    });
            });
        }

        /// <summary>
        /// Replaces the stored selection for userAddressId with the currently Selected items. An
        /// empty selection therefore clears what was stored.
        /// </summary>
        public async Task SaveSelectedWasteTypesAsync(IList<WasteTypeGroup> groupList, string userAddressId)
        {
            // Filled inside Task.Run and read only after the await, so the list is complete before
            // the repository is touched.
            var selected = new List<UserWasteTypeSelection>();
            await Task.Run(() =>
            {
                groupList.ForEach(groupItem =>
                {
                    // Each record copies the item's Id, BinSize, DayCode and Type together with
                    // the address id, so stored records can later be matched back to template
                    // entries by WasteTypeId.
                    var groupItems = groupItem.WasteTypes.Where(wasteType => wasteType.Selected)
                        .Select(wasteType => new UserWasteTypeSelection
                            {WasteTypeId = wasteType.Id,
                            BinSize = wasteType.BinSize,
                            DayCode = wasteType.DayCode,
                            WasteType = wasteType.Type,
                            UserAddressId = userAddressId});
                    
                    // Where and Select never return null, so the check always passes. AddRange
                    // runs the lazy query here, inside the background task.
                    if (groupItems != null) selected.AddRange(groupItems);
                });
            });
            // Old records are deleted before the new ones are added; the delete call is
            // synchronous and finishes before AddRangeAsync starts.
            this.UserWasteTypeRepository.DeleteByUserAddressId(userAddressId);
            await this.UserWasteTypeRepository.AddRangeAsync(selected);
        }

        /// <summary>
        /// Removes every stored choice for the address without touching the Selected flags of any
        /// loaded groups.
        /// </summary>
        public void DeleteWasteTypeSelection(string userAddressId)
        {
            this.UserWasteTypeRepository.DeleteByUserAddressId(userAddressId);
        }

        /// <summary>
        /// If the repository returns null, nothing is changed, not even a reset, and the groups
        /// keep their current flags. Otherwise every item is reassigned from the stored records.
        /// </summary>
        public void LoadSelectedWasteTypes(IList<WasteTypeGroup> groupList, string userAddressId)
        {
            var userSelectedList = this.UserWasteTypeRepository.GetByUserAddressId(userAddressId);
            if (userSelectedList == null) return;

            // Requires groupList to be a List<WasteTypeGroup> because ResetSelections casts it.
            this.ResetSelections(groupList);
            groupList.ForEach(groupItem =>
            {
                // Each item becomes Selected exactly when at least one stored record has its Id as
                // WasteTypeId. Example: stored records for R4 and the organic bin mark those two
                // items true and every other item false. Records with no matching item are
                // ignored.
                groupItem.WasteTypes.ForEach(wasteType =>
                    wasteType.Selected = userSelectedList.Where(selectedItem =>
                            selectedItem.WasteTypeId == wasteType.Id)
                        .FirstOrDefault() != null);
            });
        }

        /// <summary>
        /// Returns null, not an empty sequence, when the repository yields null, so callers must
        /// check for it. It matches against the full template, so a stored Hidden entry is returned
        /// too.
        /// </summary>
        public IEnumerable<WasteType> GetSelectedWasteTypesByUserAddressId(string userAddressId)
        {
            var userSelectedList = this.UserWasteTypeRepository.GetByUserAddressId(userAddressId);
            if (userSelectedList == null) return null;

            // The result is materialized with ToList and follows template order, not the order of
            // the stored records. Each template item is included at most once, even if several
            // records share its Id.
            return this._wasteTypesTemplate.Where(wasteType => userSelectedList.Where(selectedItem =>
                selectedItem.WasteTypeId == wasteType.Id).FirstOrDefault() != null).ToList();
        }

        /// <summary>
        /// Returns false for an empty group list or when no item is Selected.
        /// </summary>
        public bool GroupsContainSelectedWasteTypes(IList<WasteTypeGroup> groupList)
        {
            var hasSelections = false;
            groupList.ForEach(groupItem =>
            {
                // Once a selected item is found, the flag stays true and later groups are skipped;
                // up to then each group's Selected items are counted in full.
                if(hasSelections == false) hasSelections = groupItem.WasteTypes.Where(wasteTypeItem => wasteTypeItem.Selected).Count() > 0;
            });

            return hasSelections;
        }
        #endregion
    }
}
