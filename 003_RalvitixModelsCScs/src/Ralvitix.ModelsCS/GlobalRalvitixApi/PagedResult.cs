/*
 * Wraps one page of results with its counters and derives the page count and navigation flags from
 * them. PageNumber is treated as 1-based.
 */
using System;
using System.Collections.Generic;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    public class PagedResult<T>
    {
        //Object des Type T, für den die ergebnisse zurückgegeben werden (z.B. DokumentenOCR)
        public List<T> Items { get; set; }
        public int TotalItemCount { get; set; }
        public int PageNumber { get; set; }
        public int PageSize { get; set; }
        public int TotalPageCount
        {
            get
            {
                // A PageSize of 0 returns 0 pages instead of dividing by zero.
                if (PageSize == 0) return 0;
                // Rounds up: 25 items at size 10 gives 2.5, so 3 pages.
                return (int)Math.Ceiling(TotalItemCount / (double)PageSize);
            }
        }
        public bool HasPreviousPage
        {
            get
            {
                return PageNumber > 1;
            }
        }
        public bool HasNextPage
        {
            get
            {
                // Page 3 of size 10 with 25 items gives 30 < 25, which is false, so it is the last
                // page.
                return PageNumber * PageSize < TotalItemCount;
            }
        }
        public bool IsFirstPage { get { return !HasPreviousPage; } }
        public bool IsLastPage { get { return !HasNextPage; } }
    }

}
