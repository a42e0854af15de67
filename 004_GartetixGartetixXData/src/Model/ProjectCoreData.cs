namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// The core columns of a project row, read by raw SQL (Database.SqlQuery maps each property
    /// to the column of the same name, so it holds exactly the selected columns).
    /// </summary>
    public class ProjectCoreData
    {
        public int ProjectID { get; set; }

        public string ProjectNumber { get; set; }

        public string ProjectShort { get; set; }

        public string ProjectLong { get; set; }

        public bool IsArchived { get; set; }

        public bool IsDeleted { get; set; }
    }
}
