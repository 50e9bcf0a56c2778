using System.ComponentModel;
using System.Threading.Tasks;

namespace Abfallratgeber.ViewModels
{
    /// <summary>
    /// A page's binding context: attached once when the page is built, told each time the page
    /// shows, with its events attached only while the page is shown.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public virtual Task OnViewModelAttachedAsync() => Task.CompletedTask;

        public virtual Task OnViewShownAsync() => Task.CompletedTask;

        public virtual void AttachEvents()
        {
        }

        public virtual void DetachEvents()
        {
        }
    }
}
