/*
 * Builds an address editing page entirely in code: an address card with three autocomplete
 * entries, an expandable list of waste type groups, a reminders list with an add button, and save
 * and delete buttons, all bound to the page's view model. The constructor builds the tree first
 * and then chains the entries' Completed events, so the return key moves focus from postal code to
 * street to house number and finally hides the keyboard. List rows come from nested loader classes
 * that get the page as root and an array of enclosing elements; the waste type row finds the page
 * by name through the NameScope registered at the end of InitializeComponent. Reminder rows call
 * back into the page, which opens an edit/delete popup placed from the tapped button's screen
 * position and the current scroll offset.
 */
using System;
using System.Collections.Generic;
using Abfallratgeber.Core.Pages.Base;
using Abfallratgeber.Extensions;
using Abfallratgeber.Models;
using Abfallratgeber.Services;
using Abfallratgeber.UIComponents;
using Abfallratgeber.UIComponents.Iconize;
using Abfallratgeber.ValueConverters;
using Abfallratgeber.ViewModels;
using Autofac;
using Plugin.Iconize;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using NavigationPage = Xamarin.Forms.NavigationPage;

namespace Abfallratgeber.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddressDetailsPage : BasePage<AddressDetailsViewModel>
    {
        /// <summary>
        /// Shared by the scroll background, the add-reminder button's fill and the save button's
        /// text.
        /// </summary>
        private static readonly Color PrimaryColor = new Color(0d, 0.4313725531101227, 0.7176470756530762, 1d);
        private static readonly Color EntryBackgroundColor = new Color(0.9490196108818054, 0.9490196108818054, 0.9490196108818054, 1d);
        private static readonly Color DeleteTextColor = new Color(0.3921568691730499, 0.3921568691730499, 0.3921568691730499, 1d);

        /// <summary>
        /// Holds the page itself so it can be registered under the name "Page", which waste type
        /// rows look up.
        /// </summary>
        private AddressDetailsPage Page;
        /// <summary>
        /// Kept so the popup position can subtract the current ScrollY.
        /// </summary>
        private ScrollView ScrollView;
        /// <summary>
        /// The three entry fields are assigned only at the end of InitializeComponent, so the
        /// Completed subscriptions in the constructor must come after that call.
        /// </summary>
        private AutoCompleteView PostalCodeEntry;
        private AutoCompleteView StreetNameEntry;
        private AutoCompleteView HouseNumberEntry;

        public AddressDetailsPage()
        {
            InitializeComponent();

            PostalCodeEntry.Completed += OnPostalCodeEntryCompleted;
            StreetNameEntry.Completed += OnStreetNameEntryCompleted;
            HouseNumberEntry.Completed += OnHouseNumberEntryCompleted;
        }

        /// <summary>
        /// The last entry uses the Done return type, so completing it only hides the keyboard; the
        /// null-conditionals make this a no-op when there is no view model or keyboard service.
        /// </summary>
        private void OnHouseNumberEntryCompleted(object sender, EventArgs e)
        {
            ViewModel?.KeyboardHelperService?.HideKeyboard();
        }

        /// <summary>
        /// On iOS the keyboard is hidden before focus moves on; on other platforms focus moves
        /// straight to the house number entry.
        /// </summary>
        private void OnStreetNameEntryCompleted(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                ViewModel?.KeyboardHelperService?.HideKeyboard();
            }

            HouseNumberEntry.Focus();
        }

        private void OnPostalCodeEntryCompleted(object sender, EventArgs e)
        {
            StreetNameEntry.Focus();
        }

        /// <summary>
        /// Resolves the navigation service from the container at click time rather than holding it
        /// on the page.
        /// </summary>
        private async void BackButton_OnClicked(object sender, EventArgs e)
        {
            var navigationService = IoC.Container.Resolve<INavigationService>();
            await navigationService.NavigateBack();
        }

        /// <summary>
        /// Each reminder row's action button is wired here directly, so the handler receives the
        /// tapped button and can place the popup next to it.
        /// </summary>
        private async void ReminderActionButton_OnClicked(object sender, System.EventArgs e)
        {
            var senderButton = (Button)sender;
            // The row binds its own reminder item to CommandParameter, so the reminder is read
            // back from the button.
            var reminder = senderButton.CommandParameter as UserReminderDisplayModel;
            // The row index shifts the popup down by 70 units per row in the position below.
            var index = ViewModel.Reminders.IndexOf(reminder);

            // Screen coordinates of the tapped button, used as the popup's anchor.
            var (x, y) = senderButton.GetScreenCoordinates();

            // Anchor is the button's right edge and bottom, plus 70 per row index, minus the
            // scroll offset; e.g. x 300, y 200, index 2, width and height 40, ScrollY 100 gives
            // (340, 200 + 140 + 40 − 100 = 280).
            PopupPage popupPage = new EditDeletePopupActionsPage(x + senderButton.Width, y + 70 * index + senderButton.Height - ScrollView.ScrollY, true)
            {
                BackgroundColor = Color.Transparent,
                EditAction = () =>
                {
                    // Both actions capture the reminder from this click, so they act on that row
                    // even if the list changes before they run.
                    ViewModel.EditReminder(reminder);
                },
                DeleteAction = () =>
                {
                    ViewModel.DeleteReminder(reminder);
                }
            };

            await Navigation.PushPopupAsync(popupPage);
        }

        /// <summary>
        /// Builds the whole visual tree by hand and assigns it as Content. Commands bind to
        /// "BindingContext.X" with the page as source, so they resolve against the page's view
        /// model and not the element's own context. Both lists sit inside the ScrollView and get an
        /// explicit HeightRequest through converters fed by their item collections. The entry
        /// fields and the name scope are set last, after the tree exists.
        /// </summary>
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
                Style = (Style)FindStaticResource("TitleLabelStyle")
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
                Style = (Style)FindStaticResource("TitleLabelStyle"),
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
                Style = (Style)FindStaticResource("TitleLabelStyle")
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
                Style = (Style)FindStaticResource("DefaultBoldLabel")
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

            // The names go into the page's NameScope as XAML registers x:Name, so the row
            // template finds "Page" through its parentValues.
            INameScope nameScope = new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("Page", Page);
            nameScope.RegisterName("ScrollView", ScrollView);
            nameScope.RegisterName("PostalCodeEntry", PostalCodeEntry);
            nameScope.RegisterName("StreetNameEntry", StreetNameEntry);
            nameScope.RegisterName("HouseNumberEntry", HouseNumberEntry);
        }

        /// <summary>
        /// Creates one address field: its text is bound two-way to the view model path, suggestions
        /// come from a second path, and every field is enabled only while IsNew is true, so a
        /// stored address can't be edited here.
        /// </summary>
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
            // Two-way so typing writes back to the view model property, e.g. "PostalCode" for the
            // first field.
            entry.SetBinding(AutoCompleteView.TextProperty, new Binding(textPath, BindingMode.TwoWay));
            entry.SetBinding(AutoCompleteView.SuggestionsProperty, new Binding(suggestionsPath));
            // The callers pass 5 for postal code, 100 for street and 6 for house number.
            entry.SetValue(AutoCompleteView.MaxLengthProperty, maxLength);
            entry.SetValue(AutoCompleteView.KeyboardProperty, keyboard);
            entry.SetValue(AutoCompleteView.ReturnTypeProperty, returnType);
            entry.SetValue(AutoCompleteView.TextColorProperty, Color.Black);
            entry.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsNew"));
            return entry;
        }

        /// <summary>
        /// Looks in the page's own Resources first and falls back to the application's dictionary
        /// through its indexer, without a TryGetValue check as in FindResource below.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Builds an OnPlatform with one value for iOS and one for Android and returns it as a
        /// string.
        /// </summary>
        private static string PlatformFont(string iOSFont, string androidFont)
        {
            var fonts = new OnPlatform<string>();
            fonts.Platforms.Add(new On { Platform = new[] { "iOS" }, Value = iOSFont });
            fonts.Platforms.Add(new On { Platform = new[] { "Android" }, Value = androidFont });
            // The implicit conversion to string picks the value for the platform running now; a
            // platform with no entry gets the type's default value.
            return fonts;
        }

        /// <summary>
        /// The templates are loaders in the shape compiled XAML gives them: the page as root and the
        /// elements above the list as parentValues, where named references are looked up.
        /// </summary>
        private sealed class WasteTypeGroupTemplate
        {
            /// <summary>
            /// The page, used as the source of command bindings in the group cell.
            /// </summary>
            internal AddressDetailsPage root;
            /// <summary>
            /// Enclosing elements handed on to each waste type row loader so it can search them for
            /// names and resources.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// Builds one group row: a header with the group description and an expand button, and
            /// below it a nested list of the group's WasteTypes.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ExpandableViewCell();
                var heightConverter = new ExpandableViewCellHeightConverter
                {
                    GroupRowHeight = 50,
                    ExpandedRowHeight = 60
                };
                // The row height is computed from the whole group item (group row 50, expanded row
                // 60), so the row changes height when the group expands or collapses.
                cell.SetBinding(ExpandableViewCell.BindableHeightProperty, new Binding(".", converter: heightConverter));
                // Tapping the cell and pressing the expand button both send the group item to the
                // same toggle command on the page's view model.
                cell.SetBinding(ExpandableViewCell.CommandProperty, new Binding("BindingContext.ToggleWasteTypeGroupPressed", source: root));
                cell.SetBinding(ExpandableViewCell.CommandParameterProperty, new Binding("."));

                var stackLayout = new StackLayout();

                var headerGrid = new Grid
                {
                    Padding = new Thickness(15, 0, 15, 5)
                };
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });

                // Assigning this to FontFamily converts it at once to the current platform's font,
                // as in PlatformFont.
                var fontFamily = new OnPlatform<string>();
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
                // The button's icon text follows the group's Expanded flag through the converter.
                expandButton.SetBinding(Button.TextProperty, new Binding("Expanded", converter: new ExpandIconizeButtonIconConverter()));
                expandButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.ToggleWasteTypeGroupPressed", source: root));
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
                // Header and footer heights are zero because the nested list has neither.
                var listHeightConverter = new ListViewHeightConverter
                {
                    RowHeight = 60,
                    HeaderHeight = 0,
                    FooterHeight = 0
                };
                wasteTypesListView.SetBinding(VisualElement.HeightRequestProperty, new Binding("WasteTypes", converter: listHeightConverter));
                // Rows of a collapsed group are disabled and take no taps.
                wasteTypesListView.SetBinding(VisualElement.IsEnabledProperty, "Expanded");
                // Each waste type row gets a fresh loader sharing the same parentValues array.
                wasteTypesListView.ItemTemplate = new DataTemplate(CreateWasteTypeCell);

                stackLayout.Children.Add(wasteTypesListView);

                cell.View = stackLayout;
                return cell;
            }

            private object CreateWasteTypeCell()
            {
                return new Templates.WasteTypeCellTemplate { parentValues = parentValues }.LoadDataTemplate();
            }
        }

        /// <summary>
        /// Loader for reminder rows; unlike the waste type rows it reaches the page through root
        /// instead of a name lookup.
        /// </summary>
        private sealed class ReminderTemplate
        {
            internal AddressDetailsPage root;
            internal object[] parentValues;

            /// <summary>
            /// Builds one reminder row; its button is wired to the page's click handler.
            /// </summary>
            internal object LoadDataTemplate()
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
                    Style = (Style)root.FindStaticResource("DefaultBoldLabel")
                };
                titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
                textStack.Children.Add(titleLabel);

                var subtitleLabel = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    Style = (Style)root.FindStaticResource("DefaultSubLabel")
                };
                // The subtitle is formatted with the "dateFormat" string resource, found on the
                // page first and then on the application.
                subtitleLabel.SetBinding(Label.TextProperty, new Binding("Subtitle", stringFormat: (string)root.FindStaticResource("dateFormat")));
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
                // Wired through the Clicked event and not a command, because the page handler
                // needs the sender button for its position.
                actionButton.Clicked += root.ReminderActionButton_OnClicked;
                // Carries the reminder item that ReminderActionButton_OnClicked reads back.
                actionButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
                grid.Children.Add(actionButton);

                return new ViewCell { View = grid };
            }
        }

        private sealed partial class Templates
        {
            internal sealed partial class WasteTypeCellTemplate
            {
                internal object[] parentValues;

                /// <summary>
                /// Resolves the page by name before building anything, so building a row throws if
                /// "Page" has not been registered. Tapping the cell and pressing the select button
                /// both send the waste type item to the page's SelectWasteType command.
                /// </summary>
                internal object LoadDataTemplate()
                {
                    object page = FindByName("Page");

                    ExpandableViewCell cell = new ExpandableViewCell();
                    cell.SetBinding(ExpandableViewCell.CommandProperty, new Binding("BindingContext.SelectWasteType", source: page));
                    cell.SetBinding(ExpandableViewCell.CommandParameterProperty, new Binding("."));

                    AbsoluteLayout absoluteLayout = new AbsoluteLayout();
                    absoluteLayout.Padding = new Thickness(15, 5, 15, 5);

                    Grid grid = new Grid();
                    AbsoluteLayout.SetLayoutBounds(grid, new Rectangle(0, 1, 1, 1));
                    AbsoluteLayout.SetLayoutFlags(grid, AbsoluteLayoutFlags.All);
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(47) });

                    RelativeLayout badgeLayout = new RelativeLayout();
                    Grid.SetColumn(badgeLayout, 0);

                    BorderedView badge = new BorderedView();
                    badge.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColor");
                    badge.SetBinding(BorderedView.BorderTypeProperty, "BorderType");
                    badge.SetBinding(BorderedView.BorderColorProperty, "BorderColor");
                    // The badge fills the RelativeLayout, and the short title label is stretched
                    // over it in the same way.
                    RelativeLayout.SetHeightConstraint(badge, Constraint.RelativeToParent(parent => parent.Height));
                    RelativeLayout.SetWidthConstraint(badge, Constraint.RelativeToParent(parent => parent.Width));
                    ((IList<View>)badgeLayout.Children).Add(badge);

                    Label shortTitleLabel = new Label();
                    shortTitleLabel.SetBinding(Label.TextColorProperty, "TextColor");
                    shortTitleLabel.SetBinding(Label.TextProperty, "ShortTitle");
                    shortTitleLabel.FontSize = Device.GetNamedSize(NamedSize.Small, shortTitleLabel);
                    shortTitleLabel.FontAttributes = FontAttributes.Bold;
                    shortTitleLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                    shortTitleLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
                    shortTitleLabel.VerticalTextAlignment = TextAlignment.Center;
                    shortTitleLabel.HorizontalTextAlignment = TextAlignment.Center;
                    RelativeLayout.SetHeightConstraint(shortTitleLabel, Constraint.RelativeToParent(parent => parent.Height));
                    RelativeLayout.SetWidthConstraint(shortTitleLabel, Constraint.RelativeToParent(parent => parent.Width));
                    OnPlatform<string> fontFamily = new OnPlatform<string>();
                    fontFamily.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = "SourceSansPro-Bold" });
                    fontFamily.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = "SourceSansPro-Bold.ttf#Source Sans Pro" });
                    shortTitleLabel.FontFamily = fontFamily;
                    ((IList<View>)badgeLayout.Children).Add(shortTitleLabel);
                    grid.Children.Add(badgeLayout);

                    StackLayout textLayout = new StackLayout();
                    Grid.SetColumn(textLayout, 1);
                    textLayout.Spacing = 0;
                    textLayout.VerticalOptions = LayoutOptions.Center;

                    Label titleLabel = new Label();
                    titleLabel.SetBinding(Label.TextProperty, "Title");
                    titleLabel.FontSize = Device.GetNamedSize(NamedSize.Medium, titleLabel);
                    titleLabel.LineBreakMode = LineBreakMode.TailTruncation;
                    titleLabel.Style = (Style)FindResource("DefaultBoldLabel");
                    textLayout.Children.Add(titleLabel);

                    Label descriptionLabel = new Label();
                    descriptionLabel.SetBinding(Label.TextProperty, "Description");
                    descriptionLabel.FontSize = Device.GetNamedSize(NamedSize.Medium, descriptionLabel);
                    descriptionLabel.LineBreakMode = LineBreakMode.TailTruncation;
                    descriptionLabel.Style = (Style)FindResource("DefaultSubLabel");
                    textLayout.Children.Add(descriptionLabel);
                    grid.Children.Add(textLayout);

                    CSIconButton selectButton = new CSIconButton();
                    Grid.SetColumn(selectButton, 2);
                    selectButton.TextColor = new Color(0.7058823704719543, 0.7058823704719543, 0.7058823704719543, 1);
                    // The button's icon text follows the item's Selected flag through the
                    // converter.
                    selectButton.SetBinding(Button.TextProperty, new Binding("Selected", converter: new SelectButtonIconConverter()));
                    selectButton.FontSize = Device.GetNamedSize(NamedSize.Medium, selectButton);
                    selectButton.BackgroundColor = Color.Transparent;
                    selectButton.HeightRequest = 47;
                    selectButton.WidthRequest = 47;
                    selectButton.VerticalOptions = LayoutOptions.Center;
                    // Looks the page up again; the result is the same object found at the start.
                    selectButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.SelectWasteType", source: FindByName("Page")));
                    selectButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
                    grid.Children.Add(selectButton);

                    absoluteLayout.Children.Add(grid);
                    cell.View = absoluteLayout;
                    return cell;
                }

                /// <summary>
                /// Walks parentValues in order and returns the first non-null match from any
                /// element's NameScope; elements that are not BindableObjects, or have no scope,
                /// are skipped. In this file only the page is given a scope, so "Page" is found
                /// there. Throws InvalidOperationException when no scope has the name.
                /// </summary>
                private object FindByName(string name)
                {
                    foreach (object parent in parentValues)
                    {
                        if (parent is BindableObject bindable)
                        {
                            INameScope scope = NameScope.GetNameScope(bindable);
                            object found = scope?.FindByName(name);
                            if (found != null)
                            {
                                return found;
                            }
                        }
                    }

                    throw new InvalidOperationException("Can not find the object referenced by `" + name + "`");
                }

                /// <summary>
                /// Checks each VisualElement in parentValues in order, then the application
                /// resources, and throws KeyNotFoundException when none has the key; the
                /// DataTemplate entry is skipped because it is not a VisualElement.
                /// </summary>
                private object FindResource(string key)
                {
                    foreach (object parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object value))
                        {
                            return value;
                        }
                    }

                    if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out object applicationValue))
                    {
                        return applicationValue;
                    }

                    throw new KeyNotFoundException("StaticResource not found for key " + key);
                }
            }
        }
    }
}
