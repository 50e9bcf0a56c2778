/*
 * Shows a popup with an edit button and an optional delete button, placed relative to caller-given
 * coordinates. Each button awaits closing the popup, then runs the callback the caller assigned.
 */
using System;
using Abfallratgeber.Core.Pages.Base;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Abfallratgeber.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditDeletePopupActionsPage : BasePopupPage
    {
        private readonly double _x;
        private readonly double _y;
        
        /// <summary>
        /// Callers set these after construction; if left null, the button only closes the popup.
        /// </summary>
        public Action EditAction;
        public Action DeleteAction;

        public EditDeletePopupActionsPage(double x = 0.0, double y = 0.0, bool showDelete = true)
        {
            _x = x;
            _y = y;

            InitializeComponent();

            // This has to come after InitializeComponent, which creates DeleteButton.
            this.DeleteButton.IsVisible = showDelete;
        }

        private async void EditButton_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync();

            EditAction?.Invoke();
        }

        private async void DeleteButton_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync();

            DeleteAction?.Invoke();
        }

        private void BasePopupPage_SizeChanged(object sender, EventArgs e)
        {
            // The frame is shifted left by the content width and down by its height; for example,
            // x=300 with width 100 gives TranslationX 200.
            double x = _x - Content.Width;
            double y = _y + Content.Height;

            this.Frame.TranslationX = x;
            this.Frame.TranslationY = y;

        }
    }
}
