using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using Gartetix.GartetixX.Data;
using Gartetix.GartetixX.Localization;
using Gartetix.GartetixX.Log;

#nullable enable
namespace Gartetix.GartetixX.Printing;

/// <summary>
/// Class for preparing and loading data from the database for the Report Collection Printing Module.
/// </summary>
public static class XControllerXtraReportLoad
{
	#region --- Prepare XtraReports ---

	/// <summary>
	/// Prepares the core data and header XtraReports.
	/// </summary>
	/// <param name="aEnvironment">The current user environment.</param>
	/// <param name="aLicence">The current company license.</param>
	/// <param name="aContext">The database context.</param>
	/// <param name="aPrintEmptyAreas">Flag if empty areas should be printed.</param>
	/// <param name="aReport">The Report for which the XtraReports will be created.</param>
	/// <param name="aCollection">The Collection of which the Report belongs to.</param>
	/// <param name="aSetting">The applied settings.</param>
	/// <param name="aProject">The Project of which the Report belongs to.</param>
	/// <param name="aXtraReports">Out. List of prepared XtraReports.</param>
	/// <param name="aReturnMessage">Out. String describing the Result.</param>
	public static bool PrepareCoreDataAndHeaderXtraReports(CurrentUserEnvironment aEnvironment, LicenceCoreData aLicence, Entities aContext, bool aPrintEmptyAreas, Report aReport, ReportCollection aCollection, 
		ReportCollectionSetting aSetting, Project aProject, out List<XtraReport> aXtraReports, out string aReturnMessage)
	{
		var returnValue = true;
		aReturnMessage = string.Empty;
		aXtraReports = new List<XtraReport>();
		Status_PrintEngine status = Status_PrintEngine.OK;
		try
		{
			#region --- Load necessary classes and data ---

			if (aSetting.TemplateReportCoreDataID != null && aSetting.TemplateReportCoreData == null)
			{
				aSetting.TemplateReportCoreData = aContext.TemplateReportCoreData.FirstOrDefault(s => s.TemplateReportCoreDataID == aSetting.TemplateReportCoreDataID.Value);
			}
			if (aSetting.TemplateReportCoreData == null)
			{
				aReturnMessage = ProLocalization.resManError.GetString("Status_ReportCollectionSettingTemplateRefresh_" + Status_ReportCollectionSettingTemplateRefresh.TemplateNotFound.ToString());
				returnValue = false;
			}

			if (aSetting.TemplateHeaderFooterID != null && aSetting.TemplateHeaderFooter == null)
			{
				aSetting.TemplateHeaderFooter = aContext.TemplateHeaderFooter.FirstOrDefault(s => s.TemplateHeaderFooterID == aSetting.TemplateHeaderFooterID.Value);
			}

			// Reload the project images in two cases: when rows exist in the database but the
			// navigation property is null, or when the property is an empty collection. An empty
			// loaded list is treated as "not loaded", so it triggers one more query on every call
			// if the project has no images.
			if ((aContext.ProjectHeaderFooterImages.Any(s => s.ProjectID == aProject.ProjectID) && aProject.HeaderFooterImages == null)
				|| (aProject.HeaderFooterImages != null && !aProject.HeaderFooterImages.Any()))
			{
				aProject.HeaderFooterImages = aContext.ProjectHeaderFooterImages.Include(s => s.BinaryImage).Where(s => s.ProjectID == aProject.ProjectID).ToList();
			}

			// Same reload rule as for the project images, applied to the collection's header and
			// footer images. It runs before the center image sub report is built further down.
			if ((aContext.ReportCollectionHeaderFooterImages.Any(s => s.ReportCollectionID == aCollection.ReportCollectionID) && aCollection.HeaderFooterImages == null)
				|| (aCollection.HeaderFooterImages != null && !aCollection.HeaderFooterImages.Any()))
			{
				aCollection.HeaderFooterImages = aContext.ReportCollectionHeaderFooterImages.Include(s => s.BinaryImage).Where(s => s.ReportCollectionID == aCollection.ReportCollectionID).ToList();
			}

			#endregion

			if (returnValue)
			{
				#region --- Prepare ReportCollectionCoreData XtraReport ---

				SubReport_ReportCoreData? xtraReportCollectionCoreData = null;

				// The null-forgiving operator is valid here only because returnValue is false
				// whenever the core data template is null, so this block is skipped in that case.
				if (aSetting.TemplateReportCoreData!.IsPhenixTemplate)
				{
					// Phenix templates get their field values set on the template object itself
					// before the sub report is built. This uses aReport's own collection and
					// project chain, not the aCollection and aProject parameters. That chain must
					// be loaded, or this line throws and ends up in the catch.
					aSetting.TemplateReportCoreData.Fields = new TemplateReportCoreDataFields(aReport.ReportCollection.Folder.Project, aReport.ReportCollection, aReport, aReport.DocumentNumberInPlainText(), aPrintEmptyAreas,
						aSetting.CultureInfoForPrinting);
				}

				// Unlike the other methods, this sub report takes the zoom factor from
				// aEnvironment, not from RightsManager.
				xtraReportCollectionCoreData = new SubReport_ReportCoreData(aEnvironment, aSetting.TemplateReportCoreData, aReport, PrintType.Pdf, aSetting,  aPrintEmptyAreas, aEnvironment.UserProtocollViewZoomFactor);
				xtraReportCollectionCoreData.Name = "xrSubReportCoreData";
				xtraReportCollectionCoreData.PrepareSubReport(aContext, out status);

				#endregion

				#region --- Prepare ReportCollectionCoreData Page Header XtraReport ---

				SubReport_PageHeader? xtraReportCollectionCoreDataHeader = null;

				// Each later sub report is prepared only while the previous step left status at
				// OK. The first failing status is therefore the one passed to the status check.
				if (status == Status_PrintEngine.OK)
				{
					// The header is built with the core data report's page width and Dpi so that
					// both sections line up on the page.
					xtraReportCollectionCoreDataHeader = new SubReport_PageHeader(aEnvironment, aLicence, aSetting.TemplateHeaderFooter, xtraReportCollectionCoreData.PageWidth, xtraReportCollectionCoreData.Dpi, aReport, aCollection, aProject, false, aSetting);
					xtraReportCollectionCoreDataHeader.Name = "xrSubReportCoreData_PageHeader";
					xtraReportCollectionCoreDataHeader.PrepareSubReport(aContext, out status);
				}

				#endregion

				#region --- Prepare ReportCollectionCoreData Header Image XtraReport ---

				SubReport_ReportImage? xtraReportCollectionCoreDataHeaderImage = null;

				if (status == Status_PrintEngine.OK)
				{
					xtraReportCollectionCoreDataHeaderImage = new SubReport_ReportImage(aEnvironment, xtraReportCollectionCoreData.PageWidth, xtraReportCollectionCoreData.Dpi, aCollection.ReportCollectionID, aProject.ProjectID,
						HeaderOrFooter.Center, aSetting);
					xtraReportCollectionCoreDataHeaderImage.Name = "xrSubReport_CenterImage";
					xtraReportCollectionCoreDataHeaderImage.PrepareSubReport(aContext, out status);
				}

				#endregion

				#region --- Create Document ---

				// Check Print Engine status
				if (!XControllerErrorHandling.CheckForPrintEngineStatus(aEnvironment, status, PrintType.Undefined, null, PrintEntity.Undefined, aContext, out var language, out aReturnMessage, out var reportCollectionTab))
				{
					returnValue = false;
				}

				if (returnValue)
				{
					// These CreateDocument calls can dereference the header and image reports
					// without a null check only because the status check fails whenever a
					// preparation step stopped early. That relies on CheckForPrintEngineStatus
					// returning false for every status other than OK.
					xtraReportCollectionCoreData.CreateDocument();
					xtraReportCollectionCoreDataHeader.CreateDocument();
					xtraReportCollectionCoreDataHeaderImage.CreateDocument();

					#endregion

					#region --- Add to List ---

					// The order in the list is the order the sections are used: header first, then
					// core data, then the center image.
					aXtraReports.Add(xtraReportCollectionCoreDataHeader);
					aXtraReports.Add(xtraReportCollectionCoreData);
					aXtraReports.Add(xtraReportCollectionCoreDataHeaderImage);

					#endregion
				}
			}
		}
		catch (Exception exception)
		{
			// Any exception clears the outcome to false with the generic "other errors" message.
			// Reports already added to aXtraReports stay in the list.
			aEnvironment.Log(ErrorLogLevel.FATAL, nameof(XControllerXtraReportLoad) + "." + nameof(PrepareCoreDataAndHeaderXtraReports) + "()",
							 "Error while preparing ReportCoreData Templates for ReportID: " + aReport.ReportID, exception);
			aReturnMessage = ProLocalization.resManError.GetString("Status_ReportCollectionSettingTemplateRefresh_" + Status_ReportCollectionSettingTemplateRefresh.OtherErrors.ToString());
			returnValue = false;
		}

		return returnValue;
	}

