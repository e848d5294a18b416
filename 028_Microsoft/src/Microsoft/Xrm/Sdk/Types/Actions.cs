using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Runtime.Serialization;
using Microsoft.Xrm.Sdk.Client;
using Microsoft.Xrm.Sdk.Messages;
using Microsoft.Xrm.Sdk.Query;

namespace Microsoft.Xrm.Sdk.Types
{
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
    [Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_ProjectTeamMemberSignupprocessaccept")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
    public partial class msdyn_ProjectTeamMemberSignupprocessacceptRequest : OrganizationRequest
    {
        public OptionSetValue Status
        {
            get
            {
                if (this.Parameters.Contains("Status"))
                    return (OptionSetValue)this.Parameters["Status"];
                return null;
            }
            set { this.Parameters ["Status"] = value; }
        }

        public EntityReference BookableResource
        {
            get
            {
                if (this.Parameters.Contains("BookableResource"))
                    return (EntityReference)this.Parameters["BookableResource"];
                return null;
            }
            set { this.Parameters ["BookableResource"] = value; }
        }

        public EntityReference Target
        {
            get
            {
                if (this.Parameters.Contains("Target"))
                    return (EntityReference)this.Parameters["Target"];
                return null;
            }
            set { this.Parameters ["Target"] = value; }
        }

        public msdyn_ProjectTeamMemberSignupprocessacceptRequest()
        {
            this.RequestName = "msdyn_ProjectTeamMemberSignupprocessaccept";

            this.Target = null;
        }

    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
    [Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_ProjectTeamMemberSignupprocessaccept")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
    public partial class msdyn_ProjectTeamMemberSignupprocessacceptResponse : OrganizationResponse
    {
        public msdyn_ProjectTeamMemberSignupprocessacceptResponse()
        {
        }
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
    [Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_CancelBookings")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
    public partial class msdyn_CancelBookingsRequest : OrganizationRequest
    {
        public System.DateTime ReloadStartDate
        {
            get
            {
                if (this.Parameters.Contains("ReloadStartDate"))
                    return (System.DateTime)this.Parameters["ReloadStartDate"];
                return default(System.DateTime);
            }
            set { this.Parameters ["ReloadStartDate"] = value; }
        }

        public System.DateTime ReloadEndDate
        {
            get
            {
                if (this.Parameters.Contains("ReloadEndDate"))
                    return (System.DateTime)this.Parameters["ReloadEndDate"];
                return default(System.DateTime);
            }
            set { this.Parameters ["ReloadEndDate"] = value; }
        }

        public int Timescale
        {
            get
            {
                if (this.Parameters.Contains("Timescale"))
                    return (int)this.Parameters["Timescale"];
                return default(int);
            }
            set { this.Parameters ["Timescale"] = value; }
        }

        public string BookingCancelContext
        {
            get
            {
                if (this.Parameters.Contains("BookingCancelContext"))
                    return (string)this.Parameters["BookingCancelContext"];
                return null;
            }
            set { this.Parameters ["BookingCancelContext"] = value; }
        }

        public int TimeZoneCode
        {
            get
            {
                if (this.Parameters.Contains("TimeZoneCode"))
                    return (int)this.Parameters["TimeZoneCode"];
                return default(int);
            }
            set { this.Parameters ["TimeZoneCode"] = value; }
        }

        public string SchedulerSettings
        {
            get
            {
                if (this.Parameters.Contains("SchedulerSettings"))
                    return (string)this.Parameters["SchedulerSettings"];
                return null;
            }
            set { this.Parameters ["SchedulerSettings"] = value; }
        }

        public msdyn_CancelBookingsRequest()
        {
            this.RequestName = "msdyn_CancelBookings";

            this.Timescale = default(int);

            this.BookingCancelContext = null;
        }

    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
    [Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_CancelBookings")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
    public partial class msdyn_CancelBookingsResponse : OrganizationResponse
    {
        public msdyn_CancelBookingsResponse()
        {
        }
        public string BookingResult
        {
            get
            {
                if (this.Results.Contains("BookingResult"))
                    return (string)this.Results["BookingResult"];
                return null;
            }
        }
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
    [Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_GetResourceBookingFormParameters")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
    public partial class msdyn_GetResourceBookingFormParametersRequest : OrganizationRequest
    {
        public string BookingContext
        {
            get
            {
                if (this.Parameters.Contains("BookingContext"))
                    return (string)this.Parameters["BookingContext"];
                return null;
            }
            set { this.Parameters ["BookingContext"] = value; }
        }

        public int TimeZoneCode
        {
            get
            {
                if (this.Parameters.Contains("TimeZoneCode"))
                    return (int)this.Parameters["TimeZoneCode"];
                return default(int);
            }
            set { this.Parameters ["TimeZoneCode"] = value; }
        }

        public msdyn_GetResourceBookingFormParametersRequest()
        {
            this.RequestName = "msdyn_GetResourceBookingFormParameters";

            this.BookingContext = null;
        }

    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
    [Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_GetResourceBookingFormParameters")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
    public partial class msdyn_GetResourceBookingFormParametersResponse : OrganizationResponse
    {
        public msdyn_GetResourceBookingFormParametersResponse()
        {
        }
        public string ResourceBookingFormParameters
        {
            get
            {
                if (this.Results.Contains("ResourceBookingFormParameters"))
                    return (string)this.Results["ResourceBookingFormParameters"];
                return null;
            }
        }
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
    [Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_UpdateRequirementDemand")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
    public partial class msdyn_UpdateRequirementDemandRequest : OrganizationRequest
    {
        public string RequirementDemandContext
        {
            get
            {
                if (this.Parameters.Contains("RequirementDemandContext"))
                    return (string)this.Parameters["RequirementDemandContext"];
                return null;
            }
            set { this.Parameters ["RequirementDemandContext"] = value; }
        }

        public msdyn_UpdateRequirementDemandRequest()
        {
            this.RequestName = "msdyn_UpdateRequirementDemand";

            this.RequirementDemandContext = null;
        }

    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
    [Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_UpdateRequirementDemand")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
    public partial class msdyn_UpdateRequirementDemandResponse : OrganizationResponse
    {
        public msdyn_UpdateRequirementDemandResponse()
        {
        }
        public string PersistedRequirementDemandContext
        {
            get
            {
                if (this.Results.Contains("PersistedRequirementDemandContext"))
                    return (string)this.Results["PersistedRequirementDemandContext"];
                return null;
            }
        }
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
    [Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_CorrectInvoice")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
    public partial class msdyn_CorrectInvoiceRequest : OrganizationRequest
    {
        public EntityReference Target
        {
            get
            {
                if (this.Parameters.Contains("Target"))
                    return (EntityReference)this.Parameters["Target"];
                return null;
            }
            set { this.Parameters ["Target"] = value; }
        }

        public msdyn_CorrectInvoiceRequest()
        {
            this.RequestName = "msdyn_CorrectInvoice";

            this.Target = null;
        }

    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
    [Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_CorrectInvoice")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
    public partial class msdyn_CorrectInvoiceResponse : OrganizationResponse
    {
        public msdyn_CorrectInvoiceResponse()
        {
        }
        public EntityReference CorrectedInvoice
        {
            get
            {
                if (this.Results.Contains("CorrectedInvoice"))
                    return (EntityReference)this.Results["CorrectedInvoice"];
                return null;
            }
        }
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
    [Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_SaveProjectLineTasks")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
    public partial class msdyn_SaveProjectLineTasksRequest : OrganizationRequest
    {
        public EntityCollection LineTasks
        {
            get
            {
                if (this.Parameters.Contains("LineTasks"))
                    return (EntityCollection)this.Parameters["LineTasks"];
                return null;
            }
            set { this.Parameters ["LineTasks"] = value; }
        }

        public EntityReference Target
        {
            get
            {
                if (this.Parameters.Contains("Target"))
                    return (EntityReference)this.Parameters["Target"];
                return null;
            }
            set { this.Parameters ["Target"] = value; }
        }

        public msdyn_SaveProjectLineTasksRequest()
        {
            this.RequestName = "msdyn_SaveProjectLineTasks";

            this.LineTasks = null;

            this.Target = null;
        }

    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
    [Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_SaveProjectLineTasks")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
    public partial class msdyn_SaveProjectLineTasksResponse : OrganizationResponse
    {
        public msdyn_SaveProjectLineTasksResponse()
        {
        }
        public string Result
        {
            get
            {
                if (this.Results.Contains("Result"))
                    return (string)this.Results["Result"];
                return null;
            }
        }
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
    [Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_applyworktemplate")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
    public partial class msdyn_applyworktemplateRequest : OrganizationRequest
    {
        public string calendarIds
        {
            get
            {
                if (this.Parameters.Contains("calendarIds"))
                    return (string)this.Parameters["calendarIds"];
                return null;
            }
            set { this.Parameters ["calendarIds"] = value; }
        }

        public string templateCalendarId
        {
            get
            {
                if (this.Parameters.Contains("templateCalendarId"))
                    return (string)this.Parameters["templateCalendarId"];
                return null;
            }
            set { this.Parameters ["templateCalendarId"] = value; }
        }

        public msdyn_applyworktemplateRequest()
        {
            this.RequestName = "msdyn_applyworktemplate";

            this.calendarIds = null;
        }

    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
    [Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_applyworktemplate")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
    public partial class msdyn_applyworktemplateResponse : OrganizationResponse
    {
        public msdyn_applyworktemplateResponse()
        {
        }
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
    [Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_GetResourceBookingByProject")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
    public partial class msdyn_GetResourceBookingByProjectRequest : OrganizationRequest
    {
        public bool FilterByPM
        {
            get
            {
                if (this.Parameters.Contains("FilterByPM"))
                    return (bool)this.Parameters["FilterByPM"];
                return false;
            }
            set { this.Parameters ["FilterByPM"] = value; }
        }

        public string ResourceId
        {
            get
            {
                if (this.Parameters.Contains("ResourceId"))
                    return (string)this.Parameters["ResourceId"];
                return null;
            }
            set { this.Parameters ["ResourceId"] = value; }
        }

        public System.DateTime Start
        {
            get
            {
                if (this.Parameters.Contains("Start"))
                    return (System.DateTime)this.Parameters["Start"];
                return default(System.DateTime);
            }
            set { this.Parameters ["Start"] = value; }
        }

        public System.DateTime End
        {
            get
            {
                if (this.Parameters.Contains("End"))
                    return (System.DateTime)this.Parameters["End"];
                return default(System.DateTime);
            }
            set { this.Parameters ["End"] = value; }
        }

        public int CommitType
        {
            get
            {
                if (this.Parameters.Contains("CommitType"))
                    return (int)this.Parameters["CommitType"];
                return default(int);
            }
            set { this.Parameters ["CommitType"] = value; }
        }

        public int Timeframe
        {
            get
            {
                if (this.Parameters.Contains("Timeframe"))
                    return (int)this.Parameters["Timeframe"];
                return default(int);
            }
            set { this.Parameters ["Timeframe"] = value; }
        }

        public msdyn_GetResourceBookingByProjectRequest()
        {
            this.RequestName = "msdyn_GetResourceBookingByProject";

            this.ResourceId = null;

            this.Start = default(System.DateTime);

            this.End = default(System.DateTime);

            this.Timeframe = default(int);
        }

    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
    [Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_GetResourceBookingByProject")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
    public partial class msdyn_GetResourceBookingByProjectResponse : OrganizationResponse
    {
        public msdyn_GetResourceBookingByProjectResponse()
        {
        }
        public string ResourceBookingTimeline
        {
            get
            {
                if (this.Results.Contains("ResourceBookingTimeline"))
                    return (string)this.Results["ResourceBookingTimeline"];
                return null;
            }
        }
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
    [Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_createrequestfromrequirement")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
    public partial class msdyn_createrequestfromrequirementRequest : OrganizationRequest
    {
        public string requirementIds
        {
            get
            {
                if (this.Parameters.Contains("requirementIds"))
                    return (string)this.Parameters["requirementIds"];
                return null;
            }
            set { this.Parameters ["requirementIds"] = value; }
        }

        public EntityReference Target
        {
            get
            {
                if (this.Parameters.Contains("Target"))
                    return (EntityReference)this.Parameters["Target"];
                return null;
            }
            set { this.Parameters ["Target"] = value; }
        }

        public msdyn_createrequestfromrequirementRequest()
        {
            this.RequestName = "msdyn_createrequestfromrequirement";

            this.requirementIds = null;

            this.Target = null;
        }

    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
    [Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_createrequestfromrequirement")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
    public partial class msdyn_createrequestfromrequirementResponse : OrganizationResponse
    {
        public msdyn_createrequestfromrequirementResponse()
        {
        }
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
    [Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_GetResourceDemandTimeLine")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
    public partial class msdyn_GetResourceDemandTimeLineRequest : OrganizationRequest
    {
        public string RequirementId
        {
            get
            {
                if (this.Parameters.Contains("RequirementId"))
                    return (string)this.Parameters["RequirementId"];
                return null;
            }
            set { this.Parameters ["RequirementId"] = value; }
        }

        public System.DateTime StartDate
        {
            get
            {
                if (this.Parameters.Contains("StartDate"))
                    return (System.DateTime)this.Parameters["StartDate"];
                return default(System.DateTime);
            }
            set { this.Parameters ["StartDate"] = value; }
        }

        public System.DateTime EndDate
        {
            get
            {
                if (this.Parameters.Contains("EndDate"))
                    return (System.DateTime)this.Parameters["EndDate"];
                return default(System.DateTime);
            }
            set { this.Parameters ["EndDate"] = value; }
        }

        public int TimeFrame
        {
            get
            {
                if (this.Parameters.Contains("TimeFrame"))
                    return (int)this.Parameters["TimeFrame"];
                return default(int);
            }
            set { this.Parameters ["TimeFrame"] = value; }
        }

        public msdyn_GetResourceDemandTimeLineRequest()
        {
            this.RequestName = "msdyn_GetResourceDemandTimeLine";

            this.RequirementId = null;

            this.StartDate = default(System.DateTime);

            this.EndDate = default(System.DateTime);

            this.TimeFrame = default(int);
        }

    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
    [Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_GetResourceDemandTimeLine")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
    public partial class msdyn_GetResourceDemandTimeLineResponse : OrganizationResponse
    {
        public msdyn_GetResourceDemandTimeLineResponse()
        {
        }
        public string ChartItems
        {
            get
            {
                if (this.Results.Contains("ChartItems"))
                    return (string)this.Results["ChartItems"];
                return null;
            }
        }
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
    [Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_FulfillResourceDemand")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
    public partial class msdyn_FulfillResourceDemandRequest : OrganizationRequest
    {
        public string FulfillmentContext
        {
            get
            {
                if (this.Parameters.Contains("FulfillmentContext"))
                    return (string)this.Parameters["FulfillmentContext"];
                return null;
            }
            set { this.Parameters ["FulfillmentContext"] = value; }
        }

        public int FulfillmentType
        {
            get
            {
                if (this.Parameters.Contains("FulfillmentType"))
                    return (int)this.Parameters["FulfillmentType"];
                return default(int);
            }
            set { this.Parameters ["FulfillmentType"] = value; }
        }

        public EntityReference ProjectReference
        {
            get
            {
                if (this.Parameters.Contains("ProjectReference"))
                    return (EntityReference)this.Parameters["ProjectReference"];
                return null;
            }
            set { this.Parameters ["ProjectReference"] = value; }
        }

        public Entity RequirementEntity
        {
            get
            {
                if (this.Parameters.Contains("RequirementEntity"))
                    return (Entity)this.Parameters["RequirementEntity"];
                return null;
            }
            set { this.Parameters ["RequirementEntity"] = value; }
        }

        public int Timeframe
        {
            get
            {
                if (this.Parameters.Contains("Timeframe"))
                    return (int)this.Parameters["Timeframe"];
                return default(int);
            }
            set { this.Parameters ["Timeframe"] = value; }
        }

        public int AvailabilityViewType
        {
            get
            {
                if (this.Parameters.Contains("AvailabilityViewType"))
                    return (int)this.Parameters["AvailabilityViewType"];
                return default(int);
            }
            set { this.Parameters ["AvailabilityViewType"] = value; }
        }

        public msdyn_FulfillResourceDemandRequest()
        {
            this.RequestName = "msdyn_FulfillResourceDemand";

            this.FulfillmentContext = null;

            this.FulfillmentType = default(int);

            this.ProjectReference = null;

            this.Timeframe = default(int);

            this.AvailabilityViewType = default(int);
        }

    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
    [Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_FulfillResourceDemand")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
    public partial class msdyn_FulfillResourceDemandResponse : OrganizationResponse
    {
        public msdyn_FulfillResourceDemandResponse()
        {
        }
        public string AvailabilityViewChartItems
        {
            get
            {
                if (this.Results.Contains("AvailabilityViewChartItems"))
                    return (string)this.Results["AvailabilityViewChartItems"];
                return null;
            }
        }
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
    [Microsoft.Xrm.Sdk.Client.RequestProxyAttribute("msdyn_batchentityCUD")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
    public partial class msdyn_batchentityCUDRequest : OrganizationRequest
    {
        public string OnCompleteHandler
        {
            get
            {
                if (this.Parameters.Contains("OnCompleteHandler"))
                    return (string)this.Parameters["OnCompleteHandler"];
                return null;
            }
            set { this.Parameters ["OnCompleteHandler"] = value; }
        }

        public string OnCompleteHandlerParameter
        {
            get
            {
                if (this.Parameters.Contains("OnCompleteHandlerParameter"))
                    return (string)this.Parameters["OnCompleteHandlerParameter"];
                return null;
            }
            set { this.Parameters ["OnCompleteHandlerParameter"] = value; }
        }

        public EntityCollection EntityCollection
        {
            get
            {
                if (this.Parameters.Contains("EntityCollection"))
                    return (EntityCollection)this.Parameters["EntityCollection"];
                return null;
            }
            set { this.Parameters ["EntityCollection"] = value; }
        }

        public int RequestType
        {
            get
            {
                if (this.Parameters.Contains("RequestType"))
                    return (int)this.Parameters["RequestType"];
                return default(int);
            }
            set { this.Parameters ["RequestType"] = value; }
        }

        public msdyn_batchentityCUDRequest()
        {
            this.RequestName = "msdyn_batchentityCUD";

            this.EntityCollection = null;

            this.RequestType = default(int);
        }

    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.microsoft.com/xrm/2011/msdyn/")]
    [Microsoft.Xrm.Sdk.Client.ResponseProxyAttribute("msdyn_batchentityCUD")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "9.0.0.9146")]
    public partial class msdyn_batchentityCUDResponse : OrganizationResponse
    {
        public msdyn_batchentityCUDResponse()
        {
        }
    }
}
