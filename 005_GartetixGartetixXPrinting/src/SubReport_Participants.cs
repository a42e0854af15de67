/*
 * Builds a printed participant list from a layout stored as XML in the template. PrepareSubReport
 * loads that layout, then takes one of two branches. When Gartetix7Template is set and a setting
 * object exists, it localizes labels, stores the header texts in the public members, sets fonts,
 * adds salutation expressions and attaches bullet and comment handlers. Otherwise it walks every
 * band's controls recursively, adds salutations from the template and attaches table-cell bullet
 * handlers. It then sorts the participants and binds them, wrapped on the report or raw on the
 * detail band, and the BeforePrint handlers rewrite text or images for each printed row.
 */
using System.Xml;
using DevExpress.Drawing;
using DevExpress.XtraReports.Expressions;
using DevExpress.XtraReports.UI;
using Gartetix.GartetixX.Data;
using Gartetix.GartetixX.Localization;
using System.ComponentModel;
using System.Text;




namespace Gartetix.GartetixX.Printing
{
  /// <summary>
  /// Report section that lists meeting participants. Call PrepareSubReport before printing. It
  /// loads the stored layout, then adapts it either for a Gartetix 7 template or for a Phenix
  /// template.
  /// </summary>
  public class SubReport_Participants : DevExpress.XtraReports.UI.XtraReport
  {
    /// <summary>
    /// Items from the caller. When not empty, PrepareSubReport replaces this with a sorted
    /// sequence.
    /// </summary>
    private IEnumerable<ParticipantMailingItem> _participantDataSource = null;
    /// <summary>
    /// The sequence actually bound for printing. The sorting-error log reads its count, or "null"
    /// if the failure came before it was assigned.
    /// </summary>
    private IEnumerable<object>? _templateDataSource = null;
    private TemplateParticipant _template = null;
    private ReportCollectionSetting _setting = null;
    private CurrentUserEnvironment _environment = null;
    /// <summary>
    /// Passed into each wrapper row on the IsPhenixTemplate branch, and chooses the font size and
    /// style of the bullet cells.
    /// </summary>
    private bool _protocolView = false;
    /// <summary>
    /// Starts null and is filled on the first BeforePrint of the comment label, so it holds the
    /// text from the loaded layout.
    /// </summary>
    private string _commentLayoutText = null;
    private System.ComponentModel.IContainer components = null;
    private DevExpress.XtraReports.UI.DetailBand Detail;
    private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
    private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
    private DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;
    private DevExpress.XtraReports.UI.DetailReportBand DetailReportParticipants;
    private DevExpress.XtraReports.UI.DetailBand DetailParticipants;
    private DevExpress.XtraReports.UI.ReportFooterBand ReportFooter;
    private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSourceParticipants;
    /// <summary>
    /// These two members are filled by PrepareSubReport on the Gartetix 7 path only.
    /// TableHeaderText holds the translated table caption. TableRowHeaderTexts maps each localized
    /// control name to its final text.
    /// </summary>
    public string TableHeaderText = string.Empty;
    /// <summary>
    /// Add throws when the same control name is seen twice, so PrepareSubReport is expected to run
    /// once per instance.
    /// </summary>
    public Dictionary<string, string> TableRowHeaderTexts = new Dictionary<string, string>();

    /// <summary>
    /// Only stores the arguments. The template must be non-null before PrepareSubReport, which
    /// reads it first and again in its error path.
    /// </summary>
    public SubReport_Participants(CurrentUserEnvironment aEnvironment, TemplateParticipant aTemplate, IEnumerable<ParticipantMailingItem> aParticipantDataSource, ReportCollectionSetting aSetting = null, bool aProtocolView = false)
    {
      InitializeComponent();

      this._environment = aEnvironment;
      this._participantDataSource = aParticipantDataSource;
      this._template = aTemplate;
      this._setting = aSetting;
      this._protocolView = aProtocolView;
    }

