using Gartetix.GartetixX.Localization;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Gartetix.GartetixX.Data;

/// <summary>
/// Supplies the project, client, author company, collection and report texts shown in the core-data
/// area of a printed template, plus the localized labels beside them. Project, collection and
/// report may each be missing. Most getters then fall back to an empty value instead of throwing.
/// </summary>
public class TemplateReportCoreDataFields : TemplateFieldsBase
{
    private const string TemplateControlName_Collection_Long = "xrLabelCoreData_Collection_Long";
    private const string TemplateControlName_Collection_Short = "xrLabelCoreData_Collection_Short";
    private const string TemplateControlName_Collection_GlobalTitle = "xrLabelCoreData_Collection_GlobalTitle";
    private const string TemplateControlName_Project_Short = "xrLabelCoreData_Project_Short";
    private const string TemplateControlName_Project_Long = "xrLabelCoreData_Project_Long";
    private const string TemplateControlName_Project_Complete = "xrLabelCoreData_Project_Complete";
    private const string TemplateControlName_Project_Description = "xrLabelCoreData_Project_Description";
    private const string TemplateControlName_Project_BriefDescription = "xrLabelCoreData_Project_BriefDescription";
    private const string TemplateControlName_ProjectClient_CompanyShort = "xrLabelCoreData_ProjectClient_CompanyShort";
    private const string TemplateControlName_ProjectClient_CompanyLong = "xrLabelCoreData_ProjectClient_CompanyLong";
    private const string TemplateControlName_ProjectClient_CompanyAddress = "xrLabelCoreData_ProjectClient_CompanyAddress";
    private const string TemplateControlName_Project_CodeOfClient_1 = "xrLabelCoreData_Project_CodeOfClient_1";
    private const string TemplateControlName_ProjectAuthor_CompanyShort = "xrLabelCoreData_ProjectAuthor_CompanyShort";
    private const string TemplateControlName_ProjectAuthor_CompanyLong = "xrLabelCoreData_ProjectAuthor_CompanyLong";
    private const string TemplateControlName_ProjectAuthor_CompanyAddress = "xrLabelCoreData_ProjectAuthor_CompanyAddress";
    private const string TemplateControlName_Report_ReportCode = "xrLabelCoreData_Report_ReportCode";
    private const string TemplateControlName_Report_Subject = "xrLabelCoreData_Report_Subject";
    private const string TemplateControlName_Report_MeetingPlace = "xrLabelCoreData_Report_MeetingPlace";
    private const string TemplateControlName_Report_DocumentNumber = "xrLabelCoreData_Report_DocumentNumber";
    private const string TemplateControlName_Report_OutgoingMailCode = "xrLabelCoreData_Report_OutgoingMailCode";
    private const string TemplateControlName_Report_CreationDate = "xrLabelCoreData_Report_CreationDate";
    private const string TemplateControlName_Report_MeetingDate = "xrLabelCoreData_Report_MeetingDate";
    private const string TemplateControlName_Report_MeetingTimeFrom = "xrLabelCoreData_Report_MeetingTimeFrom";
    private const string TemplateControlName_Report_MeetingTimeTill = "xrLabelCoreData_Report_MeetingTimeTill";
    private const string TemplateControlName_Report_MeetingLeader_Short = "xrLabelCoreData_Report_MeetingLeader_Short";
    private const string TemplateControlName_Report_MeetingLeader_Long = "xrLabelCoreData_Report_MeetingLeader_Long";
    private const string TemplateControlName_Report_MeetingLeader_Abbr = "xrLabelCoreData_Report_MeetingLeader_Abbr";
    private const string TemplateControlName_Report_Author_Short = "xrLabelCoreData_Report_Author_Short";
    private const string TemplateControlName_Report_Author_Long = "xrLabelCoreData_Report_Author_Long";
    private const string TemplateControlName_Report_Author_Abbr = "xrLabelCoreData_Report_Author_Abbr";
    private const string TemplateControlName_Report_AuthorSign = "xrLabelCoreData_Report_AuthorSign";

    /// <summary>
    /// These three references may be null from the start or after Dispose. Each getter that reads
    /// them checks for null first.
    /// </summary>
    private Project _project = null;
    private ReportCollection _collection = null;
    private Report _report = null;
    private string _documentNumber = string.Empty;
    private bool _disposed = false;

