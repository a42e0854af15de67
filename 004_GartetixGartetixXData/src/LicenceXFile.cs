using System;
using Gartetix.GartetixX.Constants;
using Gartetix.GartetixX.Log;
using static Gartetix.GartetixX.Log.ErrorLogger;

namespace Gartetix.GartetixX.Data;

/// <summary>
/// This class has all needed data for a LicenceFile that will be deserialized
/// </summary>
public class LicenceXFile
{
    /// <summary>
    /// If licencenumber will be encrypted, it has to be added to <see cref="InfoCrypter.EncryptedProperties" />.
    /// </summary>
    public string LicenceNumber { get; set; } = String.Empty;

    /// <summary>
    /// If licencenumber will be encrypted, it has to be added to <see cref="InfoCrypter.EncryptedProperties" />.
    /// </summary>
    public string Person { get; set; } = String.Empty;

    /// <summary>
    /// If licencenumber will be encrypted, it has to be added to <see cref="InfoCrypter.EncryptedProperties" />.
    /// </summary>
    public string CustomInfo { get; set; } = String.Empty;

    /// <summary>
    /// If licencenumber will be encrypted, it has to be added to <see cref="InfoCrypter.EncryptedProperties" />.
    /// </summary>
    public string CompanyCode { get; set; } = String.Empty;

    /// <summary>
    /// If licencenumber will be encrypted, it has to be added to <see cref="InfoCrypter.EncryptedProperties" />.
    /// </summary>
    public string CompanyShort { get; set; } = String.Empty;

    /// <summary>
    /// Path where the used GartetixX.Xlicence is placed.
    /// </summary>
    public string FilePath { get; set; } = String.Empty;

    /// <summary>
    /// public constructor
    /// </summary>
    public LicenceXFile()
    { }

    /// <summary>
    /// public constructor
    /// </summary>
    public LicenceXFile(string aLicenceNumber, int aType, string aCompany, string aPerson, int aAvailableActivations, int aAvailableDays, int aLiteVersion, int aAvailableReadOnlyLicences, string aCustomInfo, string aCompanyCode, string aCompanyLicenceLong)
    {
        LicenceNumber = aLicenceNumber;
        Type = aType;
        // Assigning Company runs its setter, which also fills CompanyCode and CompanyShort. The
        // values derived there are the ones the object keeps.
        Company = aCompany;
        Person = aPerson;
        AvailableActivations = aAvailableActivations;
        AvailableDays = aAvailableDays;
        LiteVersion = aLiteVersion;
        AvailableReadOnlyLicences = aAvailableReadOnlyLicences;
        CustomInfo = aCustomInfo;
    }

    /// <summary>
    /// If licencenumber will be encrypted, it has to be added to <see cref="InfoCrypter.EncryptedProperties" />.
    /// </summary>
    public int Type { get; set; }

    /// <summary>
    /// If licencenumber will be encrypted, it has to be added to <see cref="InfoCrypter.EncryptedProperties" />.
    /// </summary>
    public int AvailableActivations { get; set; }

    /// <summary>
    /// If licencenumber will be encrypted, it has to be added to <see cref="InfoCrypter.EncryptedProperties" />.
    /// </summary>
    public int AvailableDays { get; set; }

    /// <summary>
    /// If licencenumber will be encrypted, it has to be added to <see cref="InfoCrypter.EncryptedProperties" />.
    /// </summary>
    public int LiteVersion { get; set; }

    /// <summary>
    /// If licencenumber will be encrypted, it has to be added to <see cref="InfoCrypter.EncryptedProperties" />.
    /// </summary>
    public int AvailableReadOnlyLicences { get; set; }

    /// <summary>
    /// Backing field for Company. The setter writes it first, before parsing, so the raw value is
    /// kept even when parsing fails.
    /// </summary>
    private string _company;

    /// <summary>
    /// If licencenumber will be encrypted, it has to be added to <see cref="InfoCrypter.EncryptedProperties" />.
    /// </summary>
    public string Company
    {
        get
        {
            return _company;
        }
        // Expects "CODE/NAME SHORT". For "1234/Acme Foo Bar" this gives CompanyCode "1234" and
        // CompanyShort "Foo Bar". The first word after the slash is dropped.
        set
        {
            _company = value;
            try
            {
                // Without a '/', the whole string becomes both CompanyCode and CompanyShort. This
                // is logged at INFO level only.
                if (_company.Contains("/"))
                {
                    try
                    {
                        CompanyCode = _company.Substring(0, Math.Max(0, _company.IndexOf('/')));
                        // Removes the code plus the one '/' after it. With a leading '/', the code
                        // is empty and one character is removed.
                        string lCompanyShort = Company.Remove(0, CompanyCode.Length + 1);

                        // Only the first space splits. Later spaces stay inside CompanyShort.
                        if (lCompanyShort.Contains(' '))
                        {
                            string lCompanyName = lCompanyShort.Substring(0, Math.Max(0, lCompanyShort.IndexOf(' ')));
                            CompanyShort = lCompanyShort.Remove(0, lCompanyName.Length + 1);
                        }
                        else
                        {
                            CompanyShort = lCompanyShort;
                        }
                    }
                    catch
                    {
                        StaticLogger.Log(ErrorLogLevel.ERROR, "LicenceStaticTools.ReadLicence", ErrorLogger.ErrorCode(ErrorCodes.Liz0004) + "Licence is not wellformed.");
                        // On a parse failure, the whole string becomes the code and CompanyShort
                        // keeps whatever it held before.
                        CompanyCode = _company;
                    }
                }
                else
                {
                    StaticLogger.Log(ErrorLogLevel.INFO, "LicenceStaticTools.ReadLicence", ErrorLogger.ErrorCode(ErrorCodes.Liz0004) + "Licence is not wellformed.");
                    CompanyCode = _company;
                    CompanyShort = _company;
                }
            }
            catch (Exception lEx)
            {
                // A null value reaches this catch through Contains. The placeholder text replaces
                // only fields that are still blank, so values already set survive.
                if (string.IsNullOrWhiteSpace(_company))
                {
                    _company = "Failed due to Exception";
                }

                if (string.IsNullOrWhiteSpace(CompanyShort))
                {
                    CompanyShort = "Failed due to Exception";
                }

                if (string.IsNullOrWhiteSpace(CompanyCode))
                {
                    CompanyCode = "Failed due to Exception";
                }

                StaticLogger.Log(ErrorLogLevel.ERROR, "LicenceStaticTools.ReadLicence", ErrorLogger.ErrorCode(ErrorCodes.Liz0004) + "Error while reading LicenceFile - CompanyString | CompanyShort | CompanyCode.", lEx);
            }
        }
    }

    /// <summary>
    /// Defines if a licence is a trial licence(before: demo) or sellable(before: Light/Professional licence)
    /// </summary>
    public LicenceTypes LicenceType
    {
        // A plain cast with no range check, so an unknown Type number passes through as an
        // undefined LicenceTypes value.
        get { return (LicenceTypes) Type; }
    }
};
