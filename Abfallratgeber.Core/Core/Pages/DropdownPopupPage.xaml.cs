/*
 * Shows the given items in a popup list and shifts its frame down from a vertical offset whenever
 * the size changes. Picking an item closes the popup, then passes that item to the ItemSelected
 * callback.
 */
using Abfallratgeber.Models;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Abfallratgeber.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DropdownPopupPage
    {
        public Action<DropDownItem> ItemSelected;

        readonly double _x;
        readonly double _y;

        public DropdownPopupPage(List<DropDownItem> items,
                                 double x = 0, double y = 0)
        {
            _x = x;
            _y = y;

            InitializeComponent();

            ItemsList.ItemsSource = items;
        }

        void BasePopupPage_SizeChanged(object sender, EventArgs e)
        {
            // For example, _y = 100 and Content.Height = 40 place the frame at 140.
            double dropdownY = _y + Content.Height;
            Frame.TranslationY = dropdownY;
        }

        async void ItemsList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = (DropDownItem)e.SelectedItem;
            // The popup is closed before the callback runs, and the callback is skipped when none
            // is set.
            await Navigation.PopPopupAsync();
            ItemSelected?.Invoke(item);
        }
    }
}