    /// <summary>
    /// Returns true only on success. On any failure aStatus is set, the error is logged, and the
    /// exception is rethrown. A sorting or data failure keeps the inner catch's
    /// ErrorGettingContentDataTable; any other failure gives ErrorLoadingTemplate.
    /// </summary>
    public bool PrepareSubReport(out Status_PrintEngine aStatus)
    {
      // Starting at NoError lets the outer catch tell whether the inner catch has already set a
      // more specific status.
      aStatus = Status_PrintEngine.NoError;

      try
      {
        // The template XML is parsed into an XmlDocument and written back out to a stream, because
        // LoadLayoutFromXml reads a stream. Malformed XML throws here and ends in the outer catch
        // with ErrorLoadingTemplate.
        using (System.IO.MemoryStream lMemoryStream = new System.IO.MemoryStream())
        {
          using (XmlWriter lXmlWriter = XmlWriter.Create(lMemoryStream))
          {
            XmlDocument lXmlDoc = new XmlDocument();
            lXmlDoc.LoadXml(this._template.TemplateXML);
            lXmlDoc.WriteTo(lXmlWriter);

            // Flush pushes buffered output into the stream, and the rewind lets the layout loader
            // read it from the start. Without these the loader would see a partial or empty
            // stream.
            lXmlWriter.Flush();
            lMemoryStream.Position = 0;
            this.LoadLayoutFromXml(lMemoryStream);
          }
        }

        // The Gartetix 7 path needs _setting for its fonts and language. When _setting is null,
        // even a Gartetix 7 template goes down the Phenix path.
        if (this._template.Gartetix7Template && _setting != null)
        {
          var lGartetix7Font = _setting.Font_ParticipantMailing_FontName;
          var lGartetix7FontSize = _setting.Font_ParticipantMailing_Size;
          // Only the top-level controls of the Detail band are visited. Controls nested inside
          // panels or tables are not localized here.
          foreach (XRControl lControlGroup in this.Detail.Controls)
          {
            #region Gartetix 7 Localization

            // Only controls that carry a binding with this event name are localized and recorded.
            // Other Detail controls are left untouched and appear in neither TableHeaderText nor
            // TableRowHeaderTexts.
            if (lControlGroup.ExpressionBindings.Any(s => s.EventName == "expression_Gartetix.GartetixX.Localization"))
            {

              ExpressionBinding lLocalizationBinding = null;

              // Any print language other than German, French or Italian uses the English binding.
              switch (this._setting.PrintLanguage)
              {
                case PrintLanguage.German:
                  lLocalizationBinding = lControlGroup.ExpressionBindings.FirstOrDefault(s => s.PropertyName == "gartetixX_German");
                  break;
                case PrintLanguage.French:
                  lLocalizationBinding = lControlGroup.ExpressionBindings.FirstOrDefault(s => s.PropertyName == "gartetixX_French");
                  break;
                case PrintLanguage.Italian:
                  lLocalizationBinding = lControlGroup.ExpressionBindings.FirstOrDefault(s => s.PropertyName == "gartetixX_Italian");
                  break;
                default:
                  lLocalizationBinding = lControlGroup.ExpressionBindings.FirstOrDefault(s => s.PropertyName == "gartetixX_English");
                  break;
              }

              // The chosen binding's expression becomes the control's literal text. The binding is
              // then removed from the control.
              if (lLocalizationBinding != null)
              {
                lControlGroup.Text = lLocalizationBinding.Expression;
                lControlGroup.ExpressionBindings.Remove(lLocalizationBinding);
              }
              else if (this._template.DefaultTemplate)
              {
                lControlGroup.Text = Gartetix.GartetixX.Localization.ProLocalization.resMan.GetString(lControlGroup.Name, this._setting.CultureInfoForPrinting);
              }

              // The table caption label fills TableHeaderText. Every other localized control
              // becomes a name-to-text entry in the dictionary.
              if (lControlGroup.Name == "xrLabelParticipantHeaderRow_HeaderText")
              {
                TableHeaderText = lControlGroup.Text;
              }
              else
              {
                TableRowHeaderTexts.Add(lControlGroup.Name, lControlGroup.Text);
              }
            }

            #endregion
          }

          #region Row Headertext

          // When the Detail band supplied no caption, it is looked up in the ReportHeader band
          // instead. The true argument makes FindControl search nested controls too.
          if (String.IsNullOrWhiteSpace(this.TableHeaderText))
          {
            var lHeaderRow = this.Bands[BandKind.ReportHeader].FindControl("xrLabelParticipantHeaderRow_HeaderText", true) as XRLabel;
            if (lHeaderRow != null)
            {
              // Text is generated only when the layout leaves the label blank. Unlike the loop
              // above, the resource fallback here applies whether or not the template is a default
              // one.
              if (String.IsNullOrWhiteSpace(lHeaderRow.Text))
              {
                ExpressionBinding lLocalizationBinding = null;
                switch (this._setting.PrintLanguage)
                {
                  case PrintLanguage.German:
                    lLocalizationBinding = lHeaderRow.ExpressionBindings.FirstOrDefault(s => s.PropertyName == "gartetixX_German");
                    break;
                  case PrintLanguage.French:
                    lLocalizationBinding = lHeaderRow.ExpressionBindings.FirstOrDefault(s => s.PropertyName == "gartetixX_French");
                    break;
                  case PrintLanguage.Italian:
                    lLocalizationBinding = lHeaderRow.ExpressionBindings.FirstOrDefault(s => s.PropertyName == "gartetixX_Italian");
                    break;
                  default:
                    lLocalizationBinding = lHeaderRow.ExpressionBindings.FirstOrDefault(s => s.PropertyName == "gartetixX_English");
                    break;
                }
                if (lLocalizationBinding != null)
                {
                  lHeaderRow.Text = lLocalizationBinding.Expression;
                  lHeaderRow.ExpressionBindings.Remove(lLocalizationBinding);
                }
                else
                {
                  lHeaderRow.Text = Gartetix.GartetixX.Localization.ProLocalization.resMan.GetString(lHeaderRow.Name, this._setting.CultureInfoForPrinting);
                }
              }
       
              this.TableHeaderText = lHeaderRow.Text;
              if (this._template.DefaultTemplate)
              {
                // Only default templates get this font: the setting's font at its size plus 2, so
                // a size of 10 gives 12, while the style is kept.
                lHeaderRow.Font = new DXFont(lGartetix7Font, lGartetix7FontSize + 2, lHeaderRow.Font.Style);
              }
            }
          }
          #region Row Content

          // Each top-level control of the participant row is matched by name. Name labels get a
          // salutation and font, bullet and comment controls get BeforePrint handlers, and every
          // other control gets the setting's font.
          foreach (XRControl lControlGroup in this.DetailParticipants.Controls)
          {
            if (lControlGroup.Name == "xrLabelParticipantContentRow_ShortName" || lControlGroup.Name == "xrLabelParticipantContentRow_LongName")
            {
              string lField = string.Empty;
              if (lControlGroup.Name == "xrLabelParticipantContentRow_ShortName")
              {
                lField = "[ParticipantShortName]";
              }
              else
              {
                lField = "[ParticipantLongName]";
              }
              // The salutation expression is evaluated per row. With Mr_Mrs, gender 0 prints the
              // male resource text, a space and the name field. Gender 1 does the same with the
              // female text, and any other gender value prints the name alone.
              if (this._setting.SalutationForGartetix7Participants != SalutationForGartetix.NoSalutation)
              {
                string lSalutationBinding = String.Empty;
                switch (this._setting.SalutationForGartetix7Participants)
                {
                  case SalutationForGartetix.Hr_Fr:
                    lSalutationBinding = "Iif([ParticipantGender] == 0, '" + Gartetix.GartetixX.Localization.ProLocalization.resMan.GetString("SalutationForGartetix7_HrFr_Male", this._setting.CultureInfoForPrinting) + " ' , " +
                      "Iif([ParticipantGender] == 1, '" + Gartetix.GartetixX.Localization.ProLocalization.resMan.GetString("SalutationForGartetix7_HrFr_Female", this._setting.CultureInfoForPrinting) + " ', " +
                      "'')) + " + lField;
                    break;
                  case SalutationForGartetix.Sir_Madam:
                    lSalutationBinding = "Iif([ParticipantGender] == 0, '" + Gartetix.GartetixX.Localization.ProLocalization.resMan.GetString("SalutationForGartetix7_HerrFrau_Male", this._setting.CultureInfoForPrinting) + " ' , " +
                      "Iif([ParticipantGender] == 1, '" + Gartetix.GartetixX.Localization.ProLocalization.resMan.GetString("SalutationForGartetix7_HerrFrau_Female", this._setting.CultureInfoForPrinting) + " ', " +
                      "'')) + " + lField;
                    break;
                  case SalutationForGartetix.Mr_Mrs:
                    lSalutationBinding = "Iif([ParticipantGender] == 0, '" + Gartetix.GartetixX.Localization.ProLocalization.resMan.GetString("SalutationForGartetix7_MrMs_Male", this._setting.CultureInfoForPrinting) + " ' , " +
                      "Iif([ParticipantGender] == 1, '" + Gartetix.GartetixX.Localization.ProLocalization.resMan.GetString("SalutationForGartetix7_MrMs_Female", this._setting.CultureInfoForPrinting) + " ', " +
                      "'')) + " + lField;
                    break;
                }

                // An enum value without a case leaves the string empty, so no binding is added and
                // the layout text stays.
                if (!String.IsNullOrWhiteSpace(lSalutationBinding))
                {
                  lControlGroup.ExpressionBindings.Add(new ExpressionBinding("BeforePrint",
                         "Text", lSalutationBinding));
                }
              }
              lControlGroup.Font = new DXFont(lGartetix7Font, lGartetix7FontSize, lControlGroup.Font.Style);
            }
            else if (lControlGroup.Name == "xrLabelParticipantContentRow_Present" || lControlGroup.Name == "xrLabelParticipantContentRow_PartiallyPresent" ||
              lControlGroup.Name == "xrLabelParticipantContentRow_ReceivesMail" || lControlGroup.Name == "xrLabelParticipantContentRow_Invitation")
            {

              // The four bullet controls keep their layout font. The handler draws them per row,
              // but only when they are picture boxes.
              lControlGroup.BeforePrint += xrPictureBoxBullet_BeforePrint;
            }
            else if (lControlGroup.Name == "xrLabelParticipantContentRow_Comment")
            {
              lControlGroup.BeforePrint += xrLabelComment_BeforePrint;
            }
            else
            {

              lControlGroup.Font = new DXFont(lGartetix7Font, lGartetix7FontSize, lControlGroup.Font.Style);
            }


          }
          #endregion

          #endregion
        }
        else
        {
          // Branch for Phenix templates, and also for Gartetix 7 templates when no setting was
          // given. Each band is processed recursively, and none of the TableHeaderText or
          // dictionary members are filled.
          foreach (DevExpress.XtraReports.UI.Band lBand in this.Bands)
          {
            this.HandlePhenixTemplateControls(lBand.Controls);
          }
        }

        try
        {
          // With a null source nothing is rebound, so the detail band keeps its design-time object
          // data source.
          if (this._participantDataSource != null)
          {

            // OrderBy is deferred. On the IsPhenixTemplate branch the foreach below runs the sort
            // inside this try. On the other branch it runs only when the report enumerates the
            // band's data. Sorting is by SortingNumber, then ParticipantShortName, so (2,B),
            // (1,Z), (1,A) become (1,A), (1,Z), (2,B).
            if (this._participantDataSource.Any())
            {
              this._participantDataSource = this._participantDataSource.OrderBy(s => s.SortingNumber).ThenBy(s => s.ParticipantShortName);
            }
       

            // Phenix layouts bind to the report itself, using wrapper rows built per participant
            // with the protocol flag and print culture. Gartetix 7 layouts bind the raw items to
            // the detail band.
            if (this._template.IsPhenixTemplate)
            {
              // Each item is wrapped with the protocol flag and print culture. The culture is null
              // when no setting was given. The list is bound to the report itself, so the report's
              // own current row is a wrapper.
              List<TemplateReportParticipantFields> lTemplateDataSource = new List<TemplateReportParticipantFields>();
              foreach (ParticipantMailingItem lParticipantMailingItem in this._participantDataSource)
              {
                TemplateReportParticipantFields lTemplateReportParticipantFields = new TemplateReportParticipantFields(lParticipantMailingItem, this._protocolView, _setting?.CultureInfoForPrinting);
                lTemplateDataSource.Add(lTemplateReportParticipantFields);
              }
              this._templateDataSource = lTemplateDataSource;
              this.DataSource = this._templateDataSource;
            }
            else
            {
              // Raw items go to the detail band, which is why the comment and picture-box handlers
              // read DetailReportParticipants rows as ParticipantMailingItem.
              this._templateDataSource = this._participantDataSource;
              this.DetailReportParticipants.DataSource = this._templateDataSource;
            }

     
          }
        
        }
        catch (Exception)
        {
          this._environment.Log(Log.ErrorLogLevel.eError, this, "Error while sorting Data for ParticipantDataSource count: " + (this._templateDataSource != null ? this._templateDataSource.Count().ToString() : "null")); 
          aStatus = Status_PrintEngine.ErrorGettingContentDataTable;
          // The status stays ErrorGettingContentDataTable, because the outer catch overwrites only
          // NoError. The outer catch logs a second message before rethrowing.
          throw;
        }
      }
      catch (Exception)
      {
        _environment.Log(Log.ErrorLogLevel.eError, this, "Error while loading ParticipantTemplate from TemplateId: " + this._template.TemplateID);
        if (aStatus == Status_PrintEngine.NoError)
        {
          aStatus = Status_PrintEngine.ErrorLoadingTemplate;
        }
        throw;
      }
      // Reached only when nothing threw. Every failure path rethrows rather than returning false.
      return true;
    }

