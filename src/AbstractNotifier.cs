/*
 * Holds the Word document, pane manager, app id and context for a notifier, and forwards pane
 * calls to the shared OfficePaneService. Reading Document blocks the calling thread until a
 * non-null document has been assigned, using a manual-reset event and a lock. Execute and
 * ExecuteLeft send a call to the right or left pane. An authentication failure is rethrown as a
 * new TelbenoAuthenticationException, and any other exception is logged and swallowed.
 */
using Microsoft.Office.Interop.Word;
using System;
using System.Threading;
using Telbeno.Lmo.Common;
using Telbeno.Lmo.ExceptionHandler;
using Telbeno.Lmo.Logger;

namespace Telbeno.Lmo.CommunicationModel
{

    public abstract class AbstractNotifier
    {
        #region Private Properties

        private Document _doc;
        /// <summary>
        /// This lock is static, so every notifier instance shares it, across all subclasses.
        /// </summary>
        private static readonly object _customPaneHandleLocker = new object();
        private IPaneManager _paneMgr;
        /// <summary>
        /// The event starts unsignaled, so the Document getter waits until a non-null document is
        /// set.
        /// </summary>
        private readonly ManualResetEvent _customPaneManualResetEvent = new ManualResetEvent(false);
        #endregion

        #region Public Properties

        public IntPtr WpfHandle { get; set; }

        public ManualResetEvent CustomPaneManualResetEvent
        {
            get { return _customPaneManualResetEvent; }
        }

        public Document Document
        {
            get
            {
                this.CustomPaneManualResetEvent.WaitOne(); lock (_customPaneHandleLocker) { return _doc; } }
            set
            {
                lock (_customPaneHandleLocker)
                {
                    _doc = value;
                    // Assigning null resets the event, so later reads of Document block again
                    // until a new document arrives.
                    if (value == null)
                    {
                        CustomPaneManualResetEvent.Reset();
                    }
                    else
                    {
                        CustomPaneManualResetEvent.Set();
                    }
                }
            }
        }

        public IPaneManager PaneMgr
        {
            get
            {
                return _paneMgr;
            }
            set { _paneMgr = value; }
        }

        public string AppId { get; set; }

        public static IPaneNotifierManager PaneNotifierManager
        {
            get { return Telbeno.LMO.Manager.Client.PaneNotifierManager.Current; }
        }
        public Context Context { get; set; }

        #endregion



        protected void Execute(Document doc, string methodName, object source, object[] args)
        {
            try
            {
                OfficePaneService.Current.Execute(doc, methodName, source, args);
            }
            catch (TelbenoAuthenticationException)
            {
                // Callers get a new authentication exception rather than the original one.
                throw new TelbenoAuthenticationException();
            }
            catch (Exception ex)
            {
                AddInTrace.WriteException(ex);
            }
        }

        protected void ExecuteLeft(Document doc, string methodName, object source, object[] args)
        {
            try
            {
                OfficePaneService.Current.ExecuteLeft(doc, methodName, source, args);
            }
            catch (TelbenoAuthenticationException)
            {
                throw new TelbenoAuthenticationException();
            }
            catch (Exception ex)
            {
                AddInTrace.WriteException(ex);
            }
        }
    }
}
