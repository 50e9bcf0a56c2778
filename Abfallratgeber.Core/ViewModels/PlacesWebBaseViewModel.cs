/*
 * Base view model for place pages that pair a map of pins with an embedded web page.
 * ShowContainers builds the WebView from a page key first, then waits for the containers task and
 * turns each container into a pin for the inherited SetPlacePins. The page content is HTML stored
 * in IHtmlDataRepository when there is an entry for the key; otherwise the key itself is loaded as
 * an address. The navigation handlers hand mailto, tel and http(s) links to the system and use
 * _goBackAfterExternalLink to step the view back once afterwards.
 */
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Models;
using Abfallratgeber.Services;
using Autofac;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Abfallratgeber.ViewModels
{
    public class PlacesWebBaseViewModel : PlacesBaseViewModel
    {
        /// <summary>
        /// Set when a link was handed to the system. The next Navigated event clears it and calls
        /// GoBack once.
        /// </summary>
        private bool _goBackAfterExternalLink;

        public PlacesWebBaseViewModel(IGpsService gpsService) : base(gpsService)
        {

        }

        public WebView WebView { get; private set; }

        /// <summary>Shows the synced page and one pin per container, labelled with its address.</summary>
        protected async void ShowContainers(string htmlPage, Task<IList<DepositContainer>> containers)
        {
            _analyticsService.LogEvent(GetType().Name, new Dictionary<string, string> { { GetType().Name, PageTitle } });
            // The WebView is created before the await, so it exists while the container query is
            // still running. Because the method is async void, callers cannot await its
            // completion.
            CreateWebView(htmlPage);
            SetPlacePins((await containers).Select(item => new MapPin { Label = item.Address, Latitude = item.Latitude, Longitude = item.Longitude }).ToList());
        }

        internal void CreateWebView(string htmlPage)
        {
            var webView = new WebView();

            // Handlers are attached only after Source is set without an exception. If setting it
            // throws, the WebView is still published but has no handlers.
            try
            {
                webView.Source = GetSource(htmlPage);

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
            // A null or empty URL shows an alert and returns without cancelling the navigation.
            if(string.IsNullOrEmpty(e.Url))
            {
                await Application.Current.MainPage.DisplayAlert("Fehler", "Der angegebene Link ist fehlerhaft und kann nicht geöffnet werden.", "OK");
                return;
            }

            // StartsWith("http") matches both http and https. Other URLs, such as relative file
            // names, keep loading inside the view.
            if (e.Url.StartsWith("mailto:") || e.Url.StartsWith("tel:") || e.Url.StartsWith("http"))
            {
                _goBackAfterExternalLink = true;

                // The platform opens it: on Android a view intent, so the system browser (or the
                // mail or phone app) takes it.
                Device.OpenUri(new Uri(e.Url));

                // Cancelling keeps the web view from loading the link itself.
                e.Cancel = true;
            }
        }

        private WebViewSource GetSource(string htmlPage)
        {
            // The repository is resolved from the container on every call.
            var repository = IoC.Container.Resolve<IHtmlDataRepository>();
            HtmlData data = repository.GetData(htmlPage);
            WebViewSource source;

            if (data != null)
            {
                source = new HtmlWebViewSource
                {
                    Html = data.Html
                };
            }
            else
            {
                // The string converts implicitly to a UrlWebViewSource, so the key is loaded as an
                // address.
                source = htmlPage;
            }

            return source;
        }
    }
}
