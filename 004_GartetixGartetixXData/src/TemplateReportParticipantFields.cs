using Gartetix.GartetixX.Localization;
using System;
using System.Globalization;

namespace Gartetix.GartetixX.Data;

/// <summary>
/// Supplies one participant row of a template: names, functions, company, phone, fax and mail
/// details, attendance and invitation flags, plus the localized header-row labels.
/// </summary>
public class TemplateReportParticipantFields : TemplateFieldsBase
{
    private const string TemplateControlName_ParticipantShortName = "xrLabelParticipantContentRow_ShortName";
    private const string TemplateControlName_ParticipantLongName = "xrLabelParticipantContentRow_LongName";
    private const string TemplateControlName_ParticipantAbbreviation = "xrLabelParticipantContentRow_Abbreviation";
    private const string TemplateControlName_ParticipantFunctionShort = "xrLabelParticipantContentRow_ParticipantFunctionShort";
    private const string TemplateControlName_ParticipantFunctionLong = "xrLabelParticipantContentRow_ParticipantFunctionLong";
    private const string TemplateControlName_ParticipantCompanyShort = "xrLabelParticipantContentRow_CompanyShort";
    private const string TemplateControlName_ParticipantCompanyLong = "xrLabelParticipantContentRow_CompanyLong";
    private const string TemplateControlName_ParticipantCompanyFunctionShort = "xrLabelParticipantContentRow_CompanyFunctionShort";
    private const string TemplateControlName_ParticipantCompanyFunctionLong = "xrLabelParticipantContentRow_CompanyFunctionLong";
    private const string TemplateControlName_CompanyPhone = "xrLabelParticipantContentRow_CompanyPhone";
    private const string TemplateControlName_ProjectPhone = "xrLabelParticipantContentRow_ProjectPhone";
    private const string TemplateControlName_EmployeePhone = "xrLabelParticipantContentRow_ParticipantPhone";
    private const string TemplateControlName_CompanyFax = "xrLabelParticipantContentRow_CompanyFax";
    private const string TemplateControlName_EmployeeFax = "xrLabelParticipantContentRow_EmployeeFax";
    private const string TemplateControlName_CompanyMail = "xrLabelParticipantContentRow_CompanyMail";
    private const string TemplateControlName_EmployeeMail = "xrLabelParticipantContentRow_ParticipantMail";
    private const string TemplateControlName_Attended = "xrLabelParticipantContentRow_Present";
    private const string TemplateControlName_AttendedFrom = "xrLabelParticipantContentRow_AttendedFrom";
    private const string TemplateControlName_AttendedTill = "xrLabelParticipantContentRow_AttendedTill";
    private const string TemplateControlName_PartiallyAttended = "xrLabelParticipantContentRow_PartiallyPresent";
    private const string TemplateControlName_ReceivesMail = "xrLabelParticipantContentRow_ReceivesMail";
    private const string TemplateControlName_Invitation = "xrLabelParticipantContentRow_Invitation";

    private ParticipantMailingItem _participant = null;
    private bool _disposed = false;

    /// <summary>
    /// .ctor
    /// </summary>
    /// <param name="aParticipant">The participant.</param>
    /// <param name="aPrepareForProtocolView">indicates if the template should be prepared for protocols view</param>
    /// <param name="aCultureInfo">The requested culture info.</param>
    public TemplateReportParticipantFields(ParticipantMailingItem aParticipant, bool aPrepareForProtocolView = false, CultureInfo aCultureInfo = null)
    {
        // The participant must not be null, because every value getter reads it without a check.
        // After Dispose those getters throw NullReferenceException.
        _participant = aParticipant;
        this.CultureInfo = aCultureInfo;
        ForProtocolView = aPrepareForProtocolView;
    }

