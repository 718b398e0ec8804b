using System.Drawing;
using System.Windows.Forms;

namespace CatChecker.Library
{
    /// <summary>
    /// A tab control whose pages each keep a state, shown on the tab as a square in the colour
    /// StateViewer uses. The state is the page's ImageIndex.
    /// </summary>
    public class StateTabControl : TabControl
    {
        public StateTabControl()
        {
            ImageList = new ImageList();

            foreach (StateViewer.state status in System.Enum.GetValues(typeof(StateViewer.state)))
            {
                Bitmap image = new Bitmap(16, 16);
                using (Graphics g = Graphics.FromImage(image))
                {
                    g.Clear(StateViewer.getColor(status));
                }
                ImageList.Images.Add(image);
            }
        }

        public void setAllTabStates(StateViewer.state status)
        {
            foreach (TabPage page in TabPages)
            {
                page.ImageIndex = (int)status;
            }
        }
    }
}
