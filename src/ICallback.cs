/*
 * Services a host gives each plugin: reading and setting its own state and detail, looking up
 * other plugins by name, and subscribing to another plugin's state or detail changes with a handle
 * that is passed back to unsubscribe.
 */
using System;
using CatChecker.Library;

namespace CatChecker.PluginLibrary
{
    public interface ICallback
    {
        void                        setState(StateViewer.state color);
        StateViewer.state           getState();

        void                        setDetail(Object value);
        IPlugin                     getPlugin(string name);

        Object                      registerStateListener(IPlugin plugin, IStateChange  listener);
        bool                        removeStateListener(IPlugin plugin, Object handle);

        Object                      registerDetailListener(IPlugin plugin, IDetailChange  listener);
        bool                        removeDetailListener(IPlugin plugin, Object handle);
    }
}
