/*
 * Tests TelbenoServiceBehavior and TelbenoErrorHandler. The first test hosts OfficePaneService on
 * a named pipe with the behavior added and checks that every channel dispatcher carries the error
 * handler. The other tests call the handler directly: HandleError must trace the error and return
 * true for an exception, and ProvideFault must turn plain exceptions into faults carrying their
 * message.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using Xunit;

namespace Telbeno.Lmo.CommunicationModel.Tests
{
    public class TelbenoServiceBehaviorTests
    {
        [Fact]
        public void Behavior_GivesEveryChannelDispatcherAnErrorHandler()
        {
            // A Guid in the address keeps each run's pipe from colliding with another host.
            var host = new ServiceHost(typeof(OfficePaneService), new Uri("net.pipe://localhost/behavior-" + Guid.NewGuid()));
            host.AddServiceEndpoint(typeof(IOfficePaneService), new NetNamedPipeBinding(), "behavior");
            host.Description.Behaviors.Add(new TelbenoServiceBehavior());
            // Channel dispatchers exist only once the host is open, so the check comes after Open.
            host.Open();
            try
            {
                Assert.NotEmpty(host.ChannelDispatchers);
                Assert.All(host.ChannelDispatchers, dispatcher => Assert.Contains(((ChannelDispatcher)dispatcher).ErrorHandlers, handler => handler is TelbenoErrorHandler));
            }
            finally
            {
                // Closes the host even when an assertion fails, which frees the pipe.
                host.Close();
            }
        }

        [Fact]
        public void HandleError_LogsTheError()
        {
            var handler = new TelbenoErrorHandler();
            using (var listener = new RecordingTraceListener())
            {
                Assert.True(handler.HandleError(new InvalidOperationException("pane gone")));
                Assert.Contains("pane gone", listener.Text);
            }
            // A null error is expected to give false.
            Assert.False(handler.HandleError(null));
        }

        [Fact]
        public void ProvideFault_TurnsOtherExceptionsIntoFaults()
        {
            var handler = new TelbenoErrorHandler();
            Message fault = null;

            // An exception that is already a FaultException must leave the fault message null.
            handler.ProvideFault(new FaultException("already a fault"), MessageVersion.Soap12WSAddressing10, ref fault);
            Assert.Null(fault);

            handler.ProvideFault(new InvalidOperationException("pane gone"), MessageVersion.Soap12WSAddressing10, ref fault);
            // Reads the fault back with no size limit and expects the exception's message as its
            // reason.
            Assert.Equal("pane gone", MessageFault.CreateFault(fault, int.MaxValue).Reason.GetMatchingTranslation().Text);
        }
    }
}