    /// <summary>
    /// Container controls (panels, tables, rows, cells) are recursed into first. The container
    /// itself is then still checked by name like any other control.
    /// </summary>
    private void HandlePhenixTemplateControls(XRControlCollection aControls)
    {
      foreach (XRControl lControl in aControls)
      {
        if (lControl is XRPanel || lControl is XRTable || lControl is XRTableRow || lControl is XRTableCell)
        {
          this.HandlePhenixTemplateControls(lControl.Controls);           
        }
      
        // Salutations are added only if at least one of the four template salutations is
        // non-blank. A blank one still adds a space before the name: with Salutation_Neutral
        // empty, gender 2 prints a space and the name. Gender values outside 0 to 3 print the name
        // alone.
        if (!String.IsNullOrWhiteSpace(_template.Salutation_Male) || !String.IsNullOrWhiteSpace(_template.Salutation_Female) || !String.IsNullOrWhiteSpace(_template.Salutation_Neutral) || !String.IsNullOrWhiteSpace(_template.Salutation_Unknown))
        {
          if (lControl.Name == "xrLabel_ContentParticipantShortName" || lControl.Name == "xrLabel_ContentParticipantLongName")
          {
            string lField = string.Empty;
            if (lControl.Name == "xrLabel_ContentParticipantShortName")
            {
              lField = "[ShortName]";
            }
            else
            {
              lField = "[LongName]";
            }
            string lSalutationBinding = string.Empty;
            lSalutationBinding = "Iif([ParticipantGender] == 0, '" + _template.Salutation_Male + " ' , " +
                 "Iif([ParticipantGender] == 1, '" + _template.Salutation_Female + " ' , " +
                 "Iif([ParticipantGender] == 2, '" + _template.Salutation_Neutral + " ', " +
                 "Iif([ParticipantGender] == 3, '" + _template.Salutation_Unknown + " ','')))) + " + lField;

            if (string.IsNullOrWhiteSpace(lSalutationBinding))
            {
              continue;
            }
            lControl.ExpressionBindings.Add(new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint",
              "Text", lSalutationBinding));
            // The continue stops a name label from also being tested against the bullet names
            // below.
            continue;
          }     
        }
        // Bullet cells get a fixed font derived from their layout size. In protocol view it is 2
        // larger and regular, otherwise 2 smaller and bold, so a size of 10 gives 12 or 8.
        if (lControl.Name == "xrLabelParticipantContentRow_Present" || lControl.Name == "xrLabelParticipantContentRow_PartiallyPresent" ||
          lControl.Name == "xrLabelParticipantContentRow_ReceivesMail" || lControl.Name == "xrLabelParticipantContentRow_Invitation")
        {
          if (this._protocolView)
          {
            lControl.Font = new DXFont("Arial Unicode MS", lControl.Font.Size + 2);
          }
          else        
          {
            lControl.Font = new DXFont("Arial Unicode MS", lControl.Font.Size - 2, DevExpress.Drawing.DXFontStyle.Bold);
          }
          lControl.BeforePrint += xrTableCellBullet_BeforePrint;

        }
      }
    }

