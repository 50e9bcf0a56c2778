/*
 * Colour properties of the waste type service. Anyone can read them, but only the service class
 * itself can set them.
 */
using Xamarin.Forms;

namespace Abfallratgeber.Services
{
    public partial class WasteTypeService
    {
        public Color PaperBlue { get; private set; }
        public Color PaperGray { get; private set; }
        public Color OrganicBrown { get; private set; }
        public Color OrganicGreen { get; private set; }
        public Color PlasticYellow { get; private set; }
    }
}
