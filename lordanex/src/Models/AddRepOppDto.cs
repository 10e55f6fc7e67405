/*
 * Groups values for an opportunity record as plain properties. With no JsonProperty attributes,
 * Newtonsoft.Json with default settings uses these PascalCase names as they stand.
 */
using System;
namespace lordanex.Models
{
	public class AddRepOppDto
	{
		public int ServiceTypeCategoryId { get; set; }
		public int LocationId { get; set; }
		public int ServiceTypeId { get; set; }
		public int StatusId { get; set; }
		public int GraceMin { get; set; }
		public int TimeOffset { get; set; }
		public bool IsJumpList { get; set; }
		/// <summary>
		/// StatusDate stores no offset itself; TimeOffset is a separate int beside it.
		/// </summary>
		public DateTime StatusDate { get; set; }
		public int PrMin { get; set; }
		public int PrSec { get; set; }
		public string UpdatedBy { get; set; }
		public int LeapFrogTypeId { get; set; }
		public int HoldPosition { get; set; }
		public bool IsTrueOpportunity { get; set; }
		public int OpportunityTypeId { get; set; }
		public bool IsAddClient { get; set; }
	}
}