    /// <summary>
    /// Hard-casts the detail band's current row to ParticipantMailingItem. It is attached only on
    /// the Gartetix7Template branch, where that band holds the raw items.
    /// </summary>
    private void xrLabelComment_BeforePrint(object sender, CancelEventArgs e)
    {
      DevExpress.XtraReports.UI.XRLabel lSender = (DevExpress.XtraReports.UI.XRLabel)sender;
      var lRowItem = this.DetailReportParticipants.GetCurrentRow();
      // A text set here stays on the control for the next rows, so the layout text is kept and put back.
      this._commentLayoutText ??= lSender.Text;
      // A participant with substitute data prints the localized "SubstitutedBy" text, a colon and
      // the substitute's short name. Any other row gets the layout text back.
      if (lRowItem != null && ((ParticipantMailingItem)lRowItem).SubstituteEmployeeProjectData != null)
      {
        lSender.Text = String.Format("{0}: {1}", ProLocalization.resMan.GetString("SubstitutedBy", _setting.CultureInfoForPrinting),
          ((ParticipantMailingItem)lRowItem).SubstituteEmployeeProjectData.EmployeeShort);
      }
      else
      {
        lSender.Text = this._commentLayoutText;
      }
    }

    /// <summary>
    /// Acts only when the sender is a table cell. Its first expression binding must name a boolean
    /// column, and First throws when the cell has no binding.
    /// </summary>
    private void xrTableCellBullet_BeforePrint(object sender, CancelEventArgs e)
    {
      DevExpress.XtraReports.UI.XRTableCell lSender = sender as DevExpress.XtraReports.UI.XRTableCell;

      if (lSender != null)
      {
        var lExpressionBinding = lSender.ExpressionBindings.First() as BasicExpressionBinding;
        // The brackets are trimmed to get the column name, so "[Present]" becomes "Present". Its
        // value is read from the report's own current row, which on the IsPhenixTemplate branch is
        // a wrapper.
        string lColumnName = lExpressionBinding.Expression.ToString().Trim(new char[] { '[', ']' });
        bool lExpressionValue = Convert.ToBoolean(this.GetCurrentColumnValue(lColumnName));
        // Child controls are cleared so that only the glyph text shows: a filled circle when true,
        // an empty one when false.
        lSender.Controls.Clear();
        lSender.Text = lExpressionValue ? "⚫" : "⚪";
      }
    }


