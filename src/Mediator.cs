/*
 * Routes calls from this process to pane service processes over named pipes, and also hosts its
 * own pipe endpoint so those processes can call back. The single instance from Current gets a GUID
 * pipe name and opens its host. Outgoing calls go through GetServiceProvider, which caches one
 * channel per pipe name and replaces entries whose channel is no longer usable. When the pane
 * process is not found, or a call to ServerPipeName fails with a communication error, the process
 * is started with this instance's pipe name as its argument. Viewers records the application type
 * behind each pipe, which is used to pick a research browser target.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Telbeno.Lmo.Common;
using System.ServiceModel.Channels;
using Telbeno.Lmo.Logger;
using Telbeno.Lmo.ExceptionHandler;
using System.Diagnostics;
using System.Linq;
using System.Globalization;
using System.Threading;


namespace Telbeno.Lmo.CommunicationModel
{
    public class Mediator : IDisposable
    {
        private string URI = "net.pipe://localhost/";
        /// <summary>
        /// Keyed by pipe name, independent of serviceProviders: an entry can exist here without a
        /// cached channel and the reverse.
        /// </summary>
        private Dictionary<string, ApplicationType> Viewers = new Dictionary<string, ApplicationType>();
        /// <summary>
        /// Each value is a channel proxy from ChannelFactory, so it can be cast to IChannel for
        /// State, Close and Abort.
        /// </summary>
        private Dictionary<string, IOfficePaneService> serviceProviders = new Dictionary<string,IOfficePaneService>();

        private static Mediator current;
        public const string ServerPipeName = "enhancedPane";

        private bool _operational = false;

        private ServiceHost _host = null;
        private ServiceHost _lmoStorageServicehost = null;

        private string myPipeName;

        private bool disposed;

        public event EventHandler<EventArgs> OnAllProvidersExited;

        /// <summary>
        /// Private, so Current is the only way to obtain an instance; there it is called with no
        /// argument and gets a fresh GUID string as its pipe name.
        /// </summary>
        private Mediator(string receiverPipeName = null)
        {
            if (receiverPipeName == null)
            {
                myPipeName = Guid.NewGuid().ToString();
                return;
            }
            myPipeName = receiverPipeName;
        }

        public void RegisterServiceProvider(string pipeName)
        {
            // Creates and caches the channel eagerly, and can start the pane process if it is not
            // running.
            this.GetServiceProvider(pipeName);
        }

        public void RegisterViewerType(string pipeName, ApplicationType appType)
        {
            // Indexer assignment overwrites an earlier type registered for the same pipe instead
            // of throwing.
            Viewers[pipeName] = appType;
        }

        public ApplicationType GetAppType(string pipeName)
        {
            if (Viewers.ContainsKey(pipeName))
            {
                return Viewers[pipeName];
            }
            throw new TelbenoBusinessException("Pipe name not found");
        }

        public void UnregisterServiceProvider(string pipeName)
        {
            // Closing an opened channel lets it shut down in an orderly way; any other state is
            // aborted, because Close on a faulted channel throws.
            if (serviceProviders.Keys.Contains(pipeName))
            {
                var channel = serviceProviders[pipeName] as IChannel;
                serviceProviders.Remove(pipeName);
                try
                {
                    if (channel.State == CommunicationState.Opened)
                        channel.Close();
                    else
                        channel.Abort();
                }
                catch (CommunicationException comEx)
                {
                    Trace.WriteLine("UnRegisterServiceProvider: " + comEx.Message);
                    channel.Abort();
                }
                catch (TimeoutException timeoutEx)
                {
                    Trace.WriteLine("UnRegisterServiceProvider: " + timeoutEx.Message);
                    channel.Abort();
                }
            }
            // Viewer registration is removed even when no channel was cached for this pipe.
            if (Viewers.ContainsKey(pipeName))
                Viewers.Remove(pipeName);
         
            // Checked after every call, so with an empty cache even an unknown pipe name raises
            // the event.
            if (serviceProviders.Count == 0)
            {
                if (OnAllProvidersExited != null)
                {
                    this.OnAllProvidersExited(this, new EventArgs());
                }
            }
        }

        private IOfficePaneService GetServiceProvider(string pipeName)
        {
           // Logs the pipe name with this instance's hash code.
           Trace.WriteLine(pipeName +"; "+ this.GetHashCode());
           // Looked up before the cache check; an empty result sends a cached entry down the
           // teardown-and-restart path.
           Process[] processes = Helpers.GetProcessesByName("OfficeTaskPaneUIService");

            if (serviceProviders.Keys.Contains(pipeName))
            {
                var channel = serviceProviders[pipeName] as IChannel;
                // With the process running, an Opened or Created channel is reused. Created counts
                // because CreateChannel returns an unopened proxy that opens on its first call. A
                // Faulted or Closed one falls through to be rebuilt.
                if (processes.Length != 0)
                {
                    if (channel.State == CommunicationState.Opened || channel.State == CommunicationState.Created)
                    {
                        return serviceProviders[pipeName];
                    }
                }
                else
                {
                    // Without the process, an opened channel is aborted and dropped here, and
                    // Unregister then handles any other state. This also removes the pipe's viewer
                    // type and may raise OnAllProvidersExited before the process is started and a
                    // new channel is made below.
                    if (channel.State == CommunicationState.Opened)
                    {
                        channel.Abort();
                        serviceProviders.Remove(pipeName);
                    }
                    this.UnregisterServiceProvider(pipeName);
                    this.HandleProcessStart();
                }
            }

            EndpointAddress endpointAddress = new EndpointAddress(string.Format(CultureInfo.CurrentCulture, "{0}/{1}", this.URI + pipeName + "." + Environment.UserDomainName + "." + Environment.UserName, pipeName));


            var namedPipeBinding = new NetNamedPipeBinding();
            int sendTimeOut = 1;
            int receiveTimeOut = 1;

            // Configured values are minutes. A value of 5 gives TimeSpan(0, 5, 0), while a missing
            // or non-numeric setting falls back to 7200 minutes. TryParse overwrites the initial 1
            // in both cases.
            if (!int.TryParse(TelbenoConfiguration.TelbenoConfigurationInstance.GetSingleValue("PipeSendTimeout"), out sendTimeOut))
            {
                sendTimeOut = 7200;
            }
            if (!int.TryParse(TelbenoConfiguration.TelbenoConfigurationInstance.GetSingleValue("PipeReceiveTimeout"), out receiveTimeOut))
            {
                receiveTimeOut = 7200;
            }

            // The WCF defaults (65536 bytes for MaxReceivedMessageSize, small reader quotas) would
            // reject large payloads. Raising them lets big arguments and results pass.
            namedPipeBinding.MaxReceivedMessageSize = 999999999;
            namedPipeBinding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
            namedPipeBinding.ReaderQuotas.MaxBytesPerRead = Int32.MaxValue;
            namedPipeBinding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
            namedPipeBinding.ReaderQuotas.MaxNameTableCharCount = Int32.MaxValue;
            namedPipeBinding.ReaderQuotas.MaxDepth = Int32.MaxValue;

            namedPipeBinding.ReceiveTimeout = new TimeSpan(0, receiveTimeOut, 0);
            namedPipeBinding.SendTimeout = new TimeSpan(0, sendTimeOut, 0);

            // The cache is written only after a new channel exists, so a lookup never leaves a
            // pipe name without an entry.
            IOfficePaneService serviceProvider = ChannelFactory<IOfficePaneService>.CreateChannel(namedPipeBinding, endpointAddress);
            // A faulted or closed cached entry is aborted and the new channel stored in its place.
            if (serviceProviders.Keys.Contains(pipeName))
                (serviceProviders[pipeName] as IChannel).Abort();
            serviceProviders[pipeName] = serviceProvider;

            return serviceProvider;
        }

        public void Broadcast(string methodName, object[] args)
        {
            // With nothing cached, no channel is created and nothing is sent.
            if (serviceProviders.Keys.Count == 0)
            {
                return;
            }

            // Keys are copied first because GetServiceProvider can replace or remove entries, and
            // changing a Dictionary while enumerating its Keys throws.
            string[] serviceProviderKeys = new string[serviceProviders.Keys.Count];

            serviceProviders.Keys.CopyTo(serviceProviderKeys, 0);

            foreach (var providerKey in serviceProviderKeys)
            {
                try
                {
                    var serviceProvider = this.GetServiceProvider(providerKey);
                    serviceProvider.Execute(IntPtr.Zero, methodName, null, args);
                }
                catch (CommunicationException commEx)
                {
                    // A communication failure on one provider is traced and the loop moves on to
                    // the rest.
                    AddInTrace.WriteException(commEx);
                }
            }
        }
        public void SendMessageToResearchBrowser(string methodName, object[] args)
        {
            if (serviceProviders.Keys.Count == 0)
            {
                return;
            }
            // Copied for the same reason as in Broadcast, since GetServiceProvider may change the
            // dictionary.
            string[] serviceProviderKeys = new string[serviceProviders.Keys.Count];
            serviceProviders.Keys.CopyTo(serviceProviderKeys, 0);
            foreach (var providerKey in serviceProviderKeys)
            {
                try
                {
                    // A key present in serviceProviders but never registered through
                    // RegisterViewerType is skipped. Only the first research browser found
                    // receives the message.
                    if (Viewers.ContainsKey(providerKey) && Viewers[providerKey] == ApplicationType.ResearchBrowser)
                    {
                        var serviceProvider = this.GetServiceProvider(providerKey);
                        serviceProvider.Execute(IntPtr.Zero, methodName, null, args);
                        break;
                    }
                }
                catch (CommunicationException commEx)
                {
                    AddInTrace.WriteException(commEx);
                }
            }
        }

        /// <summary>
        /// On failure nothing is returned or rethrown; the outcome is only traced.
        /// </summary>
        public void Execute(IntPtr handle, string methodName, object source, object[] args, string pipeName)
        {
            IOfficePaneService serviceProvider = null;
            IChannel channel = null;
            try
            {

                serviceProvider = GetServiceProvider(pipeName);
                channel = serviceProvider as IChannel;

                serviceProvider.Execute(handle, methodName, source, args);
            }
            catch (FaultException unknownFaultException)
            {
                AddInTrace.WriteLine("An FaultException exception was received in " + methodName + ": " +
                                        unknownFaultException.Message);
                
            }
            catch (TimeoutException timeoutException)
            {
                AddInTrace.WriteLine("The service operation timed out in " + methodName + ": " + timeoutException.Message);
                // A timed-out channel is aborted and dropped so the next call to this pipe builds
                // a new one.
                channel.Abort();
                serviceProviders.Remove(pipeName);
            }
            catch (CommunicationException commException)
            {
                AddInTrace.WriteLine("There was a communication problem in " + methodName + ": " +
                                        commException.Message);
                channel.Abort();
                serviceProviders.Remove(pipeName);

                // Only the server pipe triggers a process restart; other pipes are just removed
                // from the cache.
                if (pipeName == ServerPipeName)
                {
                    this.HandleProcessStart();
                }
            }
        }

        /// <summary>
        /// Starts the pane executable from the configured folder if no process with that name
        /// exists. The executable receives this instance's pipe name, then the method waits one
        /// second before looking up the process again.
        /// </summary>
        private void HandleProcessStart()
        {
            var processes = Helpers.GetProcessesByName("OfficeTaskPaneUIService");

            // OfficeTaskPaneUIService is started only once
            if (processes.Length == 0)
            {
                AopHelper.Attach("OfficeTaskPaneUIService"); 
                Process.Start(TelbenoConfiguration.TelbenoConfigurationInstance.TelbenoFolderPath+"OfficeTaskPaneUIService.exe", this.myPipeName);
                Thread.Sleep(1000);
            }
            Process[] runningProcesses = Helpers.GetProcessesByName("OfficeTaskPaneUIService");
            if (runningProcesses.Length != 0)
                AopHelper.Attach("OfficeTaskPaneUIService"); 
         }
        /// <summary>
        /// Returns null both when the remote method returns null and when a handled timeout or
        /// communication error occurs. Callers cannot tell these apart.
        /// </summary>
        public object ExecuteSynchronous(IntPtr handle, string methodName, object source, object[] args, string pipeName)
        {
            IOfficePaneService serviceProvider = null;
            IChannel channel = null;

            try
            {
                serviceProvider = GetServiceProvider(pipeName);
                channel = serviceProvider as IChannel;
                return serviceProvider.ExecuteSynchronous(handle, methodName, source, args);
            }

            catch (TimeoutException timeoutException)
            {
                AddInTrace.WriteLine("The service operation timed out in " + methodName + ": " + timeoutException.Message);
                channel.Abort();
                serviceProviders.Remove(pipeName);
            }
            catch (CommunicationException commException)
            {
                AddInTrace.WriteLine("There was a communication problem in " + methodName + ": " + commException.Message);
                channel.Abort();
                serviceProviders.Remove(pipeName);

                // If this is TelbenoServerPipe communication - start the OfficeTask UI service
                if (pipeName == ServerPipeName)
                {
                    this.HandleProcessStart();
                }
            }
            return null;
        }

        /// <summary>
        /// Returns IntPtr.Zero when a fault, timeout or communication error is handled.
        /// </summary>
        public IntPtr GetWindow(IntPtr parent, string pipeName, ApplicationType appType)
        {
            IOfficePaneService serviceProvider = null;
            IChannel channel = null;
            try
            {
                serviceProvider = GetServiceProvider(pipeName);
                channel = serviceProvider as IChannel;
                // Sends this instance's pipe name rather than the target's, so the pane process
                // learns where to call back.
                return serviceProvider.GetWindow(parent, this.MyPipeName, appType);
            }
            catch (FaultException unknownFaultException)
            {
                AddInTrace.WriteLine("An unknown exception was received in GetWindow: " + unknownFaultException.Message);
            }
            catch (TimeoutException timeoutException)
            {
                AddInTrace.WriteLine("The service operation timed out in GetWindow: " + timeoutException.Message);
                channel.Abort();
                serviceProviders.Remove(pipeName);
            }
            catch (CommunicationException commException)
            {
                AddInTrace.WriteLine("There was a communication problem in GetWindow: " + commException.Message);
                channel.Abort();
                serviceProviders.Remove(pipeName);

                // If this is TelbenoServerPipe communication - start the OfficeTask UI service
                if (pipeName == ServerPipeName)
                {
                    this.HandleProcessStart();
                }
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Lazily creates the instance on first access and hosts its endpoint. The result of
        /// ServiceOn is not checked, so a hosting failure shows only through Error.
        /// </summary>
        public static Mediator Current
        {
            get
            {
                if (current == null)
                {
                    current = new Mediator();
                    current.ServiceOn();
                }
                return current;
            }
        }

        // Start the service and host it
        public bool ServiceOn()
        {
            _operational = HostThisService();
            return _operational;
        }


        /// <summary>
        /// Closing an already closed host is skipped; _operational is cleared either way.
        /// </summary>
        public void ServiceOff()
        {
            if (_host != null && _host.State != CommunicationState.Closed)
                _host.Close();

            _operational = false;
        }


        private bool HostThisService()
        {
            try
            {
                _host = new ServiceHost(typeof(OfficePaneService), new Uri(URI + this.MyPipeName + "." + Environment.UserDomainName + "." + Environment.UserName));
                var namedPipeBinding = new NetNamedPipeBinding();

                int receiveTimeOut = 10;

                // Minutes, with the same 7200-minute fallback as the client binding; only the
                // receive timeout is set on this side.
                if (!int.TryParse(TelbenoConfiguration.TelbenoConfigurationInstance.GetSingleValue("PipeReceiveTimeout"), out receiveTimeOut))
                {
                    receiveTimeOut = 7200;
                }

                namedPipeBinding.MaxReceivedMessageSize = 999999999;
                namedPipeBinding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
                namedPipeBinding.ReaderQuotas.MaxBytesPerRead = Int32.MaxValue;
                namedPipeBinding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
                namedPipeBinding.ReaderQuotas.MaxNameTableCharCount = Int32.MaxValue;
                namedPipeBinding.ReaderQuotas.MaxDepth = Int32.MaxValue;

                namedPipeBinding.ReceiveTimeout = new TimeSpan(0, receiveTimeOut, 0);

                _host.AddServiceEndpoint(typeof(IOfficePaneService), namedPipeBinding, this.MyPipeName);
                _host.Description.Behaviors.Add(new TelbenoServiceBehavior());

                // Subscribed before Open so a fault during or after opening triggers re-hosting.
                _host.Faulted += new EventHandler(_host_Faulted);
                _host.Open();
                _operational = true;
                Trace.WriteLine(URI + myPipeName + "Service Hosted successfully");
            }
            catch (NullReferenceException nrex) { Error = nrex; _operational = false; }
            catch (InvalidOperationException ioe) { Error = ioe; _operational = false; }
            catch (CommunicationException cex) { Error = cex; _operational = false; }
            catch (TimeoutException toe) { Error = toe; _operational = false; }

            return _operational;
        }

        /// <summary>
        /// Re-hosts the service if the host faults
        /// </summary>
        void _host_Faulted(object objSender, EventArgs e)
        {
            Trace.WriteLine("Service Host is Faulted");

            // The faulted host is aborted, since a faulted ServiceHost cannot be reopened. A new
            // one is then created, with any failure recorded only in Error.
            _host.Abort();
            HostThisService();
        }

        public string CurrentReceiverPipeName
        { get { return this.MyPipeName; } }
        public Exception Error { get; set; }

        public string MyPipeName
        {
            get
            {
                return myPipeName;
            }
            // Changing the name closes the current host and hosts a new endpoint immediately under
            // the new name.
            set
            {
                // Assigning the same name does nothing, so the host is not restarted needlessly.
                if (myPipeName != value)
                {
                    myPipeName = value;
                    ServiceOff();
                    HostThisService();
                }
            }
        }
        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Cached channels are aborted rather than closed, so disposal does not wait on remote
        /// peers. The disposed flag makes later calls no-ops.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.ServiceOff();

                    foreach (IChannel channel in serviceProviders.Values)
                        channel.Abort();

                    if (_lmoStorageServicehost != null && _lmoStorageServicehost.State != CommunicationState.Closed)
                        _lmoStorageServicehost.Close();
                }
            }
            this.disposed = true;
        }
        #endregion
    }
}
