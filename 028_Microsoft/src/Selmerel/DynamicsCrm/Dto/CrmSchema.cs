#pragma warning disable CS1591

namespace Selmerel.DynamicsCrm.Dto
{

    #region Option Sets

    /// <summary>
    /// 'CompetitorAddress2_AddressTypeCode'.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
    public enum CompetitorAddress2_AddressTypeCode
    {

        /// <summary>
        /// The single DefaultValue member is the only name this type has. Any other stored integer
        /// still casts into the enum but has no name, so ToString and data-contract serialization
        /// cannot render it by name.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        DefaultValue = 1,
    }

    /// <summary>
    /// 'CompetitorAddress2_ShippingMethodCode'.<br />
    /// Select a shipping method for deliveries sent to this address.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
    public enum CompetitorAddress2_ShippingMethodCode
    {

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        DefaultValue = 1,
    }

    /// <summary>
    /// 'ConnectionRecord1ObjectTypeCode'.<br />
    /// Enumeration for the bound attribute on the relationship.  The values 
    ///             should be the same as those for EntityTypeCode.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
    public enum ConnectionRecord1ObjectTypeCode
    {

        /// <summary>
        /// Record1 and Record2 must keep the same integer for each record kind, so a value can be
        /// cast between the two enums without changing meaning. Members are listed in no numeric
        /// order, and the order has no effect.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Email = 4202,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Fax = 4204,

        /// <summary>
        /// Campaign is 4400 and MarketingList is 4300 on the next member, so the listing order does
        /// not follow the numbers. Sort or binary-search by value, never by position.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Campaign = 4400,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        MarketingList = 4300,

        /// <summary>
        /// Contact = 2 and Account = 1 are small codes mixed in among four-digit ones. Nothing here
        /// guarantees a range, so do not assume every value fits a narrower type than int.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Contact = 2,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Account = 1,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Order = 1088,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Contract = 1010,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Activity = 4200,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        SchedulingGroup = 4005,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        RecurringAppointment = 4251,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        ResourceGroup = 4007,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        FacilityEquipment = 4000,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Competitor = 123,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Case = 112,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Opportunity = 3,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Lead = 4,

        /// <summary>
        /// CampaignActivity (4402) sits next to Campaign (4400). Adjacent codes are distinct kinds,
        /// so range checks such as "4400 and above" would catch both.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        CampaignActivity = 4402,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        PhoneCall = 4210,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Team = 9,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        DialogSession = 4710,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Task = 4212,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        User = 8,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        ServiceActivity = 4214,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Appointment = 4201,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Invoice = 1090,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Goal = 9600,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Quote = 1084,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Letter = 4207,
    }

    /// <summary>
    /// 'ConnectionRecord2ObjectTypeCode'.<br />
    /// Enumeration for the bound attribute on the relationship.  The values 
    ///             should be the same as those for EntityTypeCode.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
    public enum ConnectionRecord2ObjectTypeCode
    {

        /// <summary>
        /// The member set matches ConnectionRecord1ObjectTypeCode, with the same 29 names and
        /// values in a different order. Adding a kind to only one enum would break casts between
        /// them for that value.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Fax = 4204,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Campaign = 4400,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        ResourceGroup = 4007,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Email = 4202,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Account = 1,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Lead = 4,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        MarketingList = 4300,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Contract = 1010,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Activity = 4200,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        SchedulingGroup = 4005,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        RecurringAppointment = 4251,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Order = 1088,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        FacilityEquipment = 4000,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Competitor = 123,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Contact = 2,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Opportunity = 3,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        CampaignActivity = 4402,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Goal = 9600,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        PhoneCall = 4210,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Team = 9,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        DialogSession = 4710,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Task = 4212,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        ServiceActivity = 4214,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Appointment = 4201,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Case = 112,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        User = 8,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Quote = 1084,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Letter = 4207,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Invoice = 1090,
    }

    /// <summary>
    /// 'ConstraintBasedGroupGroupTypeCode'.<br />
    /// Choose whether the team is for sales, service, or staffing management. Once set, the team is dedicated to the selected category and its members can be managed by using the relevant capabilities in the Service Calendar.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
    public enum ConstraintBasedGroupGroupTypeCode
    {

