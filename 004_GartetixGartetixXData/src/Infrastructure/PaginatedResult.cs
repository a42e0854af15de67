using System.Collections.Generic;

namespace Gartetix.GartetixX.Data.Models.BaseClasses
{
    /// <summary>
    /// One page of a longer result.
    /// </summary>
    public class PaginatedResult<T>
    {
        public List<T> Items { get; set; }
        public int TotalCount { get; set; }
        public int PageNumber { get; set; }
        public int PageSize { get; set; }
        public int TotalPages { get; set; }
    }
}
