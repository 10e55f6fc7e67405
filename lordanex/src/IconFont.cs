namespace lordanex

{
    /// <summary>
    /// The class is static and holds only const members, so it is never instantiated and every
    /// value is fixed when compiled; internal keeps it to this assembly.
    /// </summary>
    internal static class IconFont
    {
        /// <summary>
        /// Holds the same code point as IconCalls, so both names draw one glyph, and editing either
        /// value leaves the other unchanged.
        /// </summary>
        public const string IconBreak = "\ue913";

        public const string IconOpportunity = "\ue900";

        public const string IconNoEvent = "\ue922";

        public const string IconActivity = "\ue902";

        public const string IconSchedule = "\ue969";

        public const string IconDateHolder = "\ue926";

        public const string IconReward = "\ue966";

        public const string IconResign = "\ue965";

        public const string IconLocation = "\ue936";

        public const string IconDrive = "\ue929";

        public const string IconAdminProfile = "\ue906";

        public const string IconInternet = "\ue933";

        public const string IconMissed = "\ue944";

        public const string IconRepFemale = "\ue95f";

        public const string IconOffisteShift = "\ue94f";

        public const string IconCoverageFemale = "\ue91d";

        public const string IconStaff = "\ue978";

        public const string IconAssign = "\ue90c";

        public const string IconConquest = "\ue91c";

        public const string IconLunch = "\ue93c";

        public const string IconParts = "\ue951";

        public const string IconServiceReturnPart = "\ue973";

        public const string IconParkNFly = "\ue950";

        public const string IconScheduleMessage = "\ue96a";

        public const string IconQuickChat = "\ue957";

        public const string IconDeal = "\ue927";

        public const string IconFinanced = "\ue92e";

        public const string IconLeased = "\ue934";

        public const string IconMagazine = "\ue93d";

        public const string IconManagerIntro = "\ue93f";

        public const string IconMessageCenter = "\ue941";

        public const string IconMobileDemo = "\ue945";

        public const string IconNewspaper = "\ue94d";

        public const string IconPrivacy = "\ue955";

        public const string IconQuickMessage = "\ue958";

        public const string IconRegion = "\ue95c";

        public const string IconReports = "\ue962";

        public const string IconDelivery = "\ue928";

        public const string IconDeliveryBookmark = "\ue90b";

        public const string IconNew = "\ue94b";

        public const string IconServiceDrive = "\ue971";

        public const string IconShuttle = "\ue976";

        public const string IconSendCall = "\ue96e";

        public const string IconSettings = "\ue975";

        public const string IconApptBookmark = "\ue911";

        public const string IconSupport = "\ue97d";

        public const string IconCallsBookmark = "\ue912";

        public const string IconCarwash = "\ue914";

        public const string IconTowin = "\ue986";

        public const string IconUnattendedPerson = "\ue98a";

        public const string IconLock = "\ue938";

        public const string IconNews = "\ue94c";

        public const string IconUsed = "\ue98e";

        public const string IconAddClient = "\ue920";

        public const string IconWaitQueue = "\ue990";

        public const string IconWaitQueueNew = "\ue992";

        public const string IconWebsite = "\ue995";

        public const string IconDefaultSource = "\ue924";

        public const string IconNoCancel = "\ue94e";

        public const string IconChevronLeft = "\ue91f";

        public const string IconChevronRight = "\ue917";

        public const string IconChevronDown = "\ue916";

        public const string IconChevronUp = "\ue918";

        public const string IconScrollDown = "\ue96b";

        public const string IconTrendDown = "\ue987";

        public const string IconWindowMini = "\ue943";

        public const string IconMoveBottom = "\ue948";

        public const string IconRefresh = "\ue95b";

        public const string IconSubtract = "\ue97b";

        public const string IconPlus = "\ue904";

        public const string IconAsterisk = "\ue90e";

        public const string IconLogout = "\ue93a";

        public const string IconPositionList = "\ue954";

        public const string IconClock = "\ue921";

        public const string IconChat = "\ue901";

        public const string IconAllEvents = "\ue908";

        public const string IconEvent = "\ue92b";

        public const string IconAssistance = "\ue90d";

        public const string IconBillboard = "\ue910";

        public const string IconBell = "\ue907";

        public const string IconMarketing = "\ue919";

        public const string IconAdmin = "\ue905";

        public const string IconLockFemale = "\ue937";

        public const string IconManager = "\ue940";

        public const string IconRepMale = "\ue960";

        public const string IconRepresentative = "\ue964";

        public const string IconAddRep = "\ue903";

        public const string IconGroup = "\ue92f";

        public const string IconSupervisor = "\ue97c";

        public const string IconAnotherRep = "\ue909";

        public const string IconLoyal = "\ue93b";

        public const string IconReferral = "\ue95a";

        public const string IconServiceReturnFix = "\ue972";

        public const string IconServiceReturnService = "\ue974";

        public const string IconComment = "\ue91a";

        public const string IconChatAdd = "\ue968";

        public const string IconCompare = "\ue91b";

        public const string IconFilter = "\ue92d";

        public const string IconGuidelines = "\ue930";

        public const string IconCash = "\ue915";

        public const string IconManagerIntroList = "\ue93e";

        public const string IconRepIntro = "\ue961";

        public const string IconMessage = "\ue942";

        public const string IconMyList = "\ue94a";

        public const string IconPickUpInService = "\ue952";

        public const string IconProposal = "\ue956";

        public const string IconRadio = "\ue959";

        public const string IconRepCircle = "\ue95e";

        public const string IconSearch = "\ue96d";

        public const string IconService = "\ue970";

        public const string IconLoaner = "\ue935";

        public const string IconRental = "\ue95d";

        public const string IconTestDrive = "\ue980";

        public const string IconSold = "\ue977";

        public const string IconSendMessage = "\ue96f";

        public const string IconAppointment = "\ue90a";

        public const string IconBeback = "\ue90f";

        public const string IconTeam = "\ue97f";

        public const string IconCalls = "\ue913";

        public const string IconTotalClient = "\ue985";

        public const string IconTV = "\ue989";

        public const string IconUnLocked = "\ue98b";

        public const string IconUnreadNews = "\ue98c";

        public const string IconUnwind = "\ue98d";

        public const string IconWalkin = "\ue994";

        public const string IconView = "\ue98f";

        public const string IconWaiter = "\ue991";

        public const string IconWaitQueueNew1 = "\ue993";

        public const string IconBookmarkSolid = "\ue923";

        public const string IconCRM = "\ue91e";

        public const string IconYesComplete = "\ue996";

        public const string IconTimelineArrow = "\ue983";

        public const string IconScrollUp = "\ue96c";

        public const string IconTrendUp = "\ue988";

        public const string IconWindowExpand = "\ue92c";

        public const string IconMoveTop = "\ue949";

        public const string IconRotation = "\ue967";

        public const string IconPlusNoCircle = "\ue953";

        public const string IconHome = "\ue931";

        public const string IconLogin = "\ue939";

        public const string IconMore = "\ue946";

        public const string IconDashboard = "\ue925";

        public const string IconAndroid = "\ue92a";

        public const string IconApple = "\ue932";

        public const string IconReportYesterday = "\ue963";

        public const string IconReportToday = "\ue979";

        public const string IconReportMtd = "\ue97a";

        public const string IconDriveList = "\ue97e";

        public const string IconSickDay = "\ue981";

        public const string IconQuestionMark = "\ue982";

        public const string IconHomeDelivery = "\ue984";

        public const string IconHomeAppointment = "\ue997";

        public const string IconUserStatus = "\ue99b";
    }
}