        /// <summary>
        /// Static = 0, so default(ConstraintBasedGroupGroupTypeCode) and an uninitialised field
        /// both read as Static. Most other enums here have no zero member, so their default is an
        /// unnamed value.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Static = 0,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Dynamic = 1,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Hidden = 2,
    }

    /// <summary>
    /// 'ContactAccountRoleCode'.<br />
    /// Select the contact's role within the sales process, such as decision maker, employee, or influencer.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
    public enum ContactAccountRoleCode
    {

        /// <summary>
        /// With no EnumMember Value set, the data contract writes the member name. Renaming
        /// DecisionMaker changes the serialized text even though the stored integer stays 1.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        DecisionMaker = 1,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Employee = 2,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Influencer = 3,
    }

    /// <summary>
    /// 'ContactAddress1_AddressTypeCode'.<br />
    /// Select the first address type.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
    public enum ContactAddress1_AddressTypeCode
    {

        /// <summary>
        /// BillTo through Other use 1 to 4, the same as CustomerAddressAddressTypeCode. A cast
        /// between the two preserves meaning only while both keep these numbers.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        BillTo = 1,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        ShipTo = 2,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Primary = 3,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Other = 4,
    }

    /// <summary>
    /// 'ContactAddress1_FreightTermsCode'.<br />
    /// Select the shipping terms for deliveries sent to this address.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
    public enum ContactAddress1_FreightTermsCode
    {

        /// <summary>
        /// FOB and NoCharge match CustomerAddressFreightTermsCode value for value.
        /// ContactAddress2_FreightTermsCode has only DefaultValue = 1, so a 2 from here has no name
        /// there.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        FOB = 1,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        NoCharge = 2,
    }

    /// <summary>
    /// 'ContactAddress1_ShippingMethodCode'.<br />
    /// Select a shipping method for deliveries sent to this address.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
    public enum ContactAddress1_ShippingMethodCode
    {

        /// <summary>
        /// Values 1 to 7 match CustomerAddressShippingMethodCode one for one.
        /// ContactShippingMethodCode and ContactAddress2_ShippingMethodCode name only 1, so their 1
        /// (DefaultValue) and this 1 (Airborne) are not known to be the same choice.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Airborne = 1,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        DHL = 2,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        FedEx = 3,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        UPS = 4,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        PostalMail = 5,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        FullLoad = 6,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        WillCall = 7,
    }

    /// <summary>
    /// 'ContactAddress2_AddressTypeCode'.<br />
    /// Select the second address type.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
    public enum ContactAddress2_AddressTypeCode
    {

        /// <summary>
        /// This has only DefaultValue = 1, unlike ContactAddress1_AddressTypeCode, which has four
        /// members. Codes 2 to 4 from address 1 have no name here.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        DefaultValue = 1,
    }

    /// <summary>
    /// 'ContactAddress2_FreightTermsCode'.<br />
    /// Select the second shipping term for deliveries sent to this address.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
    public enum ContactAddress2_FreightTermsCode
    {

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        DefaultValue = 1,
    }

    /// <summary>
    /// 'ContactAddress2_ShippingMethodCode'.<br />
    /// Select another shipping method for deliveries sent to this address.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
    public enum ContactAddress2_ShippingMethodCode
    {

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        DefaultValue = 1,
    }

    /// <summary>
    /// 'ContactCustomerSizeCode'.<br />
    /// Select the size category or range of the contact's company for segmentation and reporting purposes.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
    public enum ContactCustomerSizeCode
    {

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        DefaultValue = 1,
    }

    /// <summary>
    /// 'ContactCustomerTypeCode'.<br />
    /// Select the category that best describes the relationship between the contact and your organization, such as supplier, reseller, or vendor.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
    public enum ContactCustomerTypeCode
    {

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        DefaultValue = 1,
    }

    /// <summary>
    /// 'ContactEducationCode'.<br />
    /// Select the contact's highest degree attained, such as high school or associate, bachelors, masters, or doctorate.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
    public enum ContactEducationCode
    {

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        DefaultValue = 1,
    }

    /// <summary>
    /// 'ContactFamilyStatusCode'.<br />
    /// Select the contact's marital status or home situation for use in customer profiling and financial analysis.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
    public enum ContactFamilyStatusCode
    {

        /// <summary>
        /// Starts at 1, so a zero read from an unset field is not Single and has no name.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Single = 1,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Married = 2,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Divorced = 3,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Widowed = 4,
    }

