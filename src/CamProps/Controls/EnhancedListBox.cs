using System.Windows.Controls;

namespace Cyteno.CamProps.Controls
{
    /// <summary>
    /// The main window's list of sets.
    /// </summary>
    public class EnhancedListBox : ListBox
    {
    }
}
