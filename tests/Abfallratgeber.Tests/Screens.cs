using System;
using System.Collections.Generic;
using System.Linq;
using Abfallratgeber.Services;
using System.Threading.Tasks;
using Abfallratgeber.Core.Pages;
using Autofac;
using Rg.Plugins.Popup.Services;
using Xunit;
using Xamarin.Forms;

namespace Abfallratgeber.Tests
{
    /// <summary>The app on the stand-in platform: opens pages as the app does, drives their controls, list rows and popups, and reads what they show.</summary>
    public static class Screens
    {
        /// <summary>Shows the main page (the splash and its sync left out) and pushes the page through the app's navigation.</summary>
        public static T Open<T>(Models.NavigationPage page) where T : Page
        {
            Ui.Start(Models.NavigationPage.MainPage);
            var start = Ui.Current;
            Ui.Run(() => IoC.Container.Resolve<INavigationService>().PushAsync(page));
            Ui.Until(() => Ui.Current != start && Ui.Current is T);
            return (T)Ui.Current;
        }

        /// <summary>The texts of the labels shown (they and their containers visible), list rows included.</summary>
        public static List<string> Texts(this Element root) => Shown(root).OfType<Label>().Select(l => l.Text).ToList();

        static IEnumerable<Element> Shown(Element element)
        {
            if (element is VisualElement v && !v.IsVisible) yield break;
            yield return element;
            var children = element is ListView list ? list.TemplatedItems.OfType<ViewCell>().Select(c => (Element)c.View) : element.LogicalChildren;
            foreach (var e in children.SelectMany(Shown))
                yield return e;
        }

        /// <summary>A fresh home with the given data, the app started on its main page (the overview).</summary>
        public static async Task<TestApp> StartAsync(Func<TestApp, Task> data)
        {
            TestHome.Use();
            await PopupNavigation.Instance.PopAllAsync();
            var app = TestApp.Start();
            await data(app);
            Ui.Start(Models.NavigationPage.MainPage);
            Assert.True(Ui.Until(() => Ui.Current is OverviewPage));
            return app;
        }

        /// <summary>Ui.Find that also looks into the headers, footers and rows of lists.</summary>
        public static T Deep<T>(this Element root, Func<T, bool> match = null) where T : Element
            => All(root).OfType<T>().First(match ?? (_ => true));

        public static IEnumerable<Element> All(Element root) => root.Descendants().Prepend(root).SelectMany(e => e is ListView list
            ? new Element[] { list.HeaderElement, list.FooterElement }.Concat(list.TemplatedItems).Where(x => x != null).SelectMany(All).Prepend(list)
            : new[] { e });

        public static bool Shows(string text) => All(Ui.Current).OfType<Label>().Any(l => l.Text == text);

        public static void Tap<T>(Func<T, bool> match) where T : Button => Ui.Current.Deep(match).Click();

        /// <summary>Clicks the button of the popup shown on top.</summary>
        public static void Choose(string text) => PopupNavigation.Instance.PopupStack.Last().Deep<Button>(b => b.Text == text).Click();

        /// <summary>Opens the action popup of the overview row showing <paramref name="line"/> and chooses an action.</summary>
        public static void OpenFromOverview(string line, string action)
        {
            Assert.True(Ui.Until(() => Ui.Current is OverviewPage && Shows(line)));
            var row = All(Ui.Current).OfType<ViewCell>().First(c => All(c).OfType<Label>().Any(l => l.Text == line));
            row.View.Deep<Button>(b => b.Text == "fas-ellipsis-v").Click();
            Choose(action);
        }
    }
}
