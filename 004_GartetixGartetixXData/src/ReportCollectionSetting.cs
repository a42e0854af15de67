/*
 * Holds one report collection's print, layout, font and template settings as an Entity Framework
 * entity whose key is shared with its ReportCollection, together with runtime-only values marked
 * NotMapped that never reach the database. Colors are kept in NotMapped Color properties and are
 * stored only through paired int ARGB properties, whose getters and setters convert in each
 * direction. The print culture is built lazily from PrintLanguage and cached in a private field on
 * its first read. DeepCopy reads a stored row without change tracking and copies its mapped
 * settings into a new, unsaved instance. When the source row exists, it also stamps creation and
 * modification values for the current user; on any exception it logs the id and rethrows.
 */
using Newtonsoft.Json;
using Gartetix.GartetixX.Constants;
using Gartetix.GartetixX.Log;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// Public read-write properties without NotMapped become columns of this entity's table.
    /// Get-only members such as ID and DateFormatForColumns_Formatted are computed on each read,
    /// and public fields are runtime state only. Colors, the print culture and the Prepare and
    /// Reporting values are rebuilt or reassigned per instance rather than loaded as their own
    /// columns.
    /// </summary>
    public class ReportCollectionSetting : ModelBase
    {
        #region BasicProperties

        /// <summary>
        /// The primary key doubles as the foreign key to ReportCollection, making this a one-to-one
        /// dependent. A row can exist only where a ReportCollection with the same key exists.
        /// DeepCopy leaves this key at its default, so a copy has no owner until the caller links
        /// it.
        /// </summary>
        [Key]
        [ForeignKey("ReportCollection")]
        public int ReportCollectionSettingID { get; set; }

        /// <summary>
        /// If you want to change something here don't forget the ConversionTool
        /// </summary>
        public ReportCollection ReportCollection { get; set; }

        //Layout and Printing
        public bool PrintAuthorAddressOnCover { get; set; }
        public bool PrintCompanyNameOnEachPage { get; set; }
        public bool PrintProjectShortOnCover { get; set; }
        public bool PrintProjectDescriptionOnCover { get; set; }
        /// <summary>
        /// Although marked obsolete, the property is still mapped, and DeepCopy still carries it
        /// over. Existing rows therefore keep their stored value through a copy.
        /// </summary>
        [Obsolete("Do not use anymore! Remnant Gartetix7 Setting")]
        public bool PrintFilterSettings { get; set; }
        /// <summary>
        /// EF6 stores enum properties such as this one as their underlying integer. Renumbering or
        /// reordering the members of SalutationForGartetix or any other mapped enum here changes
        /// how existing rows are read back.
        /// </summary>
        public SalutationForGartetix SalutationForGartetix7Participants { get; set; }
        public SalutationForGartetix SalutationForGartetix7Involved { get; set; }
        public bool PrintNoLineBetweenFooterAndGartetixLicence { get; set; }
        
        //Colors
        public bool ApplyScheduleColorFor_OneTimeInfo { get; set; }
        public bool ApplyScheduleColorFor_PermanentInfo { get; set; }
        public bool ApplyScheduleColorFor_Open { get; set; }
        public bool ApplyScheduleColorFor_InProgress { get; set; }
        public bool ApplyScheduleColorFor_Completed { get; set; }
        public bool ApplyScheduleColorFor_PermanentTemplate { get; set; }
          
        //Printing and Reporting Data

        public bool ApplyScheduleColorFor_CurrentItems { get; set; }
        public bool ApplyScheduleColorFor_HistoryItems { get; set; }
        public RelationDateForScheduleColor ApplyScheduleColorFor_RelationDate { get; set; }
        /// <summary>
        /// Being nullable, this maps to a nullable column. A null deadline stays null through
        /// DeepCopy rather than becoming DateTime.MinValue.
        /// </summary>
        public DateTime? DeadLineDate { get; set; }

        /// <summary>
        /// Like the other enum settings in this class, the position is persisted as its integer
        /// value, with no range check in this class.
        /// </summary>
        public PageCounterPositionForReport PageNumberPosition { get; set; }

        public PrintAttachmentRangeForPrint PrintAttachments { get; set; }

        public bool OnlyPrintItemsWithContent { get; set; }
        public bool PrintOnlyItemShort { get; set; }
        public bool DoNotPrintItemContent { get; set; }
        public bool DoNotPrintItemShort { get; set; }
        public bool PrintItemStatusLabel_OneTimeInfo { get; set; }
        public bool PrintItemStatusLabel_PermanentInfo { get; set; }
        public bool PrintItemStatusLabel_Open { get; set; }
        public bool PrintItemStatusLabel_InProgress { get; set; }
        public bool PrintItemStatusLabel_Closed { get; set; }
        public bool PrintItemStatusLabel_Canceled { get; set; }
        public bool PrintItemStatusLabel_Deferred { get; set; }
        public bool PrintItemStatusLabel_Resubmission { get; set; }
        public bool PrintItemStatusLabel_PermanentTemplate { get; set; }
        public bool PrintReportStatusLabel_Draft { get; set; }
        public bool PrintReportStatusLabel_DraftGerman { get; set; }
        public bool PrintReportStatusLabel_Concept { get; set; }
        public bool PrintReportStatusLabel_Clearance { get; set; }
        public bool PrintReportStatusLabel_WorkingBasis { get; set; }
        public bool PrintReportStatusLabel_Rework { get; set; }
        public bool PrintReportStatusLabel_Sent { get; set; }
        public bool PrintReportStatusLabel_ComplementAndAdjustment { get; set; }
        public bool PrintReportStatusLabel_Revision { get; set; }
        public bool PrintReportStatusLabel_Revision1 { get; set; }
        public bool PrintReportStatusLabel_Revision2 { get; set; }
        public bool PrintReportStatusLabel_Final { get; set; }
        public bool PrintItemStatusPermanentInfoAsOneTimeInfo { get; set; }
        public bool HighlightNewInvolved { get; set; }
        public bool PrintFooterOnlyOnFirstPage { get; set; }
        public bool HyphenationActive { get; set; }
        public bool PrintNoProjectInHeader { get; set; }

        public bool PrintParticipantMailingListAtEndOfProtocol { get; set; }

        /// <summary>
        /// The column type is forced to nvarchar, and the attribute gives no length. The same
        /// annotation recurs on every free-text and font-name property below. A null string is
        /// stored as a database null.
        /// </summary>
        [Column(TypeName = "nvarchar")]
        public string PrintTitleForFreeText { get; set; }
        [Column(TypeName = "nvarchar")] 
        public string PrintTitleForProjectShort { get; set; }
        [Column(TypeName = "nvarchar")]
        public string PrintTitleForProjectLong { get; set; }
        [Column(TypeName = "nvarchar")]
        public string PrintTitleForAttachements { get; set; }
        /// <summary>
        /// The enum settings in this block are copied one by one in DeepCopy. A new enum property
        /// added here must also be added there, or copies will fall back to the enum's zero value.
        /// </summary>
        public ChapterLinePrintSetting ChapterLinePrintSetting { get; set; }
        public DefaultReportDateTime DefaultReportDateTime { get; set; }
        public DefaultReportItemClosedDateTime DefaultReportItemClosedDateTime { get; set; }
        public WhiteSpacePrintingOption WhiteSpacePrintingOptionForItems { get; set; }

        public bool PageBreakAfterProjectImage { get; set; }
        public bool PageBreakAfterTOC { get; set; }
        public bool DoNotPrintProjectImage { get; set; }
        public bool PunchHolesOnLeftEdge { get; set; }
        public bool PrintHeaderRepeatedlyOnEachSide { get; set; }
        public bool PrintLicenceBelowFooter { get; set; }

        //History and Print Items
        public bool ChapterListAtTheBeginning { get; set; }
        public bool ItemListAtTheBeginning { get; set; }
        public bool ItemsWithContentPrintedBold { get; set; }
        public bool PrintChapterWithoutContent { get; set; }
        public bool DoNotPrintChapterTitle { get; set; }
        public bool StartNewPageForEachChapter { get; set; }
        /// <summary>
        /// System.ComponentModel.DefaultValue is metadata only and does not assign the property. A
        /// freshly constructed instance holds the enum's zero member unless something sets it.
        /// Serializers such as Newtonsoft.Json can use this attribute when deciding whether to omit
        /// or populate a value.
        /// </summary>
        [System.ComponentModel.DefaultValue(ItemSortingForReport.ByChapter)]
        public ItemSortingForReport ItemSortingForReport { get; set; }
        public bool IncludeAllPreviousItems { get; set; }
        public bool PrintOnlyItemsWithContentOrDifferencesInInvolvedEmployees { get; set; }
        public bool IfPermanentInfoPrintOnlyLastEntry { get; set; }
        /// <summary>
        /// This enum is paired by name with the count on the next line. The class itself does not
        /// tie the two together or validate either one.
        /// </summary>
        public ItemExpansionForReport PrintSettingsForItemContent { get; set; }
        /// <summary>
        /// No bounds are enforced here, so zero or negative counts are stored and copied exactly as
        /// given.
        /// </summary>
        public int N_entriesForPrintSettingsForItemContent { get; set; }
        public bool StartPrintingItemsOnCover { get; set; }
        public bool PrintItemFreeText { get; set; }
        public bool PrintAttributes { get; set; }
        /// <summary>
        /// These spacings are whole numbers because of the int type. No range check exists, so
        /// callers must reject negative or oversized values before saving.
        /// </summary>
        public int SpaceBetweenItemsInMM { get; set; }
        public int SpaceToNextItemInMM { get; set; }
        public int SpaceToLineBeneathItemInMM { get; set; }
        public bool NoLineBetweenItems { get; set; }
        public bool UseOptionalPDFPrinting { get; set; }
        [Column(TypeName = "nvarchar")]
        public string DateFormatForColumns { get; set; }
        public bool InvolvedPrintUseItem { get; set; }
        public bool InvolvedPrintCompany { get; set; }
        public bool InvolvedPrintEmployee { get; set; }
        public bool InvolvedPrintFunction { get; set; }
        public bool InvolvedPrintAbbreviation { get; set; }
        /// <summary>
        /// As with ItemSortingForReport, the attribute does not set the value. A new instance
        /// starts at 0, not 3, unless the value is assigned elsewhere.
        /// </summary>
        [System.ComponentModel.DefaultValue(3)]
        public int HyphenationFactor { get; set; }
        public ShortOrLongForInvolved UseShortOrLongForInvolved { get; set; }

        /// <summary>
        /// These digit counts are plain ints with no validation in this class. DeepCopy copies them
        /// unchanged.
        /// </summary>
        public int NumberOfDigitsForReportCode { get; set; }
        public int NumberOfDigitsForReportItemCode { get; set; }
        public int NumberOfDigitsForSubReportItemCode { get; set; }
        public bool PrintDateOfReportForEachItem { get; set; }
        public ItemCodeDesign ItemCodeDesignForReport { get; set; }
        public bool HighlightNewContentEvenIfItsTheFirstReport { get; set; }
        public ResponsibilitySign ResponsibilitySign { get; set; }
        /// <summary>
        /// CultureInfoForPrinting reads this value only until it has built and cached a culture.
        /// Changing PrintLanguage after that first read does not change the culture returned by the
        /// same instance.
        /// </summary>
        public PrintLanguage PrintLanguage { get; set; }
        public bool ShowReportItemEditorWidthByTemplateSetting { get; set; }
        public PrintLayoutForFooterPageCount LayoutForFooterPageCount { get; set; }

        //Print Report Item Images
        public PrintReportItemImageCodes PrintReportItemImageCodes { get; set; }
        public bool PrintToCForReportItemImages { get; set; }
        public bool PrintToCForReportItemDocuments { get; set; }

        //Fonts
        [Column(TypeName = "nvarchar")]
        public string Font_ToC_FontName { get; set; }
        /// <summary>
        /// Font sizes are floats with no range check. A new instance starts at 0 until a caller or
        /// the database supplies a value.
        /// </summary>
        public float Font_ToC_Size { get; set; }
        public bool Font_ToC_Bold { get; set; }
        public bool Font_ToC_Italic { get; set; }
        public bool Font_ToC_Underline { get; set; }
        /// <summary>
        /// This ARGB int is the stored form of the NotMapped Font_ToC_ForeColor. The alpha channel
        /// sits in the top byte, so opaque colors come out negative: Color.Red gives 0xFFFF0000,
        /// which is -65536. Setting -65536 back yields an unnamed color with the same channels, so
        /// == against Color.Red is false after a round trip.
        /// </summary>
        public int Font_ToC_ForeColorArgb
        {
            get => Font_ToC_ForeColor.ToArgb();
            set => Font_ToC_ForeColor = Color.FromArgb(value);
        }

        /// <summary>
        /// Color.Empty, the default of an unset Color property, converts to 0. Color.FromArgb(0)
        /// yields fully transparent black, whose IsEmpty is false. After a save and reload, an
        /// unset color is therefore no longer Color.Empty. The same holds for every ARGB pair
        /// below.
        /// </summary>
        public int Font_ToC_BackColorArgb
        {
            get => Font_ToC_BackColor.ToArgb();
            set => Font_ToC_BackColor = Color.FromArgb(value);
        }

        //Agenda
        [Column(TypeName = "nvarchar")]
        public string AgendaDefaultHeadline { get; set; }
        public bool AgendaDefaultSuggestionList_CreateWithChapters { get; set; }
        public bool AgendaDefaultSuggestionList_CreateWithReportItems { get; set; }
        public bool AgendaDefaultSuggestionList_CreateWithInvolved { get; set; }

        //Templates
        public int? Template_ReportID { get; set; }
        /// <summary>
        /// This underscore-named id is separate from TemplateParticipantsID further down, which
        /// carries a navigation. The two values are independent, and DeepCopy copies both.
        /// </summary>
        public int? Template_ParticipantsID { get; set; }
        public int? Template_ColumnWidthID { get; set; }
        public int? Template_ChapterHeaderID { get; set; }
        /// <summary>
        /// Each id in this block pairs with the navigation below it through its ForeignKey
        /// attribute. A null id means no linked template, and the navigation then has no row to
        /// load.
        /// </summary>
        public int? TemplateHeaderFooterID { get; set; }
        [ForeignKey("TemplateHeaderFooterID")]
        public TemplateHeaderFooter TemplateHeaderFooter{ get; set; }
        public int? TemplateReportCoreDataID { get; set; }
        [ForeignKey("TemplateReportCoreDataID")]
        public TemplateReportCoreData TemplateReportCoreData { get; set; }
        public int? TemplateParticipantsID { get; set; }
        [ForeignKey("TemplateParticipantsID")]
        public TemplateParticipant TemplateParticipants { get; set; }
        public int? TemplateReportItemChainsID { get; set; }
        [ForeignKey("TemplateReportItemChainsID")]
        public TemplateReportItemChain TemplateReportItemChains { get; set; }
        public int? TemplateChapterID { get; set; }
        [ForeignKey("TemplateChapterID")]
        public TemplateChapter TemplateChapter{ get; set; }

        //Font Properties
        public ReportItemFontUsage Font_NewItemContent_ReportItemFontUsage { get; set; }
        public bool Font_NewItemContent_Italic { get; set; }
        public bool Font_NewItemContent_Bold { get; set; }
        public bool Font_NewItemContent_Underline { get; set; }
        public float Font_NewItemContent_Size { get; set; }
        public int Font_NewItemContent_ForeColorArgb
        {
            get => Font_NewItemContent_ForeColor.ToArgb();
            set => Font_NewItemContent_ForeColor = Color.FromArgb(value);
        }
        public int Font_NewItemContent_BackColorArgb
        {
            get => Font_NewItemContent_BackColor.ToArgb();
            set => Font_NewItemContent_BackColor = Color.FromArgb(value);
        }

        //Font Properties Canceled Items
        public ReportItemFontUsage Font_ClosedItem_ReportItemFontUsage { get; set; }
        public bool Font_ClosedItem_Italic { get; set; }
        public bool Font_ClosedItem_Bold { get; set; }
        public bool Font_ClosedItem_Underline { get; set; }
        public float Font_ClosedItem_Size { get; set; }
        public int Font_ClosedItem_ForeColorArgb
        {
            get => Font_ClosedItem_ForeColor.ToArgb();
            set => Font_ClosedItem_ForeColor = Color.FromArgb(value);
        }
        public int Font_ClosedItem_BackColorArgb
        {
            get => Font_ClosedItem_BackColor.ToArgb();
            set => Font_ClosedItem_BackColor = Color.FromArgb(value);
        }

        //Font Properties Rescheduled Items
        [Column(TypeName = "nvarchar")]
        public string Font_ItemReschedule_FontName { get; set; }
        public float Font_ItemReschedule_Size { get; set; }
        public bool Font_ItemReschedule_Bold { get; set; }
        public bool Font_ItemReschedule_Italic { get; set; }
        public bool Font_ItemReschedule_Underline { get; set; }
        public int Font_ItemReschedule_ForeColorArgb
        {
            get => Font_ItemReschedule_ForeColor.ToArgb();
            set => Font_ItemReschedule_ForeColor = Color.FromArgb(value);
        }
        public int Font_ItemReschedule_BackColorArgb
        {
            get => Font_ItemReschedule_BackColor.ToArgb();
            set => Font_ItemReschedule_BackColor = Color.FromArgb(value);
        }

        //Font Properties Short and Code
        [Column(TypeName = "nvarchar")]
        public string Font_ShortAndCode_FontName { get; set; }
        public float Font_ShortAndCode_Size { get; set; }
        public bool Font_ShortAndCode_Bold { get; set; }
        public bool Font_ShortAndCode_Italic { get; set; }
        public bool Font_ShortAndCode_Underline { get; set; }
        public int Font_ShortAndCode_ForeColorArgb
        {
            get => Font_ShortAndCode_ForeColor.ToArgb();
            set => Font_ShortAndCode_ForeColor = Color.FromArgb(value);
        }
        public int Font_ShortAndCode_BackColorArgb
        {
            get => Font_ShortAndCode_BackColor.ToArgb();
            set => Font_ShortAndCode_BackColor = Color.FromArgb(value);
        }

        //Font Properties Sub Item Short and Code
        [Column(TypeName = "nvarchar")]
        public string  Font_SubItem_ShortAndCode_FontName { get; set; }
        public float Font_SubItem_ShortAndCode_Size { get; set; }
        public bool Font_SubItem_ShortAndCode_Bold { get; set; }
        public bool Font_SubItem_ShortAndCode_Italic { get; set; }
        public bool Font_SubItem_ShortAndCode_Underline { get; set; }
        public int Font_SubItem_ShortAndCode_ForeColorArgb
        {
            get => Font_SubItem_ShortAndCode_ForeColor.ToArgb();
            set => Font_SubItem_ShortAndCode_ForeColor = Color.FromArgb(value);
        }
        public int Font_SubItem_ShortAndCode_BackColorArgb
        {
            get => Font_SubItem_ShortAndCode_BackColor.ToArgb();
            set => Font_SubItem_ShortAndCode_BackColor = Color.FromArgb(value);
        }

        //Font Properties Text and Header
        [Column(TypeName = "nvarchar")]
        public string Font_TextAndHeader_FontName { get; set; }
        /// <summary>
        /// Only this group stores an alignment, as an enum integer like the other enum settings.
        /// </summary>
        public Alignment Font_TextAndHeader_Alignment { get; set; }
        public float Font_TextAndHeader_Size { get; set; }

        //Font Properties Cover
        [Column(TypeName = "nvarchar")]
        public string Font_Cover_FontName { get; set; }

        //History Version Font
        public ReportItemFontUsage Font_ItemHistoryContent_ReportItemFontUsage { get; set; }
        public bool Font_ItemHistoryContent_Bold { get; set; }
        public bool Font_ItemHistoryContent_Underline { get; set; }
        public float Font_ItemHistoryContent_Size { get; set; }
        public bool Font_ItemHistoryContent_Italic { get; set; }

        /// <summary>
        /// The history group's ARGB pair follows the same conversion rules as the ToC pair,
        /// including the Color.Empty to transparent-black change on a round trip.
        /// </summary>
        public int Font_ItemHistoryContent_ForeColorArgb
        {
            get => Font_ItemHistoryContent_ForeColor.ToArgb();
            set => Font_ItemHistoryContent_ForeColor = Color.FromArgb(value);
        }
        public int Font_ItemHistoryContent_BackColorArgb
        {
            get => Font_ItemHistoryContent_BackColor.ToArgb();
            set => Font_ItemHistoryContent_BackColor = Color.FromArgb(value);
        }

        //Font Properties ParticipantMailingList
        [Column(TypeName = "nvarchar")]
        public string Font_ParticipantMailing_FontName { get; set; }
        public float Font_ParticipantMailing_Size { get; set; }

        //Font Properties Schedule Due
        public bool Font_ScheduleDue_Bold { get; set; }
        public int Font_ScheduleDue_ForeColorArgb
        {
            get => Font_ScheduleDue_ForeColor.ToArgb();
            set => Font_ScheduleDue_ForeColor = Color.FromArgb(value);
        }
        public int Font_ScheduleDue_BackColorArgb
        {
            get => Font_ScheduleDue_BackColor.ToArgb(); 
            set => Font_ScheduleDue_BackColor = Color.FromArgb(value);
        }

        //Font Properties Schedule Not Due
        public bool Font_ScheduleNotDue_Bold { get; set; }
        public int Font_ScheduleNotDue_ForeColorArgb
        {
            get => Font_ScheduleNotDue_ForeColor.ToArgb();
            set => Font_ScheduleNotDue_ForeColor = Color.FromArgb(value);
        }
        public int Font_ScheduleNotDue_BackColorArgb
        {
            get => Font_ScheduleNotDue_BackColor.ToArgb();
            set => Font_ScheduleNotDue_BackColor = Color.FromArgb(value);
        }

        //Font Properties Schedule OverDUe
        public bool Font_ScheduleOverDue_Bold { get; set; }
        public int Font_ScheduleOverDue_ForeColorArgb
        {
            get => Font_ScheduleOverDue_ForeColor.ToArgb();
            set => Font_ScheduleOverDue_ForeColor = Color.FromArgb(value);
        }
        public int Font_ScheduleOverDue_BackColorArgb
        {
            get => Font_ScheduleOverDue_BackColor.ToArgb();  
            set => Font_ScheduleOverDue_BackColor = Color.FromArgb(value);
        }

        public bool ApplyNewStyleToCompleted { get; set; }
        public bool ApplyNewStyleToComment { get; set; }
        public bool ApplyNewStyleToFreeText { get; set; }

        public bool ApplyNewStyleToItemVersion { get; set; }

        public bool RecognizeCoverPageAsSection { get; set; }

        public bool PrintRootCreationDateInShort { get; set; }

        /// <summary>
        /// Persisted as its enum integer and copied by DeepCopy like the other layout enums.
        /// </summary>
        public ImageLayoutSetting DefaultReportItemImagesPerRow { get; set; }

        public bool ReverseReportItemEntriesSequence { get; set; }

        /// <summary>
        /// Stored as the enum's integer. Because the type has three members by name, this differs
        /// from the plain bool switches in this class.
        /// </summary>
        public AlwaysNeverAskeverytime RenumerateItemsByChapterOnPrint { get; set; }

        public AlwaysNeverReportItemDefined CrossThroughInvolvedDateTimeBlock { get; set; }

        #region Not Mapped Properties

        /// <summary>
        /// ModelBase's ID is satisfied by returning the shared primary key. Code working on the
        /// base type therefore sees the same value as ReportCollectionSettingID, including 0 on an
        /// unsaved copy.
        /// </summary>
        [NotMapped]
        public override int ID => ReportCollectionSettingID;

        /// <summary>
        /// The value is recomputed from DateFormatForColumns on every read, and nothing is cached.
        /// Changes to the stored pattern show up immediately.
        /// </summary>
        [NotMapped]
        public string DateFormatForColumns_Formatted
        {
            get
            {
                string lString = string.Empty;
                // When the stored format is missing or contains '[', the result is always an empty
                // string, so callers get no format at all rather than a partial one. Otherwise every
                // lowercase 'm' becomes 'M', so "dd.mm.yyyy" yields "dd.MM.yyyy" for .NET date
                // formatting, where 'M' is the month.
                if (DateFormatForColumns?.Contains("[") == false)
                {
                    // An empty stored pattern also passes the check, since it contains no '['.
                    // Replace then returns an empty string, giving the same result as the null
                    // case.
                    lString = DateFormatForColumns.Replace('m', 'M');
                }

                return lString;
            }
        }

        /// <summary>
        /// The Color properties in this region are the in-memory side of the ARGB columns above.
        /// The ARGB getters read them and the ARGB setters overwrite them, so a loaded row fills
        /// them through those setters.
        /// </summary>
        [NotMapped]
        public Color Font_ToC_ForeColor { get; set; }

        [NotMapped]
        public Color Font_ToC_BackColor { get; set; }

        [NotMapped]
        public Color Font_NewItemContent_ForeColor { get; set; }

        [NotMapped]
        public Color Font_NewItemContent_BackColor { get; set; }

        [NotMapped]
        public Color Font_ClosedItem_ForeColor { get; set; }

        [NotMapped]
        public Color Font_ClosedItem_BackColor { get; set; }

        [NotMapped]
        public Color Font_ItemReschedule_ForeColor { get; set; }

        [NotMapped]
        public Color Font_ItemReschedule_BackColor { get; set; }

        [NotMapped]
        public Color Font_ShortAndCode_ForeColor { get; set; }

        [NotMapped]
        public Color Font_ShortAndCode_BackColor { get; set; }

        [NotMapped]
        public Color Font_SubItem_ShortAndCode_ForeColor { get; set; }

        [NotMapped]
        public Color Font_SubItem_ShortAndCode_BackColor { get; set; }

        /// <summary>
        /// For the history group, the back color is declared before the fore color, unlike the
        /// other pairs. Only declaration order differs; the mapping goes through the ARGB
        /// properties as for the others.
        /// </summary>
        [NotMapped]
        public Color Font_ItemHistoryContent_BackColor { get; set; }

        [NotMapped]
        public Color Font_ItemHistoryContent_ForeColor { get; set; }

        [NotMapped]
        public Color Font_ScheduleDue_ForeColor { get; set; }

        [NotMapped]
        public Color Font_ScheduleDue_BackColor { get; set; }

        [NotMapped]
        public Color Font_ScheduleNotDue_ForeColor { get; set; }

        [NotMapped]
        public Color Font_ScheduleNotDue_BackColor { get; set; }

        [NotMapped]
        public Color Font_ScheduleOverDue_ForeColor { get; set; }

        [NotMapped]
        public Color Font_ScheduleOverDue_BackColor { get; set; }

        /// <summary>
        /// The Prepare values are runtime-only and nullable, so each can be left unset as well as
        /// true or false. None of them is stored or carried over by DeepCopy.
        /// </summary>
        [NotMapped]
        public bool? Prepare_PrintOnlyOpenItems { get; set; }

        [NotMapped]
        public bool? Prepare_IgnoreDoNotPrintHistory { get; set; }

        [NotMapped]
        public bool? Prepare_IgnoreDoNotPrintItem { get; set; }

        [NotMapped]
        public int? Prepare_SpacingAfterItems { get; set; }

        [NotMapped]
        public bool Prepare_SpacingEditable { get; set; }

        [NotMapped]
        public string CreatorName;

        /// <summary>
        /// The Reporting and KeepPageBreak fields are runtime-only booleans that start false.
        /// DeepCopy does not set them.
        /// </summary>
        [NotMapped]
        public bool Reporting_StartItemsOnCover;

        [NotMapped]
        public bool Reporting_NewPageForEachCollection;

        [NotMapped]
        public bool KeepPageBreakBeforeCoverToC;

        /// <summary>
        /// These nullable per-report flags are NotMapped and start null on each instance, including
        /// copies.
        /// </summary>
        [NotMapped]
        public bool? PrintInternalNote_ForReport { get; set; }

        [NotMapped]
        public bool? PrintFreeText_ForReport { get; set; }

        /// <summary>
        /// This is the cache behind CultureInfoForPrinting. It starts null and is set on the first
        /// read. Nothing in this class clears it, so it lives as long as the instance.
        /// </summary>
        [NotMapped]
        private CultureInfo _cultureInfoForPrinting;

        /// <summary>
        /// A runtime flag that starts false and is not persisted or copied.
        /// </summary>
        [NotMapped]
        public bool AnyElementsForToC { get; set; }

        /// <summary>
        /// The list is null until assigned, because no initializer creates it. Callers must create
        /// it before adding entries.
        /// </summary>
        [NotMapped] 
        public List<Tuple<int, AttachmentType>> EMailAttachmentTypeList;

        [NotMapped] 
        public bool AddFilteredByUserAutomaticTextblock { get; set; }

        #endregion
        #endregion Not Mapped Properties

        #region Methods

        #region Methodes for handling Print Options

        /// <summary>
        /// The culture is built on first access from PrintLanguage and then returned from the
        /// cache. Example: with PrintLanguage German, the first read creates CultureInfo("de"). If
        /// PrintLanguage is then set to English, later reads still return the "de" culture. A new
        /// instance, such as one from DeepCopy, starts with an empty cache.
        /// </summary>
        [NotMapped]
        public CultureInfo CultureInfoForPrinting
        {
            get
            {
                if (_cultureInfoForPrinting == null)
                {
                    // Each listed language maps to a two-letter neutral culture name, so
                    // region-specific formats are not chosen here.
                    switch (PrintLanguage)
                    {
                        case PrintLanguage.German:
                            _cultureInfoForPrinting = new CultureInfo("de");
                            break;
                        case PrintLanguage.English:
                            _cultureInfoForPrinting = new CultureInfo("en");
                            break;
                        case PrintLanguage.Italian:
                            _cultureInfoForPrinting = new CultureInfo("it");
                            break;
                        case PrintLanguage.French:
                            _cultureInfoForPrinting = new CultureInfo("fr");
                            break;
                        // Any PrintLanguage value not listed above, including undefined integers
                        // read from the database, falls back to English.
                        default:
                            _cultureInfoForPrinting = new CultureInfo("en");
                            break;
                    }
                }

                return _cultureInfoForPrinting;
            }
        }

        #endregion
        /// <summary>
        /// Returns a new instance that is not added to or attached by aContext; saving it, and
        /// setting its key and owning ReportCollection, is left to the caller. The Entities context
        /// is used only for one read. aEnvironment supplies the user id for the audit fields and
        /// the logger used on failure.
        /// </summary>
        public static ReportCollectionSetting DeepCopy(CurrentUserEnvironment aEnvironment, Entities aContext, int aCollectionSettingId)
        {
            try
            {
                // The result is created before the lookup, so a missing id still returns an
                // instance. In that case every setting keeps its type default, and the audit
                // fields and SortingNumber are not set.
                ReportCollectionSetting lNew = new ReportCollectionSetting();

                // AsNoTracking loads the source without registering it in the context's change
                // tracker. Reading it therefore adds no tracked entity that a later SaveChanges on
                // aContext would treat as loaded. Because the filter is on the key, at most one
                // row matches.
                ReportCollectionSetting lOld = aContext.ReportCollectionSettings.AsNoTracking().FirstOrDefault(s => s.ReportCollectionSettingID == aCollectionSettingId);
                if (lOld != null)
                {
                    // ReportCollectionSettingID and the ReportCollection navigation are
                    // deliberately absent from the copy list. The new instance keeps key 0 and no
                    // owner, so it does not collide with the source's shared key.
                    lNew.PrintAuthorAddressOnCover = lOld.PrintAuthorAddressOnCover;
                    lNew.PrintCompanyNameOnEachPage = lOld.PrintCompanyNameOnEachPage;
                    lNew.PrintProjectShortOnCover = lOld.PrintProjectShortOnCover;
                    lNew.PrintProjectDescriptionOnCover = lOld.PrintProjectDescriptionOnCover;
                    // The obsolete flag is copied like the rest, so a copy keeps whatever value
                    // the source row stored.
                    lNew.PrintFilterSettings = lOld.PrintFilterSettings;
                    lNew.SalutationForGartetix7Participants = lOld.SalutationForGartetix7Participants;
                    lNew.SalutationForGartetix7Involved = lOld.SalutationForGartetix7Involved;
                    lNew.PrintNoLineBetweenFooterAndGartetixLicence = lOld.PrintNoLineBetweenFooterAndGartetixLicence;
                    lNew.ApplyScheduleColorFor_OneTimeInfo = lOld.ApplyScheduleColorFor_OneTimeInfo;
                    lNew.ApplyScheduleColorFor_PermanentInfo = lOld.ApplyScheduleColorFor_PermanentInfo;
                    lNew.ApplyScheduleColorFor_Open = lOld.ApplyScheduleColorFor_Open;
                    lNew.ApplyScheduleColorFor_InProgress = lOld.ApplyScheduleColorFor_InProgress;
                    lNew.ApplyScheduleColorFor_Completed = lOld.ApplyScheduleColorFor_Completed;
                    lNew.ApplyScheduleColorFor_PermanentTemplate = lOld.ApplyScheduleColorFor_PermanentTemplate;
                    lNew.ApplyScheduleColorFor_CurrentItems = lOld.ApplyScheduleColorFor_CurrentItems;
                    lNew.ApplyScheduleColorFor_HistoryItems = lOld.ApplyScheduleColorFor_HistoryItems;
                    lNew.ApplyScheduleColorFor_RelationDate = lOld.ApplyScheduleColorFor_RelationDate;
                    lNew.DeadLineDate = lOld.DeadLineDate;
                    lNew.PageNumberPosition = lOld.PageNumberPosition;
                    lNew.PrintAttachments = lOld.PrintAttachments;
                    lNew.OnlyPrintItemsWithContent = lOld.OnlyPrintItemsWithContent;
                    lNew.PrintOnlyItemShort = lOld.PrintOnlyItemShort;
                    lNew.DoNotPrintItemContent = lOld.DoNotPrintItemContent;
                    lNew.DoNotPrintItemShort = lOld.DoNotPrintItemShort;
                    lNew.PrintItemStatusLabel_OneTimeInfo = lOld.PrintItemStatusLabel_OneTimeInfo;
                    lNew.PrintItemStatusLabel_PermanentInfo = lOld.PrintItemStatusLabel_PermanentInfo;
                    lNew.PrintItemStatusLabel_Open = lOld.PrintItemStatusLabel_Open;
                    lNew.PrintItemStatusLabel_InProgress = lOld.PrintItemStatusLabel_InProgress;
                    lNew.PrintItemStatusLabel_Closed = lOld.PrintItemStatusLabel_Closed;
                    lNew.PrintItemStatusLabel_Canceled = lOld.PrintItemStatusLabel_Canceled;
                    lNew.PrintItemStatusLabel_Deferred = lOld.PrintItemStatusLabel_Deferred;
                    lNew.PrintItemStatusLabel_Resubmission = lOld.PrintItemStatusLabel_Resubmission;
                    lNew.PrintItemStatusLabel_PermanentTemplate = lOld.PrintItemStatusLabel_PermanentTemplate;
                    lNew.PrintReportStatusLabel_Draft = lOld.PrintReportStatusLabel_Draft;
                    lNew.PrintReportStatusLabel_DraftGerman = lOld.PrintReportStatusLabel_DraftGerman;
                    lNew.PrintReportStatusLabel_Concept = lOld.PrintReportStatusLabel_Concept;
                    lNew.PrintReportStatusLabel_Clearance = lOld.PrintReportStatusLabel_Clearance;
                    lNew.PrintReportStatusLabel_WorkingBasis = lOld.PrintReportStatusLabel_WorkingBasis;
                    lNew.PrintReportStatusLabel_Rework = lOld.PrintReportStatusLabel_Rework;
                    lNew.PrintReportStatusLabel_Sent = lOld.PrintReportStatusLabel_Sent;
                    lNew.PrintReportStatusLabel_ComplementAndAdjustment = lOld.PrintReportStatusLabel_ComplementAndAdjustment;
                    lNew.PrintReportStatusLabel_Revision = lOld.PrintReportStatusLabel_Revision;
                    lNew.PrintReportStatusLabel_Revision1 = lOld.PrintReportStatusLabel_Revision1;
                    lNew.PrintReportStatusLabel_Revision2 = lOld.PrintReportStatusLabel_Revision2;
                    lNew.PrintReportStatusLabel_Final = lOld.PrintReportStatusLabel_Final;
                    lNew.PrintItemStatusPermanentInfoAsOneTimeInfo = lOld.PrintItemStatusPermanentInfoAsOneTimeInfo;
                    lNew.HighlightNewInvolved = lOld.HighlightNewInvolved;
                    lNew.PrintFooterOnlyOnFirstPage = lOld.PrintFooterOnlyOnFirstPage;
                    lNew.HyphenationActive = lOld.HyphenationActive;
                    lNew.PrintNoProjectInHeader = lOld.PrintNoProjectInHeader;
                    lNew.PrintParticipantMailingListAtEndOfProtocol = lOld.PrintParticipantMailingListAtEndOfProtocol;
                    // String settings are assigned by reference. Since .NET strings are immutable,
                    // the copy cannot be changed through the source.
                    lNew.PrintTitleForFreeText = lOld.PrintTitleForFreeText;
                    lNew.PrintTitleForProjectShort = lOld.PrintTitleForProjectShort;
                    lNew.PrintTitleForProjectLong = lOld.PrintTitleForProjectLong;
                    lNew.PrintTitleForAttachements = lOld.PrintTitleForAttachements;
                    lNew.ChapterLinePrintSetting = lOld.ChapterLinePrintSetting;
                    lNew.DefaultReportDateTime = lOld.DefaultReportDateTime;
                    lNew.DefaultReportItemClosedDateTime = lOld.DefaultReportItemClosedDateTime;
                    lNew.WhiteSpacePrintingOptionForItems = lOld.WhiteSpacePrintingOptionForItems;
                    lNew.PageBreakAfterProjectImage = lOld.PageBreakAfterProjectImage;
                    lNew.PageBreakAfterTOC = lOld.PageBreakAfterTOC;
                    lNew.DoNotPrintProjectImage = lOld.DoNotPrintProjectImage;
                    lNew.PunchHolesOnLeftEdge = lOld.PunchHolesOnLeftEdge;
                    lNew.PrintHeaderRepeatedlyOnEachSide = lOld.PrintHeaderRepeatedlyOnEachSide;
                    lNew.PrintLicenceBelowFooter = lOld.PrintLicenceBelowFooter;
                    lNew.ChapterListAtTheBeginning = lOld.ChapterListAtTheBeginning;
                    lNew.ItemListAtTheBeginning = lOld.ItemListAtTheBeginning;
                    lNew.ItemsWithContentPrintedBold = lOld.ItemsWithContentPrintedBold;
                    lNew.PrintChapterWithoutContent = lOld.PrintChapterWithoutContent;
                    lNew.DoNotPrintChapterTitle = lOld.DoNotPrintChapterTitle;
                    lNew.StartNewPageForEachChapter = lOld.StartNewPageForEachChapter;
                    lNew.ItemSortingForReport = lOld.ItemSortingForReport;
                    lNew.IncludeAllPreviousItems = lOld.IncludeAllPreviousItems;
                    lNew.PrintOnlyItemsWithContentOrDifferencesInInvolvedEmployees = lOld.PrintOnlyItemsWithContentOrDifferencesInInvolvedEmployees;
                    lNew.IfPermanentInfoPrintOnlyLastEntry = lOld.IfPermanentInfoPrintOnlyLastEntry;
                    lNew.PrintSettingsForItemContent = lOld.PrintSettingsForItemContent;
                    lNew.N_entriesForPrintSettingsForItemContent = lOld.N_entriesForPrintSettingsForItemContent;
                    lNew.StartPrintingItemsOnCover = lOld.StartPrintingItemsOnCover;
                    lNew.PrintItemFreeText = lOld.PrintItemFreeText;
                    lNew.PrintAttributes = lOld.PrintAttributes;
                    lNew.SpaceBetweenItemsInMM = lOld.SpaceBetweenItemsInMM;
                    lNew.SpaceToNextItemInMM = lOld.SpaceToNextItemInMM;
                    lNew.SpaceToLineBeneathItemInMM = lOld.SpaceToLineBeneathItemInMM;
                    lNew.NoLineBetweenItems = lOld.NoLineBetweenItems;
                    lNew.UseOptionalPDFPrinting = lOld.UseOptionalPDFPrinting;
                    // Only the raw pattern is copied. The copy's DateFormatForColumns_Formatted is
                    // derived from it on each read, exactly as for the source.
                    lNew.DateFormatForColumns = lOld.DateFormatForColumns;
                    lNew.InvolvedPrintUseItem = lOld.InvolvedPrintUseItem;
                    lNew.InvolvedPrintCompany = lOld.InvolvedPrintCompany;
                    lNew.InvolvedPrintEmployee = lOld.InvolvedPrintEmployee;
                    lNew.InvolvedPrintFunction = lOld.InvolvedPrintFunction;
                    lNew.InvolvedPrintAbbreviation = lOld.InvolvedPrintAbbreviation;
                    lNew.HyphenationFactor = lOld.HyphenationFactor;
                    lNew.UseShortOrLongForInvolved = lOld.UseShortOrLongForInvolved;
                    lNew.NumberOfDigitsForReportCode = lOld.NumberOfDigitsForReportCode;
                    lNew.NumberOfDigitsForReportItemCode = lOld.NumberOfDigitsForReportItemCode;
                    lNew.NumberOfDigitsForSubReportItemCode = lOld.NumberOfDigitsForSubReportItemCode;
                    lNew.PrintDateOfReportForEachItem = lOld.PrintDateOfReportForEachItem;
                    lNew.ItemCodeDesignForReport = lOld.ItemCodeDesignForReport;
                    lNew.HighlightNewContentEvenIfItsTheFirstReport = lOld.HighlightNewContentEvenIfItsTheFirstReport;
                    lNew.ResponsibilitySign = lOld.ResponsibilitySign;
                    // Copying PrintLanguage while the new instance's culture cache is still empty
                    // means CultureInfoForPrinting on the copy is built from this copied value.
                    lNew.PrintLanguage = lOld.PrintLanguage;
                    lNew.ShowReportItemEditorWidthByTemplateSetting = lOld.ShowReportItemEditorWidthByTemplateSetting;
                    lNew.LayoutForFooterPageCount = lOld.LayoutForFooterPageCount;
                    lNew.PrintReportItemImageCodes = lOld.PrintReportItemImageCodes;
                    lNew.PrintToCForReportItemImages = lOld.PrintToCForReportItemImages;
                    lNew.PrintToCForReportItemDocuments = lOld.PrintToCForReportItemDocuments;
                    lNew.Font_ToC_FontName = lOld.Font_ToC_FontName;
                    lNew.Font_ToC_Size = lOld.Font_ToC_Size;
                    lNew.Font_ToC_Bold = lOld.Font_ToC_Bold;
                    lNew.Font_ToC_Italic = lOld.Font_ToC_Italic;
                    lNew.Font_ToC_Underline = lOld.Font_ToC_Underline;
                    // Colors are copied through their ARGB ints: the source getter calls ToArgb
                    // and the target setter calls Color.FromArgb. Example: a source back color of
                    // Color.Empty is read as 0 and arrives as transparent black, and Color.Red
                    // arrives as an unnamed color equal in ARGB to -65536.
                    lNew.Font_ToC_ForeColorArgb = lOld.Font_ToC_ForeColorArgb;
                    lNew.Font_ToC_BackColorArgb = lOld.Font_ToC_BackColorArgb; ;
                    lNew.AgendaDefaultHeadline = lOld.AgendaDefaultHeadline;
                    lNew.AgendaDefaultSuggestionList_CreateWithChapters = lOld.AgendaDefaultSuggestionList_CreateWithChapters;
                    lNew.AgendaDefaultSuggestionList_CreateWithReportItems = lOld.AgendaDefaultSuggestionList_CreateWithReportItems;
                    lNew.AgendaDefaultSuggestionList_CreateWithInvolved = lOld.AgendaDefaultSuggestionList_CreateWithInvolved;
                    // All template links are copied as foreign-key ids, including both the
                    // underscore-named ids and the ids that have navigations.
                    lNew.Template_ReportID = lOld.Template_ReportID;
                    lNew.Template_ParticipantsID = lOld.Template_ParticipantsID;
                    lNew.Template_ColumnWidthID = lOld.Template_ColumnWidthID;
                    lNew.Template_ChapterHeaderID = lOld.Template_ChapterHeaderID;
                    lNew.TemplateHeaderFooterID = lOld.TemplateHeaderFooterID;
                    lNew.TemplateReportCoreDataID = lOld.TemplateReportCoreDataID;
                    lNew.TemplateParticipantsID = lOld.TemplateParticipantsID;
                    lNew.TemplateReportItemChainsID = lOld.TemplateReportItemChainsID;
                    lNew.TemplateChapterID = lOld.TemplateChapterID;
                    // TemplateChapter is the only template navigation assigned on the copy. It
                    // receives whatever the untracked source holds there. The HeaderFooter,
                    // ReportCoreData, Participants and ReportItemChains navigations stay null and
                    // are represented only by their copied ids.
                    lNew.TemplateChapter = lOld.TemplateChapter;
                    lNew.Font_NewItemContent_ReportItemFontUsage = lOld.Font_NewItemContent_ReportItemFontUsage;
                    lNew.Font_NewItemContent_Italic = lOld.Font_NewItemContent_Italic;
                    lNew.Font_NewItemContent_Bold = lOld.Font_NewItemContent_Bold;
                    lNew.Font_NewItemContent_Underline = lOld.Font_NewItemContent_Underline;
                    lNew.Font_NewItemContent_Size = lOld.Font_NewItemContent_Size;
                    lNew.Font_NewItemContent_ForeColorArgb = lOld.Font_NewItemContent_ForeColorArgb;
                    lNew.Font_NewItemContent_BackColorArgb = lOld.Font_NewItemContent_BackColorArgb;
                    lNew.Font_ClosedItem_ReportItemFontUsage = lOld.Font_ClosedItem_ReportItemFontUsage;
                    lNew.Font_ClosedItem_Italic = lOld.Font_ClosedItem_Italic;
                    lNew.Font_ClosedItem_Bold = lOld.Font_ClosedItem_Bold;
                    lNew.Font_ClosedItem_Underline = lOld.Font_ClosedItem_Underline;
                    lNew.Font_ClosedItem_Size = lOld.Font_ClosedItem_Size;
                    lNew.Font_ClosedItem_ForeColorArgb = lOld.Font_ClosedItem_ForeColorArgb;
                    lNew.Font_ClosedItem_BackColorArgb = lOld.Font_ClosedItem_BackColorArgb;
                    lNew.Font_ItemReschedule_FontName = lOld.Font_ItemReschedule_FontName;
                    lNew.Font_ItemReschedule_Size = lOld.Font_ItemReschedule_Size;
                    lNew.Font_ItemReschedule_Bold = lOld.Font_ItemReschedule_Bold;
                    lNew.Font_ItemReschedule_Italic = lOld.Font_ItemReschedule_Italic;
                    lNew.Font_ItemReschedule_Underline = lOld.Font_ItemReschedule_Underline;
                    lNew.Font_ItemReschedule_ForeColorArgb = lOld.Font_ItemReschedule_ForeColorArgb;
                    lNew.Font_ItemReschedule_BackColorArgb = lOld.Font_ItemReschedule_BackColorArgb;
                    lNew.Font_ShortAndCode_FontName = lOld.Font_ShortAndCode_FontName;
                    lNew.Font_ShortAndCode_Size = lOld.Font_ShortAndCode_Size;
                    lNew.Font_ShortAndCode_Bold = lOld.Font_ShortAndCode_Bold;
                    lNew.Font_ShortAndCode_Italic = lOld.Font_ShortAndCode_Italic;
                    lNew.Font_ShortAndCode_Underline = lOld.Font_ShortAndCode_Underline;
                    lNew.Font_ShortAndCode_ForeColorArgb = lOld.Font_ShortAndCode_ForeColorArgb;
                    lNew.Font_ShortAndCode_BackColorArgb = lOld.Font_ShortAndCode_BackColorArgb;
                    lNew.Font_SubItem_ShortAndCode_FontName = lOld.Font_SubItem_ShortAndCode_FontName;
                    lNew.Font_SubItem_ShortAndCode_Size = lOld.Font_SubItem_ShortAndCode_Size;
                    lNew.Font_SubItem_ShortAndCode_Bold = lOld.Font_SubItem_ShortAndCode_Bold;
                    lNew.Font_SubItem_ShortAndCode_Italic = lOld.Font_SubItem_ShortAndCode_Italic;
                    lNew.Font_SubItem_ShortAndCode_Underline = lOld.Font_SubItem_ShortAndCode_Underline;
                    lNew.Font_SubItem_ShortAndCode_ForeColorArgb = lOld.Font_SubItem_ShortAndCode_ForeColorArgb;
                    lNew.Font_SubItem_ShortAndCode_BackColorArgb = lOld.Font_SubItem_ShortAndCode_BackColorArgb;
                    lNew.Font_TextAndHeader_FontName = lOld.Font_TextAndHeader_FontName;
                    lNew.Font_TextAndHeader_Alignment = lOld.Font_TextAndHeader_Alignment;
                    lNew.Font_TextAndHeader_Size = lOld.Font_TextAndHeader_Size;
                    lNew.Font_Cover_FontName = lOld.Font_Cover_FontName;
                    // The history group is copied field by field like the others. Its ARGB pair
                    // goes through the same ToArgb and FromArgb conversion as the ToC colors.
                    lNew.Font_ItemHistoryContent_ReportItemFontUsage = lOld.Font_ItemHistoryContent_ReportItemFontUsage;
                    lNew.Font_ItemHistoryContent_Bold = lOld.Font_ItemHistoryContent_Bold;
                    lNew.Font_ItemHistoryContent_Underline = lOld.Font_ItemHistoryContent_Underline;
                    lNew.Font_ItemHistoryContent_Size = lOld.Font_ItemHistoryContent_Size;
                    lNew.Font_ItemHistoryContent_Italic = lOld.Font_ItemHistoryContent_Italic;
                    lNew.Font_ItemHistoryContent_ForeColorArgb = lOld.Font_ItemHistoryContent_ForeColorArgb;
                    lNew.Font_ItemHistoryContent_BackColorArgb = lOld.Font_ItemHistoryContent_BackColorArgb;
                    lNew.Font_ParticipantMailing_FontName = lOld.Font_ParticipantMailing_FontName;
                    lNew.Font_ParticipantMailing_Size = lOld.Font_ParticipantMailing_Size;
                    lNew.Font_ScheduleDue_Bold = lOld.Font_ScheduleDue_Bold;
                    lNew.Font_ScheduleDue_ForeColorArgb = lOld.Font_ScheduleDue_ForeColorArgb;
                    lNew.Font_ScheduleDue_BackColorArgb = lOld.Font_ScheduleDue_BackColorArgb;
                    lNew.Font_ScheduleNotDue_Bold = lOld.Font_ScheduleNotDue_Bold;
                    lNew.Font_ScheduleNotDue_ForeColorArgb = lOld.Font_ScheduleNotDue_ForeColorArgb;
                    lNew.Font_ScheduleNotDue_BackColorArgb = lOld.Font_ScheduleNotDue_BackColorArgb;
                    lNew.Font_ScheduleOverDue_Bold = lOld.Font_ScheduleOverDue_Bold;
                    lNew.Font_ScheduleOverDue_ForeColorArgb = lOld.Font_ScheduleOverDue_ForeColorArgb;
                    lNew.Font_ScheduleOverDue_BackColorArgb = lOld.Font_ScheduleOverDue_BackColorArgb;
                    lNew.ApplyNewStyleToCompleted = lOld.ApplyNewStyleToCompleted;
                    lNew.ApplyNewStyleToComment = lOld.ApplyNewStyleToComment;
                    lNew.ApplyNewStyleToFreeText = lOld.ApplyNewStyleToFreeText;
                    lNew.ApplyNewStyleToItemVersion = lOld.ApplyNewStyleToItemVersion;
                    lNew.RecognizeCoverPageAsSection = lOld.RecognizeCoverPageAsSection;
                    lNew.PrintRootCreationDateInShort = lOld.PrintRootCreationDateInShort;
                    lNew.DefaultReportItemImagesPerRow = lOld.DefaultReportItemImagesPerRow;
                    lNew.ReverseReportItemEntriesSequence = lOld.ReverseReportItemEntriesSequence;
                    lNew.RenumerateItemsByChapterOnPrint = lOld.RenumerateItemsByChapterOnPrint;
                    lNew.CrossThroughInvolvedDateTimeBlock = lOld.CrossThroughInvolvedDateTimeBlock;
                    // SortingNumber and the audit fields below are not declared in this class, so
                    // they come from ModelBase. SortingNumber is copied from the source, while the
                    // audit values are freshly stamped.
                    lNew.SortingNumber = lOld.SortingNumber;
                    // Creation and modification are both set to local DateTime.Now by two separate
                    // calls, so the two stamps may differ by a few ticks. Neither stamp is copied
                    // from the source row.
                    lNew.CreationDate = DateTime.Now;
                    // Both the creator and the last modifier become the user from aEnvironment,
                    // not the source row's creator.
                    lNew.CreatedByID = aEnvironment.CurrentUserId;
                    lNew.LastModifiedDate = DateTime.Now;
                    lNew.LastModifiedByID = aEnvironment.CurrentUserId;
                }
                // The instance is returned with its Not Mapped runtime values at their defaults.
                // Prepare, Reporting, CreatorName, EMailAttachmentTypeList and the culture cache
                // are not copied, although the Color properties are filled through the ARGB
                // setters.
                return lNew;
            }
            catch (Exception)
            {
                // The log entry names the method and the requested id and passes null for its last
                // argument. The bare throw then rethrows the original exception with its stack
                // trace, so callers still see the failure.
                aEnvironment.Log(ErrorLogLevel.Error, "ReportCollectionSetting.DeepCopy", $"Error while generating deep copy for ReportCollectionSetting: {aCollectionSettingId}", null);
                throw;
            }
        }

        #endregion
    }
}