	/// <summary>
	/// Prepares the header XtraReport.
	/// </summary>
	/// <param name="aEnvironment">The current user environment.</param>
	/// <param name="aLicence">The current company license.</param>
	/// <param name="aContext">The database context.</param>
	/// <param name="aPrintEmptyAreas">Flag if empty areas should be printed.</param>
	/// <param name="aReport">The Report for which the XtraReports will be created.</param>
	/// <param name="aCollection">The Collection of which the Report belongs to.</param>
	/// <param name="aSetting">The applied settings.</param>
	/// <param name="aProject">The Project of which the Report belongs to.</param>
	/// <param name="aXtraReport">Out. The prepared XtraReport.</param>
	/// <param name="aReturnMessage">Out. String describing the Result.</param>
	/// <param name="aPrepareForProtocollView">Flag if it should be prepared for a View in the Protocoll.</param>
	public static bool PrepareHeaderXtraReport(CurrentUserEnvironment aEnvironment, LicenceCoreData aLicence, Entities aContext, bool aPrintEmptyAreas, Report aReport, ReportCollection aCollection,
		ReportCollectionSetting aSetting, Project aProject, out XtraReport? aXtraReport, out string aReturnMessage, bool aPrepareForProtocollView = false)
	{
		var returnValue = true;
		aXtraReport = null;
		aReturnMessage = string.Empty;
		var status = Status_PrintEngine.OK;
		try
		{
			#region --- Load necessary classes and data ---

			if (aSetting.TemplateHeaderFooterID != null && aSetting.TemplateHeaderFooter == null)
			{
				aSetting.TemplateHeaderFooter = aContext.TemplateHeaderFooter.FirstOrDefault(s => s.TemplateHeaderFooterID == aSetting.TemplateHeaderFooterID.Value);
			}
			
			#endregion

			// returnValue is still true at this point, so the header is always attempted, even
			// when no header and footer template was found.
			if (returnValue)
			{
				#region --- Prepare ReportCollectionCoreData Page Header XtraReport ---

				// The fixed values 1760 and 254 are the page width and Dpi. Here they do not come
				// from a core data report, because none is built in this method.
				aXtraReport = new SubReport_PageHeader(aEnvironment, aLicence, aSetting.TemplateHeaderFooter, 1760f, 254f, aReport, aCollection, aProject, false, aSetting, null, 1, aPrepareForProtocollView, 1, 1);
				((SubReport_PageHeader)aXtraReport).PrepareSubReport(aContext, out status);
				aXtraReport.Name = "xrSubReportCoreData_PageHeader";

				#endregion

				#region --- Check Print Engine status and prepare XtraReport for Printing ---

				// Check Print Engine status
				if (!XControllerErrorHandling.CheckForPrintEngineStatus(aEnvironment, status, PrintType.Undefined, null, PrintEntity.Undefined, aContext, out var language, out aReturnMessage, out var reportCollectionTab))
				{
					returnValue = false;
				}
				if (returnValue)
				{
					#region --- Create Document ---

					aXtraReport.PaperKind = DevExpress.Drawing.Printing.DXPaperKind.Custom;
					// The width is scaled before CreateDocument because the page width is used as
					// an int. The document ScaleFactor is set afterwards, on the document that now
					// exists.
					aXtraReport.PageWidth = ApplyUserScalingFactorToPageWidth(RightsManager.UserProtocollViewZoomFactor, aXtraReport.PageWidth);
					aXtraReport.CreateDocument();
					// PrintingSystem.Document exists only after CreateDocument, so this line must
					// stay after it.
					aXtraReport.PrintingSystem.Document.ScaleFactor = RightsManager.UserProtocollViewZoomFactor;

					#endregion
				}

				#endregion
			}
		}
		catch (Exception exception)
		{
			aEnvironment.Log(ErrorLogLevel.FATAL, nameof(XControllerXtraReportLoad) + ".PrepareHeaderXtraReports()",
							 "Error while preparing Header Templates for ReportID: " + aReport.ReportID, exception);
			aReturnMessage = ProLocalization.resManError.GetString("Status_ReportCollectionSettingTemplateRefresh_" + Status_ReportCollectionSettingTemplateRefresh.OtherErrors.ToString());
			returnValue = false;
		}

		return returnValue;
	}
	
