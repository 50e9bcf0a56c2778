using System.Collections.Generic;
using System.Linq;
using Abfallratgeber.Services;
using Autofac;
using Xamarin.Forms;

namespace Abfallratgeber.Tests
{
    /// <summary>Opens a page as the app does and reads what it shows.</summary>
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
    }
}
