/*
 * Base state listener that holds a source and a destination plugin and has an OnStateChange that
 * does nothing. Subclasses hide that method to act on changes.
 */
using CatChecker.Library;


namespace CatChecker.PluginLibrary
{
    public class StateListener : IStateChange
    {
        private IPlugin _sourcePlugin;
        private IPlugin _destPlugin;

        public StateListener() { }
        /// <summary>
        /// The ref parameters are only read here, so passing them by reference leaves the callers'
        /// variables unchanged.
        /// </summary>
        public StateListener(ref IPlugin sPlugin, ref IPlugin dPlugin)
        {
            m_sourcePlugin = sPlugin;
            m_destPlugin   = dPlugin;
        }

        public IPlugin m_sourcePlugin
        {
            get { return _sourcePlugin; }
            set { _sourcePlugin = value; }
        }

        public IPlugin m_destPlugin
        {
            get { return _destPlugin; }
            set { _destPlugin = value; }
        }

        public void OnStateChange(StateViewer.state oldState, StateViewer.state newState)
        {
        }
    }
}
