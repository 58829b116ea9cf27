/*
 * Defines the session-based contract that the caller and the pane process use over named pipes.
 * One operation obtains a window handle, and two operations invoke a named method with arguments:
 * one returns without waiting, the other waits for a result. The known-type list lets the
 * serializer carry the listed types inside the object-typed parameters and return value.
 */
using System;
using System.ServiceModel;
using Telbeno.Lmo.Common;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml.Linq;

namespace Telbeno.Lmo.CommunicationModel
{
    /// <summary>
    /// SessionMode.Required makes any binding used with this contract support sessions; the named
    /// pipe binding used by Mediator does.
    /// </summary>
    [ServiceContract(Namespace = "http://www.microsoft.com/ln",
       SessionMode = SessionMode.Required)]
    [ServiceKnownType(typeof(Offset))]
    [ServiceKnownType(typeof(Citation))]
    [ServiceKnownType(typeof(Context))]
    [ServiceKnownType(typeof(PrecedentsMode))]
    [ServiceKnownType(typeof(ICitation))]
    [ServiceKnownType(typeof(Collection<string>))]
    [ServiceKnownType(typeof(Entity))]
    [ServiceKnownType(typeof(NavigatorReturnDtoEventArgs))]
    [ServiceKnownType(typeof(PrecedentSearchCriteria))]
    [ServiceKnownType(typeof(XElement))]
    [ServiceKnownType(typeof(Collection<Uri>))]
    [ServiceKnownType(typeof(Dictionary<string, string>))]
    [ServiceKnownType(typeof(Entity))]
    [ServiceKnownType(typeof(DocumentOperation))]
    [ServiceKnownType(typeof(RangeOffsetBinder))]
    [ServiceKnownType(typeof(BrowserGadgetEventArgs))]
    [ServiceKnownType(typeof(ResearchBrowserEventArgs))]
    [ServiceKnownType(typeof(Jurisdiction))]
    [ServiceKnownType(typeof(JurisdictionCollection))]
    [ServiceKnownType(typeof(BackgroundWorker))]
    [ServiceKnownType(typeof(List<PinnedItem>))]
    [ServiceKnownType(typeof(OfficeAppType))]
    [ServiceKnownType(typeof(PreferenceCallerType))]
    [ServiceKnownType(typeof(DocumentProperties))]
    public interface IOfficePaneService
    {
        /// <summary>
        /// The pipe name sent here is the caller's own hosted pipe, which Mediator fills with its
        /// MyPipeName so the pane side can call back.
        /// </summary>
        [OperationContract]
        IntPtr GetWindow(IntPtr parent, string pipeName, ApplicationType appType);

        /// <summary>
        /// Being one-way, the call returns once the message is sent, so no result or service-side
        /// exception reaches the caller.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void Execute(IntPtr customPaneHandle, string methodName, Object addIn, Object[] args);

        /// <summary>
        /// Blocks until the reply arrives or the binding's send timeout expires.
        /// </summary>
        [OperationContract]
        Object ExecuteSynchronous(IntPtr customPaneHandle, string methodName, Object addIn, Object[] args);
    }
}
