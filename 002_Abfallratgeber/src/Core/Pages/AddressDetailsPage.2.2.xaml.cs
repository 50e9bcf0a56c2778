using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Abfallratgeber.ViewModels;
using Abfallratgeber.Core.Pages.Base;
using Abfallratgeber.Interfaces.Managers;
using Abfallratgeber.UIComponents.Iconize;
using Abfallratgeber.ValueConverters;
using Autofac;

namespace Abfallratgeber.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddressDetailsPage : BasePage<AddressDetailsViewModel>
    {
        public AddressDetailsPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the cell for one waste-type group; its binding context is the group, so "." and
        /// plain paths resolve against that group.
        /// </summary>
        private ExpandableViewCell CreateWasteTypeGroupCell()
        {
            var cell = new ExpandableViewCell();
            // Receives the whole group rather than one property, so the converter can pick a
            // height from the group's state.
            var heightConverter = new ExpandableViewCellHeightConverter
            {
                GroupRowHeight = 50,
                ExpandedRowHeight = 60
            };
            cell.SetBinding(ExpandableViewCell.BindableHeightProperty, new Binding(".", converter: heightConverter));
            // Source is the page because the cell's own context is the group; the command lives on
            // the page's view model.
            cell.SetBinding(ExpandableViewCell.CommandProperty, new Binding("BindingContext.ToggleWasteTypeGroupPressed", source: this));
            // Passes the group itself, so the command knows which group to toggle.
            cell.SetBinding(ExpandableViewCell.CommandParameterProperty, new Binding("."));

            var stackLayout = new StackLayout();

            var headerGrid = new Grid
            {
                Padding = new Thickness(15, 0, 15, 5)
            };
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            // Fixed 40-unit column matches the button's 40x40 request.
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });

            var fontFamily = new OnPlatform<string>();
            // iOS takes the font's PostScript name, while Android takes "file#family" to locate
            // the bundled font.
            fontFamily.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = "SourceSansPro-Bold" });
            fontFamily.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = "SourceSansPro-Bold.ttf#Source Sans Pro" });

            var descriptionLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                FontFamily = fontFamily
            };
            Grid.SetColumn(descriptionLabel, 0);
            descriptionLabel.SetBinding(Label.TextProperty, "Description");
            headerGrid.Children.Add(descriptionLabel);

            var expandButton = new CSIconButton
            {
                TextColor = Color.Black,
                BackgroundColor = Color.FromHex("#F2F2F2"),
                HeightRequest = 40,
                WidthRequest = 40,
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(7)
            };
            Grid.SetColumn(expandButton, 1);
            expandButton.SetBinding(Button.TextProperty, new Binding("Expanded", converter: new ExpandIconizeButtonIconConverter()));
            // Same command and parameter as the cell tap, so the button and the row toggle
            // identically.
            expandButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.ToggleWasteTypeGroupPressed", source: this));
            expandButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
            headerGrid.Children.Add(expandButton);

            stackLayout.Children.Add(headerGrid);

            var wasteTypesListView = new ListView
            {
                SeparatorVisibility = SeparatorVisibility.None,
                BackgroundColor = Color.White,
                RowHeight = 60
            };
            wasteTypesListView.SetBinding(ListView.ItemsSourceProperty, "WasteTypes");
            var listHeightConverter = new ListViewHeightConverter
            {
                RowHeight = 60,
                HeaderHeight = 0,
                FooterHeight = 0
            };
            // An explicit height is needed because the list sits in a StackLayout inside a cell
            // and does not size itself to its rows.
            wasteTypesListView.SetBinding(VisualElement.HeightRequestProperty, new Binding("WasteTypes", converter: listHeightConverter));
            // A collapsed group's list is disabled, so its rows take no taps.
            wasteTypesListView.SetBinding(VisualElement.IsEnabledProperty, "Expanded");
            wasteTypesListView.ItemTemplate = new DataTemplate(CreateWasteTypeCell);

            stackLayout.Children.Add(wasteTypesListView);

            cell.View = stackLayout;
            return cell;
        }
    }
}
