using System;
using Microsoft.Office.Interop.Word;
using Telbeno.Lmo.Common;

namespace Telbeno.Lmo.CommunicationModel
{
    /// <summary>
    /// Singleton class
    /// </summary>
    public class OfficePaneService : IOfficePaneService
    {
        #region private Member
        /// <summary>
        /// Created lazily without a lock, so two threads reaching Current first could each build an
        /// instance.
        /// </summary>
        static OfficePaneService _current;
        #endregion

        #region public property and methods
        public static OfficePaneService Current
        {
            get
            {
                if (_current == null)
                {
                    _current = new OfficePaneService();
                }
                return _current;
            }
        }

        /// <summary>
        /// Thi is handler to call when customPane needs to be shown for a handler
        /// </summary>

        public Action<object, string, object, object[]> OnExecuteHandler { get; set; }

        /// <summary>
        /// This handler will return back an object synchronously after excecution of the task
        /// </summary>
        public Func<object, string, object, object[], object> OnSyncExecuteHandler { get; set; }

        /// <summary>
        /// Left-pane counterparts of the right-pane handlers; each stays null until the host
        /// assigns it.
        /// </summary>
        public Action<object, string, object, object[]> OnLeftPaneExecuteHandler { get; set; }

        public Func<object, string, object, object[], object> OnLeftPaneSyncExecuteHandler { get; set; }
        #endregion
        /// <summary>
        /// This is an async call invoked when we want to show the right customPane
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="methodName"></param>
        /// <param name="addIn"></param>
        /// <param name="args"></param>
        public void Execute(Document doc, string methodName, object addIn, object[] args)
        {
            if (OnExecuteHandler != null)
            {
                OnExecuteHandler(doc, methodName, addIn, args);
            }
        }

        /// <summary>
        /// This is an async call invoked when we want to show the left customPane
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="methodName"></param>
        /// <param name="addIn"></param>
        /// <param name="args"></param>
        public void ExecuteLeft(Document doc, string methodName, object addIn, object[] args)
        {
            if (OnLeftPaneExecuteHandler != null)
            {
                OnLeftPaneExecuteHandler(doc, methodName, addIn, args);
            }
        }

        /// <summary>
        /// Returns null both when no handler is assigned and when the handler itself returns null;
        /// callers cannot tell these apart.
        /// </summary>
        public object ExecuteLeftSynchronous(Document doc, string methodName, object addIn, object[] args)
        {
            object result = null;
            if (OnLeftPaneSyncExecuteHandler != null)
            {
                result = OnLeftPaneSyncExecuteHandler(doc, methodName, addIn, args);
            }
            return result;
        }

        /// <summary>
        /// Invoke right customPane and return object synchronously after execution
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="methodName"></param>
        /// <param name="addIn"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public object ExecuteSynchronous(Document doc, string methodName, object addIn, object[] args)
        {
            object result = null;
            if (OnSyncExecuteHandler != null)
            {
                result = OnSyncExecuteHandler(doc, methodName, addIn, args);
            }
            return result;
        }

        #region IOfficePaneService Members
        /// <summary>
        /// WCF makes an instance per session; each call is handed to the handlers of Current.
        /// </summary>
        IntPtr IOfficePaneService.GetWindow(IntPtr parent, string pipeName, ApplicationType appType)
        {
            // The caller sends its own pipe name so that this side can reply.
            Mediator.Current.RegisterViewerType(pipeName, appType);
            object handle = null;
            if (Current.OnSyncExecuteHandler != null)
            {
                handle = Current.OnSyncExecuteHandler(parent, "GetWindow", null, new object[] { pipeName, appType });
            }
            return handle == null ? IntPtr.Zero : (IntPtr)handle;
        }

        void IOfficePaneService.Execute(IntPtr customPaneHandle, string methodName, object addIn, object[] args)
        {
            if (Current.OnExecuteHandler != null)
            {
                Current.OnExecuteHandler(customPaneHandle, methodName, addIn, args);
            }
        }

        object IOfficePaneService.ExecuteSynchronous(IntPtr customPaneHandle, string methodName, object addIn, object[] args)
        {
            object result = null;
            if (Current.OnSyncExecuteHandler != null)
            {
                result = Current.OnSyncExecuteHandler(customPaneHandle, methodName, addIn, args);
            }
            return result;
        }
        #endregion
    }
}
