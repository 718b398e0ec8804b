/*
 * TestPlugin implements IPlugin by recording what it is given: the Start arguments and the number
 * of initUI and resetUI calls. Addins compiles small DLLs from source, each with a class deriving
 * from TestPlugin, into one temporary folder per process. The folder is built on first use. load
 * then configures a PluginLoader as a host would, pointed at that folder. While loading runs, a
 * timer closes every window the loader opens and records its caption, so faults can be checked
 * without a user.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.CSharp;
using Xunit;

using CatChecker.Library;
using CatChecker.PluginLibrary;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CatChecker.PluginLibrary.Tests
{
    /// <summary>
    /// The add-in class that the DLLs built by Addins derive from; it records how the loader used it.
    /// </summary>
    public class TestPlugin : AbstractPlugin, IPlugin
    {
        private readonly string m_name;
        private readonly bool   m_throws;

        /// <summary>
        /// These public fields are filled by Start and stay null if Start throws or is never
        /// called.
        /// </summary>
        public ICallback callback;
        public Form      form;
        public LoginItem login;
        /// <summary>
        /// initCount and resetCount count calls, so a test can check that the loader called initUI
        /// exactly once.
        /// </summary>
        public int       initCount;
        public int       resetCount;

        public TestPlugin(string name, bool throws)
        {
            m_name   = name;
            m_throws = throws;
        }

        public void Start(ICallback cb, ref Form frm, ref LoginItem id)
        {
            // Throws before anything is recorded, so a failed start leaves callback, form and
            // login null.
            if (m_throws) throw new InvalidOperationException("Start");
            callback = cb;
            form     = frm;
            login    = id;
        }

        public void initUI()                 { initCount++; }
        public void resetUI()                { resetCount++; }
        public string name                   { get { return m_name; } }
        public string description            { get { return m_name; } }
        /// <summary>
        /// The empty accessors drop every subscriber, so StateChanged never fires.
        /// </summary>
        public event StateChangedEventHandler StateChanged { add { } remove { } }
        /// <summary>
        /// Throws if read before Start, since callback is still null then.
        /// </summary>
        public StateViewer.state state       { get { return callback.getState(); } }
        public IPluginControl control        { get; set; }
        public void registerTestStateListener() { }
    }

    /// <summary>
    /// Builds add-in DLLs into a plug-in folder and loads them as a host does, closing and
    /// recording the loader's message boxes.
    /// </summary>
    public static class Addins
    {
        /// <summary>
        /// A single host form and LoginItem are shared by every load, so tests can check that an
        /// add-in received these exact instances.
        /// </summary>
        public static readonly Form      host  = new Form();
        public static readonly LoginItem login = new LoginItem();
        private static string            s_folder;

        private static string folder()
        {
            // The folder and its DLLs are built on the first call and reused afterwards. s_folder
            // is set before the builds because build and compile write into it.
            if (s_folder != null) return s_folder;
            // The trailing separator lets later paths be formed by plain concatenation, for
            // example s_folder + "garbage.dll".
            s_folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(s_folder);
            // assembly name, plug-in name, Start throws
            build("Alpha", "Alpha", false);
            build("Beta",  "Beta",  false);
            // The assembly is named Twin, but its add-in reports the name Alpha, giving a second
            // add-in with the same name.
            build("Twin",  "Alpha", false);
            build("Broken", "Broken", true);
            // A file with a .dll name that is not an assembly.
            File.WriteAllText(s_folder + "garbage.dll", "no assembly");
            // an add-in whose exported class derives from a DLL missing from the plug-in folder
            string dep = Path.GetTempPath() + "dep" + Guid.NewGuid().ToString("N") + ".dll";
            compile(dep, "public class Dep { }");
            compile(s_folder + "orphan.dll", "namespace CatChecker.PluginOrphan { public class Plugin : Dep { } }", dep);
            return s_folder;
        }

        private static void build(string assemblyName, string name, bool throws)
        {
            // For assemblyName "Twin" and name "Alpha", this yields namespace
            // CatChecker.PluginTwin with class Plugin, whose constructor calls base("Alpha",
            // false).
            string code = "namespace CatChecker.Plugin" + assemblyName + " { public class Plugin : " + typeof(TestPlugin).FullName
                        + " { public Plugin() : base(\"" + name + "\", " + (throws ? "true" : "false") + ") { } } }";
            // The file name is lowercased, so "Alpha" becomes alpha.dll. The references give the
            // generated code IPlugin's assembly, TestPlugin's assembly and Windows Forms.
            compile(s_folder + assemblyName.ToLower() + ".dll", code,
                    typeof(IPlugin).Assembly.Location, typeof(TestPlugin).Assembly.Location, "System.Windows.Forms.dll");
        }

        private static void compile(string path, string code, params string[] references)
        {
            // CompilerParameters takes the references and the output file path, so the DLL is
            // written straight to path.
            CompilerResults r = new CSharpCodeProvider().CompileAssemblyFromSource(new CompilerParameters(references, path), code);
            // The failure message is the output path, which shows which DLL did not compile.
            Assert.False(r.Errors.HasErrors, path);
        }

        /// <summary>
        /// Loads the named add-ins (null: no list) and returns the loader; captions gets the
        /// caption of each message box shown.
        /// </summary>
        public static PluginLoader load(List<string> captions, params string[] assemblyNames)
        {
            PluginLoader loader = new PluginLoader();
            loader.pluginDirectory = folder();
            loader.parentContainer = host;
            loader.loginItem       = login;
            // A null list leaves pluginsToLoad unset. LoaderTests expects one load-error caption
            // in that case.
            if (assemblyNames != null)
            {
                loader.pluginsToLoad = new List<DictionaryEntry>();
                foreach (string assemblyName in assemblyNames)
                {
                    Hashtable ht = new Hashtable();
                    ht["assemblyName"] = assemblyName;
                    loader.pluginsToLoad.Add(new DictionaryEntry(assemblyName, ht));
                }
            }

            // A Windows Forms timer ticks only while messages are pumped on this thread. A window
            // the loader shows modally during loadPlugins pumps them, so the handler can close
            // that window and loading continues.
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                // The forms are copied first because closing one changes Application.OpenForms
                // during the loop.
                foreach (Form f in new ArrayList(Application.OpenForms))
                {
                    if (f == host) continue;
                    captions.Add(f.Text);
                    f.Close();
                }
            };
            timer.Start();
            loader.loadPlugins();
            // Stops the timer so it cannot tick during a later load.
            timer.Dispose();
            return loader;
        }

        public static TestPlugin plugin(PluginLoader loader, string name)
        {
            // pluginInstances maps an add-in name to its PluginDescriptor. The cast to TestPlugin
            // holds for every DLL that build produces.
            return (TestPlugin)((PluginDescriptor)loader.pluginInstances[name]).getPlugin(name);
        }
    }
}
