namespace lordanex
{
    /// <summary>
    /// Named values shared by the app: toast kinds, push message types, event types, list
    /// service types and user roles.
    /// </summary>
    public class AppConstants
    {
        public enum TypeOfToast
        {
            Success,
            Warning,
            Info,
            Alert,
            Error,
            Notification
        }

        /// <summary>
        /// The msgtype a push carries, as its integer value.
        /// </summary>
        public enum MessageTypeNumber
        {
            Message,
            Alert,
            Adhoc,
            SendTest,
            Assigned,
            UnAssigned,
            Completed,
            Status
        }

        public enum EventOpportunityType
        {
            ScheduledOpportunities = 1
        }

        /// <summary>
        /// A list's ServiceTypeId.
        /// </summary>
        public enum ServiceType
        {
            FoodAndBeverage = 5
        }

        /// <summary>
        /// A session's RoleId: lower ids have more rights; 7 is a floor rep.
        /// </summary>
        public enum UserRoles
        {
            FloorOnly = 7
        }
    }

    /// <summary>
    /// Ids of the list rules the move service applies.
    /// </summary>
    public static class Defaults
    {
        public enum Role
        {
            Rep = 7
        }

        public class Status
        {
            /// <summary>
            /// The status of a rep on the position list, waiting for an opportunity.
            /// </summary>
            public const int HB_OnOpportunity = 41;

            public enum LeapFrogType
            {
                PreviousLeapFrog = 1,
                FutureLeapFrog = 2
            }
        }

        public enum ServiceType
        {
            Finance = 3
        }

        public enum HomebaseVisitType
        {
            LocalDriveBy = 1
        }
    }
}
