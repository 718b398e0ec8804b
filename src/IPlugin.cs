/*
 * Contract that each loadable plugin implements. The loader calls Start with the callback, host
 * form and login item by reference, then calls initUI. StateChanged reports the plugin together
 * with its new state.
 */
using System.Windows.Forms;

using CatChecker.Library;

namespace CatChecker.PluginLibrary
{
    public delegate void StateChangedEventHandler(IPlugin plugin, StateViewer.state state);
    

    public interface IPlugin
    {
        void                        Start(ICallback callback, ref Form frm, ref LoginItem id);
        void                        initUI();
        void                        resetUI();

        string                      name           { get;                }
        string                      description    { get;                }
        event                       StateChangedEventHandler StateChanged;

        StateViewer.state           state          { get;                }
        IPluginControl              control        { get; set;           }

        void                        registerTestStateListener();
    }
}