	/// <summary>
	/// Prepares the core data XtraReport.
	/// </summary>
	/// <param name="aEnvironment">The current user environment.</param>
	/// <param name="aContext">The database context.</param>
	/// <param name="aPrintEmptyAreas">Flag if empty areas should be printed.</param>
	/// <param name="aReport">The Report for which the XtraReports will be created.</param>
	/// <param name="aCollection">The Collection of which the Report belongs to.</param>
	/// <param name="aSetting">The applied settings.</param>
	/// <param name="aProject">The Project of which the Report belongs to.</param>
	/// <param name="aXtraReports">Out. List of prepared XtraReports.</param>
	/// <param name="aReturnMessage">Out. String describing the Result.</param>
	public static bool PrepareCoreDataXtraReports(CurrentUserEnvironment aEnvironment, Entities aContext, bool aPrintEmptyAreas, Report aReport, ReportCollection aCollection, 
		ReportCollectionSetting aSetting, Project aProject, out List<XtraReport> aXtraReports, out string aReturnMessage)
	{
		var returnValue = true;
		aReturnMessage = string.Empty;
		aXtraReports = new List<XtraReport>();
		Status_PrintEngine status = Status_PrintEngine.OK;
		try
		{
			#region --- Load necessary classes and data ---

			if (aSetting.TemplateReportCoreDataID != null && aSetting.TemplateReportCoreData == null)
			{
				aSetting.TemplateReportCoreData = aContext.TemplateReportCoreData.FirstOrDefault(s => s.TemplateReportCoreDataID == aSetting.TemplateReportCoreDataID.Value);
			}
			
			if (aSetting.TemplateReportCoreData == null)
			{
				aReturnMessage = ProLocalization.resManError.GetString("Status_ReportCollectionSettingTemplateRefresh_" + Status_ReportCollectionSettingTemplateRefresh.TemplateNotFound.ToString());
				returnValue = false;
			}

			#endregion

			if (returnValue)
			{
				#region --- Prepare ReportCollectionCoreData XtraReport ---

				SubReport_ReportCoreData? xtraReportCollectionCoreData = null;

				if (aSetting.TemplateReportCoreData!.IsPhenixTemplate)
				{
					aSetting.TemplateReportCoreData.Fields = new TemplateReportCoreDataFields(aReport.ReportCollection.Folder.Project, aReport.ReportCollection, aReport, aReport.DocumentNumberInPlainText(), aPrintEmptyAreas,
						aSetting.CultureInfoForPrinting);
				}

				xtraReportCollectionCoreData = new SubReport_ReportCoreData(aEnvironment, aSetting.TemplateReportCoreData, aReport, PrintType.Pdf, aSetting, aPrintEmptyAreas, aEnvironment.UserProtocollViewZoomFactor);
				xtraReportCollectionCoreData.Name = "xrSubReportCoreData";
				xtraReportCollectionCoreData.PrepareSubReport(aContext, out status);

				#endregion

				#region --- Prepare ReportCollectionCoreData Header Image XtraReport ---

				SubReport_ReportImage? xtraReportCollectionCoreDataHeaderImage = null;

				if (status == Status_PrintEngine.OK)
				{
					xtraReportCollectionCoreDataHeaderImage = new SubReport_ReportImage(aEnvironment, xtraReportCollectionCoreData.PageWidth, xtraReportCollectionCoreData.Dpi, aCollection.ReportCollectionID, aProject.ProjectID,
						HeaderOrFooter.Center, aSetting);
					xtraReportCollectionCoreDataHeaderImage.Name = "xrSubReport_CenterImage";
					xtraReportCollectionCoreDataHeaderImage.PrepareSubReport(aContext, out status);
				}

				#endregion

				#region --- Create Document ---

				// Check Print Engine status
				if (!XControllerErrorHandling.CheckForPrintEngineStatus(aEnvironment, status, PrintType.Undefined, null, PrintEntity.Undefined, aContext, out var language, out aReturnMessage, out var reportCollectionTab))
				{
					returnValue = false;
				}
				if (returnValue)
				{
					xtraReportCollectionCoreData.CreateDocument();
					xtraReportCollectionCoreDataHeaderImage.CreateDocument();

					#endregion

					#region --- Add to List ---

					aXtraReports.Add(xtraReportCollectionCoreData);
					aXtraReports.Add(xtraReportCollectionCoreDataHeaderImage);

					#endregion
				}
			}
		}
		catch (Exception exception)
		{
			aEnvironment.Log(ErrorLogLevel.FATAL, nameof(XControllerXtraReportLoad) + "." + nameof(PrepareCoreDataXtraReports) + "()",
							 "Error while preparing ReportCoreData Templates for ReportID: " + aReport.ReportID, exception);
			aReturnMessage = ProLocalization.resManError.GetString("Status_ReportCollectionSettingTemplateRefresh_" + Status_ReportCollectionSettingTemplateRefresh.OtherErrors.ToString());
			returnValue = false;
		}

		return returnValue;
	}

