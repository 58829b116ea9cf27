using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace Telbeno.Lmo.CommunicationModel
{
    /// <summary>
    /// This class is used as a custom service behvior.
    /// Here we have added a error handler that will be used for handling the excetion while using WCF services.
    /// </summary>
    /// <remarks></remarks>
    public class TelbenoServiceBehavior : IServiceBehavior
    {
        #region IServiceBehavior Members

        /// <summary>
        /// Adds binding parameter for serice.
        /// </summary>
        /// <param name="serviceDescription"></param>
        /// <param name="serviceHostBase"></param>
        /// <param name="endpoints"></param>
        /// <param name="bindingParameters"></param>
        /// <remarks></remarks>
        public void AddBindingParameters(System.ServiceModel.Description.ServiceDescription serviceDescription, System.ServiceModel.ServiceHostBase serviceHostBase, System.Collections.ObjectModel.Collection<System.ServiceModel.Description.ServiceEndpoint> endpoints, System.ServiceModel.Channels.BindingParameterCollection bindingParameters)
        {
        }

        /// <summary>
        /// Add a error handler for every chaannel dispatchers.
        /// </summary>
        /// <param name="serviceDescription"></param>
        /// <param name="serviceHostBase"></param>
        /// <remarks></remarks>
        public void ApplyDispatchBehavior(System.ServiceModel.Description.ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            if (serviceHostBase == null)
            {
                return;
            }

            // Assumes every dispatcher is a ChannelDispatcher; any other type makes the cast throw
            // during host opening.
            foreach (ChannelDispatcherBase dispatcherBase in serviceHostBase.ChannelDispatchers)
            {
                ((ChannelDispatcher)dispatcherBase).ErrorHandlers.Add(new TelbenoErrorHandler());
            }
        }

        /// <summary>
        /// Validates the binding and addresses of the service.
        /// </summary>
        /// <param name="serviceDescription"></param>
        /// <param name="serviceHostBase"></param>
        /// <remarks></remarks>
        public void Validate(System.ServiceModel.Description.ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
          
        }

        #endregion
    }
}
