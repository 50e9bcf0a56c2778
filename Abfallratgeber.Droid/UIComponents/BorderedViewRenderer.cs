/*
 * Renders the Forms BorderedView as an Android view whose background is set when the element is
 * attached. The choice depends on the element's BorderType, and the colors come from its
 * BackgroundColor and BorderColor. The Mask case sets only a background color. The Simple and
 * SimpleRounded cases build a GradientDrawable with a fill and a stroke.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Abfallratgeber.Models.Enum;
using Abfallratgeber.UIComponents;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(BorderedView), typeof(Abfallratgeber.Droid.UIComponents.BorderedViewRenderer))]

namespace Abfallratgeber.Droid.UIComponents
{
    /// <summary>
    /// Draws one of three backgrounds depending on BorderType; other values keep the default.
    /// </summary>
    public class BorderedViewRenderer : ViewRenderer<BorderedView, BorderedViewRenderer>
    {
        public BorderedViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<BorderedView> e)
        {
            // The base call runs first so that Element points to the new element before the switch
            // reads its properties.
            base.OnElementChanged(e);

            // With no element the null-conditional gives null. No case matches, so the view keeps
            // whatever background it already has.
            switch (this.Element?.BorderType)
            {
                case BorderTypeEnum.Mask:
                    // Removes any resource background, then fills with a plain color and no
                    // border.
                    this.SetBackgroundResource(0);
                    this.SetBackgroundColor(Element.BackgroundColor.ToAndroid());
                    break;
                
                case BorderTypeEnum.SimpleRounded:
                    var gdDashed = new GradientDrawable();
                    gdDashed.SetColor(Element.BackgroundColor.ToAndroidPreserveDisabled(ColorStateList.ValueOf(Element.BackgroundColor.ToAndroid())));
                    
                    // 4dp border dashed with 10dp dashes and 5dp gaps, converted to pixels for the
                    // screen density.
                    gdDashed.SetStroke(
                        (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 4, Resources.DisplayMetrics),
                        Element.BorderColor.ToAndroid(),
                        (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 10, Resources.DisplayMetrics),
                        (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 5, Resources.DisplayMetrics));

                    // Assigning Background replaces the previous background, so both fill and
                    // stroke now come from this drawable.
                    this.Background = gdDashed;
                    break;
                
                case BorderTypeEnum.Simple:
                    var gd = new GradientDrawable();
                    gd.SetColor(Element.BackgroundColor.ToAndroidPreserveDisabled(ColorStateList.ValueOf(Element.BackgroundColor.ToAndroid())));
                    // Same fill and 4dp width as the dashed case. No dash length or gap is passed,
                    // so the stroke is drawn solid.
                    gd.SetStroke((int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 4, Resources.DisplayMetrics), Element.BorderColor.ToAndroid());
                    this.Background = gd;
                    break;
            }
        }
    }
}
