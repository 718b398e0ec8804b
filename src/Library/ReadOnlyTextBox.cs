using System.Windows.Forms;

namespace CatChecker.Library
{
    /// <summary>
    /// A text box the user cannot edit; AbstractPlugin.resetUI empties it.
    /// </summary>
    public class ReadOnlyTextBox : TextBox
    {
        public ReadOnlyTextBox()
        {
            ReadOnly = true;
        }
    }
}
