/*
 * Tests OfficePaneService both through its contract and through Current. Contract calls on a
 * separate instance must reach Current's handlers with their arguments unchanged. Current must
 * send right and left pane calls to their own handlers, and synchronous calls must return whatever
 * the synchronous handler returns. Dispose clears all four static handlers after each test.
 */
using System;
using Telbeno.Lmo.Common;
using Xunit;

namespace Telbeno.Lmo.CommunicationModel.Tests
{
    public class OfficePaneServiceTests : IDisposable
    {
        public void Dispose()
        {
            OfficePaneService.Current.OnExecuteHandler = null;
            OfficePaneService.Current.OnSyncExecuteHandler = null;
            OfficePaneService.Current.OnLeftPaneExecuteHandler = null;
            OfficePaneService.Current.OnLeftPaneSyncExecuteHandler = null;
        }

        [Fact]
        public void Contract_HandsCallsToCurrentsHandlers()
        {
            IOfficePaneService service = new OfficePaneService();
            var handle = new IntPtr(42);
            var args = new object[] { "cite" };
            object[] received = null;
            // The synchronous handler is not set yet, so GetWindow gives IntPtr.Zero.
            Assert.Equal(IntPtr.Zero, service.GetWindow(handle, "viewer", ApplicationType.TaskPane));

            OfficePaneService.Current.OnExecuteHandler = (pane, methodName, addIn, arguments) => received = new[] { pane, methodName, addIn, arguments };
            // Answers GetWindow with a handle of 7 and echoes the inputs of any other call, so the
            // test can see that all four values arrive unchanged.
            OfficePaneService.Current.OnSyncExecuteHandler = (pane, methodName, addIn, arguments) =>
                methodName == "GetWindow" ? (object)new IntPtr(7) : new[] { pane, methodName, addIn, arguments };

            service.Execute(handle, "Show", "addIn", args);
            // The array holds the same args instance, so this compares by element.
            Assert.Equal(new object[] { handle, "Show", "addIn", args }, received);
            Assert.Equal(new object[] { handle, "Find", "addIn", args }, service.ExecuteSynchronous(handle, "Find", "addIn", args));
            // GetWindow must return the handler's result and record the viewer's type with
            // Mediator.Current, which the next line reads back.
            Assert.Equal(new IntPtr(7), service.GetWindow(handle, "viewer", ApplicationType.ResearchBrowser));
            Assert.Equal(ApplicationType.ResearchBrowser, Mediator.Current.GetAppType("viewer"));
        }

        [Fact]
        public void Current_DispatchesRightAndLeftPaneCallsToTheirOwnHandlers()
        {
            var service = OfficePaneService.Current;
            string right = null;
            string left = null;
            service.OnExecuteHandler = (doc, methodName, addIn, args) => right = methodName;
            service.OnLeftPaneExecuteHandler = (doc, methodName, addIn, args) => left = methodName;

            // Null document, add-in and arguments are accepted, and the handlers record only the
            // method name.
            service.Execute(null, "ShowRight", null, null);
            service.ExecuteLeft(null, "ShowLeft", null, null);

            Assert.Equal("ShowRight", right);
            Assert.Equal("ShowLeft", left);
        }

        [Fact]
        public void Current_ReturnsTheSynchronousHandlersResults()
        {
            var service = OfficePaneService.Current;
            // With no synchronous handlers set, both synchronous calls return null.
            Assert.Null(service.ExecuteSynchronous(null, "Find", null, null));
            Assert.Null(service.ExecuteLeftSynchronous(null, "Find", null, null));

            service.OnSyncExecuteHandler = (doc, methodName, addIn, args) => "right " + methodName;
            service.OnLeftPaneSyncExecuteHandler = (doc, methodName, addIn, args) => "left " + methodName;

            Assert.Equal("right Find", service.ExecuteSynchronous(null, "Find", null, null));
            Assert.Equal("left Find", service.ExecuteLeftSynchronous(null, "Find", null, null));
        }
    }
}
