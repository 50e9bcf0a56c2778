/*
 * Code-behind for the flyout navigation menu: when a list entry is selected, it passes that item
 * to the view model and then clears the list's selection.
 */
using Abfallratgeber.Core.Pages.Base;
using Abfallratgeber.Core.Pages.Base.MasterDetail;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Abfallratgeber.Core.Pages
{
    /// <summary>
    ///     Master Page for the 'flyout' menu containing app navigation.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainMenuMasterPage : BasePage<ViewModels.MainMenuViewModel>
    {
        public MainMenuMasterPage()
        {
            InitializeComponent();
        }

        private void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (sender is ListView listView)
            {
                // Clearing the selection below raises this event again with a null item, which
                // this type check skips so the view model is not called twice.
                if (e.SelectedItem is MasterPageItem selectedItem)
                {
                    ViewModel.OnMenuItemSelected(selectedItem);
                }

                // Unselect item
                listView.SelectedItem = null;
            }
        }
    }
}