    /// <summary>
    /// .ctor
    /// </summary>
    /// <param name="aProject">The project.</param>
    /// <param name="aCollection">The collection.</param>
    /// <param name="aReport">The report.</param>
    /// <param name="aDocumentNumber">The project-document number.</param>
    /// <param name="aPrepareForProtocolView">indicates if the template should be prepared for protocols view</param>
    /// <param name="aCultureInfo">The requested culture info.</param>
    public TemplateReportCoreDataFields(Project aProject, ReportCollection aCollection, Report aReport, string aDocumentNumber, bool aPrepareForProtocolView = false
                                        , CultureInfo aCultureInfo = null)
    {
        // All arguments are stored as given, with no null checks or copying. The culture, which
        // may be null, is passed to every label lookup through the CultureInfo property.
        _project = aProject;
        _collection = aCollection;
        _report = aReport;
        _documentNumber = aDocumentNumber;
        CultureInfo = aCultureInfo;
        ForProtocolView = aPrepareForProtocolView;
    }


    /// <summary>
    /// Gets the project short.
    /// </summary>
    /// <value>
    /// The project short.
    /// </value>
    public string ProjectShort
    {
        get
        {
            // A missing project yields string.Empty here, not EmptyString. A present project
            // passes its own value through unchanged, even if that value is null.
            return (_project != null) ? _project.ProjectShort : string.Empty;
        }
    }

    /// <summary>
    /// Gets the project long.
    /// </summary>
    /// <value>
    /// The project long.
    /// </value>
    public string ProjectLong
    {
        get
        {
            return (_project != null) ? _project.ProjectLong : string.Empty;
        }
    }


    /// <summary>
    /// Gets the project complete.
    /// </summary>
    /// <value>
    /// The project complete.
    /// </value>
    public string ProjectComplete
    {
        get
        {
            return (_project != null) ? _project.ProjectComplete : string.Empty;
        }
    }

    /// <summary>
    /// Gets the project description.
    /// </summary>
    /// <value>
    /// The project description.
    /// </value>
    public string ProjectDescription
    {
        get
        {
            return (_project != null) ? _project.ProjectDescription : string.Empty;
        }
    }

    /// <summary>
    /// Gets the brief project description.
    /// </summary>
    /// <value>
    /// The project brief description.
    /// </value>
    public string ProjectDescriptionBrief
    {
        get
        {
            return (_project != null) ? _project.ProjectDescriptionBrief : string.Empty;
        }
    }


    /// <summary>
    /// Gets the client short.
    /// </summary>
    /// <value>
    /// The client short.
    /// </value>
    public string ClientShort
    {
        get
        {
            // Both the project and its client must be set. If either is missing the result is
            // EmptyString, not string.Empty.
            if (_project != null && _project.Client != null)
            {
                return _project.Client.CompanyShort;
            }
            else
            {
                return EmptyString;
            }
        }
    }
    /// <summary>
    /// Gets the client long.
    /// </summary>
    /// <value>
    /// The client long.
    /// </value>
    public string ClientLong
    {
        get
        {
            if (_project != null && _project.Client != null)
            {
                return _project.Client.CompanyLong;
            }
            else
            {
                return EmptyString;
            }
        }
    }
    /// <summary>
    /// Gets the client address.
    /// </summary>
    /// <value>
    /// The client address.
    /// </value>

    public string ClientAddress
    {
        get
        {
            if (_project != null && _project.Client != null)
            {
                return _project.Client.CompanyAddress;
            }
            else
            {
                return EmptyString;
            }
        }
    }
    /// <summary>
    /// Gets the client code.
    /// </summary>
    /// <value>
    /// The client code.
    /// </value>
    public string ClientCode
    {
        get
        {
            // A code made only of whitespace counts as missing, so the template shows EmptyString
            // rather than blanks.
            return (_project != null && string.IsNullOrWhiteSpace(_project.ProjectCodeOfClient) == false) ? _project.ProjectCodeOfClient : EmptyString;
        }
    }

