/*
 * Holds a protocol structure element's id, type, status and linked employee and company ids, and
 * decides whether that element passes a ProtocolStructureFilter. FilterByProtocolStructureFilter
 * applies the status, employee and company criteria in turn and stores its verdict in
 * VisibleByFilter. Dispose clears and drops both id lists, and a flag makes later calls do
 * nothing.
 */
using Gartetix.GartetixX.Log;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Gartetix.GartetixX.Data.Models.Helper
{
    public class ProtocolElementFilterDetails
    {
        #region private fields

        private StructureElementType _elementType;
        private ReportItemStatusType _itemStatusType;
        private List<int> _employeeIds;
        private List<int> _companyIds;
        private bool _disposed;

        #endregion

        #region public properties

        public int ElementId { get; set; }
        public StructureElementType ElementType { get => _elementType; set => _elementType = value; }
        public ReportItemStatusType ItemStatusType { get => _itemStatusType; set => _itemStatusType = value; }
        public List<int>? EmployeeIds  { get => _employeeIds; set => _employeeIds = value;}
        public List<int>? CompanyIds { get => _companyIds; set => _companyIds = value;}
        /// <summary>
        /// Starts as true, so an element that is never filtered counts as visible.
        /// </summary>
        public bool VisibleByFilter { get; set; } = true;

        #endregion

        #region public methods

        public bool FilterByProtocolStructureFilter(CurrentUserEnvironment aEnvironment, ProtocolStructureFilter aFilter)
        {
            bool result = true;
            try
            {
                // A null filter, or any element that is not a report item, passes unchanged with
                // result true.
                if (aFilter != null && ElementType == StructureElementType.ReportItem)
                {
                    // A null or empty status array places no restriction on status.
                    if (aFilter.ItemStatusType != null && aFilter.ItemStatusType.Length > 0)
                    {
                        if (!aFilter.ItemStatusType.Contains(ItemStatusType))
                        {
                            result = false;
                        }
                    }
                    // Each later check runs only while result is still true, and a null id list on
                    // either side skips it. One shared id is enough: element ids [3, 7] against
                    // filter [7] pass, while [3] against [7] fail.
                    if (result && EmployeeIds != null && aFilter.EmployeeIds != null && aFilter.EmployeeIds.Any())
                    {
                        if (!EmployeeIds.Any(id => aFilter.EmployeeIds.Contains(id)))
                        {
                            result = false;
                        }
                    }
                    if (result && CompanyIds != null && aFilter.CompanyIds != null && aFilter.CompanyIds.Any())
                    {
                        if (!CompanyIds.Any(id => aFilter.CompanyIds.Contains(id)))
                        {
                            result = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                aEnvironment.Log(ErrorLogLevel.Exception, this, $"Error while trying to filter Element of Type {ElementType} with ID {ElementId}");
                throw;
            }
            finally
            {
                // Runs even when the exception is rethrown, so VisibleByFilter holds whatever
                // result was reached before the failure.
                VisibleByFilter = result;
            }
            return result;
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // After the first call, later calls return here without touching the lists.
            if (_disposed) return;

            if (_employeeIds != null)
            {
                _employeeIds.Clear();
            }
            _employeeIds = null;
            if (_companyIds != null)
            {
                _companyIds.Clear();
            }
            _companyIds = null;

            _disposed = true;
        }

        #endregion
    }
}
