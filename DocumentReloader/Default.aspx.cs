using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Linq;
using System.Collections.Generic;
using QVAppOnDemand.ServiceSupport;
using QVAppOnDemand.QMSBackendService;
using System.ComponentModel;
using System.Dynamic;
using System.ServiceModel.Description;
using System.ServiceModel;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Channels;
using System.IO;

namespace DocumentReloader
{
    public partial class _Default : System.Web.UI.Page
    {

        //Parameter Read from Config File at startup of application

        // Parameter defining the Template Name, Path, Copy destination Source Path, QMS API URL and SQL Server connection
        
        // Template will be copied to the Source Path and renames with the suffix _XXX (example: GolfQuest_XXX.qvw)
        string templatename = System.Configuration.ConfigurationManager.AppSettings["templatename"];
        string templatepath = System.Configuration.ConfigurationManager.AppSettings["templatepath"];
        string sourcedocspath = System.Configuration.ConfigurationManager.AppSettings["sourcedocspath"];
        //Published QMS API URL:
        string QMSURL = System.Configuration.ConfigurationManager.AppSettings["QMSAPIURL"];
        string SQLconn = System.Configuration.ConfigurationManager.AppSettings["SQLconn"];

        QVAppOnDemand.QMSBackendService.QMSClient Client;
        QVAppOnDemand.QMSBackendService.ServiceInfo[] MyQDS;
        string targetDoc;
        QVAppOnDemand.QMSBackendService.DocumentTask targetTask;

        protected void Page_Load(object sender, EventArgs e)
        {
            
             // Filling the list boxes only on the first request keeps the user's selections across
             // postbacks; rebinding on each postback would clear them before LnkReload_Click reads
             // them.
             if (!IsPostBack) // Executing the below once - using the Post Back method
                {
                PopulateFilters();
                }    
        }

        /// <summary>
        /// Any exception from the whole copy, create and trigger sequence ends up in lblError, so a
        /// failure partway through can leave a copied file or a saved task behind.
        /// </summary>
        protected void LnkReload_Click(object sender, EventArgs e)
        {
            //execute the below when the On Demand Reload button is clicked.
            try
            {
               startOnDemandApp();
                
            }
            catch (Exception ex)
            { lblError.Text = "Snap! Something broke:  " + ex.Message; }   
                   
        }

        private void PopulateFilters()

        {
            using (System.Data.SqlClient.SqlConnection sqlConn = new System.Data.SqlClient.SqlConnection(SQLconn))
            {
                sqlConn.Open();


                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("SELECT * FROM Sales.SalesTerritory", sqlConn);
                using (System.Data.SqlClient.SqlDataReader rd = cmd.ExecuteReader())
                {
                    if (rd.HasRows)
                    {
                        this.lstTerritoryID.DataTextField = "Name";
                        this.lstTerritoryID.DataValueField = "TerritoryID";

                        this.lstTerritoryID.DataSource = rd;
                        this.lstTerritoryID.DataBind();
                    }
                }

                cmd = new System.Data.SqlClient.SqlCommand("SELECT * FROM Production.Product", sqlConn);
                using (System.Data.SqlClient.SqlDataReader rd = cmd.ExecuteReader())
                {
                    if (rd.HasRows)
                    {
                        this.lstProductID.DataTextField = "Name";
                        this.lstProductID.DataValueField = "ProductID";

                        this.lstProductID.DataSource = rd;
                        this.lstProductID.DataBind();
                    }
                }     

                sqlConn.Close();
            }
        }

        private void startOnDemandApp()
        {
            ConnecttoQMS();
            createTemplateCopy();
            createTaskEDX();
            StartTask();
        }

        // SendRequestToQMSAPI with Service Key for each method call
        private void ConnecttoQMS()
        {
            // The service key is fetched and stored here first, because every later QMS call in
            // this request goes through this Client.
            Client = new QMSClient("BasicHttpBinding_IQMS", QMSURL);
            try
            {
                // If getting the key fails, the error is passed on and the sequence stops here.
                string serviceKey = Client.GetTimeLimitedServiceKey();
                ServiceKeyClientMessageInspector.ServiceKey = serviceKey;
            }
            catch (Exception err)
            { lblError.Text = err.Message; throw; }
        }

                                
        private void createTemplateCopy()
        {
            
            //Create the copy template name in the '_XXX' format
            targetDoc = templatename.Substring(0, templatename.IndexOf(".")) + "_XXX.qvw";
           
            // Copy the template from the Template directory  to the OndemandApps directory
            File.Copy(templatepath + templatename, sourcedocspath + targetDoc, true);
        }

