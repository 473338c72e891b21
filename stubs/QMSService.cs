// Stand-in for the QlikView Management Service: the operations of IQMS that the pages call, with
// one distribution service and one QlikView Server. Tasks and runs are kept in memory; a triggered
// run counts as completed at once. A person (and a test) sees each saved and triggered task on
// standard output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using QVAppOnDemand.QMSBackendService;

namespace Stubs
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class QMSService : IQMS
    {
        private static readonly ServiceInfo DistributionService = new ServiceInfo { ID = new Guid("3f2a7a61-0d5e-4c4b-9a8e-1f0c2b7d9e01"), Name = "QDS@localhost" };
        private static readonly ServiceInfo QlikViewServer = new ServiceInfo { ID = new Guid("3f2a7a61-0d5e-4c4b-9a8e-1f0c2b7d9e02"), Name = "QVS@localhost" };

        private readonly string sourceDocsPath;
        private readonly HashSet<string> serviceKeys = new HashSet<string>();
        private readonly Dictionary<string, Guid> documentIDs = new Dictionary<string, Guid>();
        private readonly List<KeyValuePair<Guid, DocumentTask>> tasks = new List<KeyValuePair<Guid, DocumentTask>>();
        private readonly HashSet<Guid> runs = new HashSet<Guid>();

        public QMSService(string sourceDocsPath)
        {
            this.sourceDocsPath = sourceDocsPath;
            Directory.CreateDirectory(sourceDocsPath);
        }

        /// <summary>
        /// Keys issued here never expire and are kept for the life of the process, unlike the real
        /// QMS, whose keys are valid only for a limited time.
        /// </summary>
        public string GetTimeLimitedServiceKey()
        {
            string key = Guid.NewGuid().ToString();
            serviceKeys.Add(key);
            return key;
        }

        public ServiceInfo[] GetServices(ServiceTypes serviceTypes)
        {
            CheckServiceKey();
            return new[] { serviceTypes == ServiceTypes.QlikViewServer ? QlikViewServer : DistributionService };
        }

        public DocumentNode[] GetSourceDocuments(Guid qdsID)
        {
            CheckServiceKey();
            return Directory.GetFiles(sourceDocsPath, "*.qvw").Select(Path.GetFileName).OrderBy(name => name)
                .Select(name => new DocumentNode { Name = name, ID = DocumentID(name) }).ToArray();
        }

        public void SaveDocumentTask(DocumentTask documentTask)
        {
            CheckServiceKey();
            tasks.Add(new KeyValuePair<Guid, DocumentTask>(Guid.NewGuid(), documentTask));
            Console.WriteLine("Saved task '{0}'", documentTask.General.TaskName);
        }

        public TaskInfo[] GetTasksForDocument(Guid documentID)
        {
            CheckServiceKey();
            return tasks.Where(t => t.Value.Document != null && t.Value.Document.ID == documentID)
                .Select(t => new TaskInfo { ID = t.Key, Name = t.Value.General.TaskName }).ToArray();
        }

        public DocumentTask GetDocumentTask(Guid documentTaskID, DocumentTaskScope scope)
        {
            CheckServiceKey();
            return tasks.Single(t => t.Key == documentTaskID).Value;
        }

        /// <summary>
        /// Only a task name is matched, and qdsID and password are ignored; the real QMS also
        /// accepts a task ID here.
        /// </summary>
        public TriggerEDXTaskResult TriggerEDXTask(Guid qdsID, string taskNameOrID, string password, string variableName, string[] variableValues)
        {
            CheckServiceKey();
            if (!tasks.Any(t => t.Value.General.TaskName == taskNameOrID))
                throw new FaultException("No task named '" + taskNameOrID + "'.");
            var result = new TriggerEDXTaskResult { ExecId = Guid.NewGuid() };
            runs.Add(result.ExecId);
            Console.WriteLine("Triggered task '{0}' {1}={2}", taskNameOrID, variableName, string.Join(";", variableValues));
            return result;
        }

        public EDXStatus GetEDXTaskStatus(Guid qdsID, Guid execID)
        {
            CheckServiceKey();
            return new EDXStatus { TaskStatus = runs.Contains(execID) ? TaskStatusValue.Completed : TaskStatusValue.Failed };
        }

        private Guid DocumentID(string name)
        {
            Guid id;
            if (!documentIDs.TryGetValue(name, out id))
                documentIDs[name] = id = Guid.NewGuid();
            return id;
        }

        private void CheckServiceKey()
        {
            var request = (HttpRequestMessageProperty)OperationContext.Current.IncomingMessageProperties[HttpRequestMessageProperty.Name];
            if (!serviceKeys.Contains(request.Headers["X-Service-Key"] ?? ""))
                throw new FaultException("The service key is missing or unknown.");
        }
    }
}
