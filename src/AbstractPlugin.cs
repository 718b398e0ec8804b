/*
 * Base class that gives plugins a stored callback, a recursive reset of a control tree, and a
 * parameterless OverallFinished event. Start only records the callback, and
 * triggerOverallFinishedEvent raises the event to any subscribers.
 */
using System.Windows.Forms;

using CatChecker.Library;

namespace CatChecker.PluginLibrary
{
    public abstract class AbstractPlugin
    {
        private ICallback                m_callback = null;
        private StateViewer.state        m_state    = StateViewer.state.VIEW_GRAY;

        public delegate void OverallFinishedEventHandler();
        public event OverallFinishedEventHandler OverallFinished;

        public AbstractPlugin()
        {

        }

        public void Start(ICallback callback)
        {
            m_callback = callback;
        }

        /// <summary>
        /// Clears each descendant of baseItem according to its kind. Read-only text boxes get empty
        /// text, state viewers turn gray, list views and list boxes lose their items, grids lose
        /// their data source, and state tab controls are told to set all tab states to gray.
        /// Children are visited even when the parent matched a case, so controls nested inside a
        /// tab control are cleared too.
        /// </summary>
        public void resetUI(Control baseItem)
        {
            foreach (Control ctrl in baseItem.Controls)
            {
                if (ctrl is ReadOnlyTextBox)
                {
                    ctrl.Text = "";
                }
                else if (ctrl is StateViewer)
                {
                    (ctrl as StateViewer).status = StateViewer.state.VIEW_GRAY;
                }
                else if (ctrl is ListView)
                {
                    (ctrl as ListView).Items.Clear();
                }
                else if (ctrl is DataGridView)
                {
                    (ctrl as DataGridView).DataSource = null;
                }
                else if (ctrl is ListBox)
                {
                    (ctrl as ListBox).Items.Clear();
                }
                else if (ctrl is StateTabControl)
                {
                    (ctrl as StateTabControl).setAllTabStates(StateViewer.state.VIEW_GRAY);
                }

                if (ctrl.HasChildren)
                    resetUI(ctrl);
            }
        }

        public object details
        {
            get { return null; }
        }

        /// <summary>
        /// Raises OverallFinished only when a handler is attached; with none, the call does
        /// nothing.
        /// </summary>
        public void triggerOverallFinishedEvent()
        {
            if (this.OverallFinished != null)
            {
                this.OverallFinished();

            }

        }
    }
}