	/// <summary>
	/// Prepares the participant XtraReport.
	/// </summary>
	/// <param name="aEnvironment">The current user environment.</param>
	/// <param name="aContext">The database context.</param>
	/// <param name="aParticipants">The Participants to add to the XtraReport.</param>
	/// <param name="aSetting">The applied settings.</param>
	/// <param name="aXtraReport">Out. The prepared XtraReport.</param>
	/// <param name="aReturnMessage">Out. String describing the Result.</param>
	/// <param name="aPrepareForProtocollView">Flag if it should be prepared for a View in the Protocoll.</param>
	public static bool PrepareParticipantXtraReport(CurrentUserEnvironment aEnvironment, Entities aContext, List<ParticipantMailingItem> aParticipants, ReportCollectionSetting aSetting,
		out XtraReport? aXtraReport, out string aReturnMessage, bool aPrepareForProtocollView = false)
	{
		var returnValue = true;
		aReturnMessage = string.Empty;
		aXtraReport = null;
		Status_PrintEngine status = Status_PrintEngine.OK;
		try
		{
			#region --- Load necessary classes and data ---

			if (aSetting.TemplateParticipantsID != null && aSetting.TemplateParticipants == null)
			{
				// The participants template is loaded only when an ID is set and the navigation
				// property is still empty. A missing template ends the method with
				// TemplateNotFound.
				aSetting.TemplateParticipants = aContext.TemplateParticipants.FirstOrDefault(s => s.TemplateParticipantID == aSetting.TemplateParticipantsID.Value);
			}
			if (aSetting.TemplateParticipants == null)
			{
				aReturnMessage = ProLocalization.resManError.GetString("Status_ReportCollectionSettingTemplateRefresh_" + Status_ReportCollectionSettingTemplateRefresh.TemplateNotFound.ToString());
				returnValue = false;
			}

			#endregion

			if (returnValue)
			{
				#region --- Prepare SubReport_Participants XtraReport ---

				aXtraReport = new SubReport_Participants(aEnvironment, aSetting.TemplateParticipants, aParticipants, aSetting, aPrepareForProtocollView);
				aXtraReport.Name = "xrSubreport_Participants";
				((SubReport_Participants)aXtraReport).PrepareSubReport(out status);

				#endregion

				#region --- Check Print Engine status and prepare XtraReport for Printing ---

				// Check Print Engine status
				if (!XControllerErrorHandling.CheckForPrintEngineStatus(aEnvironment, status, PrintType.Undefined, null, PrintEntity.Undefined, aContext, out var language, out aReturnMessage, out var reportCollectionTab))
				{
					returnValue = false;
				}
				if (returnValue)
				{
					#region --- Create Document ---

					aXtraReport.PaperKind = DevExpress.Drawing.Printing.DXPaperKind.Custom;
					aXtraReport.PageWidth = ApplyUserScalingFactorToPageWidth(RightsManager.UserProtocollViewZoomFactor, aXtraReport.PageWidth);
					aXtraReport.CreateDocument();
					aXtraReport.PrintingSystem.Document.ScaleFactor = RightsManager.UserProtocollViewZoomFactor;

					#endregion
				}

				#endregion
			}
		}
		catch (Exception exception)
		{
			aEnvironment.Log(ErrorLogLevel.FATAL, nameof(XControllerXtraReportLoad) + "." + nameof(PrepareParticipantXtraReport),
							 "Error while preparing Participants Templates.", exception);
			aReturnMessage = ProLocalization.resManError.GetString("Status_ReportCollectionSettingTemplateRefresh_" + Status_ReportCollectionSettingTemplateRefresh.OtherErrors.ToString());
			returnValue = false;
		}

		return returnValue;
	}
	
