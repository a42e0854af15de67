namespace Gartetix.GartetixX.EntityLogging
{
    /// <summary>
    /// Module a change-log entry belongs to.
    /// </summary>
    public enum LogModule
    {
        ReportItem
    }

    /// <summary>
    /// How a change-log entry was written.
    /// </summary>
    public enum LogMethod
    {
        InsertOnly,
        Update
    }

    /// <summary>
    /// What a change-log entry records.
    /// </summary>
    public enum LogType
    {
        Added_Created,
        InternalNote
    }
}
