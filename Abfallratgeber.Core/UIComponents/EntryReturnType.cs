/*
 * Enumerates five return-key choices: Go, Next, Done, Send and Search.
 */
using Xamarin.Forms;

namespace Abfallratgeber.UIComponents
{
    public enum EntryReturnType
    {
        Go,
        Next,
        Done,
        Send,
        Search
    }
}
