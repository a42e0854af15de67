/*
 * Defines the result codes that saving returns, one enum per kind of record: report items,
 * reports, report collections, the licence core and templates.
 */
namespace Gartetix.GartetixX.Data
{
    // Results of the save and load steps of the controllers. "Successfull" is spelled as the
    // callers spell it.

    public enum Status_ReportItemSaving
    {
        /// <summary>
        /// NoErrors is the first member with no explicit value, so it is 0 and the default of any
        /// new variable of this type.
        /// </summary>
        NoErrors,
        Successfull,
        Error_Unspecified_ToPhenix,
        /// <summary>
        /// Only report item saving has a step that checks whether changes were made;
        /// Status_ReportSaving has no such member.
        /// </summary>
        Error_CheckForChangesWereMade_ToPhenix,
        Error_SavingBasicInformation_ToPhenix,
        Error_SavingWorkLog_ToPhenix,
        Error_CommittingTransaction_ToPhenix
    }

    public enum Status_ReportSaving
    {
        NoErrors,
        Successfull,
        Error_Unspecified_ToPhenix,
        Error_SavingBasicInformation_ToPhenix,
        Error_SavingWorkLog_ToPhenix,
        Error_CommittingTransaction_ToPhenix
    }

    public enum Status_ReportCollectionSaving
    {
        /// <summary>
        /// This enum has no Successfull member, so NoErrors is its only result that is not an
        /// error.
        /// </summary>
        NoErrors,
        Error_ReportCollectionNotFound,
        Error_FetchingReportCollectionFromDatabase
    }

    public enum Status_LicenceCoreSave
    {
        NoErrors,
        Successfull,
        Error_SettingCreation,
        Error_SaveChanges,
        Error_CommittingTransaction
    }

    public enum Status_TemplateSaving
    {
        NoErrors,
        Successfull,
        Error_Unspecified,
        Error_TemplateTypeNotRecognized,
        Error_TemplateNotFound,
        Error_RefreshingTemplate,
        Error_PreparingProperties,
        Error_SaveChanges,
        Error_SavingWorkLog,
        Error_CommittingTransaction
    }
}
