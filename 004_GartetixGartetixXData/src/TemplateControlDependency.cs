/*
 * Stores a layout rule between two template controls, named by the Dependant and Dependee strings.
 * It carries optional width limits, a distance and a dependency type, and belongs to one
 * TemplateReportCoreData record, a reference that Dispose clears.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data
{
    public class TemplateControlDependency : ModelBase
    {
        #region Properties

        #region Primary and Foreign Keys

        [Key]
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.Identity)]
        public int TemplateControlDependencyID { get; set; }
        [NotMapped]
        public override int ID { get { return TemplateControlDependencyID; } }

        [Column(TypeName = "nvarchar")]
        public string Dependant { get; set; }

        [Column(TypeName = "nvarchar")]
        public string Dependee { get; set; }

        /// <summary>
        /// Optional layout values; null means no value was given.
        /// </summary>
        public float? MinWidth { get; set; }

        public float? MaxWidth { get; set; }

        public float? Distance { get; set; }

        public Gartetix7TemplateControlDependencyType DependancyType { get; set; }

        #region Realtions
        /// <summary>
        /// Required owner key; being non-nullable, every dependency belongs to one
        /// TemplateReportCoreData.
        /// </summary>
        public int TemplateReportCoreDataID { get; set; }
        [ForeignKey("TemplateReportCoreDataID")]
        public TemplateReportCoreData TemplateReportCoreData { get; set; }
        #endregion Relations

        #endregion Primary and Foreign keys

        #endregion Properties

        #region fields
        /// <summary>
        /// Set by Dispose(bool) so that later calls return at once. Being internal, other code in
        /// the assembly can read or change it.
        /// </summary>
        internal bool _disposed;
        #endregion Fields

        #region Methods
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Drops the reference to the owning TemplateReportCoreData and marks the object as
        /// disposed. This happens whatever value disposing has, and a second call does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this._disposed)
            {
                return;
            }
            this.TemplateReportCoreData = null;
            this._disposed = true;
        }
        #endregion Methods
    }
}
