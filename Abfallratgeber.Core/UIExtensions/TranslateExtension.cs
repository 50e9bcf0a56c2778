using System;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Abfallratgeber.UIExtensions
{
    /// <summary>A text from the app's resources by its key; an unknown key shows as itself.</summary>
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension
    {
        private static readonly ResourceManager Resources = new ResourceManager("Abfallratgeber.Resources.AppResources", typeof(TranslateExtension).Assembly);

        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return Text == null ? string.Empty : Resources.GetString(Text) ?? Text;
        }
    }
}
