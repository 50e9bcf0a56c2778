using System.ComponentModel;

namespace Abfallratgeber.Models
{
    /// <summary>An implementation of <see cref="WasteType"/> that can be selected by the User.</summary>
    public class SelectableWasteType : WasteType, IExpandableItem, ISelectableItem, INotifyPropertyChanged
    {
        private bool _selected = false;

        // Notify the UI Property Changes
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        { PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)); }

        // Selected
        public bool Selected
        {
            get { return _selected; }
            set
            {
                // Notifies on every assignment, even when the value stays the same, so the screen
                // re-reads it each time.
                _selected = value;
                OnPropertyChanged("Selected");
            }
        }
    }
}
