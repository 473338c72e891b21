using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace QVAppOnDemand.ServiceSupport
{
    /// <summary>
    /// Provides service key endpoint behavior.
    /// </summary>
    public class ServiceKeyEndpointBehavior : IEndpointBehavior
    {
        /// <summary>
        /// Implements the <see cref="IEndpointBehavior.Validate"/> interface method.
        /// </summary>
        /// <param name="endpoint">The <see cref="ServiceEndpoint"/> to validate.</param>
        public void Validate(ServiceEndpoint endpoint)
        {
        }

        /// <summary>
        /// Implements the <see cref="IEndpointBehavior.AddBindingParameters"/> interface method.
        /// </summary>
        /// <param name="endpoint">The <see cref="ServiceEndpoint"/> to add binding parameters to.</param>
        /// <param name="bindingParameters">The <see cref="BindingParameterCollection"/> to add binding parameters to.</param>
        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        /// <summary>
        /// Implements the <see cref="IEndpointBehavior.ApplyDispatchBehavior"/> interface method.
        /// </summary>
        /// <param name="endpoint">The <see cref="ServiceEndpoint"/> containing the runtime information.</param>
        /// <param name="endpointDispatcher">The <see cref="EndpointDispatcher"/> component being configured.</param>
        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        /// <summary>
        /// Implements the <see cref="IEndpointBehavior.ApplyClientBehavior"/> interface method.
        /// </summary>
        /// <param name="endpoint">The <see cref="ServiceEndpoint"/> containing the runtime information.</param>
        /// <param name="clientRuntime">The <see cref="ClientRuntime"/> component being configured.</param>
        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            // The inspector is added only on the client runtime. ApplyDispatchBehavior is empty,
            // so a service endpoint carrying this behavior gets no inspector for incoming calls.
            // Each call adds a fresh ServiceKeyClientMessageInspector to the collection, so
            // applying this behavior twice to one runtime registers two inspectors. Both then run
            // on every outgoing message.
            clientRuntime.MessageInspectors.Add(new ServiceKeyClientMessageInspector());
        }
    }
}
