/*
 * A platform hook that hides the on-screen keyboard.
 */
namespace Abfallratgeber.Interfaces.Services
{
    public interface IKeyboardHelperService
    {
        void HideKeyboard();
    }
}
