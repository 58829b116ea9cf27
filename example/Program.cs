/*
 * Runs the library from a console as the add-in would. It first reads the mediator's pipe name and
 * puts console handlers on OfficePaneService.Current for right and left pane calls. It then sends
 * a left pane call through a notifier subclass and a right pane call through a separate service
 * object, so both reach those handlers. Last, it prints page data and an entity type check for the
 * two arguments and disposes the mediator.
 */
using System;
using Microsoft.Office.Interop.Word;

namespace Telbeno.Lmo.CommunicationModel.Example
{
    /// <summary>
    /// Uses the library as the add-in would: hosts the pane service, sends calls to the panes and
    /// reads the pane configuration. Arguments: a page id and an entity type name.
    /// </summary>
    class Program
    {
        class ExampleDocument : Document
        {
        }

        /// <summary>
        /// Exposes the protected ExecuteLeft so the example can send a left pane call with its own
        /// arguments.
        /// </summary>
        class ExampleNotifier : AbstractNotifier
        {
            public void ShowLeft(string methodName, object[] args)
            {
                ExecuteLeft(Document, methodName, this, args);
            }
        }

        static void Main(string[] args)
        {
            var mediator = Mediator.Current;
            Console.WriteLine("Pane service hosted on pipe " + mediator.CurrentReceiverPipeName);

            // The handlers are set before any call is sent, so the calls below are printed.
            OfficePaneService.Current.OnExecuteHandler = (pane, methodName, addIn, arguments) =>
                Console.WriteLine("Right pane {0}: {1}({2}) from {3}", pane, methodName, string.Join(", ", arguments), addIn);
            OfficePaneService.Current.OnLeftPaneExecuteHandler = (doc, methodName, addIn, arguments) =>
                Console.WriteLine("Left pane {0}: {1}({2}) from {3}", doc, methodName, string.Join(", ", arguments), addIn);

            // The document is set in the initializer because, as the tests show, reading Document
            // blocks until one is set.
            var notifier = new ExampleNotifier { Document = new ExampleDocument() };
            notifier.ShowLeft("ShowCitations", new object[] { "Smith v. Jones" });

            IOfficePaneService service = new OfficePaneService();
            // A new service object is used here rather than Current, and the contract still hands
            // the call to Current's right pane handler.
            service.Execute(new IntPtr(1), "ShowAnalysis", "contract", new object[] { "analysis" });

            Console.WriteLine("Page {0}: {1}", args[0], CommunicationHelper.ResolveNewPageData(args[0]));
            Console.WriteLine("{0} is {1}a valid entity type", args[1], CommunicationHelper.IsValidEntityType(args[1]) ? "" : "not ");

            // Disposes the static mediator once nothing else is sent.
            mediator.Dispose();
        }
    }
}
