/*
 * Declares the IQMS service contract and QMSClient, a WCF proxy whose methods each pass their
 * arguments straight to ClientBase's Channel and return its result, with no checks or retries of
 * their own. The QMSService in stubs implements the same IQMS. It rejects every operation except
 * GetTimeLimitedServiceKey unless the request's X-Service-Key header holds a key it issued.
 * ServiceKeyClientMessageInspector adds that header from its static ServiceKey, so a key must be
 * fetched first.
 */
using System;
using System.ServiceModel;

namespace QVAppOnDemand.QMSBackendService {

    /// <summary>
    /// The contract namespace and ConfigurationName must match the service and the contract named
    /// by the endpoint in the configuration file. Changing either breaks the endpoint lookup or the
    /// message matching.
    /// </summary>
    [ServiceContract(Namespace = "http://ws.qliktech.com/QMS/11/", ConfigurationName = "QMSBackendService.IQMS")]
    public interface IQMS {

        [OperationContract]
        string GetTimeLimitedServiceKey();

        [OperationContract]
        ServiceInfo[] GetServices(ServiceTypes serviceTypes);

        [OperationContract]
        DocumentNode[] GetSourceDocuments(Guid qdsID);

        [OperationContract]
        void SaveDocumentTask(DocumentTask documentTask);

        [OperationContract]
        TaskInfo[] GetTasksForDocument(Guid documentID);

        [OperationContract]
        DocumentTask GetDocumentTask(Guid documentTaskID, DocumentTaskScope scope);

        [OperationContract]
        TriggerEDXTaskResult TriggerEDXTask(Guid qdsID, string taskNameOrID, string password, string variableName, string[] variableValues);

        [OperationContract]
        EDXStatus GetEDXTaskStatus(Guid qdsID, Guid execID);
    }

    public partial class QMSClient : ClientBase<IQMS>, IQMS {

        /// <summary>
        /// The endpoint configuration name picks the binding and behaviors from the configuration
        /// file, and remoteAddress replaces the address given there.
        /// </summary>
        public QMSClient(string endpointConfigurationName, string remoteAddress) :
                base(endpointConfigurationName, remoteAddress) {
        }

        public string GetTimeLimitedServiceKey() {
            return Channel.GetTimeLimitedServiceKey();
        }

        public ServiceInfo[] GetServices(ServiceTypes serviceTypes) {
            return Channel.GetServices(serviceTypes);
        }

        public DocumentNode[] GetSourceDocuments(Guid qdsID) {
            return Channel.GetSourceDocuments(qdsID);
        }

        public void SaveDocumentTask(DocumentTask documentTask) {
            Channel.SaveDocumentTask(documentTask);
        }

        public TaskInfo[] GetTasksForDocument(Guid documentID) {
            return Channel.GetTasksForDocument(documentID);
        }

        public DocumentTask GetDocumentTask(Guid documentTaskID, DocumentTaskScope scope) {
            return Channel.GetDocumentTask(documentTaskID, scope);
        }

        public TriggerEDXTaskResult TriggerEDXTask(Guid qdsID, string taskNameOrID, string password, string variableName, string[] variableValues) {
            return Channel.TriggerEDXTask(qdsID, taskNameOrID, password, variableName, variableValues);
        }

        public EDXStatus GetEDXTaskStatus(Guid qdsID, Guid execID) {
            return Channel.GetEDXTaskStatus(qdsID, execID);
        }
    }
}
