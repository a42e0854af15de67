using Newtonsoft.Json;
using GartetixX.CoreDataHelper;
using System;
using Gartetix.GartetixX.Constants;
using Gartetix.GartetixX.Localization;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text;

namespace Gartetix.GartetixX.Data;

/// <summary>
///
///     LicenceCoreData Object
///
/// </summary>
public class LicenceCoreData
{
    /// <summary>
    /// Licence number of the user.
    /// </summary>
    public string LicenceNumber { get; set; }

    /// <summary>
    /// Name/ID of the customer that the user belongs which is licensed.
    /// </summary>
    public string LicenceCustomerName { get; set; }

    /// <summary>
    /// Direct String from the licenceserver so we have a way to dig deeper. If "No"-Connect is used, this will be filled by:
    /// Gartetix.GartetixX.Tools.CommonTools(in GartetixXtools assembly)->AddDefaultLicenceSerialInformation.
    /// </summary>
    public string FullLicenceString { get; set; }

    /// <summary>
    /// How many concurrent users are available on the given licence.
    /// </summary>
    public int MaxAvailableLicences { get; set; }

    /// <summary>
    /// How many concurrent readonly-users are available on the given licence.
    /// </summary>
    public int MaxAvailableReadOnlyLicences { get; set; }

    /// <summary>
    /// Defines if a licence is a trial licence(before: demo) or sellable(before: Light/Professional licence)
    /// </summary>
    public LicenceTypes LicenceType { get; set; }

    /// <summary>
    /// Counts the trialing days of the current licence. BEWARE: Until trialing days is not applicable on Portal, this variable counts expiring days then!
    /// </summary>
    public int LicenceDays { get; set; }

    /// <summary>
    /// Contains the local ip of the machine that tries to get the licence. Be aware of the fact, that 1 user can have multiple ip at the same time if he is logged in several times.
    /// </summary>
    public string LocalIPAddress { get; set; }

    /// <summary>
    /// Timestamp when the user connects to GartetixX.
    /// </summary>
    public DateTime ClientConnectionDate { get; set; }

    /// <summary>
    /// Hostname of the process in which GartetixX.exe is running.
    /// </summary>
    public string ComputerName { get; set; }

    /// <summary>
    /// Unique fingerprint of the machine on which this user runs GartetixX.
    /// </summary>
    public string SystemFingerprint { get; set; }

    /// <summary>
    /// String of the processor name.
    /// </summary>
    public string ProcessorName { get; set; }

    /// <summary>
    /// The OS version. REAL OS!
    /// </summary>
    public string OSVersion { get; set; }

    /// <summary>
    /// Information if the current OS is 64-Bit.
    /// </summary>
    public bool OSIs64Bit { get; set; }

    /// <summary>
    /// Name of the domain or the workgroup.
    /// </summary>
    public string WorkgroupOrDomainName { get; set; }

    /// <summary>
    /// Internet Explorer version of the current OS GartetixX runs on.
    /// </summary>
    public string InternetExplorerVersion { get; set; }

    /// <summary>
    /// Path of Root of Pool.
    /// </summary>
    public string Gartetix7PoolLocation { get; set; }

    /// <summary>
    /// String of the current connection in GartetixX.
    /// </summary>
    public string ConnectionString { get; set; }

    /// <summary>
    /// Version String of the used GartetixX. Information will only be add when GartetixX.exe uses "LicenceCoreData".
    /// </summary>
    public string GartetixXVersion { get; set; }

    /// <summary>
    /// Indicates if the licence request was made in laptop mode at the time of the request.
    /// This property records the laptop mode state that was considered during the licence
    /// validation or request process. The value is set at the beginning of the check via the
    /// cached <c>LicenceCoreData</c> instance created during login.
    /// </summary>
    public bool IsCurrentlyInLaptopMode { get; set; }

    /// <summary>
    /// Gets a default licencestring of GartetixX
    /// </summary>
    /// <returns>A string that provides information about the licence string.</returns>
    /// <remarks>
    /// This method generates a licence string that includes the GartetixX application name, the current culture-specific
    /// string, and the full licence string or the licence customer name if the full licence string is empty.
    /// </remarks>
    public string GetMandatoryLicenceString(System.Globalization.CultureInfo aCultureInfo, bool leadingTextNeeded = true)
    {
        // Builds "GartetixX<suffix> <localized licence label>: <licence>", e.g. "GartetixX Portal
        // <label>: <FullLicenceString>" for the Online family. leadingTextNeeded is not read
        // here, so the suffix depends only on the current application family.
        string lReturn = String.Empty;

        // Each suffix starts with a space because the format puts it directly after "GartetixX".
        // Families not listed keep the empty string and produce "GartetixX <label>: ...".
        switch (RightsManager.CurrentApplicationFamily)
        {
            // Phenix, Admin and TaskManager all report as Phenix.
            case GartetixApplicationFamily.GartetixXPhenix:
            case GartetixApplicationFamily.GartetixXAdmin:
            case GartetixApplicationFamily.GartetixXTaskManager:
                lReturn = " Phenix";
                break;

            case GartetixApplicationFamily.GartetixXOnline:
                lReturn = " Portal";
                break;

            case GartetixApplicationFamily.GartetixXApi:
                lReturn = " Api";
                break;

            case GartetixApplicationFamily.GartetixXJobStarter:
                lReturn = " JobStarter";
                break;
        }

        // When FullLicenceString is null, empty or whitespace, LicenceCustomerName is shown
        // instead. If both are empty, the text ends right after the colon and space. The label is
        // looked up in aCultureInfo, so the same licence can print differently for each culture.
        return string.Format("{0}{1} {2}: {3}", "GartetixX", lReturn, ProLocalization.resMan.GetString("ReportCollectionManagerContentCommonLicense", aCultureInfo), !string.IsNullOrWhiteSpace(FullLicenceString) ? FullLicenceString : LicenceCustomerName);
    }
};