	/// <summary>
	/// Prepares the chapter XtraReport.
	/// </summary>
	/// <param name="aEnvironment">The current user environment.</param>
	/// <param name="aContext">The database context.</param>
	/// <param name="aChapterId">The ID of the Chapter to prepare.</param>
	/// <param name="aSetting">The applied settings.</param>
	/// <param name="aXtraReport">Out. The prepared XtraReport.</param>
	/// <param name="aReturnMessage">Out. String describing the Result.</param>
	/// <param name="aPrepareForProtocollView">Flag if it should be prepared for a View in the Protocoll.</param>
	public static bool PrepareChapterXtraReport(CurrentUserEnvironment aEnvironment, Entities aContext, int aChapterId, ReportCollectionSetting aSetting,
		out XtraReport? aXtraReport, out string aReturnMessage, bool aPrepareForProtocollView = false)
	{
		var returnValue = true;
		aReturnMessage = string.Empty;
		aXtraReport = null;
		Status_PrintEngine status = Status_PrintEngine.OK;
		try
		{
			#region --- Load necessary classes and data ---

			if (aSetting.TemplateChapterID != null && aSetting.TemplateChapter == null)
			{
				aSetting.TemplateChapter = aContext.TemplateChapters.FirstOrDefault(s => s.TemplateChapterID == aSetting.TemplateChapterID.Value);
			}

			if (aSetting.TemplateReportItemChainsID != null && aSetting.TemplateReportItemChains == null)
			{
				aSetting.TemplateReportItemChains = aContext.TemplateReportItemChains.FirstOrDefault(s => s.TemplateReportItemChainID == aSetting.TemplateReportItemChainsID.Value);
			}

			// Both templates are passed on, so one of them is enough. The method fails only when
			// the chapter template and the report item chain template are both absent.
			if (aSetting.TemplateChapter == null && aSetting.TemplateReportItemChains == null)
			{
				aReturnMessage = ProLocalization.resManError.GetString("Status_ReportCollectionSettingTemplateRefresh_" + Status_ReportCollectionSettingTemplateRefresh.TemplateNotFound.ToString());
				returnValue = false;
			}

			#endregion

			if (returnValue)
			{
				#region --- Prepare SubReport_Chapters XtraReport ---

				// The rich edit server is disposed at the end of this block, so the chapter
				// document must be created inside it. Only the finished XtraReport leaves the
				// block.
				using (var editor = new DevExpress.XtraRichEdit.RichEditDocumentServer())
				{
					// The sub report is built with a fixed width of 720, the Pdf print type and
					// aChapterId. That width is then scaled by the user zoom below.
					aXtraReport = new SubReport_Chapters(aEnvironment, editor, aSetting.TemplateChapter, aSetting.TemplateReportItemChains, null, null, false, 720f, PrintType.Pdf, aSetting, true, false, false, false, aChapterId);
					aXtraReport.Name = "xrSubreportChapter";
					((SubReport_Chapters)aXtraReport).PrepareSubReport(aContext, out status, true);

					#endregion

					#region --- Check Print Engine status and prepare XtraReport for Printing ---

					// Check Print Engine status
					if (!XControllerErrorHandling.CheckForPrintEngineStatus(aEnvironment, status, PrintType.Undefined, null, PrintEntity.Undefined, aContext, out var language, out aReturnMessage, out var reportCollectionTab))
					{
						returnValue = false;
					}
					if (returnValue)
					{
						#region --- Create Document ---

						aXtraReport.PaperKind = DevExpress.Drawing.Printing.DXPaperKind.Custom;
						aXtraReport.PageWidth = ApplyUserScalingFactorToPageWidth(RightsManager.UserProtocollViewZoomFactor, aXtraReport.PageWidth);
						aXtraReport.CreateDocument();
						aXtraReport.PrintingSystem.Document.ScaleFactor = RightsManager.UserProtocollViewZoomFactor;

						#endregion
					}

					#endregion
				}
			}
		}
		catch (Exception exception)
		{
			aEnvironment.Log(ErrorLogLevel.FATAL, nameof(XControllerXtraReportLoad) + "." + nameof(PrepareChapterXtraReport),
							 "Error while preparing Chapter Template.", exception);
			aReturnMessage = ProLocalization.resManError.GetString("Status_ReportCollectionSettingTemplateRefresh_" + Status_ReportCollectionSettingTemplateRefresh.OtherErrors.ToString());
			returnValue = false;
		}

		return returnValue;
	}
	