    /// <summary>
    /// 'ContactGenderCode'.<br />
    /// Select the contact's gender for use in customer profiling and gift indexing. Used for customer segmentation analysis in marketing campaigns.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
    public enum ContactGenderCode
    {

        /// <summary>
        /// Male and Female are 1 and 2, and 0 has no name. An unset field must not be read as a
        /// valid choice.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Male = 1,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Female = 2,
    }

    /// <summary>
    /// 'ContactHasChildrenCode'.<br />
    /// Select whether the contact has children for use in profiling and financial analysis.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
    public enum ContactHasChildrenCode
    {

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        DefaultValue = 1,
    }

    /// <summary>
    /// 'ContactLeadSourceCode'.<br />
    /// Select the original source for the contact, such as a referral, seminar, conference, or marketing campaign, for use in marketing segmentation and tracking the success of lead generation campaigns.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
    public enum ContactLeadSourceCode
    {

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        DefaultValue = 1,
    }

    /// <summary>
    /// 'ContactPaymentTermsCode'.<br />
    /// Select the contact's preferred payment terms, such as net 30 or net 45, which are specified on invoices.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
    public enum ContactPaymentTermsCode
    {

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Net30 = 1,

        /// <summary>
        /// The leading underscore is part of the member name, and it is the text the data contract
        /// writes. The stored value is 2.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        _210Net30 = 2,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Net45 = 3,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Net60 = 4,
    }

    /// <summary>
    /// 'ContactPreferredAppointmentDayCode'.<br />
    /// Select the preferred weekday for service appointments with the contact, such as Monday, Friday, or whatever day works best.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
    public enum ContactPreferredAppointmentDayCode
    {

        /// <summary>
        /// Sunday = 0 through Saturday = 6 uses the same numbering as System.DayOfWeek. A cast
        /// between the two keeps the day, for example 5 is Friday in both.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Sunday = 0,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Monday = 1,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Tuesday = 2,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Wednesday = 3,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Thursday = 4,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Friday = 5,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Saturday = 6,
    }

    /// <summary>
    /// 'ContactPreferredAppointmentTimeCode'.<br />
    /// Select the time of day that is best for servicing appointments with the contact, such as morning, afternoon, or evening.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
    public enum ContactPreferredAppointmentTimeCode
    {

        /// <summary>
        /// Morning to Evening use 1 to 3, and 0 has no name.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Morning = 1,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Afternoon = 2,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Evening = 3,
    }

    /// <summary>
    /// 'ContactPreferredContactMethodCode'.<br />
    /// Select the preferred method of contact.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
    public enum ContactPreferredContactMethodCode
    {

        /// <summary>
        /// Any = 1 is a real choice, not "unset". An unset field reads as 0, which has no name
        /// here.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Any = 1,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Email = 2,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Phone = 3,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Fax = 4,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Mail = 5,
    }

    /// <summary>
    /// 'ContactShippingMethodCode'.<br />
    /// Select the preferred shipping method for the contact from a list, such as Airborne, DHL, FedEx, UPS, or Postal Mail.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
    public enum ContactShippingMethodCode
    {

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        DefaultValue = 1,
    }

    /// <summary>
    /// 'ContactTerritoryCode'.<br />
    /// Select the territory for the contact.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
    public enum ContactTerritoryCode
    {

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        DefaultValue = 1,
    }

    /// <summary>
    /// 'ContractAllotmentTypeCode'.<br />
    /// Select whether the contract is based on time, number of cases, or days of service, which determines the units in which allotments for service hours or cases are tracked or defines the coverage dates of the contract.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
    public enum ContractAllotmentTypeCode
    {

        /// <summary>
        /// ContractTemplateAllotmentTypeCode uses the same three values, so a template value cast
        /// to this enum keeps its meaning, for example 3 is CoverageDates in both.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        NumberofCases = 1,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Time = 2,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        CoverageDates = 3,
    }

    /// <summary>
    /// 'ContractBillingFrequencyCode'.<br />
    /// Select the invoice frequency for the contract, such as entire contract term or monthly, bimonthly, quarterly, semiannual, or annual.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
    public enum ContractBillingFrequencyCode
    {

