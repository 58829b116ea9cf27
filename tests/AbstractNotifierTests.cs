/*
 * Tests AbstractNotifier through a subclass that exposes its protected Execute and ExecuteLeft.
 * The tests check three things: reading Document blocks until one is set, both calls reach
 * OfficePaneService.Current's right and left handlers with the notifier's document, and
 * authentication failures propagate while other exceptions are only traced. Dispose clears those
 * static handlers after each test, because every test sets them on the same shared service.
 */
using System;
using System.Threading;
using Microsoft.Office.Interop.Word;
using Telbeno.Lmo.ExceptionHandler;
using Xunit;

namespace Telbeno.Lmo.CommunicationModel.Tests
{
    public class AbstractNotifierTests : IDisposable
    {
        class TestDocument : Document
        {
        }

        class TestNotifier : AbstractNotifier
        {
            public void Show(string methodName)
            {
                // Passes null arguments, which the handlers in these tests never read.
                Execute(Document, methodName, this, null);
            }

            public void ShowLeft(string methodName)
            {
                ExecuteLeft(Document, methodName, this, null);
            }
        }

        /// <summary>
        /// This notifier already has a document, so its calls never wait on the Document getter.
        /// </summary>
        readonly TestNotifier _notifier = new TestNotifier { Document = new TestDocument() };

        public void Dispose()
        {
            OfficePaneService.Current.OnExecuteHandler = null;
            OfficePaneService.Current.OnLeftPaneExecuteHandler = null;
        }

        [Fact]
        public void Document_WaitsUntilADocumentIsSet()
        {
            var notifier = new TestNotifier();
            Document read = null;
            var reader = new Thread(() => read = notifier.Document);
            reader.Start();
            // A Join that times out after 200 ms shows that the reader is still blocked inside the
            // getter.
            Assert.False(reader.Join(200));

            var document = new TestDocument();
            notifier.Document = document;
            Assert.True(reader.Join(5000));
            Assert.Same(document, read);

            // Clearing the document must leave CustomPaneManualResetEvent unsignalled, so a later
            // read would wait again.
            notifier.Document = null;
            Assert.False(notifier.CustomPaneManualResetEvent.WaitOne(0));
        }

        [Fact]
        public void Execute_GoesThroughOfficePaneService()
        {
            object right = null;
            object left = null;
            OfficePaneService.Current.OnExecuteHandler = (doc, methodName, addIn, args) => right = doc;
            OfficePaneService.Current.OnLeftPaneExecuteHandler = (doc, methodName, addIn, args) => left = doc;

            _notifier.Show("ShowRight");
            _notifier.ShowLeft("ShowLeft");

            Assert.Same(_notifier.Document, right);
            Assert.Same(_notifier.Document, left);
        }

        [Fact]
        public void Execute_RethrowsAuthenticationFailuresAndLogsOtherErrors()
        {
            OfficePaneService.Current.OnExecuteHandler = (doc, methodName, addIn, args) => { throw new TelbenoAuthenticationException(); };
            Assert.Throws<TelbenoAuthenticationException>(() => _notifier.Show("ShowRight"));

            OfficePaneService.Current.OnExecuteHandler = (doc, methodName, addIn, args) => { throw new InvalidOperationException("pane gone"); };
            // Show must not throw here; the error is expected only as the message text captured
            // from the trace.
            using (var listener = new RecordingTraceListener())
            {
                _notifier.Show("ShowRight");
                Assert.Contains("pane gone", listener.Text);
            }
        }
    }
}
