/*
 * Defines a workflow item that fetches a portal user's details through a
 * GetPortalUserDetailsProcessor. ApiUrl, UserName, Password and UserId are the parameterized
 * inputs, and the remaining user fields are not set anywhere in this class. Inbound mapping fills
 * the four inputs by matching text in each key, and CreateOutput builds the outbound record from
 * the item itself. ToString, and so DisplayText, shows the UserId.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.Workflow
{
    [FlowTemplateName("GetPortalUserDetails")]
    public class WorkflowItemDataGetPortalUserDetails : WorkflowItemDataBuiltIn, IFlowItemDataGetPortalUserDetails, IWorkflowTaskWithInboundMap
    {
        public WorkflowItemDataGetPortalUserDetails()
        {
            InboundType = typeof( WorkflowItemDataGetPortalUserDetailsInboound);
            OutboundType = typeof(WorkflowItemDataGetPortalUserDetailsOutbound);
        }

        /// <summary>
        /// The mappedValue argument is cast, so a value of another type throws
        /// InvalidCastException, but the cast result is not used; values come from the dictionary.
        /// Keys are matched by substring of their text, checked in the order UserId, ApiUrl,
        /// UserName, Password, and the first match wins. A key matching none of them is skipped,
        /// not rejected.
        /// </summary>
        public override void ApplyInboundMapValues(object mappedValue, ObjectPathDictionary<object> inboundMappedValues, IFlowRuntimeContext context = null)
        {
            var inbound = (WorkflowItemDataGetPortalUserDetailsInboound)mappedValue;
            foreach (var key in inboundMappedValues.Keys)
            {
                 if (key.ToString().Contains("UserId"))
                 {
                    // A non-string mapped value becomes null and clears the setting.
                    var userId = inboundMappedValues[key] as string;
                    UserId = userId;
                 }
                 else if (key.ToString().Contains("ApiUrl"))
                 {
                    var apiUrl = inboundMappedValues[key] as string;
                    ApiUrl = apiUrl;
                 }
                 else if (key.ToString().Contains("UserName"))
                 {
                    var userName = inboundMappedValues[key] as string;
                    UserName = userName;
                 }
                else if (key.ToString().Contains("Password"))
                {
                    var password = inboundMappedValues[key] as string;
                    Password = password;
                }
            }
        }
        /// <summary>
        /// The outbound record is built from this item, so it reflects whatever values are on the
        /// item when this is called.
        /// </summary>
        public override object CreateOutput(ITaskMonitoringInfo info) =>
            new WorkflowItemDataGetPortalUserDetailsOutbound(this);

        public override ITaskProcessor CreateTaskProcessor(WorkflowRuntimeContext context) =>
            new GetPortalUserDetailsProcessor(context, this);


        [Required]
        [Parameterize(52)]
        public string ApiUrl { get; set; }
        [Required]
        [Parameterize(54)]
        public string UserName { get; set; }
        [Required]
        [Parameterize(56)]
        public string Password { get; set; }
        [Required]
        [Parameterize(58)]
        public string UserId { get; set; }
        /// <summary>
        /// Not parameterized and not assigned in this class.
        /// </summary>
        public string RequestedUserName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        public DateTime? LockoutEndDateUtc { get; set; }
        public bool LockoutEnabled { get; set; }
        public int AccessFailedCount { get; set; }
        public long? OrganizationID { get; set; }
        public long RoleID { get; set; }
        public string OrganizationName { get; set; }
        public string DomainName { get; set; }
        public string RoleName { get; set; }
        public string StatusID { get; set; }
        public string StatusDescription { get; set; }
        public string DisplayText => ToString();

        /// <summary>
        /// Returns the UserId text, which is also what DisplayText shows.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(UserId);
        }
    }
}
