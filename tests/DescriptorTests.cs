/*
 * Covers the callback each add-in receives. State listeners are told only when the state really
 * changes, detail listeners are told on every setDetail, a listener can watch another add-in, and
 * a removal handle removes only its own listener. xUnit creates a new instance per test, so the
 * constructor gives each test freshly loaded Alpha and Beta with no listeners from earlier tests.
 */
using System;
using System.Collections.Generic;
using Xunit;

using CatChecker.Library;

namespace CatChecker.PluginLibrary.Tests
{
    public class DescriptorTests
    {
        private class Recorder : IStateChange, IDetailChange
        {
            public readonly List<string> calls = new List<string>();
            /// <summary>
            /// Records the change as "old&gt;new" using the enum names, for example
            /// "VIEW_GRAY&gt;VIEW_GREEN".
            /// </summary>
            public void OnStateChange(StateViewer.state oldState, StateViewer.state newState) { calls.Add(oldState + ">" + newState); }
            /// <summary>
            /// A null old detail formats as empty, so the first detail "a" is recorded as "&gt;a".
            /// </summary>
            public void OnDetailChange(object oldDetail, object newDetail)                 { calls.Add(oldDetail + ">" + newDetail); }
        }

        private class Thrower : IStateChange
        {
            public void OnStateChange(StateViewer.state oldState, StateViewer.state newState) { throw new InvalidOperationException(); }
        }

        private readonly TestPlugin m_alpha;
        private readonly TestPlugin m_beta;

        public DescriptorTests()
        {
            PluginLoader loader = Addins.load(new List<string>(), "Alpha", "Beta");
            m_alpha = Addins.plugin(loader, "Alpha");
            m_beta  = Addins.plugin(loader, "Beta");
        }

        [Fact]
        public void setStateTellsListenersOnlyOnARealChange()
        {
            Recorder recorder = new Recorder();
            // The throwing listener is registered first. The recorder below must still receive
            // both changes, and setState must not pass the exception on.
            m_alpha.callback.registerStateListener(m_alpha, new Thrower());
            // Registered through Beta's callback but on Alpha, so Alpha's changes are the ones
            // recorded.
            m_beta.callback.registerStateListener(m_alpha, recorder);

            m_alpha.callback.setState(StateViewer.state.VIEW_GREEN);
            // Setting the same state again makes no change, so no listener is called.
            m_alpha.callback.setState(StateViewer.state.VIEW_GREEN);
            m_alpha.callback.setState(StateViewer.state.VIEW_GRAY);

            Assert.Equal(new string[] { "VIEW_GRAY>VIEW_GREEN", "VIEW_GREEN>VIEW_GRAY" }, recorder.calls);
            Assert.Equal(StateViewer.state.VIEW_GRAY, m_alpha.callback.getState());
            // Beta never changed, so its state stays gray, separate from Alpha's.
            Assert.Equal(StateViewer.state.VIEW_GRAY, m_beta.state);
        }

        [Fact]
        public void runTriggerResetsDestinationOnGreenAndYellow()
        {
            // Alpha is the source and Beta the destination. Traced: green resets Beta, yellow
            // resets Beta, and gray does not, giving 2 resets of Beta and none of Alpha.
            m_alpha.callback.registerStateListener(m_alpha, new RunTriggerStateListener(m_alpha, m_beta));

            m_alpha.callback.setState(StateViewer.state.VIEW_GREEN);
            m_alpha.callback.setState(StateViewer.state.VIEW_YELLOW);
            m_alpha.callback.setState(StateViewer.state.VIEW_GRAY);

            Assert.Equal(2, m_beta.resetCount);
            Assert.Equal(0, m_alpha.resetCount);
        }

        [Fact]
        public void detailListenerOnAnotherAddin()
        {
            Recorder recorder = new Recorder();
            // getPlugin("Beta") gives Beta's add-in, so this listener watches Beta. The returned
            // handle is what removal takes.
            object handle = m_alpha.callback.registerDetailListener(m_alpha.callback.getPlugin("Beta"), recorder);

            m_beta.callback.setDetail("a");
            m_beta.callback.setDetail("a");
            m_alpha.callback.setDetail("x");
            // Unlike state, the repeated "a" is reported as "a>a". Alpha's own detail is not
            // reported because the listener watches Beta.
            Assert.Equal(new string[] { ">a", "a>a" }, recorder.calls);

            // A handle that was never returned removes nothing and gives false.
            Assert.False(m_alpha.callback.removeDetailListener(m_beta, "no handle"));
            Assert.True(m_alpha.callback.removeDetailListener(m_beta, handle));
            m_beta.callback.setDetail("b");
            // After removal, Beta's change to "b" adds no record.
            Assert.Equal(2, recorder.calls.Count);

            // Registering on a null add-in returns no handle.
            Assert.Null(m_alpha.callback.registerDetailListener(null, recorder));
            // A valid handle still fails for an add-in that was never loaded.
            Assert.False(m_alpha.callback.removeDetailListener(new TestPlugin("Gamma", false), handle));
        }

        [Fact]
        public void stateListenerOnAnotherAddin()
        {
            Recorder first  = new Recorder();
            Recorder second = new Recorder();
            object handle = m_alpha.callback.registerStateListener(m_beta, first);
            m_alpha.callback.registerStateListener(m_beta, second);

            m_beta.callback.setState(StateViewer.state.VIEW_YELLOW);
            m_alpha.callback.setState(StateViewer.state.VIEW_GREEN);
            // Beta's change reaches both listeners. Alpha's change reaches neither, because both
            // watch Beta.
            Assert.Single(first.calls);
            Assert.Single(second.calls);

            Assert.False(m_alpha.callback.removeStateListener(m_beta, "no handle"));
            Assert.True(m_alpha.callback.removeStateListener(m_beta, handle));
            m_beta.callback.setState(StateViewer.state.VIEW_GREEN);
            Assert.Single(first.calls);
            // Only the removed listener stops. The second now holds the yellow change and the
            // green one.
            Assert.Equal(2, second.calls.Count);
            Assert.False(m_alpha.callback.removeStateListener(null, handle));
        }
    }
}
