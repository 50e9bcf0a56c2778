using Abfallratgeber.Core.Pages.Base;
using Abfallratgeber.Models;
using Abfallratgeber.UIComponents;
using Abfallratgeber.ValueConverters;
using Abfallratgeber.ViewModels;
using de.galmenex.service.executer;
using Plugin.Iconize;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Abfallratgeber.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddressDetailsPage : BasePage<AddressDetailsViewModel>
    {
        private static readonly Color PrimaryColor = new Color(0d, 0.4313725531101227, 0.7176470756530762, 1d);
        private static readonly Color EntryBackgroundColor = new Color(0.9490196108818054, 0.9490196108818054, 0.9490196108818054, 1d);
        private static readonly Color DeleteTextColor = new Color(0.3921568691730499, 0.3921568691730499, 0.3921568691730499, 1d);

        /// <summary>
        /// These fields are only assigned at the end of InitializeComponent and are null before
        /// that.
        /// </summary>
        private AddressDetailsPage Page;
        private ScrollView ScrollView;
        private AutoCompleteView PostalCodeEntry;
        private AutoCompleteView StreetNameEntry;
        private AutoCompleteView HouseNumberEntry;

        public AddressDetailsPage()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            NavigationPage.SetHasBackButton(this, true);

            var titleView = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center
            };
            titleView.Children.Add(new Image
            {
                Source = "logo.png",
                HeightRequest = 30d
            });
            NavigationPage.SetTitleView(this, titleView);

            var pageContent = new StackLayout { Spacing = 0d };
            pageContent.Children.Add(new BoxView
            {
                HeightRequest = 1d,
                Color = Color.LightGray
            });

            var scrollView = new ScrollView
            {
                BackgroundColor = PrimaryColor,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var scrollContent = new StackLayout();

            // Address card
            var addressCard = new StackLayout
            {
                BackgroundColor = Color.White,
                Margin = new Thickness(15d, 30d, 15d, 0d),
                Spacing = 5d
            };

            var addressHeader = new AbsoluteLayout
            {
                Padding = new Thickness(15d, 10d, 15d, 5d),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var addressTitleLabel = new Label
            {
                TextColor = Color.Black,
                Text = "Adresse",
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                Style = GetStyle("TitleLabelStyle")
            };
            AbsoluteLayout.SetLayoutBounds(addressTitleLabel, new Rectangle(0d, 1d, 1d, 1d));
            AbsoluteLayout.SetLayoutFlags(addressTitleLabel, AbsoluteLayoutFlags.All);
            addressHeader.Children.Add(addressTitleLabel);

            var gpsButton = new ImageButton
            {
                Source = "gpsFixedBlack18dp.png",
                BackgroundColor = EntryBackgroundColor,
                HeightRequest = 40d,
                WidthRequest = 40d,
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(7d)
            };
            AbsoluteLayout.SetLayoutBounds(gpsButton, new Rectangle(1d, 1d, 40d, 40d));
            AbsoluteLayout.SetLayoutFlags(gpsButton, AbsoluteLayoutFlags.PositionProportional);
            gpsButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsGpsAvailable"));
            gpsButton.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.GpsGetLocationButtonPressed", source: this));
            gpsButton.SetBinding(ImageButton.CommandParameterProperty, new Binding("."));
            addressHeader.Children.Add(gpsButton);

            addressCard.Children.Add(addressHeader);

            var postalCodeEntry = CreateAddressEntry(
                new Thickness(15d, 0d, 15d, 0d),
                "PLZ",
                "PostalCode",
                "PostalCodeSuggestions",
                5,
                Keyboard.Numeric,
                EntryReturnType.Next);
            addressCard.Children.Add(postalCodeEntry);

            var streetNameEntry = CreateAddressEntry(
                new Thickness(15d, 0d, 15d, 0d),
                "Straße",
                "Street",
                "StreetSuggestions",
                100,
                Keyboard.Text,
                EntryReturnType.Next);
            addressCard.Children.Add(streetNameEntry);

            var houseNumberEntry = CreateAddressEntry(
                new Thickness(15d, 0d, 15d, 15d),
                "Hausnummer",
                "HouseNumber",
                "HouseNumberSuggestions",
                6,
                Keyboard.Text,
                EntryReturnType.Done);
            addressCard.Children.Add(houseNumberEntry);

            scrollContent.Children.Add(addressCard);

            // Waste types
            var wasteTypeGroupsList = new ListView
            {
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                BackgroundColor = Color.White,
                Margin = new Thickness(15d, 15d, 15d, 0d),
                VerticalOptions = LayoutOptions.Fill
            };
            wasteTypeGroupsList.SetBinding(ListView.ItemsSourceProperty, new Binding("WasteTypeGroups"));
            wasteTypeGroupsList.SetBinding(VisualElement.HeightRequestProperty, new Binding("WasteTypeGroups", converter: new ExpandableListViewHeightConverter
            {
                RowHeight = 50,
                ExpandedRowHeight = 60,
                HeaderHeight = 60,
                FooterHeight = 10
            }));

            var wasteTypeGroupsHeader = new Grid { Padding = new Thickness(15d) };
            wasteTypeGroupsHeader.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            var wasteTypeGroupsTitleLabel = new Label
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                Text = "Abfallarten",
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                Style = GetStyle("TitleLabelStyle"),
                FontFamily = PlatformFont("SourceSerifPro-Bold", "SourceSerifPro-Bold.ttf#Source Serif Pro")
            };
            Grid.SetRow(wasteTypeGroupsTitleLabel, 0);
            wasteTypeGroupsHeader.Children.Add(wasteTypeGroupsTitleLabel);
            wasteTypeGroupsList.Header = wasteTypeGroupsHeader;

            var wasteTypeGroupTemplateLoader = new WasteTypeGroupTemplate { root = this };
            var wasteTypeGroupTemplate = new DataTemplate(wasteTypeGroupTemplateLoader.LoadDataTemplate);
            wasteTypeGroupTemplateLoader.parentValues = new object[]
            {
                wasteTypeGroupTemplate, wasteTypeGroupsList, scrollContent, scrollView, pageContent, this
            };
            wasteTypeGroupsList.ItemTemplate = wasteTypeGroupTemplate;

            scrollContent.Children.Add(wasteTypeGroupsList);

            // Reminders
            var remindersList = new ListView
            {
                SeparatorVisibility = SeparatorVisibility.None,
                BackgroundColor = Color.White,
                Margin = new Thickness(15d),
                RowHeight = 90
            };
            remindersList.SetBinding(ListView.ItemsSourceProperty, new Binding("Reminders"));
            remindersList.SetBinding(VisualElement.HeightRequestProperty, new Binding("Reminders", converter: new ListViewHeightConverter
            {
                RowHeight = 90,
                HeaderHeight = 60,
                FooterHeight = 78
            }));

            var remindersHeader = new Grid { Padding = new Thickness(15d) };
            remindersHeader.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            var remindersTitleLabel = new Label
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                Text = "Erinnerungen",
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                Style = GetStyle("TitleLabelStyle")
            };
            Grid.SetRow(remindersTitleLabel, 0);
            remindersHeader.Children.Add(remindersTitleLabel);
            remindersList.Header = remindersHeader;

            var reminderTemplateLoader = new ReminderTemplate { root = this };
            var reminderTemplate = new DataTemplate(reminderTemplateLoader.LoadDataTemplate);
            reminderTemplateLoader.parentValues = new object[]
            {
                reminderTemplate, remindersList, scrollContent, scrollView, pageContent, this
            };
            remindersList.ItemTemplate = reminderTemplate;

            var remindersFooter = new StackLayout { Spacing = 0d };
            remindersFooter.Children.Add(new BoxView
            {
                HeightRequest = 1d,
                Color = Color.LightGray
            });

            var addReminderGrid = new Grid { Padding = new Thickness(15d) };
            addReminderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1d, GridUnitType.Star) });
            addReminderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40d) });

            var addReminderLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                Text = "Neue Erinnerung hinzufügen",
                VerticalOptions = LayoutOptions.Fill,
                VerticalTextAlignment = TextAlignment.Center,
                Style = GetStyle("DefaultBoldLabel")
            };
            Grid.SetColumn(addReminderLabel, 0);
            addReminderGrid.Children.Add(addReminderLabel);

            var addReminderButton = new IconButton
            {
                Text = "fas-plus",
                TextColor = Color.White,
                BackgroundColor = PrimaryColor,
                HeightRequest = 40d,
                WidthRequest = 40d,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(addReminderButton, 1);
            addReminderButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.AddReminderButtonPressed", source: this));
            addReminderGrid.Children.Add(addReminderButton);

            remindersFooter.Children.Add(addReminderGrid);
            remindersList.Footer = remindersFooter;

            scrollContent.Children.Add(remindersList);

            // Actions
            var saveButton = new Button
            {
                Text = "Speichern",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Button)),
                FontAttributes = FontAttributes.Bold,
                BackgroundColor = Color.White,
                TextColor = PrimaryColor,
                Margin = new Thickness(15d, 15d, 15d, 5d),
                HeightRequest = 60d,
                FontFamily = PlatformFont("SourceSansPro-Bold", "SourceSansPro-Bold.ttf#Source Sans Pro")
            };
            saveButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.SaveButtonPressed", source: this));
            scrollContent.Children.Add(saveButton);

            var deleteButton = new Button
            {
                Text = "Löschen",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Button)),
                BackgroundColor = Color.White,
                TextColor = DeleteTextColor,
                Margin = new Thickness(15d, 0d, 15d, 30d),
                HeightRequest = 60d,
                FontFamily = PlatformFont("SourceSansPro-Bold", "SourceSansPro-Bold.ttf#Source Sans Pro")
            };
            deleteButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.DeleteButtonPressed", source: this));
            deleteButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("CanDelete"));
            scrollContent.Children.Add(deleteButton);

            scrollView.Content = scrollContent;
            pageContent.Children.Add(scrollView);
            Content = pageContent;

            Page = this;
            ScrollView = scrollView;
            PostalCodeEntry = postalCodeEntry;
            StreetNameEntry = streetNameEntry;
            HouseNumberEntry = houseNumberEntry;
        }

        private static AutoCompleteView CreateAddressEntry(
            Thickness margin,
            string placeholder,
            string textPath,
            string suggestionsPath,
            int maxLength,
            Keyboard keyboard,
            EntryReturnType returnType)
        {
            var entry = new AutoCompleteView
            {
                HeightRequest = 47d,
                Margin = margin,
                BackgroundColor = EntryBackgroundColor
            };
            entry.SetValue(AutoCompleteView.PlaceholderProperty, placeholder);
            // TwoWay so typed text reaches the view model, which can then update the suggestion
            // lists.
            entry.SetBinding(AutoCompleteView.TextProperty, new Binding(textPath, BindingMode.TwoWay));
            entry.SetBinding(AutoCompleteView.SuggestionsProperty, new Binding(suggestionsPath));
            entry.SetValue(AutoCompleteView.MaxLengthProperty, maxLength);
            entry.SetValue(AutoCompleteView.KeyboardProperty, keyboard);
            entry.SetValue(AutoCompleteView.ReturnTypeProperty, returnType);
            entry.SetValue(AutoCompleteView.TextColorProperty, Color.Black);
            // Address fields are editable only while the bound address is new, so an existing
            // address cannot be changed here.
            entry.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsNew"));
            return entry;
        }

        private static Style GetStyle(string key)
        {
            // The resource indexer throws when the key is absent, so each style key must exist in
            // the application resources.
            return (Style)Application.Current.Resources[key];
        }

        private static string PlatformFont(string iOSFont, string androidFont)
        {
            var fonts = new OnPlatform<string>();
            fonts.Platforms.Add(new On { Platform = new[] { "iOS" }, Value = iOSFont });
            // On Android the font is given as "file.ttf#Family name".
            fonts.Platforms.Add(new On { Platform = new[] { "Android" }, Value = androidFont });
            // The implicit conversion picks the value for the running platform; any platform other
            // than iOS or Android gets null, which means the default font.
            return fonts;
        }
    }
}
