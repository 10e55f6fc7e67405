/*
 * Holds a settable-property record with no logic: ids, display names, flags and counters that
 * travel together. Unset ints read 0, bools false and strings null. The exceptions are
 * ConvertToAnotherId and ConvertToAnotherName, which start with a preset status id and its
 * matching name.
 */
namespace lordanex.Models
{
    public class OnListReturnDto
    {
        public int ServiceTypeCategoryId { get; set; }
        public int UpListHistoryId { get; set; }

        public int UpListId { get; set; }
        public int UpListIdentity { get; set; }
        public int PersonId { get; set; }
        public string FriendlyName { get; set; }

        public int ConvertStatusId { get; set; }
        public string ConvertsName { get; set; }
        public int StatusId { get; set; }

        public int SourceId { get; set; }
        public string Source { get; set; }

        public int SecurityId { get; set; }
        public string CustomReturn { get; set; }

        public string UpdatedBy { get; set; }
        public string YesNoArray { get; set; }
        public int TimeOffset { get; set; }

        public int TurnToManagerId { get; set; }
        public string TurnToManagerName { get; set; }

        public int ManufacturerId { get; set; }
        public string ManufacturerName { get; set; }

        public int CurrentUserId { get; set; }

        public int ScheduleEventId { get; set; }
        public bool IsLeapFrogPresent { get; set; }

        public bool IsTrueOpportunity { get; set; }
        public int DynQ1 { get; set; }
        public int DynQ2 { get; set; }
        public int DynQ3 { get; set; }
        public int DynQ4 { get; set; }
        public int OpportunityTypeId { get; set; }
        /// <summary>
        /// The id and the name below are initialised and assigned separately. Code that changes one
        /// should change the other, so the pair keeps naming the same status.
        /// </summary>
        public int ConvertToAnotherId { get; set; } = Defaults.Status.HB_OnOpportunity;
        public string ConvertToAnotherName { get; set; } = "On List";
    }
}
