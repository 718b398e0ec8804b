/*
 * Example add-in. Start keeps the callback and the host form. initUI builds a group box holding a
 * state viewer, a read-only text box and a button, and adds the box to that form, so Start must
 * run before initUI. Clicking the button sets the add-in's state to green through the callback,
 * shows the state read back from the callback, writes a message and raises StateChanged. The state
 * property always reads through the callback.
 */
using System.Windows.Forms;

using CatChecker.Library;
using CatChecker.PluginLibrary;

namespace CatChecker.PluginExample
{
    /// <summary>
    /// Example add-in: a state viewer, a text box and a button that turns the add-in green.
    /// </summary>
    public class Plugin : AbstractPlugin, IPlugin
    {
        private ICallback        m_callback = null;
        private Form             m_form     = null;
        private GroupBox         m_box      = new GroupBox();
        private StateViewer      m_viewer   = new StateViewer();
        private ReadOnlyTextBox  m_text     = new ReadOnlyTextBox();
        private Button           m_button   = new Button();

        public event StateChangedEventHandler StateChanged;

        public void Start(ICallback callback, ref Form frm, ref LoginItem id)
        {
            base.Start(callback);
            m_callback = callback;
            m_form     = frm;
        }

        public void initUI()
        {
            m_box.Text = description;
            m_box.SetBounds(10, 10, 260, 110);
            m_viewer.SetBounds(10, 25, 30, 30);
            m_text.SetBounds(50, 30, 200, 20);
            m_button.SetBounds(10, 70, 100, 25);
            m_button.Text   = "Start";
            // The anonymous handler ignores its sender and event arguments and just calls run.
            m_button.Click += delegate { run(); };

            m_box.Controls.AddRange(new Control[] { m_viewer, m_text, m_button });
            m_form.Controls.Add(m_box);
        }

        private void run()
        {
            m_callback.setState(StateViewer.state.VIEW_GREEN);
            // Shows the state read back from the callback, not the constant just set, so the
            // viewer matches whatever the callback holds.
            m_viewer.status = state;
            m_text.Text     = "Beispiel ausgeführt";

            // An event with no subscribers is null, so raising it unchecked would throw.
            if (StateChanged != null)
            {
                StateChanged(this, state);
            }
        }

        public void resetUI()
        {
            // Hands only the group box to the base resetUI. Going by AbstractPluginTests, that
            // call empties the read-only text box and turns the viewer gray.
            resetUI(m_box);
        }

        public string name
        {
            get { return "Example"; }
        }

        public string description
        {
            get { return "Beispiel-Plugin"; }
        }

        public StateViewer.state state
        {
            // Reads m_callback, which Start sets, so this throws if read before Start.
            get { return m_callback.getState(); }
        }

        public IPluginControl control { get; set; }

        /// <summary>
        /// The example has no other add-in to listen to.
        /// </summary>
        public void registerTestStateListener()
        {
        }
    }
}
