/*
 * A one-member document type enum, matching the one in QVAppOnDemand.QMSBackendService.
 */
namespace DocumentReloader.QMSBackendReference {

    public enum DocumentType { SourceDocument }
}