	/// <summary>
	/// Prepares the TextblockArea XtraReport.
	/// </summary>
	/// <param name="aEnvironment">The current user environment.</param>
	/// <param name="aContext">The database context.</param>
	/// <param name="aReport">The Report for which the XtraReport will be created.</param>
	/// <param name="aPosition">The position of the TextblockArea. i.e. Header or Body.</param>
	/// <param name="aSetting">The applied settings.</param>
	/// <param name="aPrepareForProtocollView">Flag if it should be prepared for a View in the Protocoll.</param>
	/// <param name="aXtraReport">Out. The prepared XtraReport.</param>
	/// <param name="aReturnMessage">Out. String describing the Result.</param>
	public static bool PrepareTextblockAreaXtraReport(CurrentUserEnvironment aEnvironment, Entities aContext, Report aReport, TextblockPosition aPosition, 
		ReportCollectionSetting aSetting, bool aPrepareForProtocollView, out XtraReport? aXtraReport, out string aReturnMessage)
	{
		var returnValue = true;
		aReturnMessage = string.Empty;
		aXtraReport = null;
		Status_PrintEngine status = Status_PrintEngine.OK;
		try
		{
			#region --- Prepare SubReport_TextblockArea XtraReport ---

			// No template is loaded here. The text block sub report gets the report and its
			// position directly, with zero offsets and null extras.
			aXtraReport = new SubReport_TextblockArea(aEnvironment, aReport, aPosition, false, aSetting, 0, 0, 0, null, null,
				aPrepareForProtocollView: aPrepareForProtocollView);
			((SubReport_TextblockArea)aXtraReport).PrepareSubReport(aContext, out status, null, null);
			aXtraReport.Name = "xrSubreport_TextblockArea";

			#endregion

			#region --- Check Print Engine status and prepare XtraReport for Printing ---

			// Check Print Engine status
			if (!XControllerErrorHandling.CheckForPrintEngineStatus(aEnvironment, status, PrintType.Undefined, null, PrintEntity.Undefined, aContext, out var language, out aReturnMessage, out var reportCollectionTab))
			{
				returnValue = false;
			}
			if (returnValue)
			{
				#region --- Create Document ---

				aXtraReport.PaperKind = DevExpress.Drawing.Printing.DXPaperKind.Custom;
				aXtraReport.PageWidth = ApplyUserScalingFactorToPageWidth(RightsManager.UserProtocollViewZoomFactor, aXtraReport.PageWidth);
				aXtraReport.CreateDocument();
				aXtraReport.PrintingSystem.Document.ScaleFactor = RightsManager.UserProtocollViewZoomFactor;

				#endregion
			}

			#endregion
		}
		catch (Exception exception)
		{
			aEnvironment.Log(ErrorLogLevel.FATAL, nameof(XControllerXtraReportLoad) + "." + nameof(PrepareTextblockAreaXtraReport),
							 "Error while preparing TextblockArea XtraReport.", exception);
			aReturnMessage = ProLocalization.resManError.GetString("Status_ReportCollectionSettingTemplateRefresh_" + Status_ReportCollectionSettingTemplateRefresh.OtherErrors.ToString());
			returnValue = false;
		}

		return returnValue;
	}
	
	/// <summary>
	/// Prepares the footer XtraReports.
	/// </summary>
	/// <param name="aEnvironment">The current user environment.</param>
	/// <param name="aLicence">The current company license.</param>
	/// <param name="aContext">The database context.</param>
	/// <param name="aReport">The Report for which the XtraReports will be created.</param>
	/// <param name="aSetting">The applied settings.</param>
	/// <param name="aProject">The Project of which the Report belongs to.</param>
	/// <param name="aPageNumberInfo">The page number info (current page, total pages).</param>
	/// <param name="aProtocollViewMode">Flag if the footer is prepared for the Protocoll view.</param>
	/// <param name="aXtraReports">Out. List of prepared XtraReports.</param>
	/// <param name="aReturnMessage">Out. String describing the Result.</param>
	public static bool PrepareFooterXtraReports(CurrentUserEnvironment aEnvironment, LicenceCoreData aLicence, Entities aContext, Report aReport, ReportCollectionSetting aSetting,
		Project aProject, Tuple<int, int> aPageNumberInfo, bool aProtocollViewMode, out List<XtraReport> aXtraReports, out string aReturnMessage)
	{
		var returnValue = true;
		aReturnMessage = string.Empty;
		XtraReport? reportCollectionFooterImage = null;
		XtraReport? reportCollectionFooter = null;
		aXtraReports = new List<XtraReport>();
		Status_PrintEngine status = Status_PrintEngine.OK;
		
		try
		{
			#region --- Load necessary classes and data ---

			if (aSetting.TemplateHeaderFooterID != null && aSetting.TemplateHeaderFooter == null)
			{
				aSetting.TemplateHeaderFooter = aContext.TemplateHeaderFooter.FirstOrDefault(s => s.TemplateHeaderFooterID == aSetting.TemplateHeaderFooterID.Value);
			}
			
			// The footer needs the report's collection, so the collection is loaded when the
			// navigation property was not filled in.
			if (aReport.ReportCollection == null)
			{
				aReport.ReportCollection = aContext.ReportCollections.FirstOrDefault(s => s.ReportCollectionID == aReport.ReportCollectionID);
			}
			
			#endregion

			#region --- Prepare Footer Image XtraReport ---

			// In case no TemplateHeaderFooter is selected
			if (aSetting.TemplateHeaderFooter == null)
			{
				reportCollectionFooterImage = new SubReport_ReportImage(aEnvironment, 1760f, 254f, aReport.ReportCollectionID, aProject.ProjectID, HeaderOrFooter.Footer, aSetting);
				reportCollectionFooterImage.Name = "xrSubReport_FooterImage";
				((SubReport_ReportImage)reportCollectionFooterImage).PrepareSubReport(aContext, out status);
			}

			#endregion

			if (status == Status_PrintEngine.OK)
			{
				#region --- Prepare ReportCollectionFooter XtraReport ---

				// Page numbers come from aPageNumberInfo: Item1 is the current page and Item2 is
				// the total page count.
				reportCollectionFooter = new SubReport_PageFooter(aEnvironment, aSetting.TemplateHeaderFooter, aLicence, 1760f, 254f, aReport, aReport.ReportCollection, aSetting, aProject, aProtocollViewMode, aCurrentPageNumberInPage: aPageNumberInfo.Item1, aTotalPagesInReport: aPageNumberInfo.Item2);
				reportCollectionFooter.Name = "xrSubReport_PageFooter";
				((SubReport_PageFooter)reportCollectionFooter).PrepareSubReport(aContext, out status);

				#endregion
			}

			#region --- Check Print Engine status and prepare XtraReport for Printing ---

			// Check Print Engine status
			if (!XControllerErrorHandling.CheckForPrintEngineStatus(aEnvironment, status, PrintType.Undefined, null, PrintEntity.Undefined, aContext, out var language, out aReturnMessage, out var reportCollectionTab))
			{
				returnValue = false;
			}
			if (returnValue)
			{
				#region --- Create Document ---

				// A footer always exists here, because status OK is required both to create it and
				// to pass the check above.
				reportCollectionFooter.PaperKind = DevExpress.Drawing.Printing.DXPaperKind.Custom;
				reportCollectionFooter.PageWidth = ApplyUserScalingFactorToPageWidth(RightsManager.UserProtocollViewZoomFactor, reportCollectionFooter.PageWidth);
				reportCollectionFooter.CreateDocument();
				reportCollectionFooter.PrintingSystem.Document.ScaleFactor = RightsManager.UserProtocollViewZoomFactor;

				if (reportCollectionFooterImage is not null)
				{
					reportCollectionFooterImage.PaperKind = DevExpress.Drawing.Printing.DXPaperKind.Custom;
					reportCollectionFooterImage.PageWidth = ApplyUserScalingFactorToPageWidth(RightsManager.UserProtocollViewZoomFactor, reportCollectionFooterImage.PageWidth);
					reportCollectionFooterImage.CreateDocument();
					reportCollectionFooterImage.PrintingSystem.Document.ScaleFactor = RightsManager.UserProtocollViewZoomFactor;
				}

				#endregion

				#region --- Add to List ---

				// The footer always comes first in the list, and the optional image follows it.
				aXtraReports.Add(reportCollectionFooter);
				if (reportCollectionFooterImage is not null)
				{
					aXtraReports.Add(reportCollectionFooterImage);
				}

				#endregion
			}

			#endregion
		}
		catch (Exception exception)
		{
			aEnvironment.Log(ErrorLogLevel.FATAL, nameof(XControllerXtraReportLoad) + "." + nameof(PrepareFooterXtraReports),
							 "Error while preparing Footer XtraReport.", exception);
			aReturnMessage = ProLocalization.resManError.GetString("Status_ReportCollectionSettingTemplateRefresh_" + Status_ReportCollectionSettingTemplateRefresh.OtherErrors.ToString());
			returnValue = false;
		}

		return returnValue;
	}
	
