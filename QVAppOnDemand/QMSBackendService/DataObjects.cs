/*
 * Defines the data contracts that the IQMS operations send and return, serialized by WCF's
 * DataContractSerializer. None of these classes names its own XML namespace; the assembly-level
 * ContractNamespace maps this CLR namespace to the service's data-object namespace. Moving a class
 * to another CLR namespace would therefore change its XML namespace, and the service would no
 * longer match its elements. DocumentTask is the root of a task's settings, with one nested class
 * per settings section. The enums have no DataContract attribute, so their values travel as member
 * names, not numbers: adding or reordering members keeps the wire format, but renaming one changes
 * it.
 */
using System;
using System.Runtime.Serialization;

[assembly: ContractNamespace("http://schemas.datacontract.org/2004/07/PIX.QMSAPI.DataObjects", ClrNamespace = "QVAppOnDemand.QMSBackendService")]

namespace QVAppOnDemand.QMSBackendService {

    public enum ServiceTypes { QlikViewDistributionService, QlikViewServer }

    public enum DocumentType { SourceDocument }

    public enum DocumentTaskScope { All }

    public enum TaskReloadMode { Full }

    public enum TaskTriggerType { ExternalEventTrigger }

    public enum TaskDistributionDestinationType { QlikViewServer }

    public enum DirectoryServiceObjectType { Authenticated }

    public enum TaskDistributionOutputType { QlikViewDocument }

    public enum UserIdentityValueType { SAMAccountName }

    public enum DocumentDownloadAccess { None, All }

    public enum DocumentAccessMethods { All }

    public enum DocumentCollaborationCreationMode { All }

    public enum TaskStatusValue { Waiting, Running, Completed, Failed }

    /// <summary>
    /// GetServices returns an array of these. As in every class here, the DataMember properties
    /// have no Order, so they are written in alphabetical order of name. Renaming a property
    /// therefore changes both its element name and its position in the message.
    /// </summary>
    [DataContract]
    public class ServiceInfo {
        [DataMember] public Guid ID { get; set; }
        [DataMember] public string Name { get; set; }
    }

    /// <summary>
    /// GetTasksForDocument returns these, and the ID is the value GetDocumentTask takes as
    /// documentTaskID; the QMSService in stubs keys its tasks the same way.
    /// </summary>
    [DataContract]
    public class TaskInfo {
        [DataMember] public Guid ID { get; set; }
        [DataMember] public string Name { get; set; }
    }

    /// <summary>
    /// KnownType lets an ExternalEventTrigger be sent where a Trigger is declared, as in
    /// TaskTriggering.Triggers. Without it, serializing such an element fails because the derived
    /// type is not expected.
    /// </summary>
    [DataContract]
    [KnownType(typeof(ExternalEventTrigger))]
    public class Trigger {
        [DataMember] public Guid ID { get; set; }
        [DataMember] public TaskTriggerType Type { get; set; }
        [DataMember] public bool Enabled { get; set; }
    }

    /// <summary>
    /// Trigger's members are written before Password, so ID, Type and Enabled come first in the
    /// element.
    /// </summary>
    [DataContract]
    public class ExternalEventTrigger : Trigger {
        [DataMember] public string Password { get; set; }
    }

    [DataContract]
    public class DocumentAttribute {
        [DataMember] public string Name { get; set; }
        [DataMember] public string Value { get; set; }
    }

    [DataContract]
    public class DirectoryServiceObject {
        [DataMember] public DirectoryServiceObjectType Type { get; set; }
    }

    /// <summary>
    /// Type says which destination property is meant; QlikViewServer is the only such property here
    /// and the only value the enum has.
    /// </summary>
    [DataContract]
    public class TaskDistributionDestination {
        [DataMember] public TaskDistributionDestinationType Type { get; set; }
        [DataMember] public TaskDistributionDestinationQlikViewServer QlikViewServer { get; set; }

        [DataContract]
        public class TaskDistributionDestinationQlikViewServer {
            [DataMember] public Guid ID { get; set; }
            [DataMember] public string Name { get; set; }
            [DataMember] public string Mount { get; set; }
        }
    }

    /// <summary>
    /// Pairs one destination with its recipients. DirectoryServiceObject holds only a Type, so a
    /// recipient here is named by kind, with Authenticated as the one value.
    /// </summary>
    [DataContract]
    public class TaskDistributionEntry {
        [DataMember] public TaskDistributionDestination Destination { get; set; }
        [DataMember] public DirectoryServiceObject[] Recipients { get; set; }
    }

    [DataContract]
    public class TaskReduction {
    }

    /// <summary>
    /// TriggerEDXTask returns this, and ExecId is what GetEDXTaskStatus takes as execID to ask
    /// about that run.
    /// </summary>
    [DataContract]
    public class TriggerEDXTaskResult {
        [DataMember] public Guid ExecId { get; set; }
    }

    /// <summary>
    /// The QMSService in stubs gives Completed for a run it started and Failed for any other ID. It
    /// never gives Waiting or Running.
    /// </summary>
    [DataContract]
    public class EDXStatus {
        [DataMember] public TaskStatusValue TaskStatus { get; set; }
    }

