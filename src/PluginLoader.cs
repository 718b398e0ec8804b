/*
 * Loads the plugin assemblies named in pluginsToLoad, creates each one's entry class, then starts
 * the plugins and records them in pluginInstances. Loading runs in two passes. The first pass
 * loads every assembly and fills a name map shared by all descriptors. The second pass calls Start
 * and initUI, so during Start a plugin can already find any other loaded plugin through its
 * callback. Each failure is reported in a message box, that plugin is skipped, and the rest
 * continue.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using System.Reflection;

using System.Windows.Forms;

using CatChecker.Library;

namespace CatChecker.PluginLibrary
{
    public class PluginLoader
    {
        /// <summary>
        /// Each entry's Value must be a Hashtable holding an assemblyName entry; the entry's Key is
        /// not read.
        /// </summary>
        private List<DictionaryEntry> _pluginsToLoad = null;
        public List<DictionaryEntry> pluginsToLoad
        {
            get { return _pluginsToLoad; }
            set { _pluginsToLoad = value; }
        }
        
        /// <summary>
        /// Prefix joined directly to the file name, so it needs a trailing directory separator.
        /// When it is empty, loadPlugins uses the application base directory.
        /// </summary>
        private string _pluginDirectory = null;
        public  string pluginDirectory
        {
            get { return _pluginDirectory; }
            set { _pluginDirectory = value; }
        }

        private Form   _parentContainer = null;
        public  Form   parentContainer
        {
            get { return _parentContainer; }
            set { _parentContainer = value; }
        }

        /// <summary>
        /// Replaced on every loadPlugins call. It maps plugin name to PluginDescriptor and holds
        /// only the plugins whose Start and initUI succeeded.
        /// </summary>
        private Hashtable _pluginInstances = null;
        public  Hashtable pluginInstances
        {
            get { return _pluginInstances; }
            set { _pluginInstances = value; }
        }

        /// <summary>
        /// Passed by reference to each plugin's Start, so a plugin that assigns it changes the
        /// value later plugins receive.
        /// </summary>
        private LoginItem _loginItem;
        public LoginItem loginItem
        {
            set { _loginItem = value; }
        }


        public void loadPlugins()
        {
            if(string.IsNullOrEmpty(_pluginDirectory))
            {
                _pluginDirectory = AppDomain.CurrentDomain.BaseDirectory;
            }

            IDictionary<string, PluginDescriptor>   pluginMap            = new Dictionary<string, PluginDescriptor>();
            IList<PluginDescriptor>                 pluginDescriptorList = new List<PluginDescriptor>();

            // Created before the null check, so pluginInstances is an empty table even when
            // nothing is configured.
            _pluginInstances = new Hashtable();

            if (pluginsToLoad != null)
            {   
                foreach (DictionaryEntry plugin in pluginsToLoad)
                {
                    Hashtable        ht         = (Hashtable)plugin.Value;
                    // Every descriptor gets the same map, which is what lets getPlugin and the
                    // listener methods reach other plugins.
                    PluginDescriptor descriptor = new PluginDescriptor(pluginMap);

                    // The file name is the lowercased assembly name plus .dll; for assemblyName
                    // Foo and directory C:\app\ this gives C:\app\foo.dll.
                    string dllPath = Path.GetFullPath(pluginDirectory + Convert.ToString(ht["assemblyName"]).ToLower() + ".dll");
                    try
                    {
                        // The catch blocks below each report the path and skip this plugin.
                        descriptor.m_assembly = System.Reflection.Assembly.UnsafeLoadFrom(dllPath);

                        if (descriptor.m_assembly == null)
                        {
                            MessageBox.Show("Assembly konnte nicht geladen werden" + Environment.NewLine + Environment.NewLine
                                + "\"" + dllPath + "\"", "Dll Lade Fehler",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                            continue;
                        }
                    }
                    catch (System.ArgumentException)
                    {
                        MessageBox.Show("Fehlerhaftes Argument für DLL Dateiname" + Environment.NewLine + Environment.NewLine
                                        + "\"" + dllPath + "\"", "Dll Lade Fehler",
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                        continue;
                    }
                    catch (System.IO.FileLoadException)
                    {
                        MessageBox.Show("DLL kann nicht geladen werden" +  Environment.NewLine + Environment.NewLine
                                        +"\"" + dllPath + "\"", "Dll Lade Fehler",
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                        continue;
                    }
                    catch (System.IO.FileNotFoundException)
                    {
                        MessageBox.Show("Datei nicht gefunden" + Environment.NewLine + Environment.NewLine
                                        + "\"" + dllPath + "\"", "Dll Lade Fehler",
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                        continue;
                    }
                    catch (System.BadImageFormatException)
                    {
                        MessageBox.Show("Fehlerhaftes Image Format" + Environment.NewLine + Environment.NewLine
                                        + "\"" + dllPath + "\"", "Dll Lade Fehler",
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                        continue;
                    }

                    // The entry class name uses the assembly name as written, not lowercased, so
                    // Foo gives CatChecker.PluginFoo.Plugin.
                    string entryPoint = "CatChecker.Plugin" + Convert.ToString(ht["assemblyName"]) + ".Plugin";

                    Type[] types;
                    try
                    {
                        // If listing the public types fails, the plugin is skipped and the
                        // exception message is shown.
                        types = descriptor.m_assembly.GetExportedTypes();
                    }
                    catch (Exception exc)
                    {
                        MessageBox.Show("Typen konnten nicht geladen werden" + Environment.NewLine + Environment.NewLine
                                        + "\"" + dllPath + "\"" + Environment.NewLine + Environment.NewLine + exc.Message, "Dll Lade Fehler",
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                        continue;
                    }

                    foreach(Type type in types)
                    {
                        if(type.FullName == entryPoint)
                        {
                            try
                            {

                                // CreateInstance runs the parameterless constructor. A type that
                                // does not implement IPlugin throws at the cast, and the catch
                                // below reports it.
                                descriptor.m_plugin = (IPlugin)descriptor.m_assembly.CreateInstance(entryPoint);

                                if (descriptor.m_plugin == null)
                                {
                                    MessageBox.Show("Plugin Objekt konnte nicht geladen werden" + Environment.NewLine + Environment.NewLine
                                        + "\"" + dllPath + "\"", "Dll Lade Fehler",
                                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    // This continue moves to the next exported type, not to the
                                    // next plugin entry.
                                    continue;
                                }

                                // A second plugin with an already registered name makes Add throw.
                                // The catch shows the error, so only the first plugin with that
                                // name is kept.
                                pluginMap.Add(descriptor.m_plugin.name, descriptor);
                                pluginDescriptorList.Insert(pluginDescriptorList.Count, descriptor);
                            }
                            catch (Exception exc)
                            {
                                MessageBox.Show(exc.Message, "Dll Lade Fehler", 
                                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                }


                // A plugin that fails here stays in the shared name map, so others can still look
                // it up, but it is left out of pluginInstances.
                foreach (PluginDescriptor descriptor in pluginDescriptorList)
                {
                    try
                    {
                        // Start receives the plugin's own descriptor as its callback, so setState
                        // and setDetail from the plugin notify the listeners watching it.
                        descriptor.m_plugin.Start(descriptor, ref _parentContainer, ref _loginItem);

                        descriptor.m_plugin.initUI();

                        _pluginInstances.Add(descriptor.m_plugin.name, descriptor);
                    }
                    catch (Exception exc)
                    {
                        MessageBox.Show("Fehler beim Starten des Plugins" + Environment.NewLine + Environment.NewLine
                            + "\"" + descriptor.m_plugin.name + "\""
                            + Environment.NewLine + Environment.NewLine + exc.Message
                            + Environment.NewLine + Environment.NewLine + (exc.InnerException != null ? exc.InnerException.Message : "")
                            + Environment.NewLine + Environment.NewLine + exc.ToString(), "Plugin Start-Fehler",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            else
            {
                // Only a null pluginsToLoad reaches this message; an empty list loads nothing and
                // shows no message.
                MessageBox.Show("Keine Plugins zum Laden verfügbar!", "Dll Lade Fehler",
                                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        
    }
}
