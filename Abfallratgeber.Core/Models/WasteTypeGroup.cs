/*
 * Groups selectable waste types under an id and description and shows or hides them together: the
 * Expanded flag is copied onto each member's Visible flag, both when the group is expanded or
 * collapsed and when a new list is assigned, and change events let a bound UI refresh.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Abfallratgeber.Models
{
    public class WasteTypeGroup : IExpandableGroup, INotifyPropertyChanged
    {
        // Backing Fields
        private List<SelectableWasteType> _wasteTypes;
        private bool _expanded = false;

        // Notify the UI Property Changes
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        { PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)); }

        // Properties
        public int Id { get; set; }
        public string Description { get; set; }
        public List<SelectableWasteType> WasteTypes 
        { 
            get { return _wasteTypes; }
            set
            {
                _wasteTypes = value;
                // A newly assigned list takes the group's current state, so items put into a
                // collapsed group start hidden.
                if (_wasteTypes != null)
                    foreach (var wasteType in _wasteTypes)
                        wasteType.Visible = _expanded;
                OnPropertyChanged("WasteTypes");
            }
        }

        public bool Expanded 
        { 
            get { return _expanded; } 
            set
            {
                _expanded = value;
                if (_wasteTypes != null)
                    foreach (var wasteType in _wasteTypes)
                        wasteType.Visible = value;

                OnPropertyChanged("Expanded");
                // WasteTypes is raised too because the members' visibility changed while the list
                // itself stayed the same.
                OnPropertyChanged("WasteTypes");
            }
        }

        /// <summary>
        /// Counts members whose Visible is true, and a null list gives 0; for example, a group of
        /// three gives 3 right after Expanded is set true and 0 right after it is set false.
        /// </summary>
        public int ExpandedItemsCount { get { return WasteTypes?.FindAll(x => x.Visible)?.Count ?? 0; } }
    }
}
