namespace Gartetix.GartetixX.Data
{
    // Enums of the data layer. Values that its SQL texts name are fixed here: report item
    // status types 3 and 7 are open states, 4 is completed and 6 is canceled; header/footer
    // images are stored with 0 for the header and 1 for the footer. The others are stored as
    // their position.

    /// <summary>
    /// Status type of a report item. Its text is shown through EnumHelper.GetDescription.
    /// </summary>
    public enum ReportItemStatusType
    {
        [LocalEnumDescription("ReportItemStatusType_OneTimeInfo")] OneTimeInfo = 1,
        [LocalEnumDescription("ReportItemStatusType_PermanentInfo")] PermanentInfo = 2,
        [LocalEnumDescription("ReportItemStatusType_Open")] Open = 3,
        [LocalEnumDescription("ReportItemStatusType_Completed")] Completed = 4,
        [LocalEnumDescription("ReportItemStatusType_Deferred")] Deferred = 5,
        [LocalEnumDescription("ReportItemStatusType_Canceled")] Canceled = 6,
        [LocalEnumDescription("ReportItemStatusType_InProgress")] InProgress = 7,
        [LocalEnumDescription("ReportItemStatusType_Resubmission")] Resubmission = 8,
        [LocalEnumDescription("ReportItemStatusType_PermanentTemplate")] PermanentTemplate = 9
    }

    /// <summary>
    /// Status type of a report. Its text is shown through EnumHelper.GetDescription.
    /// </summary>
    public enum ReportStatusType
    {
        [LocalEnumDescription("ReportStatusType_Unknown")] Unknown = 0,
        [LocalEnumDescription("ReportStatusType_Draft")] Draft,
        [LocalEnumDescription("ReportStatusType_DraftGerman")] DraftGerman,
        [LocalEnumDescription("ReportStatusType_Concept")] Concept,
        [LocalEnumDescription("ReportStatusType_Clearance")] Clearance,
        [LocalEnumDescription("ReportStatusType_WorkingBasis")] WorkingBasis,
        [LocalEnumDescription("ReportStatusType_Rework")] Rework,
        [LocalEnumDescription("ReportStatusType_Sent")] Sent,
        [LocalEnumDescription("ReportStatusType_ComplementAndAdjustment")] ComplementAndAdjustment
    }

    public enum HeaderOrFooter
    {
        Header = 0,
        Footer = 1,
        Center
    }

    public enum ItemSortingForReport
    {
        ByChapter,
        ByItemNumber,
        FreeSortingInChapter
    }

    public enum PrintLanguage
    {
        German,
        English,
        Italian,
        French
    }

    public enum SalutationForGartetix
    {
        NoSalutation,
        Hr_Fr,
        Sir_Madam,
        Mr_Mrs
    }

    /// <summary>
    /// The names are the keys of the letter salutation settings; 0 is male and 1 is female.
    /// </summary>
    public enum Gender
    {
        Male,
        Female,
        Neutral,
        Unknown
    }

    /// <summary>
    /// The names are what the settings JSON stores; a dropdown is stored as 1.
    /// </summary>
    public enum SettingType
    {
        TextBox,
        DropDown,
        CheckBox,
        RadioGroup,
        Label,
        Form
    }

    public enum EmailClients
    {
        NoClient,
        MicrosoftOutlook,
        IBMLotus,
        Groupwise,
        EMLFile
    }

    public enum StartUp_InitialTab
    {
        NotSet,
        AddressMainProject,
        AddressMainProject_Cockpit
    }

    public enum EntityModelType
    {
        NoneDefined,
        Company,
        CompanyProjectData,
        Employee,
        EmployeeProjectData,
        EmployeeProjectDataGroup,
        ReportItem,
        TaskItem
    }

    public enum TaskEntityType
    {
        Attributes,
        AttributeOptions,
        Employee,
        Company,
        EmployeeProjectData,
        CompanyProjectData,
        EmployeeProjectDataGroup
    }

    public enum TaskWatchType
    {
        Project,
        Employee,
        EmployeeProjectData,
        Company,
        CompanyProjectData,
        Attribute,
        AttributeOption
    }

    /// <summary>
    /// Complex attributes have options (pairs and lists); flat ones hold a plain value.
    /// </summary>
    public enum AttributeComplexOrFlat
    {
        Complex,
        Flat
    }

    /// <summary>
    /// Pair and the two list types hold options; Text holds a plain value.
    /// </summary>
    public enum AttributeDataType
    {
        Text,
        Pair,
        EditableList,
        FixedList
    }

    public enum PrintDocumentType
    {
        All,
        Report,
        Email,
        PreparedReport,
        EmailEml,
        TailoredEMailEml,
        TailoredEMail
    }

    /// <summary>
    /// The level a stored document is attached to.
    /// </summary>
    public enum StoredDocumentLevel
    {
        Report,
        ReportCollection,
        Project,
        Global
    }

    public enum MeasurementPointType
    {
        Default
    }

    public enum MeasurementPointSubType
    {
        None
    }

    public enum StructureElementType
    {
        ReportItem
    }

    /// <summary>
    /// Priority of a protocol view request; higher values are handled first.
    /// </summary>
    public enum ProtocolViewActionPriority
    {
        Lowest
    }

    /// <summary>
    /// An action a protocol view request asks for.
    /// </summary>
    public enum ProtocolElementAction
    {
    }

    /// <summary>
    /// Position of a default text block: the report's header or its body.
    /// </summary>
    public enum TextblockPosition
    {
        Header,
        Body
    }

    public enum ShortOrLongForInvolved
    {
        Short,
        Long
    }

    public enum AlwaysNeverAskeverytime
    {
        Always,
        Never,
        AskEverytime
    }

    public enum AlwaysNeverReportItemDefined
    {
        Always,
        Never,
        ReportItemDefined
    }

    public enum Alignment
    {
        Left,
        Center,
        Right
    }

    public enum EmailAddressType
    {
        Default
    }

    public enum PhoneNumberType
    {
        Default
    }

    public enum EmailTextblocktype
    {
        Default
    }

    public enum RelationDateForScheduleColor
    {
        Default
    }

    public enum PageCounterPositionForReport
    {
        Default
    }

    public enum PrintAttachmentRangeForPrint
    {
        Default
    }

    public enum ChapterLinePrintSetting
    {
        Default
    }

    public enum DefaultReportDateTime
    {
        Default
    }

    public enum DefaultReportItemClosedDateTime
    {
        Default
    }

    public enum WhiteSpacePrintingOption
    {
        Default
    }

    public enum ItemExpansionForReport
    {
        Default
    }

    public enum ItemCodeDesign
    {
        Default
    }

    public enum ResponsibilitySign
    {
        Default
    }

    public enum PrintLayoutForFooterPageCount
    {
        Default
    }

    public enum PrintReportItemImageCodes
    {
        Default
    }

    public enum ReportItemFontUsage
    {
        Default
    }

    public enum ImageLayoutSetting
    {
        Default
    }

    public enum AttachmentType
    {
        Default
    }

    public enum Gartetix7TemplateControlDependencyType
    {
        Default
    }
}
