/*
 * A view with two bindable properties, BorderType and BorderColor, that whatever draws it reads.
 * Without a binding, a badge is FullColoured in Color.Default. The view itself does no drawing; it
 * only stores the two values and tells bindings when they change.
 */
using Abfallratgeber.Models.Enum;
using Xamarin.Forms;

namespace Abfallratgeber.UIComponents
{
    /// <summary>A badge drawn filled or framed, as its border type says.</summary>
    public class BorderedView : View
    {
        public static readonly BindableProperty BorderTypeProperty = BindableProperty.Create(nameof(BorderType), typeof(BorderTypeEnum), typeof(BorderedView), BorderTypeEnum.FullColoured);
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(BorderedView), Color.Default);

        public BorderTypeEnum BorderType
        {
            get => (BorderTypeEnum)GetValue(BorderTypeProperty);
            set => SetValue(BorderTypeProperty, value);
        }

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }
    }
}
