using System;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using QVAppOnDemand.ServiceSupport;
using QVAppOnDemand.QMSBackendService;

using System.Collections.Generic;

using System.Threading;
using System.IO;
using System.Data;
using System.Data.SqlClient;



namespace QVAppOnDemand
{
    public partial class _Default : System.Web.UI.Page
    {

        private QVAppOnDemand.QMSBackendService.QMSClient Client;
        private QMSBackendService.ServiceInfo[] MyQDS;
        
        private string templatename = System.Configuration.ConfigurationManager.AppSettings["templatename"];
        private string templatepath = System.Configuration.ConfigurationManager.AppSettings["templatepath"];
        private string sourcedocspath = System.Configuration.ConfigurationManager.AppSettings["sourcedocspath"];
        private string QMSURL = System.Configuration.ConfigurationManager.AppSettings["QMSAPIURL"];
        private string AccessPointURL = System.Configuration.ConfigurationManager.AppSettings["AccessPointURL"];
        private string SQLconn = System.Configuration.ConfigurationManager.AppSettings["SQLconn"];

        private string targetDoc;
        private DocumentTask targetTask;
        private TriggerEDXTaskResult taskRunID;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Read what came in the QueryString
            String queryString = Request.Url.Query;

            // now get the value of EDXparms, in this case is the userid
            // first I need to know both indexes are where the equal sign and the length of the parm variable
            int posEqual = queryString.IndexOf('=', queryString.IndexOf('=') + 1);
            posEqual++;
            //just in case the length is unknown
            int fullLength = queryString.Length;
            //now get the parm variable passed using the found indexes and the length
            String EDXparms = queryString.Substring(posEqual, fullLength - posEqual);

            lblError.Text = Server.HtmlEncode(EDXparms);

            // A postback comes from the reload link, whose handler runs the sequence itself
            if (!IsPostBack)
            {
                try
                {
                    startOnDemandApp();
                }
                catch (Exception ex)
                {
                    lblError.Text = "Snap! Something broke:  " + ex.Message;
                }
            }


        }

        protected void LnkReload_Click(object sender, EventArgs e)
        {
            lblError.Text = "";
            lnkOpen.Visible = false;

            try
            {
                startOnDemandApp();
            }
            catch (Exception ex)
            {
                lblError.Text = "Snap! Something broke:  " + ex.Message;
            }

        }

        private void startOnDemandApp()
        {

            try
            {
                //Connect to the QVServer read API
                ConnecttoQMS();
                createTemplateCopy();
                createTaskEDX();
                StartTask();
                UpdateStatus();

            }
             catch (Exception ex)
            {
                lblError.Text = Server.HtmlEncode(ex.Message);
            }
        }


        private void ConnecttoQMS()
        {

            // Create a QMS client with the read only QMS API
            Client = new QVAppOnDemand.QMSBackendService.QMSClient("BasicHttpBinding_IQMS", QMSURL);

            // Request a new key and store it in a variable
            string serviceKey = Client.GetTimeLimitedServiceKey();

            // Assign the key to the service key message inspector
            ServiceKeyClientMessageInspector.ServiceKey = serviceKey;

        }

        private void createTemplateCopy()
        {
            // Read what came in the QueryString
            String queryString = Request.Url.Query;
            //find the index for delimiter after the '~' sign
            int startIndex = queryString.IndexOf("~");
            startIndex++;
            //find the index of the second delimiter, which the  end delimitter for the Short URL
            int endIndex = queryString.IndexOf("&EDXparms");
            if (startIndex == 0 || endIndex < startIndex)
                throw new ArgumentException("The link holds no document identifier.");
            //now take a substring of only the Short URL bit
            String uniqueID = queryString.Substring(startIndex, endIndex - startIndex);


            //create a new application instance and open up the template

            targetDoc = templatename.Substring(0, templatename.IndexOf(".")) + "_" + uniqueID;



            string targetFileName = targetDoc + ".qvw";
            if (targetFileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                throw new ArgumentException("The document identifier contains characters that are not allowed in a file name.");
            }

            System.IO.File.Copy(templatepath + templatename, sourcedocspath + targetFileName, true);

        }


