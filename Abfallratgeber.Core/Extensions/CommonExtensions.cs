/*
 * Computes a position for an element by adding its own Y to the Y of each visual ancestor below
 * the nearest FlyoutPage, while X stays the element's own value.
 */
using Xamarin.Forms;

namespace Abfallratgeber.Extensions
{
    public static class CommonExtensions
    {
        public static (double, double) GetScreenCoordinates(this VisualElement view)
        {
            double xPos = view.X;
            double yPos = view.Y;
            if (view.Parent.GetType() != typeof(App))
            {
                VisualElement parent = GetParentView(view);
                // Example: Y 10 inside a layout at Y 50 whose visual parent is the FlyoutPage
                // yields Y 60; the FlyoutPage's own Y is not added.
                while (parent != null && !(parent is FlyoutPage))
                {
                    yPos += parent.Y;
                    parent = GetParentView(parent);
                }
            }
            return (xPos, yPos);
        }

        private static VisualElement GetParentView(Element element)
        {

            Element parent = element.Parent;
            while (parent != null && !(parent is VisualElement))
            {
                if (parent is ViewCell viewCell )
                {
                    parent = viewCell.Parent;
                }
                else if (parent is App app)
                {
                    parent = app.Parent;
                }
            }
            return parent as VisualElement;
        }
    }

}
