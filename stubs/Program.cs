// Stand-in host for what the program talks to and can't be had here: the QlikView Management
// Service (QMSService) and SQL Server (TdsListener). Started by start.sh from the repo root; it
// reads the repo's Web.config.
using System;
using System.Data.SqlClient;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Xml.Linq;
using QVAppOnDemand.QMSBackendService;

namespace Stubs
{
    static class Program
    {
        static void Main()
        {
            var appSettings = XDocument.Load("Web.config").Descendants("appSettings").Elements("add")
                .ToDictionary(e => (string)e.Attribute("key"), e => (string)e.Attribute("value"));

            var host = new ServiceHost(new QMSService(appSettings["sourcedocspath"]), new Uri(appSettings["QMSAPIURL"]));
            host.AddServiceEndpoint(typeof(IQMS), new BasicHttpBinding(), "");
            host.Open();
            Console.WriteLine("QMS stand-in listening on " + appSettings["QMSAPIURL"]);

            string dataSource = new SqlConnectionStringBuilder(appSettings["SQLconn"]).DataSource;
            new TdsListener(int.Parse(dataSource.Substring(dataSource.IndexOf(',') + 1)), "stubs").Start();
            Console.WriteLine("SQL Server stand-in listening on " + dataSource);

            Thread.Sleep(Timeout.Infinite);
        }
    }
}
