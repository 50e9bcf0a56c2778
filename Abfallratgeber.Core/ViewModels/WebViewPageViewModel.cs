/*
 * Shows one of several fixed pages (imprint, contact, data protection, help) in an embedded web
 * view. CreateWebView picks the title and source from a NavigationPage value; the alias above
 * makes that name refer to the Models type, not the Xamarin.Forms page. Imprint, contact and data
 * protection prefer HTML stored in IHtmlDataRepository and fall back to loading the file name as
 * an address. Help always loads a fixed web address. The navigation handlers open mailto, tel and
 * http(s) links outside the app and step the view back afterwards, while _loadingHelpPage lets the
 * help page's own load through.
 */
using System;
using System.Threading.Tasks;
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Models;
using Autofac;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.ComponentModel;
using Abfallratgeber.Interfaces.Services;
using NavigationPage = Abfallratgeber.Models.NavigationPage;

namespace Abfallratgeber.ViewModels
{
	public class WebViewPageViewModel : BaseViewModel
	{
        private IAnalyticsService _analyticsService;

        private string _pageTitle;
        /// <summary>
        /// Set when a link was handed to the system. The next Navigated event clears it and calls
        /// GoBack once.
        /// </summary>
        private bool _goBackAfterExternalLink;
        /// <summary>
        /// Set by GetSource for the help page. The first mailto, tel or http navigation after that
        /// is let through and clears the flag.
        /// </summary>
        private bool _loadingHelpPage;

		public WebViewPageViewModel() : base()
		{
            _analyticsService = IoC.Container.Resolve<IAnalyticsService>();
        }

        public override Task OnViewModelAttachedAsync()
        {
            return base.OnViewModelAttachedAsync();
        }

        internal void CreateWebView(NavigationPage navigationPage)
        {
            var webView = new WebView();

            try
            {
                // The title is set first. If GetSource then throws, the title stays, no handlers
                // are attached, and the WebView is still published below.
                PageTitle = GetTitle(navigationPage);
                webView.Source = GetSource(navigationPage);

                webView.Navigating += OnBrowserNavigating;
                webView.Navigated += OnBrowserNavigated;
            }
            catch (Exception)
            {
                /* Nur zur Sicherheit - sollte das Setzen der Source fehlschlagen - WebView muss ja nicht funktionieren? */
            }

            WebView = webView;
        }

        private void OnBrowserNavigated(object sender, WebNavigatedEventArgs e)
        {
            if (_goBackAfterExternalLink)
            {
                _goBackAfterExternalLink = false;
                WebView.GoBack();
            }
        }

        private async void OnBrowserNavigating(object sender, WebNavigatingEventArgs e)
        {
            // Any URL starting with http, https included, counts as external. Other URLs, such as
            // a bare file name, load inside the view.
            if (e.Url.StartsWith("mailto:") || e.Url.StartsWith("tel:") || e.Url.StartsWith("http"))
            {
                // Example: for Help, the initial https load arrives here with the flag set, so it
                // loads normally. The next link tapped on the help page opens outside the app.
                if (_loadingHelpPage)
                {
                    _loadingHelpPage = false;
                    return;
                }

                _goBackAfterExternalLink = true;

                Device.OpenUri(new Uri(e.Url));

                // Cancelling stops the web view from loading the link itself.
                e.Cancel = true;
            }
        }

        private WebViewSource GetSource(NavigationPage navigationPage)
        {
            WebViewSource source = null;

            // A value that no case below handles leaves source null.
            switch (navigationPage)
            {
                case NavigationPage.Imprint:
                    _analyticsService.LogEvent( "WebViewPageViewModel",
                        new System.Collections.Generic.Dictionary<string, string>  { { "GetSource", "Impressum" } });
                    var impressum = "impressum.html";
                    // The repository is resolved from the container each time one of these cases
                    // runs.
                    var dbRepoImpressum = IoC.Container.Resolve<IHtmlDataRepository>();
                    HtmlData data = dbRepoImpressum.GetData(impressum);

                    if (data != null)
                    {
                        source = new HtmlWebViewSource
                        {
                            Html = data.Html
                        };
                    }
                    else
                    {
                        // The string converts implicitly to a UrlWebViewSource, so the file name
                        // is loaded as an address.
                        source = impressum;
                    }

                    break;
                case NavigationPage.Contact:                
                    _analyticsService.LogEvent( "WebViewPageViewModel",
                        new System.Collections.Generic.Dictionary<string, string>  { { "GetSource", "Kontakt" } });
                    var ansprechpartner = "ansprechpartner.html";
                    var dbRepoAnsprechpartner = IoC.Container.Resolve<IHtmlDataRepository>();
                    data = dbRepoAnsprechpartner.GetData(ansprechpartner);

                    if (data != null)
                    {
                        source = new HtmlWebViewSource
                        {
                            Html = data.Html
                        };
                    }
                    else
                    {
                        source = ansprechpartner;
                    }
                    break;
                case NavigationPage.DataProtection:
                    _analyticsService.LogEvent( "WebViewPageViewModel",
                        new System.Collections.Generic.Dictionary<string, string>  { { "GetSource", "Datenschutz" } });
                    var datenschutz = "datenschutz.html";
                    var dbRepoDatenschutz = IoC.Container.Resolve<IHtmlDataRepository>();
                    data = dbRepoDatenschutz.GetData(datenschutz);

                    if (data != null)
                    {
                        source = new HtmlWebViewSource
                        {
                            Html = data.Html
                        };
                    }
                    else
                    {
                        source = datenschutz;
                    }
                    break;
                case NavigationPage.Help:
                    _analyticsService.LogEvent( "WebViewPageViewModel",
                        new System.Collections.Generic.Dictionary<string, string>  { { "GetSource", "Hilfe" } });

                    // Help never checks the repository. The flag is set here, before the source is
                    // returned, so it is in place when the first navigation event arrives.
                    _loadingHelpPage = true;
                    source = "https://waste-guide.example/files/app-hilfe.html";
                    break;
            }

            return source;
        }

        private string GetTitle(NavigationPage navigationPage)
        {
            string title = string.Empty;

            // Help, and any value not listed, keeps the empty title.
            switch (navigationPage)
            {
                case NavigationPage.Imprint:
                    title = "Impressum";
                    break;
                case NavigationPage.Contact:
                    title = "Kontakt";
                    break;
                case NavigationPage.DataProtection:
                    title = "Datenschutz";
                    break;
            }

            return title;
        }

        public string PageTitle
        {
            get { return _pageTitle; }
            set
            {
                _pageTitle = value;
                OnPropertyChanged(nameof(PageTitle));
            }
        }
        
        public WebView WebView { get; private set; }
	}
}
