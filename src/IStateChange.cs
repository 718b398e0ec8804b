/*
 * Receiver for a plugin's state transitions, given the old and new state.
 */
using CatChecker.Library;

namespace CatChecker.PluginLibrary
{
    public interface IStateChange
    {
        void OnStateChange(StateViewer.state oldState, StateViewer.state newState);
    }
}
