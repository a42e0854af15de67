using System;
using System.Data.Entity;
using Gartetix.GartetixX.Log;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// Loads the related "layers" of a participant entity into its context, each chosen by a
    /// flag, so the caller can read them without further queries.
    /// </summary>
    public static class XControllerRefreshEntity
    {
        /// <summary>
        /// With aReload the entity is first read again from the database (its unsaved changes
        /// are dropped). Then the chosen navigations are loaded. aAfterRefresh, when given, runs
        /// at the end. Returns false (and logs) when loading fails.
        /// </summary>
        public static bool EmployeeProjectDataRefreshLayers(CurrentUserEnvironment aEnvironment, EmployeeProjectData aEmployeeProjectData, Entities aContext,
            bool aReload, bool aAttributeValues, bool aCompanyProjectData, bool aEmployee, bool aFunctions, bool aMailAddresses, bool aTelephones, bool aGroups,
            Action aAfterRefresh)
        {
            try
            {
                var lEntry = aContext.Entry(aEmployeeProjectData);
                if (aReload) lEntry.Reload();
                if (aAttributeValues) lEntry.Collection(s => s.EmployeeProjectDataAttributeValues).Load();
                if (aCompanyProjectData) lEntry.Reference(s => s.CompanyProjectData).Load();
                if (aEmployee) lEntry.Reference(s => s.Employee).Load();
                if (aFunctions) lEntry.Collection(s => s.EmployeeProjectDataFunctions).Load();
                if (aMailAddresses) lEntry.Collection(s => s.EmployeeProjectDataMailAddresses).Load();
                if (aTelephones) lEntry.Collection(s => s.EmployeeProjectDataTelephones).Load();
                if (aGroups) lEntry.Collection(s => s.EmployeeProjectDataGroups).Load();
                aAfterRefresh?.Invoke();
                return true;
            }
            catch (Exception lEx)
            {
                aEnvironment?.Log(ErrorLogLevel.Error, "XControllerRefreshEntity.EmployeeProjectDataRefreshLayers",
                    $"Error while loading the layers of EmployeeProjectData {aEmployeeProjectData?.EmployeeProjectDataID}.", lEx);
                return false;
            }
        }

        /// <summary>
        /// As EmployeeProjectDataRefreshLayers, for a company of a project.
        /// </summary>
        public static bool CompanyProjectDataRefreshLayers(CompanyProjectData aCompanyProjectData, Entities aContext,
            bool aReload, bool aAttributeValues, bool aCompany, bool aMotherCompany, bool aFunctions, bool aMailAddresses, bool aTelephones, bool aEmployeeProjectData, bool aProject,
            Action aAfterRefresh)
        {
            try
            {
                var lEntry = aContext.Entry(aCompanyProjectData);
                if (aReload) lEntry.Reload();
                if (aAttributeValues) lEntry.Collection(s => s.CompanyProjectDataAttributeValues).Load();
                if (aCompany) lEntry.Reference(s => s.Company).Load();
                if (aMotherCompany) lEntry.Reference(s => s.MotherCompany).Load();
                if (aFunctions) lEntry.Collection(s => s.CompanyProjectDataFunctions).Load();
                if (aMailAddresses) lEntry.Collection(s => s.CompanyProjectDataMailAddresses).Load();
                if (aTelephones) lEntry.Collection(s => s.CompanyProjectDataTelephones).Load();
                if (aEmployeeProjectData) lEntry.Collection(s => s.EmployeeProjectData).Load();
                if (aProject) lEntry.Reference(s => s.Project).Load();
                aAfterRefresh?.Invoke();
                return true;
            }
            catch (Exception lEx)
            {
                ErrorLogger.StaticLogger.Log(ErrorLogLevel.Error, "XControllerRefreshEntity.CompanyProjectDataRefreshLayers",
                    $"Error while loading the layers of CompanyProjectData {aCompanyProjectData?.CompanyProjectDataID}.", lEx);
                return false;
            }
        }
    }
}
