/*
 * Supplies the header and footer fields of a report template, read from the project, report
 * collection, report and licence that the constructor stores. Each getter works on demand from
 * those references and returns string.Empty (or null for images and rich text) when its source is
 * missing, so the same object serves templates with or without a report. Images and rich text
 * prefer the report collection's values over the project's. Localized text uses the base
 * CultureInfo, taken from the setting's printing culture, and the IDisplayNameProvider members
 * give each field a localized name in the XtraReports data source window. After Dispose, the
 * data-backed fields read as empty or null.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Gartetix.GartetixX.Data;
using Gartetix.GartetixX.Localization;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using DevExpress.Data;
using Gartetix.GartetixX.Constants;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using System.Linq.Expressions;
using System.Windows.Forms;

namespace Gartetix.GartetixX.Data
{
    public class TemplateHeaderFooterFields : TemplateFieldsBase, IDisplayNameProvider
    {
        private Project _project;
        private ReportCollection _reportCollection;
        private Report _report;
        private LicenceCoreData _licence;
        private bool _disposed;

        /// <summary>
        /// aSetting may be null; then _cultureInfo stays null and CultureInfo falls back to the
        /// default thread UI culture. Only the printing culture is kept, not the setting itself.
        /// </summary>
        public TemplateHeaderFooterFields(Project aProject, ReportCollection aReportCollection, ReportCollectionSetting aSetting, Report aReport, LicenceCoreData aLicence)
        {
            _project = aProject;
            _reportCollection = aReportCollection;
            _report = aReport;
            _licence = aLicence;
            CultureInfo = aSetting?.CultureInfoForPrinting;
        }

        //Project
        public string ProjectShort
        {
            get
            {
                string strResult = (_project == null) ? string.Empty : (_project.ProjectShort);
                return strResult;
            }
        }

        public string ProjectShortWithLeadingText
        {
            get 
            {
                // Example: if the "Project" resource is "Project" and ProjectShort is "P-7", the
                // result is "Project: P-7". Without a project the result is empty, not the bare
                // label.
                string strResult = (_project == null) ? string.Empty : (ProjectWithColonStringLocalizing + " " + _project.ProjectShort);
                return strResult;
            }
        }

        public string ProjectLong
        {
            get
            {
                string strResult = (_project == null) ? string.Empty : (_project.ProjectLong);
                return strResult;
            }
        }

        public string ProjectLongWithLeadingText
        {
            get
            {
                string strResult = (_project == null) ? string.Empty : (ProjectWithColonStringLocalizing + " " + _project.ProjectLong);
                return strResult;
            }
        }

        public string AuthorCompanyShort
        {
            get
            {
                // Like the project fields above, the author fields are empty without a project.
                if (_project?.ProjectAuthor == null)
                {
                    return string.Empty;
                }
                return _project.ProjectAuthor.CompanyShort;
            }
        }

        public string AuthorCompanyLong
        {
            get
            {
                if (_project?.ProjectAuthor == null)
                {
                    return string.Empty;
                }
                return _project.ProjectAuthor.CompanyLong;
            }
        }

        public string AuthorCompanyAddress
        {
            get
            {
                if (_project?.ProjectAuthor == null)
                {
                    return string.Empty;
                }
                return _project.ProjectAuthor.CompanyAddress;
            }
        }

        public string AuthorCompanyPostalCode
        {
            get
            {
                if (_project?.ProjectAuthor == null)
                {
                    return string.Empty;
                }
                return _project.ProjectAuthor.CompanyPostBoxPostalCode;
            }
        }

        public string AuthorCompanyCity
        {
            get
            {
                if (_project?.ProjectAuthor == null)
                {
                    return string.Empty;
                }
                return _project.ProjectAuthor.CompanyCity;
            }
        }

        public string AuthorCompanyMail
        {
            get
            {
                // The mail, telephone and function author fields also need the author's default
                // object; if either that or the author is missing, they return string.Empty.
                if (_project?.ProjectAuthor == null || _project.ProjectAuthor.CompanyDefaultMailAddress == null)
                {
                    return string.Empty;
                }
                return _project.ProjectAuthor.CompanyDefaultMailAddress.Address;
            }
        }

        public string AuthorCompanyTelephone
        {
            get
            {
                if (_project?.ProjectAuthor == null || _project.ProjectAuthor.CompanyDefaultTelephone == null)
                {
                    return string.Empty;
                }
                return _project.ProjectAuthor.CompanyDefaultTelephone.Number;
            }
        }

        public string AuthorCompanyFunctionShort
        {
            get
            {
                if (_project?.ProjectAuthor == null || _project.ProjectAuthor.CompanyDefaultFunction == null)
                {
                    return string.Empty;
                }
                return _project.ProjectAuthor.CompanyDefaultFunction.FunctionShort;
            }
        }

        public string AuthorCompanyFunctionLong
        {
            get
            {
                if (_project?.ProjectAuthor == null || _project.ProjectAuthor.CompanyDefaultFunction == null)
                {
                    return string.Empty;
                }
                return _project.ProjectAuthor.CompanyDefaultFunction.FunctionLong;
            }
        }

        //ReportCollection
        public string CollectionShort
        {
            get
            {
                return (_reportCollection == null) ? string.Empty : (_reportCollection.CollectionShort);
            }
        }

        public string CollectionLong
        {
            get
            {
                return (_reportCollection == null) ? string.Empty : (_reportCollection.CollectionLong);
            }
        }

        public string CollectionReportTitle
        {
            get
            {
                return _reportCollection == null ? string.Empty : (_reportCollection.GlobalReportTitle);
            }
        }

        //Licence
        public string LicenceWithLeadingText
        {
            get
            {
                // The licence object builds the text itself, in the print culture and with its
                // leading text; no licence gives string.Empty.
                string strResult = (_licence == null) ? string.Empty : _licence.GetMandatoryLicenceString(CultureInfo, leadingTextNeeded: true);
                return strResult;
            }
        }

        //Project or ReportCollection Image
        public byte[] HeaderImage
        {
            get
            {
                // Lookup order: the first header-positioned entry with a BinaryImage in the report
                // collection, and only if there is none, the first such entry in the project. A
                // null HeaderFooterImages list is skipped. Example: a collection with only a
                // footer image and a project with a header image returns the project's bytes. The
                // bytes come from ModifiedOrOriginalImage; no match returns null.
                byte[] result = null;
                HeaderFooterImageBase headerFooterImage = null;

                if (_reportCollection != null && _reportCollection.HeaderFooterImages != null)
                {
                    if (_reportCollection.HeaderFooterImages.Any(s => s.ImagePositionIsHeaderOrFooter == HeaderOrFooter.Header && s.BinaryImage != null))
                    {
                        headerFooterImage = _reportCollection.HeaderFooterImages.FirstOrDefault(s => s.ImagePositionIsHeaderOrFooter == HeaderOrFooter.Header && s.BinaryImage != null);
                    }
                }

                if (headerFooterImage == null && _project != null && _project.HeaderFooterImages != null)
                {
                    if (_project.HeaderFooterImages.Any(s => s.ImagePositionIsHeaderOrFooter == HeaderOrFooter.Header && s.BinaryImage != null))
                    {
                        headerFooterImage = _project.HeaderFooterImages.FirstOrDefault(s => s.ImagePositionIsHeaderOrFooter == HeaderOrFooter.Header && s.BinaryImage != null);
                    }
                }

                if (headerFooterImage != null && headerFooterImage.BinaryImage != null)
                {
                    result = headerFooterImage.BinaryImage.ModifiedOrOriginalImage;
                }

                return result;
            }
        }

        public string HeaderRichText
        {
            get
            {
                string userRichText = null;

                // The plain HeaderText decides which source is used, but that source's HeaderRTF
                // is returned. A collection whose HeaderText is blank or whitespace defers to the
                // project even if it has RTF. If neither source qualifies, the result is null.
                if (_reportCollection != null && !string.IsNullOrWhiteSpace(_reportCollection.HeaderText))
                {
                    userRichText = _reportCollection.HeaderRTF;
                }
                else if (_project != null && !string.IsNullOrWhiteSpace(_project.HeaderText))
                {
                    userRichText = _project.HeaderRTF;
                }

                return userRichText;
            }
        }


        public byte[] FooterImage
        {
            get
            {
                // Same precedence as HeaderImage, filtered to the footer position.
                byte[] result = null;
                HeaderFooterImageBase headerFooterImage = null;

                if (_reportCollection != null && _reportCollection.HeaderFooterImages != null)
                {
                    if (_reportCollection.HeaderFooterImages.Any(s => s.ImagePositionIsHeaderOrFooter == HeaderOrFooter.Footer && s.BinaryImage != null))
                    {
                        headerFooterImage = _reportCollection.HeaderFooterImages.FirstOrDefault(s => s.ImagePositionIsHeaderOrFooter == HeaderOrFooter.Footer && s.BinaryImage != null);
                    }
                }

                if (headerFooterImage == null && _project != null && _project.HeaderFooterImages != null)
                {
                    if (_project.HeaderFooterImages.Any(s => s.ImagePositionIsHeaderOrFooter == HeaderOrFooter.Footer && s.BinaryImage != null))
                    {
                        headerFooterImage = _project.HeaderFooterImages.FirstOrDefault(s => s.ImagePositionIsHeaderOrFooter == HeaderOrFooter.Footer && s.BinaryImage != null);
                    }
                }

                if (headerFooterImage != null && headerFooterImage.BinaryImage != null)
                {
                    result = headerFooterImage.BinaryImage.ModifiedOrOriginalImage;
                }

                return result;
            }
        }

        public string FooterRichText
        {
            get
            {
                string userRichText = null;

                // Same rule as HeaderRichText, using FooterText and FooterRTF.
                if (_reportCollection != null && !string.IsNullOrWhiteSpace(_reportCollection.FooterText))
                {
                    userRichText = _reportCollection.FooterRTF;
                }
                else if (_project != null && !string.IsNullOrWhiteSpace(_project.FooterText))
                {
                    userRichText = _project.FooterRTF;
                }

                return userRichText;
            }
        }
       

        //Report

        public string ReportCode
        {
            get
            {
                return _report == null ? string.Empty : _report.ReportCode;
            }
        }


        public string DocumentNumber
        {
            get
            {
                // The report formats its own number; all six arguments are passed as null.
                return _report == null ? string.Empty : _report.DocumentNumberInPlainText(null, null, null, null, null, null);
            }
        }

        public string ReportMeetingDate
        {
            get
            {
                if (_report == null)
                {
                    return string.Empty;
                }
                else
                {
                    // Without a meeting date the creation date is printed; both use the short date
                    // pattern "d".
                    if (!_report.MeetingDate.HasValue)
                    {                                                                       
                        // The date is formatted with the print culture, so a collection printed in
                        // another language shows that culture's date order.
                        return _report.CreationDate.ToString("d", CultureInfo);
                    }
                    else
                    {
                        return _report.MeetingDate.Value.ToString("d", CultureInfo);
                    }
                }
            }
        }

        public string ReportCodeAndMeetingDateFormatted
        {
            get
            {
                // Joins four parts with single spaces: the localized "Number_Colon" text,
                // ReportCode, the localized "On" text and ReportMeetingDate, so it shows the
                // creation date when there is no meeting date. A null part formats as empty,
                // leaving two adjacent spaces.
                return _report == null ? string.Empty : string.Format("{0} {1} {2} {3}", ProLocalization.resMan.GetString("Number_Colon", CultureInfo),ReportCode, ProLocalization.resMan.GetString("On", CultureInfo), ReportMeetingDate);
            }
        }

        public string ReportSubject
        {
            get
            {
                return _report == null ? string.Empty : _report.ReportSubject;
            }
        }
        public string ReportMeetingPlaceAndDate
        {
            get
            {
                if(_report == null)
                {
                    return string.Empty;
                }
                else
                {
                    // A null MeetingPlace formats as empty, so the text then begins with a space
                    // before the localized "On".
                    return string.Format("{0} {1} {2}", _report.MeetingPlace, ProLocalization.resMan.GetString("On", CultureInfo), ReportMeetingDate);
                }
            }
        }

        public string ReportMeetingPlace
        {
            get
            {
                return _report == null ? string.Empty : _report.MeetingPlace;
            }
        }

        public string ReportStatus
        {
            get
            {
                if (_report == null)
                {
                    return string.Empty;
                }
                else
                {
                    // A report without a status model gives string.Empty; otherwise the report
                    // localizes its own status, with leading text, in the print culture.
                    if (_report.ReportStatusModel == null)
                    {
                        return string.Empty;
                    }
                    else
                    {
                        return _report.GetReportStatusLocalizedString(CultureInfo, leadingTextNeeded: true);
                    }                    
                }
            }
        }

        public string ProjectStringLocalizing
        {
            get { return ProLocalization.resMan.GetString("Project", CultureInfo); }
        }

        public string ProjectWithColonStringLocalizing
        {
            // Appends a colon to the localized "Project" text. The leading-text project getters
            // then add a space and the value.
            get { return string.Format("{0}:", ProLocalization.resMan.GetString("Project", CultureInfo)); }
        }

        #region Localization
        /// <summary>
        /// Calls the resource manager without a culture, so the name follows the current UI culture
        /// rather than the print CultureInfo.
        /// </summary>
        public string GetDataSourceDisplayName()
        {
            //localized name in the xtraReports data source window
            return ProLocalization.resMan.GetString("HeaderFooterTemplateSource");
        }

        /// <summary>
        /// Only the last accessor names the field: a path ending in "ReportCode" looks up
        /// "Template_ReportCode". An empty array makes the indexing throw.
        /// </summary>
        string IDisplayNameProvider.GetFieldDisplayName(string[] fieldAccessors)
        {
            //localized name in the xtraReports data source window
            string strCurrentFieldName = fieldAccessors[fieldAccessors.Length - 1];
            return GetLocalizedName(strCurrentFieldName);
        }

        /// <summary>
        /// Prefixes the field name with "Template_" to form the resource key; a key with no
        /// resource yields null.
        /// </summary>
        public string GetLocalizedName(string aFieldName)
        {
            return ProLocalization.resMan.GetString("Template_" + aFieldName);
        }
        #endregion Localization

        /// <summary>
        /// This source renames no controls: it returns string.Empty for every expression.
        /// </summary>
        public override string SetTemplateControlNameByExpression(DevExpress.XtraReports.UI.ExpressionBinding aExpression)
        {
            return string.Empty;
        }

        #region IDisposable

        public void Dispose()
        {
            // Cascading calls Dispose methods of this and all derived instances
            Dispose(true);
        }

        /// <summary>
        /// The first call sets the four data references to null and marks the object disposed;
        /// later calls return at once. The disposing flag is not read, and the referenced objects
        /// are only released, not disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            
            _project = null;
            _reportCollection = null;
            _report = null;
            _licence = null;

            _disposed = true;
        }

        #endregion
    }
}
