/*
 * Assembles the group list response from three sources built from the same request: one page of
 * groups with counts from MyOwnedGroupsWithoutOwnersPersister, the owner names of all owned groups
 * from MyOwnedGroupsWithOwnersPersister, and the total from GroupPersister.GetCount. Each page row
 * is matched to its owners by group Id.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Oql;
namespace Selmerel.Transfer
{
    public class MyOwnedGroupsPersister : DbPersisterWithParams<MyOwnedGroups>
    {
        private readonly MyOwnedGroupsWithoutOwnersPersister _myOwnedGroupWithoutOwnersPersister;
        private readonly MyOwnedGroupsWithOwnersPersister _myOwnedGroupWithOwnersPersister;
        private readonly GroupPersister _groupPersister;
        private readonly NoOfRoleUserGroupPersister _NoOfRoleUserGroupPersister;
        private readonly IServerComponentHost _Host;

        /// <summary>
        /// Leaves every helper and the host null; GetMyOwnedGroups needs the host constructor.
        /// </summary>
        public MyOwnedGroupsPersister() : base(null, false, false, true)
        { }
        
        public MyOwnedGroupsPersister(IServerComponentHost host) : base(host.DbInfo, false, false, true)
        {
            _myOwnedGroupWithoutOwnersPersister = new MyOwnedGroupsWithoutOwnersPersister(host);
            _myOwnedGroupWithOwnersPersister = new MyOwnedGroupsWithOwnersPersister(host);
            _groupPersister = new GroupPersister(host);
            _NoOfRoleUserGroupPersister = new NoOfRoleUserGroupPersister(host);
            _Host = host;
        }

        public MyOwnedGroupsResponseDTO GetMyOwnedGroups(string username, MyOwnedGroupsRequestDTO requestDTO)
        {
            using var connection = _Host.CreateAndOpenConnection();
            var myOwnedGroupsWithoutOwners = _myOwnedGroupWithoutOwnersPersister.GetMyOwnedGroupsWithoutOwners(username, requestDTO);
            var withOwnersData = _myOwnedGroupWithOwnersPersister.GetMyOwnedGroupsWithOwners(username);

            // One user-count query runs per group on the page, inside CreateMyOwnedGroupDTO.
            var groupDtos = myOwnedGroupsWithoutOwners.Select(@group => CreateMyOwnedGroupDTO(@group, requestDTO, withOwnersData)).ToList();

            var query = new MyOwnedGroupsResponseDTO
            {
                Count = _groupPersister.GetCount(requestDTO, username),
                Data = groupDtos
            };

            return query;
        }

        private MyOwnedGroups CreateMyOwnedGroupDTO(MyOwnedGroupsWithoutOwners group, MyOwnedGroupsRequestDTO requestDTO, List<MyOwnedGroupsWithOwners> withOwnersData)
        {
            // Returns the aggregated owner names of the first entry with this Id, or an empty
            // string when the group has no owner row.
            string FindOwners(long groupId, List<MyOwnedGroupsWithOwners> data)
            {
                var owners = data.FirstOrDefault(x => x.Id == groupId);
                return owners?.Owners ?? string.Empty;
            }

            // With MyGroups, the page query keeps only the user's own Owner row for each group, so
            // its COUNT(DISTINCT RUG.RoleUserId) is always 1 and the member count is fetched
            // separately. Otherwise the joined count already covers all members.
            var noOfRoleUserGroup = _NoOfRoleUserGroupPersister.GetNoOfUsersInGroup(group.Id);

            return new MyOwnedGroups
            {
                Id = group.Id,
                Name = group.Name,
                NoOfPermissions = group.NoOfPermissions,
                NoOfUsers = requestDTO.MyGroups ? noOfRoleUserGroup.NoOfUsers : group.NoOfUsers,
                Type = group.Type,
                Description = group.Description,
                CreatedBy = group.CreatedBy,
                Owners = FindOwners(group.Id, withOwnersData)
            };
        }
    }
}
