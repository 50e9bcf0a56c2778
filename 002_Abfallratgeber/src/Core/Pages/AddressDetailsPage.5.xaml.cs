using System;
using Abfallratgeber.Models;
using Abfallratgeber.Resources.Strings;
using Abfallratgeber.ViewModels;
using Plugin.Iconize;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Abfallratgeber.Resources.Strings.Localization;
using Abfallratgeber.Core.Pages.Base;

namespace Abfallratgeber.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddressDetailsPage : BasePage<AddressDetailsViewModel>
    {
        public AddressDetailsPage ()
        {
            InitializeComponent ();
        }

        /// <summary>
        /// Each access builds a new template; every cell gets its own button wired to the click
        /// handler.
        /// </summary>
        private DataTemplate ReminderItemTemplate => new DataTemplate(() =>
        {
            var grid = new Grid { Padding = new Thickness(15) };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });

            var textStack = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(textStack, 0);

            var titleLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                Style = (Style)FindStaticResource("DefaultBoldLabel")
            };
            titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
            textStack.Children.Add(titleLabel);

            var subtitleLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                Style = (Style)FindStaticResource("DefaultSubLabel")
            };
            subtitleLabel.SetBinding(Label.TextProperty, new Binding("Subtitle", stringFormat: (string)FindStaticResource("dateFormat")));
            textStack.Children.Add(subtitleLabel);

            grid.Children.Add(textStack);

            var actionButton = new IconButton
            {
                Text = "fas-ellipsis-v",
                TextColor = Color.Black,
                BackgroundColor = Color.Transparent,
                HeightRequest = 40,
                WidthRequest = 40,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(actionButton, 1);
            actionButton.Clicked += ReminderActionButton_OnClicked;
            // Binding "." passes the row's data item itself as the parameter.
            actionButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
            grid.Children.Add(actionButton);

            return new ViewCell { View = grid };
        });

        /// <summary>
        /// Page resources take precedence; otherwise the application dictionary is indexed, which
        /// throws if the key is absent there too.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Shows an action sheet for the reminder whose menu button was tapped, then hands the
        /// chosen option to the view model. As an async void handler, exceptions here are not
        /// observable by the caller.
        /// </summary>
        public async void ReminderActionButton_OnClicked(object sender, EventArgs e)
        {
            // The reminder comes from the button's CommandParameter, bound to the whole row item;
            // a missing or non-ReminderModel parameter ends the handler silently.
            if (!(sender is Button selectedButton) || !(selectedButton.CommandParameter is ReminderModel selectedReminder))
                return;

            var markDoneText = Refrese;
            var edit = MalerKanne;
            var snooze = Dneooze;
            var delete = PlattenUrlaub;
            var cancel = Fehler;

            // The option is null or the cancel text when the sheet is dismissed, and it is still
            // passed on, so the view model must handle that case.
            var option = await DisplayActionSheet(selectedReminder.Title, cancel, null, markDoneText, snooze, edit, delete);
            await ViewModel.ReminderActionButtonHandling(option, selectedReminder);
        }
    }
}