    /// <summary>
    /// Holds one task's settings as a single object graph, sent by SaveDocumentTask and returned by
    /// GetDocumentTask. The QMSService in stubs reads only General.TaskName and Document.ID from
    /// it, and needs General to be set.
    /// </summary>
    [DataContract]
    public class DocumentTask {
        [DataMember] public Guid QDSID { get; set; }
        [DataMember] public DocumentTaskScope Scope { get; set; }
        [DataMember] public DocumentNode Document { get; set; }
        [DataMember] public TaskGeneral General { get; set; }
        [DataMember] public TaskReload Reload { get; set; }
        [DataMember] public TaskDocumentInfo DocumentInfo { get; set; }
        [DataMember] public TaskTriggering Triggering { get; set; }
        [DataMember] public TaskDistribute Distribute { get; set; }
        [DataMember] public TaskReduce Reduce { get; set; }
        [DataMember] public TaskServer Server { get; set; }

        [DataContract]
        public class TaskGeneral {
            [DataMember] public string TaskName { get; set; }
            [DataMember] public bool Enabled { get; set; }
        }

        [DataContract]
        public class TaskReload {
            [DataMember] public TaskReloadMode Mode { get; set; }
        }

        [DataContract]
        public class TaskDocumentInfo {
            [DataMember] public string Category { get; set; }
            [DataMember] public DocumentAttribute[] Attributes { get; set; }
        }

        /// <summary>
        /// Triggers may hold ExternalEventTrigger instances, per the KnownType on Trigger;
        /// TaskDependencies lists other tasks as TaskInfo.
        /// </summary>
        [DataContract]
        public class TaskTriggering {
            [DataMember] public Trigger[] Triggers { get; set; }
            [DataMember] public int ExecutionAttempts { get; set; }
            [DataMember] public int ExecutionTimeout { get; set; }
            [DataMember] public TaskInfo[] TaskDependencies { get; set; }
        }

        /// <summary>
        /// Static holds fixed destination-and-recipient entries, while Dynamic holds destinations
        /// plus the kind of user identity value to use.
        /// </summary>
        [DataContract]
        public class TaskDistribute {
            [DataMember] public TaskDistributeStatic Static { get; set; }
            [DataMember] public TaskDistributeDynamic Dynamic { get; set; }
            [DataMember] public TaskDistributeOutput Output { get; set; }
            [DataMember] public TaskDistributeNotification Notification { get; set; }

            [DataContract]
            public class TaskDistributeStatic {
                [DataMember] public TaskDistributionEntry[] DistributionEntries { get; set; }
            }

            [DataContract]
            public class TaskDistributeDynamic {
                [DataMember] public UserIdentityValueType IdentityType { get; set; }
                [DataMember] public TaskDistributionDestination[] Destinations { get; set; }
            }

            [DataContract]
            public class TaskDistributeOutput {
                [DataMember] public TaskDistributionOutputType Type { get; set; }
            }

            [DataContract]
            public class TaskDistributeNotification {
                [DataMember] public bool SendNotificationEmail { get; set; }
            }
        }

        /// <summary>
        /// TaskReduceDynamic has no data members, like TaskReduction and
        /// TaskServerDocumentLoadServerSetting, so it serializes as an empty element.
        /// </summary>
        [DataContract]
        public class TaskReduce {
            [DataMember] public string DocumentNameTemplate { get; set; }
            [DataMember] public TaskReduceStatic Static { get; set; }
            [DataMember] public TaskReduceDynamic Dynamic { get; set; }

            [DataContract]
            public class TaskReduceStatic {
                [DataMember] public TaskReduction[] Reductions { get; set; }
            }

            [DataContract]
            public class TaskReduceDynamic {
            }
        }

        [DataContract]
        public class TaskServer {
            [DataMember] public TaskServerAccess Access { get; set; }
            [DataMember] public TaskServerDocumentLoading DocumentLoading { get; set; }
            [DataMember] public TaskServerCollaboration Collaboration { get; set; }

            /// <summary>
            /// Download and Export each pair a DocumentDownloadAccess value with a list of user
            /// names (DownloadUsers, ExportUsers). The int members are sent as given, with no range
            /// check on this side.
            /// </summary>
            [DataContract]
            public class TaskServerAccess {
                [DataMember] public DocumentDownloadAccess Download { get; set; }
                [DataMember] public string[] DownloadUsers { get; set; }
                [DataMember] public DocumentDownloadAccess Export { get; set; }
                [DataMember] public string[] ExportUsers { get; set; }
                [DataMember] public DocumentAccessMethods Methods { get; set; }
                [DataMember] public int MaxConcurrentSessions { get; set; }
                [DataMember] public int DocumentTimeout { get; set; }
                [DataMember] public int SessionTimeout { get; set; }
                [DataMember] public string ZeroFootprintClientURL { get; set; }
            }

            [DataContract]
            public class TaskServerDocumentLoading {
                [DataMember] public TaskServerDocumentLoadServerSetting[] ServerSettings { get; set; }

                [DataContract]
                public class TaskServerDocumentLoadServerSetting {
                }
            }

            [DataContract]
            public class TaskServerCollaboration {
                [DataMember] public DocumentCollaborationCreationMode CreationMode { get; set; }
                [DataMember] public string[] CreatorUserNames { get; set; }
            }
        }
    }
}
