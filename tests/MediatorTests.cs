/*
 * Tests the static Mediator.Current. One test checks hosting: switching the service off and on,
 * renaming the pipe, and hosting again after a fault. The other checks the viewer registry: a
 * viewer type is recorded and read back, and unregistering raises OnAllProvidersExited and makes
 * later lookups fail.
 */
using System;
using System.Reflection;
using System.ServiceModel;
using Telbeno.Lmo.Common;
using Telbeno.Lmo.ExceptionHandler;
using Xunit;

namespace Telbeno.Lmo.CommunicationModel.Tests
{
    public class MediatorTests
    {
        [Fact]
        public void Current_HostsAndHostsAgainUnderANewPipeName()
        {
            var mediator = Mediator.Current;
            // Turns the service off first because Current is shared, so ServiceOn starts from a
            // stopped host whatever earlier tests did.
            mediator.ServiceOff();

            Assert.True(mediator.ServiceOn());
            Assert.Null(mediator.Error);

            var pipeName = "mediator-" + Guid.NewGuid();
            // A Guid keeps the name unique, and the receiver pipe must follow it without recording
            // an error.
            mediator.MyPipeName = pipeName;
            Assert.Equal(pipeName, mediator.CurrentReceiverPipeName);
            Assert.Null(mediator.Error);

            // The host's Faulted handler hosts the service again.
            var hostField = typeof(Mediator).GetField("_host", BindingFlags.NonPublic | BindingFlags.Instance);
            var faulted = (ServiceHost)hostField.GetValue(mediator);
            typeof(Mediator).GetMethod("_host_Faulted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(mediator, new object[] { faulted, EventArgs.Empty });
            var rehosted = (ServiceHost)hostField.GetValue(mediator);
            Assert.NotSame(faulted, rehosted);
            Assert.Equal(CommunicationState.Opened, rehosted.State);

            mediator.Dispose();
        }

        [Fact]
        public void ViewerRegistry_RecordsReadsAndUnregisters()
        {
            var mediator = Mediator.Current;
            var exited = false;
            EventHandler<EventArgs> onExited = (sender, e) => exited = true;
            // The handler is removed again after the check so that the shared mediator keeps no
            // reference to it.
            mediator.OnAllProvidersExited += onExited;

            mediator.RegisterViewerType("viewer", ApplicationType.ResearchBrowser);
            Assert.Equal(ApplicationType.ResearchBrowser, mediator.GetAppType("viewer"));
            mediator.UnregisterServiceProvider("viewer");
            mediator.OnAllProvidersExited -= onExited;

            Assert.True(exited);
            // Once the viewer is unregistered, the lookup throws a business exception with this
            // message.
            Assert.Equal("Pipe name not found", Assert.Throws<TelbenoBusinessException>(() => mediator.GetAppType("viewer")).Message);
        }
    }
}