    /// <summary>
    /// Does nothing unless the sender is an XRPictureBox. The sender's name selects which boolean
    /// of the current participant chooses a filled or an empty bullet icon.
    /// </summary>
    private void xrPictureBoxBullet_BeforePrint(object sender, CancelEventArgs e)
    {
      DevExpress.XtraReports.UI.XRPictureBox lSender = sender as DevExpress.XtraReports.UI.XRPictureBox;

      if (lSender != null)
      {
        var lRowItem = this.DetailReportParticipants.GetCurrentRow();
        if (lRowItem != null)
        {
          // The current row is cast with as, so this handler expects the detail band to be bound
          // to ParticipantMailingItem rows, as it is on the Gartetix 7 path.
          ParticipantMailingItem lParticipantMailingItem = lRowItem as ParticipantMailingItem;
          System.Drawing.Image? lImage = null;

          switch (lSender.Name)
          {
            case "xrLabelParticipantContentRow_Present":
              lImage = lParticipantMailingItem.Present ? Gartetix.GartetixX.Controls.ReportPaintingTools.gIcon_SmallBulletCircleFilled : Gartetix.GartetixX.Controls.ReportPaintingTools.gIcon_SmallBulletCircleEmpty;
              break;
            case "xrLabelParticipantContentRow_PartiallyPresent":
              lImage = lParticipantMailingItem.PartiallyPresent ? Gartetix.GartetixX.Controls.ReportPaintingTools.gIcon_SmallBulletCircleFilled : Gartetix.GartetixX.Controls.ReportPaintingTools.gIcon_SmallBulletCircleEmpty;
              break;
            case "xrLabelParticipantContentRow_ReceivesMail":
              lImage = lParticipantMailingItem.ReceivesMail ? Gartetix.GartetixX.Controls.ReportPaintingTools.gIcon_SmallBulletCircleFilled : Gartetix.GartetixX.Controls.ReportPaintingTools.gIcon_SmallBulletCircleEmpty;
              break;
            case "xrLabelParticipantContentRow_Invitation":
              lImage = lParticipantMailingItem.ParticipantInvitation ? Gartetix.GartetixX.Controls.ReportPaintingTools.gIcon_SmallBulletCircleFilled : Gartetix.GartetixX.Controls.ReportPaintingTools.gIcon_SmallBulletCircleEmpty;
              break;
          }


          // A name outside the four cases leaves the image null, so the picture box keeps its
          // layout image.
          if (lImage != null)
          {
            lSender.Image = lImage;
            lSender.Sizing = DevExpress.XtraPrinting.ImageSizeMode.Squeeze;
          }
            
        }
      }
    }