    /// <summary>
    /// Gets the project author short.
    /// </summary>
    /// <value>
    /// The project author short.
    /// </value>
    public string ProjectAuthorShort
    {
        get
        {
            // The author company follows the same rule as the client: both the project and
            // ProjectAuthor are needed, otherwise EmptyString.
            if (_project != null && _project.ProjectAuthor != null)
            {
                return _project.ProjectAuthor.CompanyShort;
            }
            else
            {
                return EmptyString;
            }
        }
    }
    /// <summary>
    /// Gets the project author long.
    /// </summary>
    /// <value>
    /// The project author long.
    /// </value>
    public string ProjectAuthorLong
    {
        get
        {
            if (_project != null && _project.ProjectAuthor != null)
            {
                return _project.ProjectAuthor.CompanyLong;
            }
            else
            {
                return EmptyString;
            }
        }
    }
    /// <summary>
    /// Gets the project author address.
    /// </summary>
    /// <value>
    /// The project author address.
    /// </value>
    public string ProjectAuthorAddress
    {
        get
        {
            if (_project != null && _project.ProjectAuthor != null)
            {
                return _project.ProjectAuthor.CompanyAddress;
            }
            else
            {
                return EmptyString;
            }
        }
    }

    /// <summary>
    /// Gets the collection short.
    /// </summary>
    /// <value>
    /// The collection short.
    /// </value>
    public string CollectionShort
    {
        get
        {
            // The collection getters return string.Empty, not EmptyString, when no collection is
            // set.
            return (_collection != null) ? _collection.CollectionShort : string.Empty;
        }
    }
    /// <summary>
    /// Gets the collection long.
    /// </summary>
    /// <value>
    /// The collection long.
    /// </value>
    public string CollectionLong
    {
        get
        {
            return (_collection != null) ? _collection.CollectionLong : string.Empty;
        }
    }

    /// <summary>
    /// Combines the long collection name, a space, the number label and the report code. Example:
    /// with CollectionLong "Site meetings" and code "12", the result is "Site meetings " + number
    /// label + "12". This property has no entry in SetTemplateControlNameByExpression, so a binding
    /// to it gets an empty control name.
    /// </summary>
    public string CollectionLongAndReportCode
    {
        get
        {
            return string.Format("{0} {1}{2}", this.CollectionLong, this.Label_NumberShort, this.ReportCode);
        }
    }

    /// <summary>
    /// Gets the print title.
    /// </summary>
    /// <value>
    /// The print title.
    /// </value>
    public string PrintTitle
    {
        get
        {
            return (_collection != null) ? _collection.GlobalReportTitle : string.Empty;
        }
    }

    /// <summary>
    /// Gets the document number.
    /// </summary>
    /// <value>
    /// The document number.
    /// </value>
    public string DocumentNumber
    {
        get
        {
            // Returned exactly as passed to the constructor. It is never replaced by EmptyString,
            // so it can be null.
            return _documentNumber;
        }
    }

