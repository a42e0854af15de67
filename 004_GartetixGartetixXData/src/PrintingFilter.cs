using System.Collections.Generic;
using Gartetix.GartetixX.Constants;

namespace Gartetix.GartetixX.Data;

/// <summary>
/// This class implements a printing filter object that communicates between a filter form and the print reports.
/// </summary>
public class PrintingFilter
{
    /// <summary>
    /// public constructor
    /// </summary>
    public PrintingFilter(int aReportId)
    {
        // Only the report id is set here. EmployeeIdsToFilter stays null until it is assigned, and
        // both flags start false.
        this.ReportId = aReportId;
    }

    /// <summary>
    /// Contains all selected employees found on the chosen Reports(aka: ReportForms)
    /// </summary>
    private List<int> _employeeIdsToFilter;

    /// <summary>
    /// Contains all ParticipantGroup-Ids which has to be added to the related report.
    /// </summary>
    public List<int> EmployeeIdsToFilter
    {
        // Returns the list itself, so changes made by the caller affect this filter.
        get => _employeeIdsToFilter;
        set => _employeeIdsToFilter = value;
    }

    private bool _useAllParticipantGroup;

    /// <summary>
    /// If empty, project is referenced to a "No-Group"-Group! Empty Projectadresses will NEVER be merged to this group to avoid wrong filtering on this aka "won't show up" situations.
    /// </summary>
    public bool UseAllParticipantGroups
    {
        get => _useAllParticipantGroup;
        set => _useAllParticipantGroup = value;
    }

    private bool _useAllProjectDataGroup;

    /// <summary>
    /// If empty, project is referenced to a "No-Group"-Group!
    /// </summary>
    public bool UseAllProjectDataGroup
    {
        get => _useAllProjectDataGroup;
        set => _useAllProjectDataGroup = value;
    }

    private int _reportId;

    /// <summary>
    /// This property contains the id of the current repordesign which is bound with this filter.
    /// </summary>
    public int ReportId
    {
        get => _reportId;
        set => _reportId = value;
    }
};