        // Create the Task for ODAG
       private void createTaskEDX()
        {                 
            //Get QDS and Source Docs for again to create Task
            ServiceInfo[] targetQDS = Client.GetServices(ServiceTypes.QlikViewDistributionService);           
            // Only the first distribution service is used, both here and when the task is
            // triggered. An empty service list throws.
            DocumentNode[] targetSourceDocs = Client.GetSourceDocuments(targetQDS[0].ID);

            DocumentTask newODAGTask = new DocumentTask();
                     

            // The copied file has to be visible to the distribution service by this point, or
            // no task is saved.
            for (int i = 0; i < targetSourceDocs.Length; i++)

            {
                // search the sourcedocuments where the target document is
                if (targetSourceDocs[i].Name == targetDoc)
                {   newODAGTask.Document = targetSourceDocs[i];
                }
            }
            if (newODAGTask.Document == null)
                throw new FileNotFoundException("The copied document is not among the source documents.");
                  
            newODAGTask.QDSID = targetQDS[0].ID;
            newODAGTask.Scope = DocumentTaskScope.All;

            // Settings for Reload       
            newODAGTask.Reload = new DocumentTask.TaskReload();
            newODAGTask.Reload.Mode = TaskReloadMode.Full;

            // Settings for Documnet Info            
            newODAGTask.DocumentInfo = new DocumentTask.TaskDocumentInfo();
            newODAGTask.DocumentInfo.Category = "OnDemand Reload task";       
            
            DocumentAttribute[] attrs = new DocumentAttribute[1];

            attrs[0] = new DocumentAttribute();
            attrs[0].Name = "OnDemandApp";
            attrs[0].Value = "OnDemandApp";
            
            newODAGTask.DocumentInfo.Attributes = attrs;

            // Settings for General
            newODAGTask.General = new DocumentTask.TaskGeneral();    
            newODAGTask.General.TaskName = "OnDemand Reload Task for - " + targetDoc;
            newODAGTask.General.Enabled = true;

            // We get this from BasicHTTP
            ExternalEventTrigger eventTrigger = new ExternalEventTrigger();
            eventTrigger.Type = TaskTriggerType.ExternalEventTrigger;
            eventTrigger.ID = System.Guid.NewGuid();
            eventTrigger.Password = "";
            eventTrigger.Enabled = true;

            // Settings for Trigger            
            List<Trigger> triggers = new List<Trigger>();

            triggers.Add(new Trigger());
            // The placeholder Trigger is replaced by the external event trigger, which lets
            // StartTask fire the task by name through TriggerEDXTask.
            triggers[0] = eventTrigger;


            newODAGTask.Triggering = new DocumentTask.TaskTriggering();
            newODAGTask.Triggering.Triggers = triggers.ToArray();
            newODAGTask.Triggering.ExecutionAttempts = 1;
            newODAGTask.Triggering.ExecutionTimeout = 1000;
            newODAGTask.Triggering.TaskDependencies = new TaskInfo[0];

            // Settings for Distribution
            TaskDistributionDestination taskDistDestination = new TaskDistributionDestination();

            taskDistDestination.Type = TaskDistributionDestinationType.QlikViewServer;
            taskDistDestination.QlikViewServer = new TaskDistributionDestination.TaskDistributionDestinationQlikViewServer();
            // The service list is fetched twice, and both times the first QlikView Server is
            // taken, so ID and Name come from the same entry only if the order holds between the
            // two calls.
            taskDistDestination.QlikViewServer.ID = Client.GetServices(ServiceTypes.QlikViewServer)[0].ID;
            taskDistDestination.QlikViewServer.Name = Client.GetServices(ServiceTypes.QlikViewServer)[0].Name;
            taskDistDestination.QlikViewServer.Mount = "";

            DirectoryServiceObject[] recipients = new DirectoryServiceObject[1];
            recipients[0] = new DirectoryServiceObject();
            recipients[0].Type = DirectoryServiceObjectType.Authenticated;

            TaskDistributionEntry[] taskDistEntry = new TaskDistributionEntry[1];
            taskDistEntry[0] = new TaskDistributionEntry();
            taskDistEntry[0].Destination = taskDistDestination;
            taskDistEntry[0].Recipients = recipients;

            
            newODAGTask.Distribute = new DocumentTask.TaskDistribute();
            newODAGTask.Distribute.Static = new DocumentTask.TaskDistribute.TaskDistributeStatic();
            newODAGTask.Distribute.Static.DistributionEntries = taskDistEntry;

            newODAGTask.Distribute.Output = new DocumentTask.TaskDistribute.TaskDistributeOutput();
            newODAGTask.Distribute.Output.Type = TaskDistributionOutputType.QlikViewDocument;

            
            newODAGTask.Distribute.Dynamic = new DocumentTask.TaskDistribute.TaskDistributeDynamic();
            newODAGTask.Distribute.Dynamic.IdentityType = UserIdentityValueType.SAMAccountName;
            newODAGTask.Distribute.Dynamic.Destinations = new TaskDistributionDestination[0];
            newODAGTask.Distribute.Notification = new DocumentTask.TaskDistribute.TaskDistributeNotification();
            newODAGTask.Distribute.Notification.SendNotificationEmail = false;

            // Settings for Reduce (no reduction, its the OnDemand app
            newODAGTask.Reduce = new DocumentTask.TaskReduce();
            newODAGTask.Reduce.DocumentNameTemplate = "On Demand Reload - for: add user here";
            newODAGTask.Reduce.Static = new DocumentTask.TaskReduce.TaskReduceStatic();
            newODAGTask.Reduce.Static.Reductions = new TaskReduction[0];
            newODAGTask.Reduce.Dynamic = new DocumentTask.TaskReduce.TaskReduceDynamic();

            // Settings for Server
            newODAGTask.Server = new DocumentTask.TaskServer();

            newODAGTask.Server.Access = new DocumentTask.TaskServer.TaskServerAccess();
            newODAGTask.Server.Access.Download = DocumentDownloadAccess.None;
            newODAGTask.Server.Access.DownloadUsers = new string[0];
            newODAGTask.Server.Access.Export = DocumentDownloadAccess.All;
            newODAGTask.Server.Access.ExportUsers = new string[0];
            newODAGTask.Server.Access.Methods = DocumentAccessMethods.All;
            newODAGTask.Server.Access.MaxConcurrentSessions = 1000;
            newODAGTask.Server.Access.DocumentTimeout = 0;
            newODAGTask.Server.Access.SessionTimeout = 0;
            newODAGTask.Server.Access.ZeroFootprintClientURL = "";

            newODAGTask.Server.DocumentLoading = new DocumentTask.TaskServer.TaskServerDocumentLoading();
            newODAGTask.Server.DocumentLoading.ServerSettings = new DocumentTask.TaskServer.TaskServerDocumentLoading.TaskServerDocumentLoadServerSetting[0];

            newODAGTask.Server.Collaboration = new DocumentTask.TaskServer.TaskServerCollaboration();
            newODAGTask.Server.Collaboration.CreatorUserNames = new string[1];
            newODAGTask.Server.Collaboration.CreationMode = DocumentCollaborationCreationMode.All;

            // Call the API to save the Task, unless the document already has one of this name
            if (!Client.GetTasksForDocument(newODAGTask.Document.ID).Any(t => t.Name == newODAGTask.General.TaskName))
                Client.SaveDocumentTask(newODAGTask);
            // Delay for the tasks to be saved
            System.Threading.Thread.Sleep(3000);
            // Get the Task info
            TaskInfo[] tasks = Client.GetTasksForDocument(newODAGTask.Document.ID);
            // Get the Task for the on demand doc we just created
            targetTask = Client.GetDocumentTask(tasks.Last(t => t.Name == newODAGTask.General.TaskName).ID, DocumentTaskScope.All);
        }