    /// <summary>
    /// Gets the report code.
    /// </summary>
    /// <value>
    /// The report code.
    /// </value>
    public string ReportCode
    {
        get
        {
            return (_report != null) ? _report.ReportCode : string.Empty;
        }
    }
    /// <summary>
    /// Gets the report code leading nr label.
    /// </summary>
    /// <value>
    /// The report code leading nr label.
    /// </value>
    public string ReportCodeLeadingNrLabel
    {
        get
        {
            // No separator is inserted between the label and the code, so any spacing must come
            // from the resource text. Without a report, only the label remains.
            return this.Label_NumberShort + this.ReportCode;
        }
    }
    /// <summary>
    /// Gets the report creation date_ short date.
    /// </summary>
    /// <value>
    /// The report creation date_ short date.
    /// </value>
    public string ReportCreationDate_ShortDate
    {
        get
        {
            // ToShortDateString formats with the thread's current culture, not the CultureInfo
            // given to this object. The date and its label can therefore follow different
            // cultures.
            if (_report != null && _report.ReportCreationDate.HasValue == true)
            {
                return _report.ReportCreationDate.Value.ToShortDateString();
            }
            else
            {
                return EmptyString;
            }
        }
    }
    /// <summary>
    /// Gets the meeting date_ short date.
    /// </summary>
    /// <value>
    /// The meeting date_ short date.
    /// </value>
    public string MeetingDate_ShortDate
    {
        get
        {
            if (_report != null && _report.MeetingDate.HasValue == true)
            {
                return _report.MeetingDate.Value.ToShortDateString();
            }
            else
            {
                return EmptyString;
            }
        }
    }
    /// <summary>
    /// Gets the meeting time from till.
    /// </summary>
    /// <value>
    /// The meeting time from till.
    /// </value>
    public string MeetingTimeFromTill
    {
        get
        {
            // Builds "<From> 09:00 <Till> 10:30" from the "From" and "Till" resource texts. If
            // only one end is set, only that half appears; if neither is set, the result is
            // EmptyString.
            string result = string.Empty;
            List<string> entries = new List<string>();
            if (_report?.MeetingDateTimeFrom.HasValue == true)
            {
                // MeetingTimeFrom has already applied the short-time format of the current
                // culture.
                entries.Add(ProLocalization.resMan.GetString("From", this.CultureInfo) + " " + this.MeetingTimeFrom);
            }

            if (_report?.MeetingDateTimeTill.HasValue == true)
            {
                entries.Add(ProLocalization.resMan.GetString("Till", this.CultureInfo) + " " + this.MeetingTimeTill);
            }

            if (entries.Any() == true)
            {
                result = string.Join(" ", entries);
            }

            // This is reached with an empty result when neither time is set, so the template gets
            // EmptyString as the other getters do.
            if (string.IsNullOrWhiteSpace(result))
            {
                result = EmptyString;
            }

            return result;
        }
    }
    /// <summary>
    /// Gets the meeting time from.
    /// </summary>
    /// <value>
    /// The meeting time from.
    /// </value>
    public string MeetingTimeFrom
    {
        get
        {
            if (_report != null && _report.MeetingDateTimeFrom.HasValue == true)
            {
                // The time is formatted with the current culture, in the same way as the dates
                // above.
                return _report.MeetingDateTimeFrom.Value.ToShortTimeString();
            }
            else
            {
                return EmptyString;
            }
        }
    }
    /// <summary>
    /// Gets the meeting time till.
    /// </summary>
    /// <value>
    /// The meeting time till.
    /// </value>
    public string MeetingTimeTill
    {
        get
        {
            if (_report != null && _report.MeetingDateTimeTill.HasValue == true)
            {
                return _report.MeetingDateTimeTill.Value.ToShortTimeString();
            }
            else
            {
                return EmptyString;
            }
        }
    }
    /// <summary>
    /// Gets the meeting place.
    /// </summary>
    /// <value>
    /// The meeting place.
    /// </value>
    public string MeetingPlace
    {
        get
        {
            // A place made only of whitespace counts as missing. The same rule applies to the
            // subject, the outgoing mail code and the author sign.
            if (_report != null && string.IsNullOrWhiteSpace(_report.MeetingPlace) == false)
            {
                return _report.MeetingPlace;
            }
            else
            {
                return EmptyString;
            }
        }
    }

    /// <summary>
    /// Gets the meeting subject.
    /// </summary>
    /// <value>
    /// The meeting subject.
    /// </value>
    public string MeetingSubject
    {
        get
        {
            if (_report != null && string.IsNullOrWhiteSpace(_report.ReportSubject) == false)
            {
                return _report.ReportSubject;
            }
            else
            {
                return EmptyString;
            }
        }
    }

    /// <summary>
    /// Gets the outgoing mail code.
    /// </summary>
    /// <value>
    /// The outgoing mail code.
    /// </value>
    public string OutgoingMailCode
    {
        get
        {
            if (_report != null && string.IsNullOrWhiteSpace(_report.OutgoingMailCode) == false)
            {
                return _report.OutgoingMailCode;
            }
            else
            {
                return EmptyString;
            }
        }
    }

    /// <summary>
    /// Gets the meeting leader_ short.
    /// </summary>
    /// <value>
    /// The meeting leader_ short.
    /// </value>
    public string MeetingLeader_Short
    {
        get
        {
            // The leader getters need both a report and its MeetingLeader. The author getters
            // below follow the same rule with Author.
            if (_report != null && _report.MeetingLeader != null)
            {
                return _report.MeetingLeader.EmployeeShort;
            }
            else
            {
                return EmptyString;
            }
        }
    }
    /// <summary>
    /// Gets the meeting leader_ long.
    /// </summary>
    /// <value>
    /// The meeting leader_ long.
    /// </value>
    public string MeetingLeader_Long
    {
        get
        {
            if (_report != null && _report.MeetingLeader != null)
            {
                return _report.MeetingLeader.EmployeeLongName;
            }
            else
            {
                return EmptyString;
            }
        }
    }
    /// <summary>
    /// Gets the meeting leader_ abbr.
    /// </summary>
    /// <value>
    /// The meeting leader_ abbr.
    /// </value>
    public string MeetingLeader_Abbr
    {
        get
        {
            if (_report != null && _report.MeetingLeader != null)
            {
                return _report.MeetingLeader.EmployeeAbbreviation;
            }
            else
            {
                return EmptyString;
            }
        }
    }

