using Gartetix.GartetixX.EntityLogging;
using System;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// One change-log row of an item: who changed what (module, method, kind of change) from which
    /// value to which, and when.
    /// </summary>
    public abstract class ItemLog : ModelBase
    {
        protected ItemLog()
        {
        }

        protected ItemLog(LogModule aModule, LogMethod aMethod, LogType aType, string aEntityChangeFrom, string aEntityChangeTo, string aSubEntity)
        {
            Module = aModule;
            Method = aMethod;
            Type = aType;
            EntityChangeFrom = aEntityChangeFrom;
            EntityChangeTo = aEntityChangeTo;
            SubEntity = aSubEntity;
            CreationDate = DateTime.Now;
        }

        public LogModule Module { get; set; }

        public LogMethod Method { get; set; }

        public LogType Type { get; set; }

        public string EntityChangeFrom { get; set; }

        public string EntityChangeTo { get; set; }

        /// <summary>
        /// Part of the item that changed (e.g. an involved party), null for the item itself.
        /// </summary>
        public string SubEntity { get; set; }
    }
}
