/*
 * WCF service contract for six kinds of records: mappings, target flows, users, business entities,
 * submissions and submission actions. The first five follow the same pattern of get-all, insert,
 * save, delete and get-by-id operations, and submission actions have only get-all, get-by-id and
 * save. For each kind, only the get-all and insert operations also carry REST bindings: GET and
 * POST on one shared URI template. Operation names are fixed through OperationContract.Name, so
 * they do not depend on the method names.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;

using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Transfer;
using Selmerel.Transfer.AdmServer;

namespace Selmerel.IntegrationService
{
    [ServiceContract]
    public interface IPortalService
    {
        /// <summary>
        /// Bare body style sends the array itself as the response body, with no wrapper element
        /// named after the operation.
        /// </summary>
        [WebGet(UriTemplate = "mapping", BodyStyle = WebMessageBodyStyle.Bare)]
        [OperationContract(Name = "GetMappings")]
        Mapping[] GetMappings();

        /// <summary>
        /// Uses the same "mapping" template that GetMappings answers on GET, so the HTTP method
        /// alone picks the operation. The long result is written as XML.
        /// </summary>
        [WebInvoke(UriTemplate = "mapping", BodyStyle = WebMessageBodyStyle.Bare,
            Method = "POST", ResponseFormat = WebMessageFormat.Xml)]
        [OperationContract(Name = "InsertMapping")]
        long InsertMapping(Mapping map);

        /// <summary>
        /// No WebGet or WebInvoke attribute, so no URI template is declared here for save, delete
        /// or get-by-id.
        /// </summary>
        [OperationContract(Name = "SaveMapping")]
        void SaveMapping(Mapping map);

        [OperationContract(Name = "DeleteMapping")]
        void DeleteMapping(Mapping map);

        [OperationContract(Name = "GetMapping")]
        Mapping GetMapping(long Id);


        /// <summary>
        /// Target flows repeat the mapping pattern under the "TargetFlow" template.
        /// </summary>
        [WebGet(UriTemplate = "TargetFlow", BodyStyle = WebMessageBodyStyle.Bare)]
        [OperationContract(Name = "GetTargetFlows")]
        TargetFlow[] GetTargetFlows();

        [WebInvoke(UriTemplate = "TargetFlow", BodyStyle = WebMessageBodyStyle.Bare,
            Method = "POST", ResponseFormat = WebMessageFormat.Xml)]
        [OperationContract(Name = "InsertTargetFlow")]
        long InsertTargetFlow(TargetFlow targetFlow);

        [OperationContract(Name = "SaveTargetFlow")]
        void SaveTargetFlow(TargetFlow targetFlow);

        [OperationContract(Name = "DeleteTargetFlow")]
        void DeleteTargetFlow(TargetFlow targetFlow);

        [OperationContract(Name = "GetTargetFlow")]
        TargetFlow GetTargetFlow(long Id);

        
        /// <summary>
        /// GET is declared on "user" and POST on "User", two literal templates that differ only in
        /// case.
        /// </summary>
        [WebGet(UriTemplate = "user", BodyStyle = WebMessageBodyStyle.Bare)]
        [OperationContract(Name = "GetUsers")]
        AUser[] GetUsers();

        [WebInvoke(UriTemplate = "User", BodyStyle = WebMessageBodyStyle.Bare,
            Method = "POST", ResponseFormat = WebMessageFormat.Xml)]
        [OperationContract(Name = "InsertUser")]
        long InsertUser(AUser map);

        [OperationContract(Name = "SaveUser")]
        void SaveUser(AUser map);

        [OperationContract(Name = "DeleteUser")]
        void DeleteUser(AUser map);

        [OperationContract(Name = "GetUser")]
        AUser GetUser(long Id);


        /// <summary>
        /// Business entities use the "Entity" template, and their operation names say Entity rather
        /// than BusinessEntity.
        /// </summary>
        [WebGet(UriTemplate = "Entity", BodyStyle = WebMessageBodyStyle.Bare)]
        [OperationContract(Name = "GetEntities")]
        BusinessEntity[] GetEntities();

        [WebInvoke(UriTemplate = "Entity", BodyStyle = WebMessageBodyStyle.Bare,
            Method = "POST", ResponseFormat = WebMessageFormat.Xml)]
        [OperationContract(Name = "InsertEntity")]
        long InsertEntity(BusinessEntity entity);

        [OperationContract(Name = "SaveEntity")]
        void SaveEntity(BusinessEntity entity);

        [OperationContract(Name = "DeleteEntity")]
        void DeleteEntity(BusinessEntity entity);

        [OperationContract(Name = "GetEntity")]
        BusinessEntity GetEntity(long Id);


        [WebGet(UriTemplate = "Submission", BodyStyle = WebMessageBodyStyle.Bare)]
        [OperationContract(Name = "GetSubmissions")]
        Submission[] GetSubmissions();

        [WebInvoke(UriTemplate = "Submission", BodyStyle = WebMessageBodyStyle.Bare,
            Method = "POST", ResponseFormat = WebMessageFormat.Xml)]
        [OperationContract(Name = "InsertSubmission")]
        long InsertSubmission(Submission map);

        [OperationContract(Name = "SaveSubmission")]
        void SaveSubmission(Submission map);

        [OperationContract(Name = "DeleteSubmission")]
        void DeleteSubmission(Submission map);

        [OperationContract(Name = "GetSubmission")]
        Submission GetSubmission(long Id);


        /// <summary>
        /// Submission actions can only be listed, fetched and saved. No insert or delete operation
        /// is declared for them.
        /// </summary>
        [WebGet(UriTemplate = "SubmissionAction", BodyStyle = WebMessageBodyStyle.Bare)]
        [OperationContract(Name = "GetSubmissionActions")]
        SubmissionAction[] GetSubmissionActions();

        [OperationContract(Name = "GetSubmissionAction")]
        SubmissionAction GetSubmissionAction(long Id);

        [OperationContract(Name = "SaveSubmissionAction")]
        void SaveSubmissionAction(SubmissionAction action);
    }
}
