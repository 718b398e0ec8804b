/*
 * State listener that resets the destination plugin's UI whenever the watched plugin turns green
 * or yellow, and ignores every other state.
 */
using CatChecker.Library;

namespace CatChecker.PluginLibrary
{
    public class RunTriggerStateListener : StateListener
    {
        public RunTriggerStateListener(IPlugin sPlugin, IPlugin dPlugin)
        {
            m_sourcePlugin = sPlugin;
            m_destPlugin   = dPlugin;
        }

        /// <summary>
        /// Declared with new, so it runs only when called through this type, as
        /// PluginDescriptor.setState does.
        /// </summary>
        public new void OnStateChange(StateViewer.state oldState, StateViewer.state newState)
        {
            if (newState == StateViewer.state.VIEW_GREEN)
            {
                m_destPlugin.resetUI();
            }
            else if (newState == StateViewer.state.VIEW_YELLOW)
            {
                m_destPlugin.resetUI();
            }
        }
    }
}
