/*
 * Builds the service detail screen in code: a logo in the title bar, then a white scroll view of
 * labels bound to WasteType paths on the page's binding context, set inside a colored margin frame
 * under a thin gray line. Text labels, info labels and extra link labels each come from their own
 * factory, and each factory also binds the label's visibility through
 * LabelVisibilityValueConverter. The info and extra link labels get a tap gesture from one shared
 * helper that sends their link value to the view model. GetFontFamily picks each font for the
 * running platform.
 */
using Abfallratgeber.Core.Pages.Base;
using Abfallratgeber.ValueConverters;
using Abfallratgeber.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Abfallratgeber.Core.Pages
{
    public partial class ServiceDetailPage : BasePage<GlossaryDetailPageViewModel>
    {
        /// <summary>
        /// iOS looks a font up by its name, while Android takes the bundled file name followed by
        /// the family name after '#'. GetFontFamily chooses which one of the pair to use.
        /// </summary>
        private const string RegularFontIos = "SourceSansPro-Regular";
        private const string RegularFontAndroid = "SourceSansPro-Regular.ttf#Source Sans Pro";

        /// <summary>
        /// Holds a reference to this page, set at the start of InitializeComponent.
        /// </summary>
        private ServiceDetailPage Page;
        private ScrollView ScrollView;

        /// <summary>
        /// The info rows pair Info n with Link n, for n from 1 to 5. Changing that pairing changes
        /// which link a tapped row sends.
        /// </summary>
        private void InitializeComponent()
        {
            Page = this;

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

            var topicLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                FontFamily = GetFontFamily("SourceSansPro-Bold", "SourceSansPro-Bold.ttf#Source Sans Pro")
            };
            topicLabel.SetBinding(Label.TextProperty, "WasteType.Topic");

            var infoLayout = new StackLayout
            {
                Margin = new Thickness(0d, 15d, 0d, 0d)
            };
            infoLayout.Children.Add(CreateInfoLabel("WasteType.Info1", "WasteType.Link1"));
            infoLayout.Children.Add(CreateInfoLabel("WasteType.Info2", "WasteType.Link2"));
            infoLayout.Children.Add(CreateInfoLabel("WasteType.Info3", "WasteType.Link3"));
            infoLayout.Children.Add(CreateInfoLabel("WasteType.Info4", "WasteType.Link4"));
            infoLayout.Children.Add(CreateInfoLabel("WasteType.Info5", "WasteType.Link5"));

            var additionalLinkLayout = new StackLayout
            {
                Margin = new Thickness(0d, 15d, 0d, 0d)
            };
            additionalLinkLayout.Children.Add(CreateAdditionalLinkLabel("WasteType.AddLink1"));
            additionalLinkLayout.Children.Add(CreateAdditionalLinkLabel("WasteType.AddLink2"));

            var contentLayout = new StackLayout
            {
                Padding = new Thickness(15d, 15d, 15d, 0d),
                Spacing = 5d
            };
            contentLayout.Children.Add(topicLabel);
            contentLayout.Children.Add(CreateTextLabel("WasteType.Details"));
            contentLayout.Children.Add(CreateTextLabel("WasteType.Note"));
            contentLayout.Children.Add(infoLayout);
            contentLayout.Children.Add(additionalLinkLayout);

            ScrollView = new ScrollView
            {
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = contentLayout
            };

            var marginLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(15d, 15d, 15d, 15d),
                Spacing = 0d
            };
            marginLayout.Children.Add(ScrollView);

            var backgroundLayout = new StackLayout
            {
                BackgroundColor = new Color(0d, 0.4313725531101227, 0.7176470756530762, 1d),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            backgroundLayout.Children.Add(marginLayout);

            var rootLayout = new StackLayout
            {
                Spacing = 0d
            };
            rootLayout.Children.Add(new BoxView
            {
                HeightRequest = 1d,
                Color = Color.LightGray
            });
            rootLayout.Children.Add(backgroundLayout);

            Content = rootLayout;
        }

        private Label CreateTextLabel(string path)
        {
            var label = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                FontFamily = GetFontFamily(RegularFontIos, RegularFontAndroid)
            };
            label.SetBinding(Label.TextProperty, path);
            // Visibility binds to the same path as the text, through the converter, so entries
            // left empty can be hidden.
            label.SetBinding(VisualElement.IsVisibleProperty, new Binding(path, converter: new LabelVisibilityValueConverter()));
            return label;
        }

        /// <summary>
        /// FontSize is set locally, and in Xamarin.Forms a local value wins over a style setter, so
        /// the size stays Medium whatever DefaultLinkLabel sets.
        /// </summary>
        private Label CreateInfoLabel(string infoPath, string linkPath)
        {
            var label = new Label();
            label.SetBinding(Label.TextProperty, infoPath);
            label.SetBinding(VisualElement.IsVisibleProperty, new Binding(infoPath, converter: new LabelVisibilityValueConverter()));
            label.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            // Throws if the application resources hold no "DefaultLinkLabel" entry.
            label.Style = (Style)Application.Current.Resources["DefaultLinkLabel"];
            label.GestureRecognizers.Add(CreateLinkTapGesture(linkPath));
            return label;
        }

        /// <summary>
        /// Unlike the info labels, these use no shared style: they are drawn here as blue,
        /// underlined text in the regular platform font.
        /// </summary>
        private Label CreateAdditionalLinkLabel(string linkPath)
        {
            var label = new Label();
            // The link value itself is shown as the label text and also passed as the tap
            // parameter.
            label.SetBinding(Label.TextProperty, linkPath);
            label.SetBinding(VisualElement.IsVisibleProperty, new Binding(linkPath, converter: new LabelVisibilityValueConverter()));
            label.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            label.TextColor = Color.Blue;
            label.TextDecorations = TextDecorations.Underline;
            label.FontFamily = GetFontFamily(RegularFontIos, RegularFontAndroid);
            label.GestureRecognizers.Add(CreateLinkTapGesture(linkPath));
            return label;
        }

        private TapGestureRecognizer CreateLinkTapGesture(string linkPath)
        {
            var tapGesture = new TapGestureRecognizer();
            // The command is bound through this page's BindingContext rather than the gesture's
            // own context, so every link tap reaches the view model's LinkPressed whatever the
            // label inherits.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.LinkPressed", source: this));
            // The parameter is a binding, so the command receives the current link value, not the
            // path string.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, linkPath);
            return tapGesture;
        }

        /// <summary>
        /// Device.RuntimePlatform is compared with the platform name constants, so on iOS or
        /// Android exactly one branch matches.
        /// </summary>
        private static string GetFontFamily(string iosFont, string androidFont)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                return iosFont;
            }

            if (Device.RuntimePlatform == Device.Android)
            {
                return androidFont;
            }

            // On any platform other than iOS or Android this gives null, so the default font is
            // used.
            return null;
        }
    }
}
