/*
 * Code-behind for a glossary list page that passes each tapped WasteAbc entry to its view model.
 */
using Abfallratgeber.Core.Pages.Base;
using Abfallratgeber.ViewModels;
using Autofac;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WasteAbc = Abfallratgeber.Models.WasteAbc;

namespace Abfallratgeber.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GlossaryListPage : BasePage<GlossaryListPageViewModel>
    {
        public GlossaryListPage()
        {
            InitializeComponent();
        }

        private void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection lets the same entry be tapped again; that clearing re-raises
            // this event with a null item, which this type check skips.
            if (e.SelectedItem is WasteAbc item)
            {
                ((ListView) sender).SelectedItem = null;

                ViewModel.SelectWasteType(item);
            }
        }
    }
}