    /// <summary>
    /// Gets the name of the short.
    /// </summary>
    /// <value>
    /// The name of the short.
    /// </value>
    public string ShortName
    {
        get
        {
            return _participant.ParticipantShortName;
        }
    }
    /// <summary>
    /// Gets the name of the long.
    /// </summary>
    /// <value>
    /// The name of the long.
    /// </value>
    public string LongName
    {
        get
        {
            return _participant.ParticipantLongName;
        }
    }
    /// <summary>
    /// Gets the gender of the participant, read by the salutation of a Phenix template.
    /// </summary>
    public Gender ParticipantGender
    {
        get
        {
            return _participant.ParticipantGender;
        }
    }
    /// <summary>
    /// Gets the abbreviation.
    /// </summary>
    /// <value>
    /// The abbreviation.
    /// </value>
    public string Abbreviation
    {
        get
        {
            return _participant.ParticipantAbbreviation;
        }
    }
    /// <summary>
    /// Gets the function short.
    /// </summary>
    /// <value>
    /// The function short.
    /// </value>
    public string FunctionShort
    {
        get
        {
            return _participant.ParticipantFunctionShort;
        }
    }
    /// <summary>
    /// Gets the function long.
    /// </summary>
    /// <value>
    /// The function long.
    /// </value>
    public string FunctionLong
    {
        get
        {
            return _participant.ParticipantFunctionLong;
        }
    }
    /// <summary>
    /// Gets a value indicating whether this <see cref="ParticipantMailingItem"/> is invitation.
    /// </summary>
    /// <value>
    ///   <c>true</c> if invitation; otherwise, <c>false</c>.
    /// </value>
    public bool Invitation
    {
        get
        {
            return _participant.ParticipantInvitation;
        }
    }
    /// <summary>
    /// Gets the position.
    /// </summary>
    /// <value>
    /// The position.
    /// </value>
    public string Position
    {
        get
        {
            return _participant.ParticipantPosition;
        }
    }
    /// <summary>
    /// Gets a value indicating whether this <see cref="ParticipantMailingItem"/> receives the mail.
    /// </summary>
    /// <value>
    ///   <c>true</c> if the mail ist selected for the participant , <c>false</c> otherwise.
    /// </value>
    public bool ReceivesMail
    {
        get
        {
            return _participant.ReceivesMail;
        }
    }

    /// <summary>
    /// Gets the company short.
    /// </summary>
    /// <value>
    /// The company short.
    /// </value>
    public string CompanyShort
    {
        get
        {
            return _participant.ParticipantCompanyShort;
        }
    }
    /// <summary>
    /// Gets the company long.
    /// </summary>
    /// <value>
    /// The company long.
    /// </value>
    public string CompanyLong
    {
        get
        {
            return _participant.ParticipantCompanyLong;
        }
    }
    /// <summary>
    /// Gets the company function short.
    /// </summary>
    /// <value>
    /// The company function short.
    /// </value>
    public string CompanyFunctionShort
    {
        get
        {
            return _participant.ParticipantCompanyFunctionShort;
        }
    }
    /// <summary>
    /// Gets the company function long.
    /// </summary>
    /// <value>
    /// The company function long.
    /// </value>
    public string CompanyFunctionLong
    {
        get
        {
            return _participant.ParticipantCompanyFunctionLong;
        }
    }

    /// <summary>
    /// Gets the phone.
    /// </summary>
    /// <value>
    /// The phone.
    /// </value>
    public string Phone
    {
        get
        {
            // Phone and ProjectPhone read the same source value, but they map to different control
            // names.
            return _participant.ParticipantProjectPhone;
        }
    }

    /// <summary>
    /// Gets the phone.
    /// </summary>
    /// <value>
    /// The phone.
    /// </value>
    public string CompanyPhone
    {
        get
        {
            return _participant.ParticipantCompanyPhone;
        }
    }

    /// <summary>
    /// Gets the project phone.
    /// </summary>
    /// <value>
    /// The project phone.
    /// </value>
    public string ProjectPhone
    {
        get
        {
            return _participant.ParticipantProjectPhone;
        }
    }

    /// <summary>
    /// Gets the fax.
    /// </summary>
    /// <value>
    /// The fax.
    /// </value>
    public string CompanyFax
    {
        get
        {
            return _participant.ParticipantCompanyFax;
        }
    }
    /// <summary>
    /// Gets the fax.
    /// </summary>
    /// <value>
    /// The fax.
    /// </value>
    public string Fax
    {
        get
        {
            return _participant.ParticipantEmployeeFax;
        }
    }

