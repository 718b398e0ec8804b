/*
 * A control that shows a state as its background colour. Both the constructor and the status
 * setter go through getColor, so BackColor stays in step with m_status.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CatChecker.Library
{
    /// <summary>
    /// Shows a state as its colour: gray, green or yellow.
    /// </summary>
    public class StateViewer : Control
    {
        /// <summary>
        /// StateTabControl adds one image per value in declaration order and uses the value cast to
        /// int as ImageIndex. Reordering these values changes which colour each tab shows.
        /// </summary>
        public enum state
        {
            VIEW_GRAY,
            VIEW_GREEN,
            VIEW_YELLOW
        }

        private state m_status = state.VIEW_GRAY;

        public StateViewer()
        {
            BackColor = getColor(m_status);
        }

        public state status
        {
            get { return m_status; }
            set
            {
                m_status  = value;
                BackColor = getColor(value);
            }
        }

        internal static Color getColor(state status)
        {
            switch (status)
            {
                case state.VIEW_GREEN:  return Color.LimeGreen;
                case state.VIEW_YELLOW: return Color.Yellow;
                // Covers VIEW_GRAY and any value cast from an int outside the enum.
                default:                return Color.Gray;
            }
        }
    }
}