        /// <summary>
        /// The values match ContractTemplateBillingFrequencyCode member for member. The numbers are
        /// codes, not month counts: Quarterly is 3 but Semiannually is 4, not 6.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Monthly = 1,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Bimonthly = 2,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Quarterly = 3,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Semiannually = 4,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Annually = 5,
    }

    /// <summary>
    /// 'ContractContractServiceLevelCode'.<br />
    /// Select the service level for the contract, such as gold, silver, or bronze, which specifies the priority level at which cases may be queued and worked based on their priority setting.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
    public enum ContractContractServiceLevelCode
    {

        /// <summary>
        /// Gold, Silver and Bronze are 1, 2 and 3. They match
        /// ContractTemplateContractServiceLevelCode, which lets a template value be copied onto a
        /// contract by integer.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Gold = 1,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Silver = 2,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Bronze = 3,
    }

    /// <summary>
    /// 'ContractDetailContractStateCode'.<br />
    /// Select the contract status for a contract line item. The statuses include standard contractual states such as Active, Expired, and Canceled situations.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
    public enum ContractDetailContractStateCode
    {

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        DefaultValue = 1,
    }

    /// <summary>
    /// 'ContractDetailServiceContractUnitsCode'.<br />
    /// Select whether the contract line item is based on time, access, or money, which determines the measurement system for restocking visits or recommitting service hours.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
    public enum ContractDetailServiceContractUnitsCode
    {

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        DefaultValue = 1,
    }

    /// <summary>
    /// 'ContractTemplateAllotmentTypeCode'.<br />
    /// Select whether the contract template is based on time, number of cases, or days of service, which determines the units in which allotments for service hours or cases are tracked or defines the coverage dates of the contract.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
    public enum ContractTemplateAllotmentTypeCode
    {

        /// <summary>
        /// Keep these in step with ContractAllotmentTypeCode, because values are shared with
        /// contracts.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        NumberofCases = 1,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Time = 2,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        CoverageDates = 3,
    }

    /// <summary>
    /// 'ContractTemplateBillingFrequencyCode'.<br />
    /// Select the invoice frequency for the contract template, such as monthly, bimonthly, quarterly, semiannual, or annual.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
    public enum ContractTemplateBillingFrequencyCode
    {

        /// <summary>
        /// Keep these in step with ContractBillingFrequencyCode. Annually = 5 is a code, not a
        /// period length.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Monthly = 1,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Bimonthly = 2,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Quarterly = 3,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Semiannually = 4,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Annually = 5,
    }

    /// <summary>
    /// 'ContractTemplateContractServiceLevelCode'.<br />
    /// Select the service level for the contract template, such as gold, silver, or bronze, which specifies the priority level at which cases may be queued and worked based on their priority setting.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
    public enum ContractTemplateContractServiceLevelCode
    {

        /// <summary>
        /// Keep these in step with ContractContractServiceLevelCode.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Gold = 1,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Silver = 2,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Bronze = 3,
    }

    /// <summary>
    /// 'CustomerAddressAddressTypeCode'.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
    public enum CustomerAddressAddressTypeCode
    {

        /// <summary>
        /// The same numbering as ContactAddress1_AddressTypeCode, so 1 is BillTo in both.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        BillTo = 1,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        ShipTo = 2,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Primary = 3,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Other = 4,
    }

    /// <summary>
    /// 'CustomerAddressFreightTermsCode'.<br />
    /// Select a shipping term for deliveries, such as Freight Insurance, FOB, or No Charge.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
    public enum CustomerAddressFreightTermsCode
    {

        /// <summary>
        /// The values match ContactAddress1_FreightTermsCode.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        FOB = 1,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        NoCharge = 2,
    }

    /// <summary>
    /// 'CustomerAddressShippingMethodCode'.<br />
    /// Select a shipping method, such as airborne, DHL, FedEx, UPS, or postal mail.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CrmSvcUtil", "5.0.9688.1533")]
    public enum CustomerAddressShippingMethodCode
    {

        /// <summary>
        /// The values match ContactAddress1_ShippingMethodCode. Renaming a member changes its
        /// serialized name, and renumbering changes the stored choice.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Airborne = 1,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        DHL = 2,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        FedEx = 3,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        UPS = 4,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        PostalMail = 5,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        FullLoad = 6,

        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        WillCall = 7,
    }

    #endregion Option Sets
}
#pragma warning restore CS1591
