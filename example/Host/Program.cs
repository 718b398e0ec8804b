/*
 * Starts a plug-in host window. Each command-line argument becomes a list entry keyed by that
 * name, whose Hashtable carries it under "assemblyName". The list is handed to PluginLoader
 * together with the form and a LoginItem. After loading, every loaded add-in is asked to register
 * its state listeners, and then the form's message loop runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using CatChecker.Library;
using CatChecker.PluginLibrary;

namespace CatChecker.PluginHost
{
    /// <summary>
    /// Example host: loads the add-ins named on the command line into one window.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Form                  frm     = new Form();
            List<DictionaryEntry> plugins = new List<DictionaryEntry>();

            frm.Text = "Plugin Host";
            foreach (string name in args)
            {
                Hashtable ht = new Hashtable();
                ht["assemblyName"] = name;
                plugins.Add(new DictionaryEntry(name, ht));
            }

            PluginLoader loader    = new PluginLoader();
            loader.parentContainer = frm;
            loader.loginItem       = new LoginItem();
            loader.pluginsToLoad   = plugins;
            loader.loadPlugins();

            // This runs only after loadPlugins has filled pluginInstances, so an add-in can look
            // up another add-in by name when it registers its listeners.
            foreach (string name in loader.pluginInstances.Keys)
            {
                ((PluginDescriptor)loader.pluginInstances[name]).getPlugin(name).registerTestStateListener();
            }

            // Blocks until the form is closed.
            Application.Run(frm);
        }
    }
}
