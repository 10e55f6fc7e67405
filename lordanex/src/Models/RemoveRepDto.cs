/*
 * Holds status, timing, counts, location, updater and flag values as settable properties with no
 * logic. The using directive is there for the DateTime type of Updated. Unset ints read 0, bools
 * false and strings null.
 */
using System;

namespace lordanex.Models
{
    public class RemoveRepDto
    {
        public int VisitTypeId { get; set; }

        public int StatusId { get; set; }
        public string StatusName { get; set; }
        public int TimeOffset { get; set; }

        public int ListRepCount { get; set; }
        public int PrMin { get; set; }
        public int PrSec { get; set; }
        public int GraceMin { get; set; }
        public int Positon { get; set; }
        public int TopRepId { get; set; }
        public int CurStatusId { get; set; }
        public string Comment { get; set; }
        public string MobileNumber { get; set; }

        public int LocationId { get; set; }
        public int UpdatedById { get; set; }
        /// <summary>
        /// DateTime is a non-nullable struct, so an unassigned Updated holds DateTime.MinValue.
        /// That value cannot be told apart from a deliberately stored minimum.
        /// </summary>
        public DateTime Updated { get; set; }
        public string UpdatedBy { get; set; }

        public int AdvFinTypeId { get; set; }
        public bool IsGuestWaitQueue { get; set; }
        public bool IsFinanceList { get; set; }
        public bool IsFinanceLink { get; set; }
        public bool IsLeapFrogPresent { get; set; }
        public bool IsTrueOpportunity { get; set; }
        public int OpportunityTypeId { get; set; }
    }
}