    /// <summary>
    /// Gets the mail.
    /// </summary>
    /// <value>
    /// The mail.
    /// </value>
    public string CompanyMail
    {
        get
        {
            return _participant.ParticipantCompanyMail;
        }
    }
    /// <summary>
    /// Gets the mail.
    /// </summary>
    /// <value>
    /// The mail.
    /// </value>
    public string Mail
    {
        get
        {
            return _participant.ParticipantMail;
        }
    }
    /// <summary>
    /// Gets a value indicating whether the participant attended the meeting.
    /// </summary>
    /// <value>
    ///   <c>true</c> if the participant attended; otherwise, <c>false</c>.
    /// </value>
    public bool Attended
    {
        get
        {
            // Attended reads Present and maps to the control whose name ends in _Present.
            // PartiallyAttended likewise maps to _PartiallyPresent.
            return _participant.Present;
        }
    }
    /// <summary>
    /// Gets a value indicating whether the participant attended the meeting only partially.
    /// </summary>
    /// <value>
    ///   <c>true</c> if the participant attended only a part of the meeting; otherwise, <c>false</c>.
    /// </value>
    public bool PartiallyAttended
    {
        get
        {
            return _participant.PartiallyPresent;
        }
    }

    /// <summary>
    /// Gets the attended from.
    /// </summary>
    /// <value>
    /// The attended from.
    /// </value>
    public string AttendedFrom
    {
        get
        {
            return _participant.ParticipantAttendedFrom;
        }
    }
    /// <summary>
    /// Gets the attended till.
    /// </summary>
    /// <value>
    /// The attended till.
    /// </value>
    public string AttendedTill
    {
        get
        {
            return _participant.ParticipantAttendedTill;
        }
    }

    /// <summary>
    /// Joins both attendance times with " - ", putting "__:__" in place of a null or empty end.
    /// Examples: "09:00" and empty give "09:00 - __:__"; two empty ends give "__:__ - __:__". A
    /// whitespace-only time is not replaced. This property has no control-name mapping.
    /// </summary>
    public string AttendedWithDash
    {
        get
        {
            string from = !string.IsNullOrEmpty(this.AttendedFrom) ? this.AttendedFrom : "__:__";
            string till = !string.IsNullOrEmpty(this.AttendedTill) ? this.AttendedTill : "__:__";
            return from + " - " + till;
        }
    }

    /// <summary>
    /// Gets the label_ participant mailing item.
    /// </summary>
    /// <value>
    /// The label_ participant mailing item.
    /// </value>
    public string Label_ParticipantMailingItem
    {
        get
        {
            // The label resource keys are named after the header-row controls. None of the labels
            // is listed in SetTemplateControlNameByExpression.
            return ProLocalization.resMan.GetString("xrLabelParticipantHeaderRow_HeaderText", this.CultureInfo);
        }
    }

    /// <summary>
    /// Gets the label_ abbreviation.
    /// </summary>
    /// <value>
    /// The label_ abbreviation.
    /// </value>
    public string Label_Abbreviation
    {
        get
        {
            return ProLocalization.resMan.GetString("xrLabelParticipantHeaderRow_Abbreviation", this.CultureInfo);
        }
    }

    /// <summary>
    /// Gets the label_ attended.
    /// </summary>
    /// <value>
    /// The label_ attended.
    /// </value>
    public string Label_Attended
    {
        get
        {
            return ProLocalization.resMan.GetString("xrLabelParticipantHeaderRow_Present", this.CultureInfo);
        }
    }

    /// <summary>
    /// Gets the label_ attended from.
    /// </summary>
    /// <value>
    /// The label_ attended from.
    /// </value>
    public string Label_AttendedFrom
    {
        get
        {
            return ProLocalization.resMan.GetString("xrLabelParticipantHeaderRow_AttendedFrom", this.CultureInfo);
        }
    }

    /// <summary>
    /// Gets the label_ attended till.
    /// </summary>
    /// <value>
    /// The label_ attended till.
    /// </value>
    public string Label_AttendedTill
    {
        get
        {
            return ProLocalization.resMan.GetString("xrLabelParticipantHeaderRow_AttendedTill", this.CultureInfo);
        }
    }

    /// <summary>
    /// Gets the label_ comment.
    /// </summary>
    /// <value>
    /// The label_ comment.
    /// </value>
    public string Label_Comment
    {
        get
        {
            return ProLocalization.resMan.GetString("xrLabelParticipantHeaderRow_Comment", this.CultureInfo);
        }
    }

    /// <summary>
    /// Gets the label_ company fax.
    /// </summary>
    /// <value>
    /// The label_ company fax.
    /// </value>
    public string Label_CompanyFax
    {
        get
        {
            return ProLocalization.resMan.GetString("xrLabelParticipantHeaderRow_CompanyFax", this.CultureInfo);
        }
    }

