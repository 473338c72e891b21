/*
 * An HTTP module whose Init attaches an empty handler to the LogRequest event, so requests pass
 * through unchanged.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Web;
using System.Web.Routing;

namespace DocumentReloader
{
    public class MyModule1 : IHttpModule
    {
        public void Dispose()
        {
        }
        public void Init(HttpApplication context)
        {
            // Init runs once per HttpApplication instance, so each pooled instance adds its own
            // subscription.
            context.LogRequest += new EventHandler(OnLogRequest);
        }

        public void OnLogRequest(Object source, EventArgs e)
        {
        }
    }
    
}
