using System;
using System.Globalization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using Telbeno.Lmo.Logger;

namespace Telbeno.Lmo.CommunicationModel
{
    public class TelbenoErrorHandler : IErrorHandler
    {
        /// <summary>
        /// Method for handling the errors that are occured from WCF calls.
        /// Currently only logging the error using a custom error logger.
        /// </summary>
        /// <param name="error"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public bool HandleError(Exception error)
        {
            if (error == null)
            {
                return false;
            }

            AddInTrace.WriteError(string.Concat("Error occured ", error.Message));

            return true;
        }

        /// <summary>
        /// Method for creating the fault message.
        /// Currently faulting only for non UI threads.
        /// </summary>
        /// <param name="error"></param>
        /// <param name="version"></param>
        /// <param name="fault"></param>
        /// <remarks></remarks>
        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            if (error == null || error is FaultException)
            {
                return;
            }

            // The reason text is tagged with the current culture.
            var reason = new FaultReason(new FaultReasonText(error.Message, CultureInfo.CurrentCulture));
            var messageFault = new FaultException<string>(error.Message, reason).CreateMessageFault();
            fault = Message.CreateMessage(version, messageFault, "Exception at service.");
        }
    }
}