        // Trigger the Task of the ODAG App

        private void StartTask()
        {
            //Get the QDS for OnDemand
            MyQDS = Client.GetServices(ServiceTypes.QlikViewDistributionService);

            //Build the Selection Array using the selection of TerritoryID and ProductID

            //Build the selection Array for a multiple list selection.
            
            string[] parameters = new string[1];
           
            // This takes the Value, which is the TerritoryID, not the display Name, in list order.
            List<string> lstTerritory = new List<string>();  // temporary listbox for holding the selected items
            for (int i = 0; i < lstTerritoryID.Items.Count; i++)
            {
                if (lstTerritoryID.Items[i].Selected)
                    lstTerritory.Add(lstTerritoryID.Items[i].Value);
            }

            List<string> lstProduct = new List<string>(); // temporary listbox for holding the selected items
            for (int i = 0; i < lstProductID.Items.Count; i++)
            {
                if (lstProductID.Items[i].Selected)
                    lstProduct.Add(lstProductID.Items[i].Value);
            }


            // This builds a single string such as "TerritoryID=1,3|ProductID=707|". If nothing is
            // selected, the lists are empty, giving "TerritoryID=|ProductID=|".
            parameters[0] = "TerritoryID=" + string.Join(",", lstTerritory.ToArray()) + "|";  //Adding "|" delineator between TerritoryID and Product ID Lists
            parameters[0] += "ProductID=" + string.Join(",", lstProduct.ToArray()) + "|"; //Adding "|" delineator to wrap up the multiple string parameter.

            //trigger the backend QMS task for the ODAG App using the Parameter as input to define selection for AppData
            Client.TriggerEDXTask(MyQDS[0].ID, targetTask.General.TaskName, "", "EDXparms", parameters);

        }       

    }
}