    /// <summary>
    /// Gets the meeting author_ short.
    /// </summary>
    /// <value>
    /// The meeting author_ short.
    /// </value>
    public string MeetingAuthor_Short
    {
        get
        {
            if (_report != null && _report.Author != null)
            {
                return _report.Author.EmployeeShort;
            }
            else
            {
                return EmptyString;
            }
        }
    }
    /// <summary>
    /// Gets the meeting author_ long.
    /// </summary>
    /// <value>
    /// The meeting author_ long.
    /// </value>
    public string MeetingAuthor_Long
    {
        get
        {
            if (_report != null && _report.Author != null)
            {
                return _report.Author.EmployeeLongName;
            }
            else
            {
                return EmptyString;
            }
        }
    }
    /// <summary>
    /// Gets the meeting author_ abbr.
    /// </summary>
    /// <value>
    /// The meeting author_ abbr.
    /// </value>
    public string MeetingAuthor_Abbr
    {
        get
        {
            if (_report != null && _report.Author != null)
            {
                return _report.Author.EmployeeAbbreviation;
            }
            else
            {
                return EmptyString;
            }
        }
    }
    /// <summary>
    /// Gets the meeting authors_ sign.
    /// </summary>
    /// <value>
    /// The meeting authors_ sign.
    /// </value>
    public string MeetingAuthor_Sign
    {
        get
        {
            if (_report != null && string.IsNullOrWhiteSpace(_report.AuthorSign) == false)
            {
                return _report.AuthorSign;
            }
            else
            {
                return EmptyString;
            }
        }
    }

    /// <summary>
    /// Gets the label_ number short.
    /// </summary>
    /// <value>
    /// The label_ number short.
    /// </value>
    public string Label_NumberShort
    {
        get
        {
            // ReportCodeLeadingNrLabel and CollectionLongAndReportCode both use this text, so
            // changing the "Number_Colon" resource changes both.
            return ProLocalization.resMan.GetString("Number_Colon", this.CultureInfo);
        }
    }
    /// <summary>
    /// Gets the label_ creation date.
    /// </summary>
    /// <value>
    /// The label_ creation date.
    /// </value>
    public string Label_CreationDate
    {
        get
        {
            return ProLocalization.resMan.GetString("CreationDateShort", this.CultureInfo);
        }
    }
    /// <summary>
    /// Gets the label_ meeting schedule.
    /// </summary>
    /// <value>
    /// The label_ meeting schedule.
    /// </value>
    public string Label_MeetingSchedule
    {
        get
        {
            return ProLocalization.resMan.GetString("MeetingSchedule", this.CultureInfo);
        }
    }

    /// <summary>
    /// Gets the label_ times.
    /// </summary>
    /// <value>
    /// The label_ time.
    /// </value>
    public string Label_Time
    {
        get
        {
            return ProLocalization.resMan.GetString("Time", this.CultureInfo);
        }
    }

    /// <summary>
    /// Gets the label_ from.
    /// </summary>
    /// <value>
    /// The label_ from.
    /// </value>
    public string Label_From
    {
        get
        {
            // This label reads the "By" resource key, while MeetingTimeFromTill uses the "From"
            // key for its text.
            return ProLocalization.resMan.GetString("By", this.CultureInfo);
        }
    }
    /// <summary>
    /// Gets the label_ till.
    /// </summary>
    /// <value>
    /// The label_ till.
    /// </value>
    public string Label_Till
    {
        get
        {
            return ProLocalization.resMan.GetString("Till", this.CultureInfo);
        }
    }
    /// <summary>
    /// Gets the label_ meeting place.
    /// </summary>
    /// <value>
    /// The label_ meeting place.
    /// </value>
    public string Label_MeetingPlace
    {
        get
        {
            return ProLocalization.resMan.GetString("ReportMeetingPlace", this.CultureInfo);
        }
    }
    /// <summary>
    /// Gets the label_ meeting subject.
    /// </summary>
    /// <value>
    /// The label_ meeting subject.
    /// </value>
    public string Label_MeetingSubject
    {
        get
        {
            return ProLocalization.resMan.GetString("ReportSubject", this.CultureInfo);
        }
    }