    /// <summary>
    /// Gets the label_ company long.
    /// </summary>
    /// <value>
    /// The label_ company long.
    /// </value>
    public string Label_CompanyLong
    {
        get
        {
            return ProLocalization.resMan.GetString("xrLabelParticipantHeaderRow_CompanyLong", this.CultureInfo);
        }
    }

    /// <summary>
    /// Gets the label_ company short.
    /// </summary>
    /// <value>
    /// The label_ company short.
    /// </value>
    public string Label_CompanyShort
    {
        get
        {
            return ProLocalization.resMan.GetString("xrLabelParticipantHeaderRow_CompanyShort", this.CultureInfo);
        }
    }

    /// <summary>
    /// Gets the label_ company mail.
    /// </summary>
    /// <value>
    /// The label_ company mail.
    /// </value>
    public string Label_CompanyMail
    {
        get
        {
            return ProLocalization.resMan.GetString("xrLabelParticipantHeaderRow_CompanyMail", this.CultureInfo);
        }
    }

    /// <summary>
    /// Gets the label_ company phone.
    /// </summary>
    /// <value>
    /// The label_ company phone.
    /// </value>
    public string Label_CompanyPhone
    {
        get
        {
            return ProLocalization.resMan.GetString("xrLabelParticipantHeaderRow_CompanyPhone", this.CultureInfo);
        }
    }

    /// <summary>
    /// Gets the label_ employee fax.
    /// </summary>
    /// <value>
    /// The label_ employee fax.
    /// </value>
    public string Label_EmployeeFax
    {
        get
        {
            return ProLocalization.resMan.GetString("xrLabelParticipantHeaderRow_EmployeeFax", this.CultureInfo);
        }
    }

    /// <summary>
    /// Gets the label_ invitation.
    /// </summary>
    /// <value>
    /// The label_ invitation.
    /// </value>
    public string Label_Invitation
    {
        get
        {
            return ProLocalization.resMan.GetString("xrLabelParticipantHeaderRow_Invitation", this.CultureInfo);
        }
    }

    /// <summary>
    /// Gets the label_ name.
    /// </summary>
    /// <value>
    /// The label_ name.
    /// </value>
    public string Label_Name
    {
        get
        {
            return ProLocalization.resMan.GetString("xrLabelParticipantHeaderRow_LongName", this.CultureInfo);
        }
    }

    /// <summary>
    /// Gets the label_ partially present.
    /// </summary>
    /// <value>
    /// The label_ partially present.
    /// </value>
    public string Label_PartiallyPresent
    {
        get
        {
            return ProLocalization.resMan.GetString("xrLabelParticipantHeaderRow_PartiallyPresent", this.CultureInfo);
        }
    }

    /// <summary>
    /// Gets the label_function.
    /// </summary>
    /// <value>
    /// The label_ function.
    /// </value>
    public string Label_Function
    {
        get
        {
            return ProLocalization.resMan.GetString("xrLabelParticipantHeaderRow_ParticipantFunctionShort", this.CultureInfo);
        }
    }

    /// <summary>
    /// Gets the label_ participant email.
    /// </summary>
    /// <value>
    /// The label_ participant email.
    /// </value>
    public string Label_ParticipantEmail
    {
        get
        {
            return ProLocalization.resMan.GetString("xrLabelParticipantHeaderRow_ParticipantMail", this.CultureInfo);
        }
    }

    /// <summary>
    /// Gets the label_ participant phone.
    /// </summary>
    /// <value>
    /// The label_ participant phone.
    /// </value>
    public string Label_ParticipantPhone
    {
        get
        {
            return ProLocalization.resMan.GetString("xrLabelParticipantHeaderRow_ParticipantPhone", this.CultureInfo);
        }
    }

    /// <summary>
    /// Gets the label_ project phone.
    /// </summary>
    /// <value>
    /// The label_ project phone.
    /// </value>
    public string Label_ProjectPhone
    {
        get
        {
            return ProLocalization.resMan.GetString("xrLabelParticipantHeaderRow_ProjectPhone", this.CultureInfo);
        }
    }

    /// <summary>
    /// Gets the label_ receives mail.
    /// </summary>
    /// <value>
    /// The label_ receives mail.
    /// </value>
    public string Label_ReceivesMail
    {
        get
        {
            return ProLocalization.resMan.GetString("xrLabelParticipantHeaderRow_ReceivesMail", this.CultureInfo);
        }
    }

