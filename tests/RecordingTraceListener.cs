/*
 * Captures trace output in memory so tests can check what was logged. The constructor adds the
 * listener to Trace.Listeners and Dispose removes it, so recording lasts only for a using block.
 * Text returns everything written so far.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace Telbeno.Lmo.CommunicationModel.Tests
{
    /// <summary>
    /// Records what is written to the trace while it is in use.
    /// </summary>
    class RecordingTraceListener : TraceListener
    {
        readonly StringBuilder _text = new StringBuilder();

        public RecordingTraceListener()
        {
            // Registering in the constructor means output is captured as soon as the listener
            // exists.
            Trace.Listeners.Add(this);
        }

        public string Text
        {
            get { return _text.ToString(); }
        }

        public override void Write(string message)
        {
            _text.Append(message);
        }

        public override void WriteLine(string message)
        {
            _text.AppendLine(message);
        }

        /// <summary>
        /// Removes the listener so that later tests' trace output is not appended here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Trace.Listeners.Remove(this);
            base.Dispose(disposing);
        }
    }
}
