using Abfallratgeber.Core.Pages;
using Xamarin.Forms;

namespace Abfallratgeber
{
    /// <summary>The Forms application: it starts on the splash page, which syncs and then opens the main page.</summary>
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            MainPage = new SplashPage();
        }
    }
}