    /// <summary>
    /// Clean Up any Resources being used
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // References are dropped and the dictionary is cleared before the components and the base
      // report are disposed.
      this._templateDataSource = null;
      this._template = null;
      this._setting = null;
      if (this.TableRowHeaderTexts != null)
      {
        this.TableRowHeaderTexts.Clear();
      }
    
      if (disposing && (components != null))
      {
        this.components.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Design-time defaults: zero-height bands, zero margins, 254 dpi in tenths of a millimeter,
    /// and a detail report band bound to an object data source typed to ParticipantMailingItem.
    /// PrepareSubReport later loads the template's layout over these.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.Detail = new DevExpress.XtraReports.UI.DetailBand();
      this.TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
      this.BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
      this.ReportHeader = new DevExpress.XtraReports.UI.ReportHeaderBand();
      this.DetailReportParticipants = new DevExpress.XtraReports.UI.DetailReportBand();
      this.DetailParticipants = new DevExpress.XtraReports.UI.DetailBand();
      this.objectDataSourceParticipants = new DevExpress.DataAccess.ObjectBinding.ObjectDataSource(this.components);
      this.ReportFooter = new DevExpress.XtraReports.UI.ReportFooterBand();
      ((System.ComponentModel.ISupportInitialize)(this.objectDataSourceParticipants)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
      // 
      // Detail
      // 
      this.Detail.Dpi = 254F;
      this.Detail.HeightF = 0F;
      this.Detail.Name = "Detail";
      this.Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
      this.Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
      // 
      // TopMargin
      // 
      this.TopMargin.Dpi = 254F;
      this.TopMargin.HeightF = 0F;
      this.TopMargin.Name = "TopMargin";
      this.TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
      this.TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
      // 
      // BottomMargin
      // 
      this.BottomMargin.Dpi = 254F;
      this.BottomMargin.HeightF = 0F;
      this.BottomMargin.Name = "BottomMargin";
      this.BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
      this.BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
      // 
      // ReportHeader
      // 
      this.ReportHeader.Dpi = 254F;
      this.ReportHeader.HeightF = 0F;
      this.ReportHeader.Name = "ReportHeader";
      // 
      // DetailReportParticipants
      // 
      this.DetailReportParticipants.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.DetailParticipants});
      this.DetailReportParticipants.DataSource = this.objectDataSourceParticipants;
      this.DetailReportParticipants.Dpi = 254F;
      this.DetailReportParticipants.Level = 0;
      this.DetailReportParticipants.Name = "DetailReportParticipants";
      // 
      // DetailParticipants
      // 
      this.DetailParticipants.Dpi = 254F;
      this.DetailParticipants.HeightF = 0F;
      this.DetailParticipants.Name = "DetailParticipants";
      // 
      // objectDataSourceParticipants
      // 
      this.objectDataSourceParticipants.DataSource = typeof(Gartetix.GartetixX.Data.ParticipantMailingItem);
      this.objectDataSourceParticipants.Name = "objectDataSourceParticipants";
      // 
      // ReportFooter
      // 
      this.ReportFooter.Dpi = 254F;
      this.ReportFooter.HeightF = 0F;
      this.ReportFooter.Name = "ReportFooter";
      // 
      // SubReport_Participants
      // 
      this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail,
            this.TopMargin,
            this.BottomMargin,
            this.ReportHeader,
            this.DetailReportParticipants,
            this.ReportFooter});
      this.ComponentStorage.AddRange(new System.ComponentModel.IComponent[] {
            this.objectDataSourceParticipants});
      this.Dpi = 254F;
      this.Margins = new DevExpress.Drawing.DXMargins(0F, 0F, 0F, 0F);
      this.PageHeight = 2794;
      this.PageWidth = 1760;
      this.PaperKind = DevExpress.Drawing.Printing.DXPaperKind.Custom;
      this.ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
      this.SnapGridSize = 25F;
      this.Version = "18.2";
      ((System.ComponentModel.ISupportInitialize)(this.objectDataSourceParticipants)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
    }
  }
}
