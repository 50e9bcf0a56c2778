namespace Abfallratgeber.Core.Pages
{
    using System;
    using System.Collections.Generic;
    using Abfallratgeber.Core.Pages.Base;
    using Abfallratgeber.UIComponents;
    using Abfallratgeber.UIComponents.Iconize;
    using Abfallratgeber.ValueConverters;
    using Abfallratgeber.ViewModels;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;

    public partial class AddressDetailsPage : BasePage<AddressDetailsViewModel>
    {
        private sealed partial class Templates
        {
            internal sealed partial class WasteTypeCellTemplate
            {
                internal object LoadDataTemplate()
                {
                    // The row is built outside the page's visual tree, so the page is reached
                    // through parentValues rather than a relative binding; an unresolved name
                    // throws here, before any view exists.
                    object page = FindByName("Page");

                    ExpandableViewCell cell = new ExpandableViewCell();
                    // The command lives on the page's view model, not on the item, so the source
                    // is the page and the path goes through its BindingContext; the parameter "."
                    // passes the row's own item to the command.
                    cell.SetBinding(ExpandableViewCell.CommandProperty, new Binding("BindingContext.SelectWasteType", source: page));
                    cell.SetBinding(ExpandableViewCell.CommandParameterProperty, new Binding("."));

                    AbsoluteLayout absoluteLayout = new AbsoluteLayout();
                    absoluteLayout.Padding = new Thickness(15, 5, 15, 5);

                    Grid grid = new Grid();
                    // Proportional bounds (0, 1, 1, 1) with flags All make the grid fill the whole
                    // padded area of the layout.
                    AbsoluteLayout.SetLayoutBounds(grid, new Rectangle(0, 1, 1, 1));
                    AbsoluteLayout.SetLayoutFlags(grid, AbsoluteLayoutFlags.All);
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                    // Width 47 matches the button's 47 by 47 request, so the column never crops or
                    // stretches the toggle.
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(47) });

                    RelativeLayout badgeLayout = new RelativeLayout();
                    Grid.SetColumn(badgeLayout, 0);

                    BorderedView badge = new BorderedView();
                    badge.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColor");
                    badge.SetBinding(BorderedView.BorderTypeProperty, "BorderType");
                    badge.SetBinding(BorderedView.BorderColorProperty, "BorderColor");
                    // Sizing both badge and label to the full parent stacks the label over the
                    // badge; the badge is added first so it is drawn underneath.
                    RelativeLayout.SetHeightConstraint(badge, Constraint.RelativeToParent(parent => parent.Height));
                    RelativeLayout.SetWidthConstraint(badge, Constraint.RelativeToParent(parent => parent.Width));
                    badgeLayout.Children.Add(badge);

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
                    // Android needs the font file name plus the family after '#', while iOS takes
                    // the font's own name, so each platform gets its own value.
                    fontFamily.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = "SourceSansPro-Bold" });
                    fontFamily.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = "SourceSansPro-Bold.ttf#Source Sans Pro" });
                    shortTitleLabel.FontFamily = fontFamily;
                    badgeLayout.Children.Add(shortTitleLabel);
                    grid.Children.Add(badgeLayout);

                    StackLayout textLayout = new StackLayout();
                    Grid.SetColumn(textLayout, 1);
                    textLayout.Spacing = 0;
                    textLayout.VerticalOptions = LayoutOptions.Center;

                    Label titleLabel = new Label();
                    titleLabel.SetBinding(Label.TextProperty, "Title");
                    titleLabel.FontSize = Device.GetNamedSize(NamedSize.Medium, titleLabel);
                    titleLabel.LineBreakMode = LineBreakMode.TailTruncation;
                    // Style is assigned after FontSize and LineBreakMode; values set directly on
                    // the label take precedence over the style's setters, so the style cannot
                    // override them.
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
                    // Each channel is 180/255 (about 0.706), a neutral grey that stays the same
                    // whatever the row's badge colours are.
                    selectButton.TextColor = new Color(0.7058823704719543, 0.7058823704719543, 0.7058823704719543, 1);
                    // The converter turns the item's Selected flag into the icon text, so the
                    // glyph follows selection state without any code in the row.
                    selectButton.SetBinding(Button.TextProperty, new Binding("Selected", converter: new SelectButtonIconConverter()));
                    selectButton.FontSize = Device.GetNamedSize(NamedSize.Medium, selectButton);
                    selectButton.BackgroundColor = Color.Transparent;
                    selectButton.HeightRequest = 47;
                    selectButton.WidthRequest = 47;
                    selectButton.VerticalOptions = LayoutOptions.Center;
                    // Bound to the same command and item as the cell, so tapping the button or the
                    // row has the same effect.
                    selectButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.SelectWasteType", source: FindByName("Page")));
                    selectButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
                    grid.Children.Add(selectButton);

                    absoluteLayout.Children.Add(grid);
                    cell.View = absoluteLayout;
                    return cell;
                }

                private object FindByName(string name)
                {
                    // Scopes are searched in parentValues order and the first non-null hit wins,
                    // so a nearer scope shadows an outer one holding the same name.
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

                private object FindResource(string key)
                {
                    foreach (object parent in parentValues)
                    {
                        // The first element whose own Resources hold the key wins; application
                        // resources are only the fallback, and a missing key throws instead of
                        // leaving the style null.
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
