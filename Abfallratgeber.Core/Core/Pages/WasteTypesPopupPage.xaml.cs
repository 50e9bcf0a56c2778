/*
 * Shows a popup with a caller-supplied heading above a list of waste types, both passed to the
 * constructor.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Abfallratgeber.Core.Pages.Base;
using Abfallratgeber.Models;

namespace Abfallratgeber.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WasteTypesPopupPage : BasePopupPage
    {
        public WasteTypesPopupPage(string title, List<WasteType> items)
        {
            // Must run first, because it creates the Header and WasteTypesList controls set below.
            InitializeComponent();

            Header.Text = title;
            WasteTypesList.ItemsSource = items;
        }
    }
}