        private void createTaskEDX()
        {
            //get the available Node Services, just use the qlikview distribution service for now
            QMSBackendService.ServiceInfo[] discoveredServices = Client.GetServices(ServiceTypes.QlikViewDistributionService);

            // Retrieve the root nodes of the folder structure
            QMSBackendService.DocumentNode[] docnodes = Client.GetSourceDocuments(discoveredServices[0].ID);

            // Create a document task object
            DocumentTask docTask = new DocumentTask();

            //look through all of the documents from the available source and find the one we want
            for (int i = 0; i < docnodes.Length; i++)
            {
                if (docnodes[i].Name == targetDoc + ".qvw")

                {
                    // Assign the document metadata object retrieved with GetSourceDocuments()
                    docTask.Document = docnodes[i];
                }
            }
            if (docTask.Document == null)
                throw new FileNotFoundException("The copied document is not among the source documents.");
            // Assign the qlikview distribution service node and the access mode
            docTask.QDSID = discoveredServices[0].ID;
            docTask.Scope = DocumentTaskScope.All;

            // Assign the reload settings for the task
            docTask.Reload = new DocumentTask.TaskReload();
            docTask.Reload.Mode = TaskReloadMode.Full; // Set the reload mode to Full/Partial/None

            // Assign the document information for the task
            docTask.DocumentInfo = new DocumentTask.TaskDocumentInfo();

            docTask.DocumentInfo.Category = "OnDemand Reload task";
            // Assign the document attributes - Tags not used
            var attributes = new DocumentAttribute[1];
            attributes[0] = new DocumentAttribute();
            attributes[0].Name = "OnDemandApp";
            attributes[0].Value = "OnDemandApp";
            docTask.DocumentInfo.Attributes = attributes;


            // Assign the general information for the task
            docTask.General = new DocumentTask.TaskGeneral();
            // Assign the task name and enabled state
            docTask.General.TaskName = "OnDemand Reload Task for - " + targetDoc;
            docTask.General.Enabled = true;


            //assign an external event trigger for the example
            var eventTrigger = new ExternalEventTrigger();
            eventTrigger.Type = TaskTriggerType.ExternalEventTrigger;
            eventTrigger.ID = Guid.NewGuid();
            eventTrigger.Password = "";
            eventTrigger.Enabled = true;

            var triggers = new List<Trigger>();
            triggers.Add(new Trigger());
            triggers[0] = eventTrigger;

            // Assign the triggering 
            docTask.Triggering = new DocumentTask.TaskTriggering();
            // Assign the previous created trigger objects
            docTask.Triggering.Triggers = triggers.ToArray();
            docTask.Triggering.ExecutionAttempts = 1;
            docTask.Triggering.ExecutionTimeout = 1000;
            docTask.Triggering.TaskDependencies = new TaskInfo[0];

            //define the destination telling the task where it should place the content after the backend processing
            TaskDistributionDestination destination = new TaskDistributionDestination();
            destination.Type = TaskDistributionDestinationType.QlikViewServer;
            destination.QlikViewServer = new TaskDistributionDestination.TaskDistributionDestinationQlikViewServer();
            destination.QlikViewServer.ID = Client.GetServices(ServiceTypes.QlikViewServer)[0].ID;
            destination.QlikViewServer.Name = Client.GetServices(ServiceTypes.QlikViewServer)[0].Name;
            destination.QlikViewServer.Mount = ""; // No mount used

            DirectoryServiceObject[] recipients = new DirectoryServiceObject[1];
            recipients[0] = new DirectoryServiceObject();
            recipients[0].Type = DirectoryServiceObjectType.Authenticated;

            TaskDistributionEntry[] entries = new TaskDistributionEntry[1];
            entries[0] = new TaskDistributionEntry();
            entries[0].Destination = destination;
            entries[0].Recipients = recipients;

            docTask.Distribute = new DocumentTask.TaskDistribute();

            // Assign the static distribution entries
            docTask.Distribute.Static = new DocumentTask.TaskDistribute.TaskDistributeStatic();
            docTask.Distribute.Static.DistributionEntries = entries;

            // Assign the document output settings
            docTask.Distribute.Output = new DocumentTask.TaskDistribute.TaskDistributeOutput();
            docTask.Distribute.Output.Type = TaskDistributionOutputType.QlikViewDocument;

            // Assign the dynamic distribution entries, not to be used not in our case
            docTask.Distribute.Dynamic = new DocumentTask.TaskDistribute.TaskDistributeDynamic();
            docTask.Distribute.Dynamic.IdentityType = UserIdentityValueType.SAMAccountName;
            docTask.Distribute.Dynamic.Destinations = new TaskDistributionDestination[0];

            // Assign the notification settings
            docTask.Distribute.Notification = new DocumentTask.TaskDistribute.TaskDistributeNotification();
            docTask.Distribute.Notification.SendNotificationEmail = false;

            // Assign the data reduction settings for the task
            docTask.Reduce = new DocumentTask.TaskReduce();


            // Assign the document reduction template
            docTask.Reduce.DocumentNameTemplate = targetDoc;

            // Assign the reduction entries
            docTask.Reduce.Static = new DocumentTask.TaskReduce.TaskReduceStatic();
            
            docTask.Reduce.Static.Reductions = new TaskReduction[0];

            // Assign the dynamic reduction entries, not to be used in our scenario
            docTask.Reduce.Dynamic = new DocumentTask.TaskReduce.TaskReduceDynamic();

            // Assign the server settings for the task
            docTask.Server = new DocumentTask.TaskServer();
            docTask.Server.Access = new DocumentTask.TaskServer.TaskServerAccess();
            docTask.Server.Access.Download = DocumentDownloadAccess.None;
            docTask.Server.Access.DownloadUsers = new string[0];
            docTask.Server.Access.Export = DocumentDownloadAccess.All;
            docTask.Server.Access.ExportUsers = new string[0];
            docTask.Server.Access.Methods = DocumentAccessMethods.All;
            docTask.Server.Access.MaxConcurrentSessions = 1000;
            docTask.Server.Access.DocumentTimeout = 0;
            docTask.Server.Access.SessionTimeout = 0;
            docTask.Server.Access.ZeroFootprintClientURL = "";
            docTask.Server.DocumentLoading = new DocumentTask.TaskServer.TaskServerDocumentLoading();
            docTask.Server.DocumentLoading.ServerSettings = new DocumentTask.TaskServer.TaskServerDocumentLoading.TaskServerDocumentLoadServerSetting[0];

            // Assign the collaboration settings of the document output
            docTask.Server.Collaboration = new DocumentTask.TaskServer.TaskServerCollaboration();
            docTask.Server.Collaboration.CreatorUserNames = new string[1];
            docTask.Server.Collaboration.CreationMode = DocumentCollaborationCreationMode.All;

            // Save the document task, unless the document already has one of this name
            if (!Client.GetTasksForDocument(docTask.Document.ID).Any(t => t.Name == docTask.General.TaskName))
                Client.SaveDocumentTask(docTask);
            System.Threading.Thread.Sleep(5000);

            //Get the task Id back from the one created above by its name - list is in arbitrary order (no creation or access time)
            //Threadsleep is a to ensure the task is created on the backend before we try to look for it
            TaskInfo[] documentTasks = Client.GetTasksForDocument(docTask.Document.ID);
            targetTask = Client.GetDocumentTask(documentTasks.Last(t => t.Name == docTask.General.TaskName).ID, DocumentTaskScope.All);


        }

