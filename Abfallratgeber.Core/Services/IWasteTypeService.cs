/*
 * Declares the contract for the waste types a user can pick: three named groups of selectable
 * types, selection helpers over a group list the caller holds, and saving, loading or deleting
 * that selection per address id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Abfallratgeber.Models;

namespace Abfallratgeber.Services
{
    public interface IWasteTypeService
    {
        IEnumerable<SelectableWasteType> GetAllWasteTypes();

        WasteTypeGroup GetResidualWasteTypeGroup();

        WasteTypeGroup GetPaperWasteTypeGroup();

        WasteTypeGroup GetOthersWasteTypeGroup();
        
        void ResetSelections(IList<WasteTypeGroup> groupList);

        List<SelectableWasteType> GetSelected(IList<WasteTypeGroup> groupList);

        /// <summary>
        /// Clears every other entry of the active waste type's category within the passed groups.
        /// </summary>
        void ToggleSelection(IList<WasteTypeGroup> groupList, SelectableWasteType activeWasteType);

        /// <summary>
        /// The only asynchronous member here; LoadSelectedWasteTypes takes the same two arguments
        /// but runs synchronously.
        /// </summary>
        Task SaveSelectedWasteTypesAsync(IList<WasteTypeGroup> groupList, string userAddressId);

        void DeleteWasteTypeSelection(string userAddressId);

        void LoadSelectedWasteTypes(IList<WasteTypeGroup> groupList, string userAddressId);
        
        IEnumerable<WasteType> GetSelectedWasteTypesByUserAddressId(string userAddressId);

        bool GroupsContainSelectedWasteTypes(IList<WasteTypeGroup> groupList);
    }
}
