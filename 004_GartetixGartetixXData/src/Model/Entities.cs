/*
 * Acts as the Entity Framework 6 context for the whole model. It exposes sets for users and
 * settings, the project and report structure, stored binaries and text blocks, the address book
 * and templates. CommitAndDispose ends a transaction, such as one begun with
 * Database.BeginTransaction, and always releases it. DetachAll empties the change tracker, either
 * fully or only of unchanged rows. OnModelCreating adds two many-to-many relations that the
 * attributes on the entity classes do not set up.
 */
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// GartetixX (domain) data context. The database provider comes from the connection (string)
    /// the application configures; nothing here names one.
    /// </summary>
    public class Entities : DbContext
    {
        /// <summary>
        /// Context on a connection string or on "name=..." of a configured one.
        /// </summary>
        public Entities(string aNameOrConnectionString) : base(aNameOrConnectionString)
        {
        }

        /// <summary>
        /// User accounts, their rights sets, settings and measurement points.
        /// </summary>
        public DbSet<User> Users { get; set; }
        public DbSet<UserRightsSet> UserRightsSets { get; set; }
        public DbSet<Setting> Settings { get; set; }
        public DbSet<MeasurementPoint> MeasurementPoints { get; set; }

        /// <summary>
        /// The project tree: projects, folders, report collections with their settings and default
        /// text blocks, reports, chapters, report items, and the images, documents, comments, logs
        /// and involved entities attached to items.
        /// </summary>
        public DbSet<Project> Projects { get; set; }
        public DbSet<Folder> Folders { get; set; }
        public DbSet<ReportCollection> ReportCollections { get; set; }
        public DbSet<ReportCollectionSetting> ReportCollectionSettings { get; set; }
        public DbSet<ReportCollectionAttributeValue> ReportCollectionAttributeValues { get; set; }
        public DbSet<ReportCollectionDefaultTextblock> ReportCollectionDefaultTextblocks { get; set; }
        public DbSet<ReportCollectionDefaultMailTextblock> ReportCollectionDefaultMailTextblocks { get; set; }
        public DbSet<ReportCollectionDefaultAgendaTextblock> ReportCollectionDefaultAgendaTextblocks { get; set; }
        public DbSet<ReportCollectionHeaderFooterImage> ReportCollectionHeaderFooterImages { get; set; }
        public DbSet<ProjectHeaderFooterImage> ProjectHeaderFooterImages { get; set; }
        public DbSet<Report> Reports { get; set; }
        public DbSet<ParticipantMailingItem> ParticipantMailingItems { get; set; }
        public DbSet<Chapter> Chapters { get; set; }
        public DbSet<ReportItem> ReportItems { get; set; }
        public DbSet<ReportItemStatus> ReportItemStatus { get; set; }
        public DbSet<ReportItemAttributeValue> ReportItemAttributeValues { get; set; }
        public DbSet<ReportItemImage> ReportItemImages { get; set; }
        public DbSet<ReportItemDocument> ReportItemDocuments { get; set; }
        public DbSet<ReportItemComment> ReportItemComments { get; set; }
        public DbSet<ReportItemLog> ReportItemLogs { get; set; }
        public DbSet<InvolvedEntity> InvolvedEntities { get; set; }

        /// <summary>
        /// Stored binaries and text block templates.
        /// </summary>
        public DbSet<BinaryImage> BinaryImages { get; set; }
        public DbSet<StoredDocument> StoredDocuments { get; set; }
        public DbSet<TextBlockTemplate> TextBlockTemplates { get; set; }

        /// <summary>
        /// Address book sets. Types without a set here, such as Employee or CompanyTelephone, are
        /// still mapped because they are reachable through navigation properties. Querying them
        /// directly needs Set&lt;T&gt;().
        /// </summary>
        public DbSet<Company> Companies { get; set; }
        public DbSet<CompanyProjectData> CompanyProjectData { get; set; }
        public DbSet<CompanyAttributeValue> CompanyAttributeValues { get; set; }
        public DbSet<CompanyFunction> CompanyFunctions { get; set; }
        public DbSet<EmployeeProjectData> EmployeeProjectData { get; set; }
        public DbSet<EmployeeProjectDataGroup> EmployeeProjectDataGroups { get; set; }
        public DbSet<EmployeeAttributeValue> EmployeeAttributeValues { get; set; }
        public DbSet<EmployeeFunction> EmployeeFunctions { get; set; }
        public DbSet<EmployeeProjectDataMailAddress> EmployeeProjectDataMailAddresses { get; set; }
        public DbSet<EmployeeProjectDataTelephone> EmployeeProjectDataTelephones { get; set; }
        public DbSet<Function> Functions { get; set; }
        public DbSet<Attribute> Attributes { get; set; }

        /// <summary>
        /// Template entities from which new reports are set up.
        /// </summary>
        public DbSet<TemplateHeaderFooter> TemplateHeaderFooter { get; set; }
        public DbSet<TemplateReportCoreData> TemplateReportCoreData { get; set; }
        public DbSet<TemplateParticipant> TemplateParticipants { get; set; }
        public DbSet<TemplateChapter> TemplateChapters { get; set; }
        public DbSet<TemplateReportItemChain> TemplateReportItemChains { get; set; }
        public DbSet<TemplateReportItem> TemplateReportItems { get; set; }
        public DbSet<TemplateInvolved> TemplateInvolved { get; set; }

        /// <summary>
        /// Commits the transaction and disposes it.
        /// </summary>
        public void CommitAndDispose(DbContextTransaction aTransaction)
        {
            // The try/finally releases the transaction even when Commit throws. The exception
            // still reaches the caller, and the transaction must not be used afterwards.
            try
            {
                aTransaction.Commit();
            }
            finally
            {
                aTransaction.Dispose();
            }
        }

        /// <summary>
        /// Detaches the tracked entities so the context forgets them. Without
        /// aIncludeChangedEntries only unchanged entries are detached and pending changes stay
        /// tracked.
        /// </summary>
        public void DetachAll(bool aIncludeChangedEntries)
        {
            // ToList takes a snapshot first. Setting State to Detached removes entries from the
            // tracker, which would disturb a live enumeration of Entries().
            foreach (DbEntityEntry lEntry in ChangeTracker.Entries().ToList())
            {
                // With false, an entry in the Added, Modified or Deleted state stays tracked, so a
                // later SaveChanges still writes it. With true, those pending changes are dropped
                // from the context.
                if (aIncludeChangedEntries || lEntry.State == EntityState.Unchanged)
                {
                    // The entity objects keep their values but are no longer tracked. Later edits
                    // are not saved unless the objects are attached again.
                    lEntry.State = EntityState.Detached;
                }
            }
        }

        /// <summary>
        /// Runs when Entity Framework builds the model, before the first use. The second relation
        /// has no navigation back from the comment side, so its join table gets a name by
        /// convention.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Users are grouped in users: the join table UserUsers links a group (User_UserID) to
            // its member (User_UserID1), as the rights queries read it.
            modelBuilder.Entity<User>()
                .HasMany(s => s.MemberUsers)
                .WithMany(s => s.UserGroups)
                .Map(m => m.ToTable("UserUsers").MapLeftKey("User_UserID").MapRightKey("User_UserID1"));

            // A comment is read by many users, a user reads many comments.
            modelBuilder.Entity<User>()
                .HasMany(s => s.AlreadyReadReportItemComments)
                .WithMany();

            base.OnModelCreating(modelBuilder);
        }
    }
}