    /// <summary>
    /// Gets the label_ project no.
    /// </summary>
    /// <value>
    /// The label_ project no.
    /// </value>
    public string Label_ProjectNo
    {
        get
        {
            return ProLocalization.resMan.GetString("ProjectNumberShort", this.CultureInfo);
        }
    }
    /// <summary>
    /// Gets the label_ document no.
    /// </summary>
    /// <value>
    /// The label_ document no.
    /// </value>
    public string Label_DocumentNo
    {
        get
        {
            return ProLocalization.resMan.GetString("DocumentNr", this.CultureInfo);
        }
    }
    /// <summary>
    /// Gets the label_ meeting leader.
    /// </summary>
    /// <value>
    /// The label_ meeting leader.
    /// </value>
    public string Label_MeetingLeader
    {
        get
        {
            return ProLocalization.resMan.GetString("Leader", this.CultureInfo);
        }
    }
    /// <summary>
    /// Gets the label_ meeting author.
    /// </summary>
    /// <value>
    /// The label_ meeting author.
    /// </value>
    public string Label_MeetingAuthor
    {
        get
        {
            return ProLocalization.resMan.GetString("Author", this.CultureInfo);
        }
    }
    /// <summary>
    /// Gets the label_ short sign.
    /// </summary>
    /// <value>
    /// The label_ short sign.
    /// </value>
    public string Label_ShortSign
    {
        get
        {
            return ProLocalization.resMan.GetString("ShortSign", this.CultureInfo);
        }
    }
    /// <summary>
    /// Gets the outgoing mail code label.
    /// </summary>
    /// <value>
    /// The outgoing mail code label.
    /// </value>
    public string Label_OutgoingMailCode
    {
        get
        {
            return ProLocalization.resMan.GetString("OutgoingMailCode", this.CultureInfo);
        }
    }

    #region IDisposable
    public void Dispose()
    {
        // Subclasses extend cleanup by overriding Dispose(bool).
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // Calling Dispose a second time does nothing.
        if (_disposed)
        {
            return;
        }

        // Once these are null, the null-checked getters return empty values, but
        // MeetingTimeFromTill still needs a report.
        _project = null;
        _collection = null;
        _report = null;

        _disposed = true;
    }
    #endregion

