/*
 * Per-plugin record that also serves as the plugin's callback. The loader creates one descriptor
 * per plugin, and every descriptor shares one map from name to descriptor. Listener calls made
 * through any descriptor resolve the watched plugin by its name in that map. Calling setState or
 * setDetail on the watched plugin's descriptor then notifies those listeners.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

using CatChecker.Library;

namespace CatChecker.PluginLibrary
{
    public class PluginDescriptor : ICallback
    {
        /// <summary>
        /// Shared map from plugin name to descriptor, filled by the loader; it lets any descriptor
        /// reach the others.
        /// </summary>
        private readonly IDictionary<string, PluginDescriptor> m_pluginMap;

        /// <summary>
        /// Listeners keyed by handle; the plugin of this descriptor is the one being watched.
        /// </summary>
        private readonly IDictionary<string, IStateChange> m_stateListenerMap  = new Dictionary<string, IStateChange>();

        private readonly IDictionary<string, IDetailChange> m_detailListenerMap = new Dictionary<string, IDetailChange>();
       
        internal Assembly           m_assembly = null;
        internal IPlugin            m_plugin   = null;
        internal object             m_detail   = null;
        internal StateViewer.state  m_state    = StateViewer.state.VIEW_GRAY;

        /**
          * Creates an instance of PluginDescriptor.
          */
        public PluginDescriptor(IDictionary<string, PluginDescriptor> pluginMap)
        {
            m_pluginMap = pluginMap;
        }

        /// <summary>
        /// Notifies only on a real change, so setting the current state again does nothing. An
        /// exception from a listener is swallowed so that one failing listener does not stop the
        /// others.
        /// </summary>
        public void setState(StateViewer.state state)
        {
            if (state != m_state)
            {
                StateViewer.state oldState = m_state;
                m_state = state;

                foreach (IStateChange stateChange in m_stateListenerMap.Values)
                {
                    try
                    {
                        // The explicit cast is needed because RunTriggerStateListener hides
                        // OnStateChange with new instead of overriding it. Calling through
                        // IStateChange would reach the empty StateListener method.
                        if (stateChange is RunTriggerStateListener )
                        {
                            ((RunTriggerStateListener)stateChange).OnStateChange(oldState, state);
                        } 
                        else
                            stateChange.OnStateChange(oldState, state);
                    }
                    catch (Exception) { }


                }
            }
        }

        public StateViewer.state getState()
        {
            return m_state;
        }

        public IPlugin getPlugin(string name)
        {
            PluginDescriptor descriptor;
            m_pluginMap.TryGetValue(name, out descriptor);
            if (descriptor != null)
            {
                return descriptor.m_plugin;
            }

            return null;
        }

        /// <summary>
        /// Unlike setState, this notifies listeners on every call, even when the value is
        /// unchanged.
        /// </summary>
        public void setDetail(object value)
        {
            object oldDetail = m_detail;
            m_detail = value;

            foreach (IDetailChange detailListener in m_detailListenerMap.Values)
            {
                try
                {
                    detailListener.OnDetailChange(oldDetail, value);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// The handle returned is a string GUID, and removeDetailListener expects the same value
        /// back.
        /// </summary>
        public object registerDetailListener(IPlugin plugin, IDetailChange listener)
        {
            // Resolves the watched plugin's descriptor; an unknown or null plugin gives a null
            // handle.
            PluginDescriptor source = find(plugin);
            if (source == null) return null;

            return source.registerDetailListener(listener);
        }

        private object registerDetailListener(IDetailChange listener)
        {
            string guid = Guid.NewGuid().ToString();
            m_detailListenerMap.Add(guid, listener);

            return guid;
        }

        /// <summary>
        /// Stored on the source plugin's descriptor; the handle returned is a string GUID, and
        /// removeStateListener expects the same value back.
        /// </summary>
        public object registerStateListener(IPlugin plugin, IStateChange listener)
        {
            // For an unknown or null plugin this returns the boxed value false instead of a
            // handle.
            PluginDescriptor source = find(plugin);
            if (source == null)
            {
                return false;
            }

            return source.registerStateListener(listener);
        }
        

        public bool removeDetailListener(IPlugin plugin, object handle)
        {
            PluginDescriptor source = find(plugin);
            if (source == null) return false;

            // The handle is converted back to a string to match the key. Remove reports whether
            // the key was present, so a stale or repeated handle yields false.
            return source.removeDetailListener(Convert.ToString(handle));
        }

        private bool removeDetailListener(string guid)
        {
            return m_detailListenerMap.Remove(guid);
        }

        private object registerStateListener(IStateChange listener)
        {
            string guid = Guid.NewGuid().ToString();
            m_stateListenerMap.Add(guid, listener);

            return guid;
        }

        public bool removeStateListener(IPlugin plugin, object handle)
        {
            PluginDescriptor source = find(plugin);
            if (source == null) return false;

            return source.removeStateListener(Convert.ToString(handle));
        }

        private bool removeStateListener(string guid)
        {
            return m_stateListenerMap.Remove(guid);
        }

        /// <summary>
        /// Looks the plugin up by its name in the shared map; a null plugin or a name not in the
        /// map gives null.
        /// </summary>
        private PluginDescriptor find(IPlugin plugin)
        {
            PluginDescriptor source = null;
            if (plugin != null) m_pluginMap.TryGetValue(plugin.name, out source);

            return source;
        }
    }
}
