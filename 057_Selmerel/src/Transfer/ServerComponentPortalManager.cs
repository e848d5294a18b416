/*
 * Serves portal data by passing each request to a persister for that record type. The data covers
 * users, business entities, mappings, target flows, submissions and submission actions. Every
 * method builds a fresh persister bound to the component's Host, so no persister state carries
 * over between calls. Save methods choose between insert and update based on the record itself.
 * List methods turn the persister's list into an array.
 */
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer 
{
    public class ServerComponentPortalManager : ServerComponentBase, IServerComponentPortalManager 
    {
        public ServerComponentPortalManager(IServerComponentHost host) : base(host)
        {
        }
        /// <summary>
        /// Identifies this component to the server framework as the portal manager.
        /// </summary>
        protected override ServerComponentTypes ComponentType
        {
            get { return ServerComponentTypes.PortalManager; }
        }

        /// <summary>
        /// Returns whatever the persister's Load gives for the id; no checking happens here.
        /// </summary>
        public Core.AUser LoadUser(long id)
        {
            var ccsp = new UserPersister(Host);
            return ccsp.Load(id);
        }

        public AUser[] LoadUsers()
        {
            var ccsp = new UserPersister(Host);
            var users = ccsp.LoadList();
            // A null list from the persister is passed on as null rather than as an empty array.
            // The entity, submission and submission action lists behave the same way.
            if (users == null)
                return null;

            return users.ToArray();
        }

        public void SaveUser(Selmerel.Core.AUser user)
        {
            var ccsp = new UserPersister(Host);
            // A record counts as new when it is flagged so or still has Id 0. For example, an
            // object with IsNewRecord false but Id 0 is inserted, not updated. The business
            // entity, mapping, target flow, submission and submission action saves use the same
            // rule.
            if (user.IsNewRecord || user.Id == 0)
                ccsp.Insert(user);
            else
                ccsp.Update(user);
        }

        /// <summary>
        /// Deletion is handed to the persister as is; this class does not check whether the record
        /// exists or is new.
        /// </summary>
        public void DeleteUser(Selmerel.Core.AUser user)
        {
            var ccsp = new UserPersister(Host);
            ccsp.Delete(user);
        }

        public BusinessEntity[] LoadBusinessEntities()
        {
            var ccsp = new EntityPersister(Host);
            var entities = ccsp.LoadList();
            if (entities == null)
                return null;
            return entities.ToArray();
        }

        public BusinessEntity LoadBusinessEntity(long id, bool loadUsers = false)
        {
            var ccsp = new EntityPersister(Host);
            return ccsp.Load(id);
        }

        public void SaveBusinessEntity(BusinessEntity entity)
        {
            var ccsp = new EntityPersister(Host);
            if (entity.IsNewRecord || entity.Id == 0)
                ccsp.Insert(entity);
            else
                ccsp.Update(entity);

        }

        public void DeleteBusinessEntity(BusinessEntity entity)
        {
            var ccsp = new EntityPersister(Host);
            ccsp.Delete(entity);
        }

        /// <summary>
        /// The persister's list goes straight to ToArray here and in GetTargetFlows.
        /// </summary>
        public Mapping[] GetMappings()
        {
            var ccsp = new MappingPersister(Host);
            return ccsp.LoadList().ToArray();
        }

        public void SaveMapping(Mapping map)
        {
            var ccsp = new MappingPersister(Host);
            if (map.IsNewRecord || map.Id == 0)
                ccsp.Insert(map);
            else
                ccsp.Update(map);
        }

        public void DeleteMapping(Mapping map)
        {
            var ccsp = new MappingPersister(Host);
            ccsp.Delete(map);
        }

        public Mapping GetMapping(long id)
        {
            var ccsp = new MappingPersister(Host);
            return ccsp.Load(id);
        }

        public TargetFlow[] GetTargetFlows()
        {
            var ccsp = new TargetFlowPersister(Host);
            return ccsp.LoadList().ToArray();
        }

        public void SaveTargetFlow(TargetFlow map)
        {
            var ccsp = new TargetFlowPersister(Host);
            if (map.IsNewRecord || map.Id == 0)
                ccsp.Insert(map);
            else
                ccsp.Update(map);
        }

        public void DeleteTargetFlow(TargetFlow map)
        {
            var ccsp = new TargetFlowPersister(Host);
            ccsp.Delete(map);
        }

        public TargetFlow GetTargetFlow(long id)
        {
            var ccsp = new TargetFlowPersister(Host);
            return ccsp.Load(id);
        }

        public Submission[] GetSubmissions()
        {
            var ccsp = new SubmissionPersister(Host);
            var submissions = ccsp.LoadList();
            if (submissions == null)
                return null;
            return submissions.ToArray();
        }

        public void SaveSubmission(Submission sub)
        {
            var ccsp = new SubmissionPersister(Host);
            if (sub.IsNewRecord || sub.Id == 0)
                ccsp.Insert(sub);
            else
                ccsp.Update(sub);
        }

        public void DeleteSubmission(Submission sub)
        {
            var ccsp = new SubmissionPersister(Host);
            ccsp.Delete(sub);
        }

        public Submission GetSubmission(long id)
        {
            var ccsp = new SubmissionPersister(Host);
            return ccsp.Load(id);
        }

        public SubmissionAction[] GetSubmissionActions()
        {
            var ccsp = new SubmissionActionPersister(Host);
            var submissionActions = ccsp.LoadList();
            if (submissionActions == null)
                return null;
            return submissionActions.ToArray();
        }

        public SubmissionAction GetSubmissionAction(long id)
        {
            var ccsp = new SubmissionActionPersister(Host);
            return ccsp.Load(id);
        }

        public void SaveSubmissionAction(SubmissionAction action)
        {
            var ccsp = new SubmissionActionPersister(Host);
            if (action.IsNewRecord || action.Id == 0)
                ccsp.Insert(action);
            else
                ccsp.Update(action);
        }
    }
}
