/*
 * Properties a plugin's UI control exposes: its callback, host form and configuration parser.
 */
using System.Windows.Forms;

using CatChecker.Library;

namespace CatChecker.PluginLibrary
{
    public interface IPluginControl
    {
        CatChecker.PluginLibrary.ICallback myPlugin { get; set; }
        System.Windows.Forms.Form parentContainer { get; set; }
        XMLConfParser conf { get; set; }
    }
}