    #region Methods
    /// <summary>
    /// Sets the name of the template control.
    /// </summary>
    /// <param name="aExpression">The a expression.</param>
    /// <returns></returns>
    public override string SetTemplateControlNameByExpression(DevExpress.XtraReports.UI.ExpressionBinding aExpression)
    {
        // Maps a binding expression to the fixed control name of the template label. Only an exact
        // "[PropertyName]" match counts, and names are built with nameof. Renaming a property
        // therefore changes which expression is recognized, so templates saved with the old name
        // are no longer matched. Anything unmatched returns string.Empty.
        string result = string.Empty;
        string expression = (aExpression != null) ? aExpression.Expression : string.Empty;

        // Only single-field expressions in brackets are considered. An expression such as "[A] +
        // [B]" also starts and ends with a bracket, but it matches no branch and returns
        // string.Empty.
        if (!string.IsNullOrEmpty(expression) && expression.StartsWith("[") && expression.EndsWith("]"))
        {
            if (expression == "[" + nameof(this.CollectionLong) + "]")
            {
                result = TemplateControlName_Collection_Long;
            }
            else if (expression == "[" + nameof(this.CollectionShort) + "]")
            {
                result = TemplateControlName_Collection_Short;
            }
            else if (expression == "[" + nameof(this.PrintTitle) + "]")
            {
                result = TemplateControlName_Collection_GlobalTitle;
            }
            else if (expression == "[" + nameof(this.ProjectShort) + "]")
            {
                result = TemplateControlName_Project_Short;
            }
            else if (expression == "[" + nameof(this.ProjectLong) + "]")
            {
                result = TemplateControlName_Project_Long;
            }
            else if (expression == "[" + nameof(this.ProjectComplete) + "]")
            {
                result = TemplateControlName_Project_Complete;
            }
            else if (expression == "[" + nameof(this.ProjectDescription) + "]")
            {
                result = TemplateControlName_Project_Description;
            }
            else if (expression == "[" + nameof(this.ProjectDescriptionBrief) + "]")
            {
                result = TemplateControlName_Project_BriefDescription;
            }

            else if (expression == "[" + nameof(this.ClientShort) + "]")
            {
                result = TemplateControlName_ProjectClient_CompanyShort;
            }
            else if (expression == "[" + nameof(this.ClientLong) + "]")
            {
                result = TemplateControlName_ProjectClient_CompanyLong;
            }
            else if (expression == "[" + nameof(this.ClientAddress) + "]")
            {
                result = TemplateControlName_ProjectClient_CompanyAddress;
            }
            else if (expression == "[" + nameof(this.ClientCode) + "]")
            {
                result = TemplateControlName_Project_CodeOfClient_1;
            }

            else if (expression == "[" + nameof(this.ProjectAuthorShort) + "]")
            {
                result = TemplateControlName_ProjectAuthor_CompanyShort;
            }
            else if (expression == "[" + nameof(this.ProjectAuthorLong) + "]")
            {
                result = TemplateControlName_ProjectAuthor_CompanyLong;
            }
            else if (expression == "[" + nameof(this.ProjectAuthorAddress) + "]")
            {
                result = TemplateControlName_ProjectAuthor_CompanyAddress;
            }
            else if (expression == "[" + nameof(this.ReportCode) + "]" || expression == "[" + nameof(this.ReportCodeLeadingNrLabel) + "]")
            {
                result = TemplateControlName_Report_ReportCode;
            }
            else if (expression == "[" + nameof(this.MeetingSubject) + "]")
            {
                result = TemplateControlName_Report_Subject;
            }
            else if (expression == "[" + nameof(this.MeetingPlace) + "]")
            {
                result = TemplateControlName_Report_MeetingPlace;
            }
            else if (expression == "[" + nameof(this.DocumentNumber) + "]")
            {
                result = TemplateControlName_Report_DocumentNumber;
            }
            else if (expression == "[" + nameof(this.OutgoingMailCode) + "]")
            {
                result = TemplateControlName_Report_OutgoingMailCode;
            }

            else if (expression == "[" + nameof(this.ReportCreationDate_ShortDate) + "]")
            {
                result = TemplateControlName_Report_CreationDate;
            }
            else if (expression == "[" + nameof(this.MeetingDate_ShortDate) + "]")
            {
                result = TemplateControlName_Report_MeetingDate;
            }
            else if (expression == "[" + nameof(this.MeetingTimeFrom) + "]" || expression == "[" + nameof(this.MeetingTimeFromTill) + "]")
            {
                result = TemplateControlName_Report_MeetingTimeFrom;
            }
            else if (expression == "[" + nameof(this.MeetingTimeTill) + "]")
            {
                result = TemplateControlName_Report_MeetingTimeTill;
            }

            else if (expression == "[" + nameof(this.MeetingLeader_Short) + "]")
            {
                result = TemplateControlName_Report_MeetingLeader_Short;
            }
            else if (expression == "[" + nameof(this.MeetingLeader_Long) + "]")
            {
                result = TemplateControlName_Report_MeetingLeader_Long;
            }
            else if (expression == "[" + nameof(this.MeetingLeader_Abbr) + "]")
            {
                result = TemplateControlName_Report_MeetingLeader_Abbr;
            }

            else if (expression == "[" + nameof(this.MeetingAuthor_Short) + "]")
            {
                result = TemplateControlName_Report_Author_Short;
            }
            else if (expression == "[" + nameof(this.MeetingAuthor_Long) + "]")
            {
                result = TemplateControlName_Report_Author_Long;
            }
            else if (expression == "[" + nameof(this.MeetingAuthor_Abbr) + "]")
            {
                result = TemplateControlName_Report_Author_Abbr;
            }
            else if (expression == "[" + nameof(this.MeetingAuthor_Sign) + "]")
            {
                result = TemplateControlName_Report_AuthorSign;
            }

        }
        return result;
    }

    public string LocalizeLabelText(string aControlName, string aOriginalText)
    {
        return aOriginalText;
    }
    #endregion
}
