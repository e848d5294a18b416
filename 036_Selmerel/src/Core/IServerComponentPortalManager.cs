/*
 * Declares load, save and delete operations for portal business entities, users, mappings, target
 * flows, submissions and submission actions. Each kind has both a list getter and an id-based
 * getter, and submission actions have no delete member.
 */
namespace Selmerel.Core
{
    public interface IServerComponentPortalManager
    {
        BusinessEntity[] LoadBusinessEntities();
        /// <summary>
        /// Callers that omit loadUsers pass false; they must pass true to ask for the entity's
        /// users as well.
        /// </summary>
        BusinessEntity LoadBusinessEntity(long id, bool loadUsers = false);
        void SaveBusinessEntity(BusinessEntity entity);
        void DeleteBusinessEntity(BusinessEntity entity);
        AUser LoadUser(long id);
        void SaveUser(AUser user);
        void DeleteUser(AUser user);
        AUser[] LoadUsers();
        Mapping[] GetMappings();
        void SaveMapping(Mapping map);
        void DeleteMapping(Mapping map);
        Mapping GetMapping(long id);
        TargetFlow[] GetTargetFlows();
        void SaveTargetFlow(TargetFlow map);
        void DeleteTargetFlow(TargetFlow map);
        TargetFlow GetTargetFlow(long id);
        Submission[] GetSubmissions();
        void SaveSubmission(Submission sub);
        void DeleteSubmission(Submission sub);
        Submission GetSubmission(long id);
        SubmissionAction[] GetSubmissionActions();
        SubmissionAction GetSubmissionAction(long id);
        void SaveSubmissionAction(SubmissionAction action);
        
    }
}