	/// <summary>
	/// Prepares the ReportItem Header XtraReport.
	/// </summary>
	/// <param name="aEnvironment">The current user environment.</param>
	/// <param name="aContext">The database context.</param>
	/// <param name="aSetting">The applied settings.</param>
	/// <param name="aXtraReport">Out. The prepared XtraReport.</param>
	/// <param name="aReturnMessage">Out. String describing the Result.</param>
	/// <param name="aPrepareForProtocollView">Flag if it should be prepared for a View in the Protocoll.</param>
	public static bool PrepareReportItemHeaderXtraReport(CurrentUserEnvironment aEnvironment, Entities aContext, ReportCollectionSetting aSetting, out XtraReport? aXtraReport, out string aReturnMessage,
		bool aPrepareForProtocollView = false)
	{
		// A header is a report item report with no item and no origin report, with empty
		// attributes hidden.
		return PrepareReportItemXtraReport(aEnvironment, aContext, null, null, aSetting, false, out aXtraReport, out aReturnMessage, aPrepareForProtocollView);
	}

	/// <summary>
	/// Prepares the ReportItem XtraReports.
	/// </summary>
	/// <param name="aEnvironment">The current user environment.</param>
	/// <param name="aContext">The database context.</param>
	/// <param name="aReportItem">The ReportItem for which the XtraReports will be created.</param>
	/// <param name="aOriginReport">The Report to which the ReportItem is currently Rooted.</param>
	/// <param name="aSetting">The applied settings.</param>
	/// <param name="aShowEmptyAttributes">Flag if empty Attributes should be shown.</param>
	/// <param name="aXtraReport">Out. The prepared XtraReport.</param>
	/// <param name="aReturnMessage">Out. String describing the Result.</param>
	/// <param name="aPrepareForProtocollView">Flag if it should be prepared for a View in the Protocoll.</param>
	public static bool PrepareReportItemXtraReport(CurrentUserEnvironment aEnvironment, Entities aContext, ReportItem? aReportItem, Report? aOriginReport, ReportCollectionSetting aSetting,
		bool aShowEmptyAttributes, out XtraReport? aXtraReport, out string aReturnMessage, bool aPrepareForProtocollView = false)
	{
		var returnValue = true;
		aReturnMessage = string.Empty;
		aXtraReport = null;
		Status_PrintEngine status = Status_PrintEngine.OK;
		try
		{
			#region --- Load necessary classes and data ---

			if (aSetting.TemplateReportItemChainsID != null && aSetting.TemplateReportItemChains == null)
			{
				// The report items and involved entries are included eagerly, which usually spares
				// the fallback queries below.
				aSetting.TemplateReportItemChains = aContext.TemplateReportItemChains
												.Include(s => s.TemplateReportItem)
												.Include(s => s.TemplateInvolved)
												.FirstOrDefault(s => s.TemplateReportItemChainID == aSetting.TemplateReportItemChainsID.Value);
			}

			// A missing chain is logged and returns at once, with the generic error message
			// instead of TemplateNotFound.
			if (aSetting.TemplateReportItemChains == null)
			{
				var outputReportItemId = aReportItem != null ? aReportItem.ReportItemID.ToString() : "NULL";
				aEnvironment.Log(ErrorLogLevel.FATAL, nameof(XControllerXtraReportLoad) + "." + nameof(PrepareReportItemXtraReport),
					$"Error while preparing ReportItem Template. ReportItemId: {outputReportItemId} | Setting does not contain a TemplateReportItemChains");
				aReturnMessage = ProLocalization.resManError.GetString("Status_ReportCollectionSettingTemplateRefresh_" + Status_ReportCollectionSettingTemplateRefresh.OtherErrors.ToString());
				return false;
			}

			// The chain is reloaded when the collection is null or empty, which covers navigation
			// properties that were not loaded.
			if (aSetting.TemplateReportItemChains.TemplateReportItem == null || !aSetting.TemplateReportItemChains.TemplateReportItem.Any())
			{
				// This uses TemplateReportItemChainsID.Value, so it assumes the ID is set. When
				// the chain was assigned directly without an ID, this throws and the catch handles
				// it.
				aSetting.TemplateReportItemChains.TemplateReportItem = aContext.TemplateReportItems.Include(s => s.TemplateReportItemChain)
																  .Where(s => s.TemplateReportItemChainID == aSetting.TemplateReportItemChainsID.Value)
																  .ToList();
			}
			if (aSetting.TemplateReportItemChains.TemplateInvolved == null || !aSetting.TemplateReportItemChains.TemplateInvolved.Any())
			{
				aSetting.TemplateReportItemChains.TemplateInvolved = aContext.TemplateInvolved
																   .Where(s => s.TemplateReportItemChainID == aSetting.TemplateReportItemChainsID.Value)
																   .ToList();
			}

			// A chain needs at least one report item and at least one involved entry. Otherwise
			// the method fails with TemplateNotFound.
			if (aSetting.TemplateReportItemChains == null || !aSetting.TemplateReportItemChains.TemplateReportItem.Any() || !aSetting.TemplateReportItemChains.TemplateInvolved.Any())
			{
				aReturnMessage = ProLocalization.resManError.GetString("Status_ReportCollectionSettingTemplateRefresh_" + Status_ReportCollectionSettingTemplateRefresh.TemplateNotFound.ToString());
				returnValue = false;
			}

			#endregion

			if (returnValue)
			{
				#region --- Prepare SubReport_ReportItemChains XtraReport without Content ---

				XRReportReportItemType xrType = XRReportReportItemType.XRReportReportItem;
				// An item that is itself a sub item is rendered with the SubReport type. Items
				// without that flag, and a header with no item, use the plain report item type.
				if (aReportItem != null && aReportItem._IsSubReportItem)
				{
					xrType = XRReportReportItemType.SubReport;
				}

				using (var editor = new DevExpress.XtraRichEdit.RichEditDocumentServer())
				{
					// A single report item is wrapped in a one-element list. Passing null instead
					// renders only the header of the chain.
					aXtraReport = new SubReport_ReportItemChains(aEnvironment, editor, aSetting.TemplateReportItemChains, aReportItem == null ? null : new List<ReportItem> { aReportItem }, xrType, aOriginReport, false,
						1760f, PrintType.Undefined, aSetting, true, aShowEmptyAttributes);
					aXtraReport.Name = "xrSubreport_ReportItemCurrentContent";
					((SubReport_ReportItemChains)aXtraReport).PrepareSubReport(out status);

					#endregion

					#region --- Check Print Engine status and prepare XtraReport for Printing ---

					// Check Print Engine status
					if (!XControllerErrorHandling.CheckForPrintEngineStatus(aEnvironment, status, PrintType.Undefined, null, PrintEntity.Undefined, aContext, out var language, out aReturnMessage, out var reportCollectionTab))
					{
						returnValue = false;
					}
					if (returnValue)
					{
						#region --- Create Document ---

						aXtraReport.PaperKind = DevExpress.Drawing.Printing.DXPaperKind.Custom;
						aXtraReport.PageWidth = ApplyUserScalingFactorToPageWidth(RightsManager.UserProtocollViewZoomFactor, aXtraReport.PageWidth);
						aXtraReport.CreateDocument();
						aXtraReport.PrintingSystem.Document.ScaleFactor = RightsManager.UserProtocollViewZoomFactor;

						#endregion
					}

					#endregion
				}
			}
		}
		catch (Exception exception)
		{
			aEnvironment.Log(ErrorLogLevel.FATAL, nameof(XControllerXtraReportLoad) + "." + nameof(PrepareReportItemXtraReport),
				$"Error while preparing ReportItem Template. ReportItemId: {aReportItem?.ReportItemID.ToString() ?? "NULL"}", exception);
			aReturnMessage = ProLocalization.resManError.GetString("Status_ReportCollectionSettingTemplateRefresh_" + Status_ReportCollectionSettingTemplateRefresh.OtherErrors.ToString());
			returnValue = false;
		}

		return returnValue;
	}
	
	#endregion

	#region --- Help Methods ---

	/// <summary>
	/// Returns an pageWidth int, which was altered by the user scaling factor.
	/// This is necassairy, because DevExpress only takes the int pageWidth into account, thus the user scaling
	/// might be lost if we don't do it at this point.
	/// </summary>
	/// <param name="aScalingFactor">The user scaling factor.</param>
	/// <param name="aValue">The page width to scale.</param>
	/// <returns>The scaled page width.</returns>
	public static int ApplyUserScalingFactorToPageWidth(float aScalingFactor, float aValue)
	{
		// With a factor of exactly 1 the value is not rounded, so any fraction in aValue is cut
		// off by the int cast below. For example, 719.9 becomes 719.
		if (aScalingFactor != 1)
		{
			// Only a factor other than 1 changes the width. The product is rounded before the int
			// cast because the cast alone truncates. Example: width 1760 at factor 1.25 gives
			// 2200, and width 1000 at factor 1.2345 gives 1234.5, which Math.Round turns into 1234
			// (it rounds halves to even).
			aValue = (float)Math.Round(aValue * aScalingFactor);
		}
		return (int)aValue;
	}
	
	#endregion
	
}
