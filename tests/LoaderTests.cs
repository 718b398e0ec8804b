/*
 * Runs PluginLoader through Addins against compiled DLLs. A clean load must show no window, start
 * and initialise each add-in once with the host's form and login, and let add-ins find each other
 * by name. Each fault case must produce exactly one window with the expected caption, while the
 * add-ins around it still load.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace CatChecker.PluginLibrary.Tests
{
    public class LoaderTests
    {
        [Fact]
        public void loadsAndStartsEachAddin()
        {
            List<string> captions = new List<string>();
            PluginLoader loader   = Addins.load(captions, "Alpha", "Beta");

            Assert.Empty(captions);
            Assert.Equal(2, loader.pluginInstances.Count);
            TestPlugin alpha = Addins.plugin(loader, "Alpha");
            TestPlugin beta  = Addins.plugin(loader, "Beta");

            // The descriptor stored in pluginInstances is the same object passed to Start as the
            // callback.
            Assert.Same(loader.pluginInstances["Alpha"], alpha.callback);
            Assert.Same(loader.pluginInstances["Beta"], beta.callback);
            Assert.Same(Addins.host, alpha.form);
            Assert.Same(Addins.login, beta.login);
            Assert.Equal(1, alpha.initCount);
            Assert.Equal(1, beta.initCount);

            // Each callback resolves other loaded add-ins by name and returns null for an unknown
            // name.
            Assert.Same(beta, alpha.callback.getPlugin("Beta"));
            Assert.Same(alpha, beta.callback.getPlugin("Alpha"));
            Assert.Null(alpha.callback.getPlugin("Gamma"));
        }

        [Fact]
        public void reportsEachFaultAndLoadsTheRest()
        {
            string load  = "Dll Lade Fehler";
            string start = "Plugin Start-Fehler";
            // Each case pairs an assembly name with the caption expected for its fault. The first
            // caption variable is expected for load faults, the second only for an add-in whose
            // Start throws.
            string[][] cases = {
                new string[] { "Missing", load },       // no DLL
                new string[] { "Garbage", load },       // no assembly
                new string[] { "Orphan",  load },       // a dependency is missing
                new string[] { "Twin",    load },       // a second add-in named Alpha
                new string[] { "Broken",  start },      // Start throws
            };

            foreach (string[] c in cases)
            {
                List<string> captions = new List<string>();
                // The faulty entry sits between two good ones, so loading must go on past it.
                PluginLoader loader   = Addins.load(captions, "Alpha", c[0], "Beta");

                Assert.Equal(new string[] { c[1] }, captions);
                // Keys are sorted because their order is not what is checked. For Twin this also
                // shows that only one Alpha is kept.
                Assert.Equal(new string[] { "Alpha", "Beta" }, loader.pluginInstances.Keys.Cast<string>().OrderBy(k => k));
            }

            List<string> none = new List<string>();
            // With no list at all, nothing loads and exactly one load-error window is shown.
            Assert.Empty(Addins.load(none, null).pluginInstances);
            Assert.Equal(new string[] { load }, none);
        }
    }
}
