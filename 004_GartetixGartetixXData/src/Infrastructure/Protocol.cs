using System.Collections.Generic;
using System.ComponentModel;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// An element of the protocol view's structure (a report item, a chapter, ...).
    /// </summary>
    public class ProtocolStructureElement
    {
    }

    /// <summary>
    /// The filter of the protocol view: item status types and involved employees and companies.
    /// Null or empty parts do not filter.
    /// </summary>
    public class ProtocolStructureFilter
    {
        public ReportItemStatusType[] ItemStatusType { get; set; }
        public List<int> EmployeeIds { get; set; }
        public List<int> CompanyIds { get; set; }
    }

    /// <summary>
    /// Shows attribute values as expandable objects in property grids.
    /// </summary>
    public class AttributeValueConverter : ExpandableObjectConverter
    {
    }
}
