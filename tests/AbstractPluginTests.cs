/*
 * Exercises behaviour that AbstractPlugin gives every add-in, through a TestPlugin that was never
 * started. resetUI on a form must reach controls nested two panels deep and clear each kind it
 * knows. The finished event must be safe to raise with no handler attached.
 */
using System.Windows.Forms;
using Xunit;

using CatChecker.Library;

namespace CatChecker.PluginLibrary.Tests
{
    public class AbstractPluginTests
    {
        [Fact]
        public void resetUIClearsEachKnownControlAlsoNested()
        {
            Form            form   = new Form();
            Panel           outer  = new Panel();
            Panel           inner  = new Panel();
            ReadOnlyTextBox text   = new ReadOnlyTextBox();
            StateViewer     viewer = new StateViewer();
            ListView        list   = new ListView();
            DataGridView    grid   = new DataGridView();
            ListBox         box    = new ListBox();
            StateTabControl tabs   = new StateTabControl();
            // A plain TextBox serves as the control case: only ReadOnlyTextBox contents are
            // emptied.
            TextBox         plain  = new TextBox();

            text.Text     = "x";
            plain.Text    = "kept";
            viewer.status = StateViewer.state.VIEW_GREEN;
            list.Items.Add("x");
            grid.DataSource = new string[] { "x" };
            box.Items.Add("x");
            tabs.TabPages.Add(new TabPage("a"));
            tabs.TabPages.Add(new TabPage("b"));
            // Both tabs start yellow, so a reset to gray (index 0) is visible.
            tabs.setAllTabStates(StateViewer.state.VIEW_YELLOW);

            form.Controls.Add(outer);
            outer.Controls.AddRange(new Control[] { text, tabs, inner });
            // Putting these inside a second panel checks that the reset recurses into nested
            // containers.
            inner.Controls.AddRange(new Control[] { viewer, list, grid, box, plain });

            // The plug-in has no callback, so resetUI must not depend on Start having run.
            new TestPlugin("Alpha", false).resetUI(form);

            Assert.Equal("", text.Text);
            Assert.Equal("kept", plain.Text);
            Assert.Equal(StateViewer.state.VIEW_GRAY, viewer.status);
            Assert.Empty(list.Items);
            // The grid counts as cleared when its DataSource is null, not when its rows are
            // emptied.
            Assert.Null(grid.DataSource);
            Assert.Empty(box.Items);
            foreach (TabPage page in tabs.TabPages)
                Assert.Equal((int)StateViewer.state.VIEW_GRAY, page.ImageIndex);
        }

        [Fact]
        public void finishedEventCallsTheHandlerIfAny()
        {
            TestPlugin plugin = new TestPlugin("Alpha", false);
            // Raised once before any handler is attached: the call must not throw. The count below
            // then shows that this raise reached no handler that was added later.
            plugin.triggerOverallFinishedEvent();

            int calls = 0;
            plugin.OverallFinished += delegate { calls++; };
            plugin.triggerOverallFinishedEvent();
            Assert.Equal(1, calls);
        }
    }
}