        private void UpdateStatus()
        {

            MyQDS = Client.GetServices(ServiceTypes.QlikViewDistributionService);


            var taskstatus = Client.GetEDXTaskStatus(MyQDS[0].ID, taskRunID.ExecId);
            while (taskstatus.TaskStatus == TaskStatusValue.Running || taskstatus.TaskStatus == TaskStatusValue.Waiting)
            {
                Thread.Sleep(3000);
                taskstatus = Client.GetEDXTaskStatus(MyQDS[0].ID, taskRunID.ExecId);
            }
            if (taskstatus.TaskStatus == TaskStatusValue.Completed)
            {
                string url = AccessPointURL + targetDoc;
                lnkOpen.Text = Server.HtmlEncode(url);
                lnkOpen.NavigateUrl = url;
                lnkOpen.Visible = true;
            }
            else
            {
                lblError.Text = "Reload broke:  " + taskstatus.TaskStatus.ToString();
            }
        }

        private void StartTask()
        {


            MyQDS = Client.GetServices(ServiceTypes.QlikViewDistributionService);

            //get the query string from our incoming load script
            string queryString = Request.Url.Query;
            //second delimiter after equal sign
            int posEqual = queryString.IndexOf('=', queryString.IndexOf('=') + 1);
            posEqual++;
            //just in case the length is unknown
            int fullLength = queryString.Length;
            //now get the parm variable passed using the found indexes and the length
            String edxParms = queryString.Substring(posEqual, fullLength - posEqual);

            //Run the EDX Task with the ID and Parms
            string[] parms = { edxParms };
            taskRunID = Client.TriggerEDXTask(MyQDS[0].ID, targetTask.General.TaskName, "", "EDXparms", parms);



        }
    }


}
