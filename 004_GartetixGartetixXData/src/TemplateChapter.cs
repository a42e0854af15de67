/*
 * Stores a template chapter whose sub-chapter fonts are kept in one string column and exposed as a
 * PmFont array through PmFont's conversion methods. Each read of SubChapterStyles parses the
 * stored string again. Changes to the array only last once they are converted back through
 * SetSubChapterStyles.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data
{
    public class TemplateChapter : TemplateXBase
    {
        #region Fields
        private ICollection<ReportCollectionSetting> _reportCollectionsSetting;
        #endregion Fields

        #region Properties

        #region Primary and Foreign Keys
        [Key]
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.Identity)]
        public int TemplateChapterID { get; set; }
        [NotMapped]
        public override int ID { get { return TemplateChapterID; } }

        [InverseProperty("TemplateChapter")]
        public virtual ICollection<ReportCollectionSetting> ReportCollectionSettings
        {
            // Creates an empty HashSet on the first read, so callers can add to the collection
            // without checking for null.
            get { return _reportCollectionsSetting ?? (_reportCollectionsSetting = new HashSet<ReportCollectionSetting>()); }
            set { _reportCollectionsSetting = value; }
        }
        #endregion Primary and Foreign Keys

        [Column(TypeName = "nvarchar")]
        public string SubChapterStylesAsString { get; set; }

        [NotMapped]
        public PmFont[] SubChapterStyles
        {
            get
            {
                // A null, empty or whitespace string gives null rather than an empty array.
                if(!String.IsNullOrWhiteSpace(this.SubChapterStylesAsString))
                {
                    return PmFont.ConvertStringToModels(this.SubChapterStylesAsString);
                }
                else
                {
                    return null;
                }
            }
        }
        #endregion Properties

        #region Methodes

        /// <summary>
        /// Replaces element 0, the default style, and writes the whole array back into the string
        /// column. This needs stored styles with at least one element, because SubChapterStyles
        /// returns null when the string is blank.
        /// </summary>
        public void SetNewDefaultStyle(PmFont aPmFont)
        {
            PmFont[] _styles = this.SubChapterStyles;
            // replace existing default font with new one
            _styles[0] = aPmFont;
            this.SetSubChapterStyles(_styles);
        }

        public void SetSubChapterStyles(PmFont[] aPmFonts)
        {
            this.SubChapterStylesAsString = PmFont.ConvertModelsToString(aPmFonts);
        }
        #endregion Methodes
    }
}
