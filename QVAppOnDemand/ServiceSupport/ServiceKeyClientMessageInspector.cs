using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace QVAppOnDemand.ServiceSupport
{
    /// <summary>
    /// Adds the service key to each request sent to the QMS API.
    /// </summary>
    public class ServiceKeyClientMessageInspector : IClientMessageInspector
    {
        private const string SERVICE_KEY_HTTP_HEADER = "X-Service-Key";

        /// <summary>
        /// Gets or sets the service key sent with each request.
        /// </summary>
        public static string ServiceKey { get; set; }

        /// <summary>
        /// Implements the <see cref="IClientMessageInspector.BeforeSendRequest"/> interface method.
        /// </summary>
        /// <param name="request">The message to be sent to the service.</param>
        /// <param name="channel">The client object channel.</param>
        /// <returns>Null; no correlation state is used.</returns>
        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            object property;
            if (!request.Properties.TryGetValue(HttpRequestMessageProperty.Name, out property))
            {
                property = new HttpRequestMessageProperty();
                request.Properties.Add(HttpRequestMessageProperty.Name, property);
            }
            ((HttpRequestMessageProperty)property).Headers.Add(SERVICE_KEY_HTTP_HEADER, ServiceKey);
            return null;
        }

        /// <summary>
        /// Implements the <see cref="IClientMessageInspector.AfterReceiveReply"/> interface method.
        /// </summary>
        /// <param name="reply">The message received from the service.</param>
        /// <param name="correlationState">The correlation state returned by <see cref="BeforeSendRequest"/>.</param>
        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
        }
    }
}
