using System;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace QVAppOnDemand.ServiceSupport
{
    /// <summary>
    /// Represents the service key endpoint behavior extension.
    /// </summary>
    public class ServiceKeyBehaviorExtensionElement : BehaviorExtensionElement
    {
        /// <summary>
        /// Returns the service behavior type.
        /// </summary>
        public override Type BehaviorType
        {
            // This must name the type that CreateBehavior returns, because WCF configuration uses
            // it to match the behavior element to that type.
            get { return typeof(ServiceKeyEndpointBehavior); }
        }

        /// <summary>
        /// Creates a new <see cref="ServiceKeyEndpointBehavior"/>.
        /// </summary>
        /// <returns>A new <see cref="ServiceKeyEndpointBehavior"/> instance.</returns>
        protected override object CreateBehavior()
        {
            // This behavior holds no state, so each configured endpoint getting its own new
            // instance makes no difference.
            return new ServiceKeyEndpointBehavior();
        }
    }
}
