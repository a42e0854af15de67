using System;
using System.Collections.Generic;
using Gartetix.GartetixX.Log;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// Module of a work-log entry.
    /// </summary>
    public enum WorkLogModule
    {
        Report,
        ReportItem,
        StoredDocument,
        Setting,
        Licence,
        Templates
    }

    /// <summary>
    /// Kind of work a work-log entry records.
    /// </summary>
    public enum WorkLogMethod
    {
        Flow,
        Edit,
        New,
        Delete
    }

    /// <summary>
    /// Audit trail of the work done by a user ("work log"). There is no work-log table, so each
    /// entry is written through the error logger at level Information, with the user, the module,
    /// the method and the id of the row it refers to.
    /// </summary>
    public class WorkLogger
    {
        private readonly List<Tuple<WorkLogModule, WorkLogMethod, string, int>> _bulk = new List<Tuple<WorkLogModule, WorkLogMethod, string, int>>();

        public static WorkLogger Instance { get; } = new WorkLogger();

        /// <summary>
        /// Writes one entry. aContext, databaseLogging and aSaveInBackground are accepted for the
        /// callers; the entry always goes to the log at once.
        /// </summary>
        public void Log(CurrentUserEnvironment aEnvironment, Entities aContext, WorkLogModule aModule, WorkLogMethod aMethod, string message,
            int referenceTableId = 0, bool databaseLogging = false, int? aTemplateId = null, bool aSaveInBackground = false)
        {
            string lReference = aTemplateId.HasValue ? $"TemplateId {aTemplateId.Value}" : $"Id {referenceTableId}";
            ErrorLogger.StaticLogger.Log(ErrorLogLevel.Information, $"WorkLog.{aModule}.{aMethod}",
                $"User {aEnvironment?.CurrentUserId}, {lReference}: {message}");
        }

        /// <summary>
        /// Buffers an entry until LogBulkCommit writes it.
        /// </summary>
        public void LogBulkAppend(WorkLogModule aModule, WorkLogMethod aMethod, string aMessage, int aReferenceTableId)
        {
            lock (_bulk)
            {
                _bulk.Add(Tuple.Create(aModule, aMethod, aMessage, aReferenceTableId));
            }
        }

        /// <summary>
        /// Writes every buffered entry for the given user and empties the buffer.
        /// </summary>
        public void LogBulkCommit(CurrentUserEnvironment aEnvironment, Entities aContext)
        {
            List<Tuple<WorkLogModule, WorkLogMethod, string, int>> lEntries;
            lock (_bulk)
            {
                lEntries = new List<Tuple<WorkLogModule, WorkLogMethod, string, int>>(_bulk);
                _bulk.Clear();
            }

            foreach (var lEntry in lEntries)
            {
                Log(aEnvironment, aContext, lEntry.Item1, lEntry.Item2, lEntry.Item3, lEntry.Item4);
            }
        }
    }
}