    /// <summary>
    /// Gets the label_ int position.
    /// </summary>
    /// <value>
    /// The label_ int position.
    /// </value>
    public string Label_IntPosition
    {
        get
        {
            return ProLocalization.resMan.GetString("xrLabelParticipantHeaderRow_Position", this.CultureInfo);
        }
    }

    /// <summary>
    /// Gets the label_ short name wo title.
    /// </summary>
    /// <value>
    /// The label_ short name wo title.
    /// </value>
    public string Label_ShortNameWoTitle
    {
        get
        {
            return ProLocalization.resMan.GetString("xrLabelParticipantHeaderRow_ShortName", this.CultureInfo);
        }
    }

    #region IDisposable
    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (_disposed)
        {
            return;
        }

        // Releasing the participant makes every value getter throw afterwards, while the labels
        // still resolve.
        _participant = null;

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
        string result = string.Empty;
        string expression = (aExpression != null) ? aExpression.Expression : string.Empty;

        // Only exact "[PropertyName]" expressions match, so renaming a property stops existing
        // templates from matching it. Unmatched expressions return string.Empty.
        if (!string.IsNullOrEmpty(expression) && expression.StartsWith("[") && expression.EndsWith("]"))
        {
            if (expression == "[" + nameof(this.ShortName) + "]")
            {
                result = TemplateControlName_ParticipantShortName;
            }
            else if (expression == "[" + nameof(this.LongName) + "]")
            {
                result = TemplateControlName_ParticipantLongName;
            }
            else if (expression == "[" + nameof(this.Abbreviation) + "]")
            {
                result = TemplateControlName_ParticipantAbbreviation;
            }
            else if (expression == "[" + nameof(this.FunctionShort) + "]")
            {
                result = TemplateControlName_ParticipantFunctionShort;
            }
            else if (expression == "[" + nameof(this.FunctionLong) + "]")
            {
                result = TemplateControlName_ParticipantFunctionLong;
            }
            else if (expression == "[" + nameof(this.CompanyShort) + "]")
            {
                result = TemplateControlName_ParticipantCompanyShort;
            }
            else if (expression == "[" + nameof(this.CompanyLong) + "]")
            {
                result = TemplateControlName_ParticipantCompanyLong;
            }
            else if (expression == "[" + nameof(this.CompanyFunctionShort) + "]")
            {
                result = TemplateControlName_ParticipantCompanyFunctionShort;
            }
            else if (expression == "[" + nameof(this.CompanyFunctionLong) + "]")
            {
                result = TemplateControlName_ParticipantCompanyFunctionLong;
            }
            else if (expression == "[" + nameof(this.CompanyPhone) + "]")
            {
                result = TemplateControlName_CompanyPhone;
            }
            else if (expression == "[" + nameof(this.ProjectPhone) + "]")
            {
                result = TemplateControlName_ProjectPhone;
            }
            else if (expression == "[" + nameof(this.Phone) + "]")
            {
                // The Phone property maps to the control named ParticipantPhone.
                result = TemplateControlName_EmployeePhone;
            }
            else if (expression == "[" + nameof(this.CompanyFax) + "]")
            {
                result = TemplateControlName_CompanyFax;
            }
            else if (expression == "[" + nameof(this.Fax) + "]")
            {
                result = TemplateControlName_EmployeeFax;
            }
            else if (expression == "[" + nameof(this.CompanyMail) + "]")
            {
                result = TemplateControlName_CompanyMail;
            }
            else if (expression == "[" + nameof(this.Mail) + "]")
            {
                result = TemplateControlName_EmployeeMail;
            }
            else if (expression == "[" + nameof(this.Attended) + "]")
            {
                result = TemplateControlName_Attended;
            }
            else if (expression == "[" + nameof(this.AttendedFrom) + "]")
            {
                result = TemplateControlName_AttendedFrom;
            }
            else if (expression == "[" + nameof(this.AttendedTill) + "]")
            {
                result = TemplateControlName_AttendedTill;
            }
            else if (expression == "[" + nameof(this.PartiallyAttended) + "]")
            {
                result = TemplateControlName_PartiallyAttended;
            }
            else if (expression == "[" + nameof(this.ReceivesMail) + "]")
            {
                result = TemplateControlName_ReceivesMail;
            }
            else if (expression == "[" + nameof(this.Invitation) + "]")
            {
                result = TemplateControlName_Invitation;
            }

        }
        return result;
    }
    #endregion
}
