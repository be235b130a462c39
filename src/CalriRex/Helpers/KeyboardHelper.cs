using System.Windows.Controls;
using System.Windows.Input;

namespace Cyteno.CalriRex.Helpers
{
    public static class KeyboardHelper
    {
        /// <summary>
        /// Gives the button keyboard focus, not only logical focus.
        /// </summary>
        public static void Focus(Button button)
        {
            _ = Keyboard.Focus(button);
        }
    }
}
