/*
 * Declares the app's server calls as a Refit interface: Refit generates the implementation, fills
 * each {name} in a route from the parameter of the same name, sends the [Body] argument as the
 * request body, and decodes the reply into the return type. Binding goes by name, not by position,
 * so MobileMailSend can list subject and messageBody before to and id even though its route puts
 * to first. AddUserStatusHistory's responseTypeId has no route slot, so it is sent as a query
 * parameter. Some routes appear under two names, such as Events and GetCustomerApptList, Lock and
 * RepHold, and UnLock and RepHoldRelease, and the last two pairs differ in return type.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using lordanex.Models;
using Refit;

namespace lordanex
{
    /// <summary>
    /// Set on the interface, these headers go on every request declared below, so each call asks
    /// for a JSON reply and carries the API_KEY header. Only methods with a [Body] parameter also
    /// send a body. Methods such as Lock, NotifyMap, ManagerIntroMarkV2 and MobileMailSend carry
    /// their text and numbers only in the URL path. Any route change must keep each {name} matching
    /// a parameter name.
    /// </summary>
    [Headers("Accept: application/json", "API_KEY: <API_KEY>")]
    public interface IDataService
    {
        // Session Init
        [Post("/user/{mobileNumber}/session/{sendCode}/init")]
        Task<SessionDto> SessionInit([Body] DeviceInfoDto deviceInfoDto, string mobileNumber, bool sendCode);

        // Clone Session Init
        [Post("/user/{clonePersonId}/clone/session/init")]
        Task<SessionDto> CloneSessionInit([Body] DeviceInfoDto deviceInfoDto, int clonePersonId);

        // Session Sync
        [Post("/user/{personId}/session/sync")]
        Task<SessionDto> SessionSync([Body] DeviceInfoDto deviceInfoDto, int personId);

        // Session Sync Check
        [Get("/user/{personId}/check/sync")]
        Task<MobileSyncCheckDto> SessionSyncCheck(int personId);

        // Get Selected Location
        [Get("/user/location/{locationId}")]
        Task<LocListRepDto> GetSelectedLocation(int locationId);

        // Staff
        [Get("/location/{id}/users/{roleId}/{isActive}/{imagePathIndex}")]
        Task<List<StaffModel>> Staff(int id, int roleId, bool isActive, int imagePathIndex);

        // Lists
        [Get("/list/{id}/{imageIndex}/positions/{timeOffset}")]
        Task<ListsModel> Lists(int id, int imageIndex, int timeOffset);

        // Waiter List
        [Get("/location/{id}/getwaiterlist")]
        Task<List<WaitListDto>> WaitList(int id);

        // Queue
        [Get("/location/{id}/listid/{listId}/getqueue/{roleId}/{waitListViewTypeId}")]
        Task<List<RepListView>> Queue(int id, int listId, int roleId, int waitListViewTypeId);

        // UnAttended Guests Add
        [Post("/list/{id}/unattendedguest/{userid}/")]
        Task<bool> UnAttendedGuestAdd([Body] UnAttendedGuestDto unAttendedGuestDto, int id, int userid);

        // UnAttended Guests Remove
        [Post("/list/{id}/unattendedguest/{userid}/remove")]
        Task<bool> UnAttendedGuestRemove([Body]UnAttendedGuestDto unAttendedGuestDto, int id, int userid);


        // Events
        [Post("/customer/id/{id}/listId/{listId}/personId/{personId}")]
        Task<List<CustomerApptDto>> Events([Body] GetCustomerApptDto getCustomerApptDto, int id, int listId, int personId);

        // Event Add
        [Post("/customer/createdById/{personId}")]
        Task<bool> EventAdd([Body] CustomerApptDto customerApptDto, int personId);

        // Event Update
        [Post("/customer/updatedById/{updatedById}/update")]
        Task<bool> EventUpdate([Body] CustomerApptDto customerApptDto, int updatedById);

        // Profile Save
        [Post("/user/{id}/profile/save/{isCell}/{isEmail}/{positions}")]
        Task<bool> ProfileSave([Body] string dummy, int id, bool isCell, bool isEmail, string positions);

        // Mute Sms
        [Get("/sms/response/mute/{mobileNumber}")]
        Task<string> SmsResponseMute(string mobileNumber);

        // UnMute Sms
        [Get("/sms/response/unmute/{mobileNumber}")]
        Task<string> SmsResponseUnMute(string mobileNumber);

        // Reports
        [Get("/location/{id}/getdashreportdata/v3/{listid}/{personid}/{timeoffset}/{daterange}/{sdate}/{edate}/{servicetypeid}/{visittype}/{q31}/{q32}/{q33}/{mgrintro}/{dynq1}/{dynq2}/{dynq3}/{dynq4}/")]
        Task<List<ReportDto>> Reports(int id, int listid, int personid, int timeoffset, int daterange, string sdate, string edate, int servicetypeid, string visittype, int q31, int q32, int q33, int mgrintro, int dynq1, int dynq2, int dynq3, int dynq4);

        // ScoreBoard
        [Get("/list/{id}/getscoreboard/{datatreeid}/{daterange}/{timeoffset}")]
        Task<List<LiveReportDto>> ScoreBoard(int id,int datatreeid, int daterange, int timeoffset);

        // UnLock
        [Delete("/user/{id}/hold/remove")]
        Task<int> UnLock(int id);

        // Lock
        [Post("/user/{id}/hold/add/{heldBy}/{holdMessage}")]
        Task<int> Lock(int id, string heldBy, string holdMessage);

        // Comment Save
        [Post("/list/{id}/newsavecomment/{userid}")]
        Task<bool> CommentSave([Body]CommentDto commentDto, int id, int userid);

        // Rep User Status
        [Get("/list/{listId}/user/{id}/{timeOffset}/status")]
        Task<RepStatusDto> UserStatus(int id, int listId, int timeOffset);

        // Rep Status
        [Get("/list/{listId}/user/{id}/jumpId/{jumpListId}/{timeOffset}/status")]
        Task<RepStatusDto> RepStatus(int id, int listId, int jumpListId, int timeOffset);

        // Position Add Rep
        [Post("/list/{id}/add/{userid}/")]
        Task<bool> PositionAddRep([Body]AddRepDto addRepDto, int id, int userid);

        // GetCustomerApptList
        [Post("/customer/id/{id}/listId/{listId}/personId/{personId}")]
        Task<List<CustomerApptDto>> GetCustomerApptList([Body] GetCustomerApptDto getCustomerApptDto, int id, int listId, int personId);

        // AddDownListClient
        [Post("/list/{listId}/add/client/{userId}")]
        Task<bool> AddDownListClient([Body] AddRepOppDto addRepOppDto, int listId, int userId);

        // List Sources
        [Get("/list/{id}/source")]
        Task<List<SourceDto>> ListSource(int id);

        // List Move Above
        [Post("/list/{id}/move/above")]
        Task<bool> ListMoveAbove([Body] ListMoveDto listMoveDto, int id);

        // List Move Below
        [Post("/list/{id}/move/below")]
        Task<bool> ListMoveBelow([Body] ListMoveDto listMoveDto, int id);

        // Finance Waiter Remove
        [Post("/list/{id}/waitqueue/{userid}/remove")]
        Task<bool> FinanceWaiterRemove([Body]AdvanceFinanceDto advanceFinanceDto, int id, int userid);

        // Get Finance Reps
        [Get("/list/{id}/financereps")]
        Task<List<RepSelectDto>> FinanceReps(int id);

        // Waiter List Add
        [Post("/list/{id}/waiterlist/add/{fromPersonId}/link/{toPersonId}")]
        Task<bool> WaiterListAdd([Body]AdvanceFinanceDto advanceFinanceDto, int id, int fromPersonId, int toPersonId);

        // ReAssignSalesWaiterToFinance
        [Post("/list/{id}/waiterlist/reassign/{salesPersonId}/link/{financePersonId}")]
        Task<bool> ReAssignSalesWaiterToFinance([Body]AdvanceFinanceDto advanceFinanceDto, int id, int salesPersonId, int financePersonId);

        // UnAssignReAssignRepFromLinkMobile
        [Post("/list/{id}/waiterlist/unassign/{financePersonId}/listhistoryid/{listhistoryid}")]
        Task<bool> UnAssignReAssignRepFromLinkMobile([Body]AdvanceFinanceDto advanceFinanceDto, int id, int financePersonId, int listhistoryid);

        // Rep Intro Complete
        [Post("/list/{id}/user/{userid}/repintro/complete/{groomId}/{timeOffset}")]
        Task<bool> RepIntroComplete([Body]string dummy, int id, int userid, int groomId, int timeOffset);

        // DriveHistoryFindAsync
        [Get("/drive/{id}/find")]
        Task<DriveHistory> DriveHistoryFindAsync(int id);

        // DriveHistoryGetAsync
        [Get("/drive/{locationId}/history/get/{personId}")]
        Task<List<DriveHistory>> DriveHistoryGetAsync(int locationId, int personId);

        // DriveHistoryAddAsync
        [Post("/drive/{id}/history/save")]
        Task<bool> DriveHistoryAddAsync([Body] DriveHistory driveHistory, int id);


        // GetStatusInfoHeader
        [Get("/user/{id}/info/get")]
        Task<UserInfoHeaderDto> GetStatusInfoHeader(int id);

        // GetUserInfoStatus
        [Get("/user/{id}/status/get")]
        Task<UserInfoStatusDto> GetUserInfoStatus(int id);

        // GetUserInfoBody
        [Get("/user/{id}/history/get")]
        Task<List<UserInfoBodyDto>> GetUserInfoBody(int id);

        // AddUserStatusHistory
        [Post("/user/{id}/history/add/{userStatusTypeId}/{notificationTypeId}")]
        Task AddUserStatusHistory(int id, int userStatusTypeId, int notificationTypeId, int? responseTypeId = null);

        // Crm Unlock
        [Delete("/crm/user/{userid}/release/{timeOffset}/{releasedBy}/{releaseById}")]
        Task<bool> CrmUnlock(int userid, int timeOffset, string releasedBy, int releaseById);

        // Drive Complete
        [Post("/drive/upload/timeOffset/{timeOffset}")]
        Task<bool> DriveComplete([Body]List<GeoHistory> locationGeoHistory, int timeOffset);

        // NotifyMap
        [Post("/location/{id}/user/{userid}/drive/live/{repName}/{lat}/{lon}/{speed}/{distance}/{testDriveStatus}")]
        Task<bool> NotifyMap([Body] string dummy, int id, int userid, string repName, double lat, double lon, double speed, double distance, string testDriveStatus);

        // RepDriveHistory
        [Get("/drive/userid/{userid}/history")]
        Task<List<DriveDto>> RepDriveHistory(int userid);

        // HoldLockList
        [Get("/list/{listid}/hold")]
        Task<List<HoldLockDto>> HoldLockList(int listid);

        // LocationHours
        [Get("/location/{id}/hours/")]
        Task<List<LocationHoursDto>> LocationHours(int id);

        // Manager Intro
        [Post("/list/{id}/user/{userid}/mgrintro/add/{managerId}/{managerName}/{historyId}/{timeoffSet}/{currentuserid}")]
        Task<bool> ManagerIntroMarkV2(int id, int userid, int managerId, string managerName, int historyId, int timeoffSet, int currentuserid);

        // GetManagerIntroList
        [Get("/location/{id}/mgrintro/list/")]
        Task<List<MgrIntroListDto>> GetManagerIntroList(int id);

        // Send Message
        [Post("/user/{id}/message/send/{to}/{subject}/{messageBody}")]
        Task<bool> MobileMailSend([Body] string dummy, string subject, string messageBody, int to, int id);

        // MobileSupportMessage
        [Post("/support/{toEmail}/message/log/")]
        Task<bool> MobileSupportMessage([Body] SupportMailDto supportMailDto, string toEmail);

        // Rep Hold
        [Post("/user/{id}/hold/add/{heldBy}/{holdMessage}")]
        Task<bool> RepHold([Body] string dummy, int id, string heldBy, string holdMessage);

        // Rep Hold Release
        [Delete("/user/{id}/hold/remove")]
        Task<bool> RepHoldRelease(int id);

        // Mark Rep Intro
        [Post("/list/{id}/user/{userid}/repintro/add/{groomId}/{groomName}/{timeOffset}/{historyId}")]
        Task<bool> RepIntro([Body] string dummy, int id, int userid, int groomId, string groomName, int timeOffset, int historyId);

        /// <summary>
        /// Both ints go into the path, so for id 5 and userid 12 the request is GET
        /// /list/5/user/12/records/open, and the JSON reply is decoded as a list of
        /// ListUserOpenRecordsDto.
        /// </summary>
        [Get("/list/{id}/user/{userid}/records/open")]
        Task<List<ListUserOpenRecordsDto>> GetOpenActiveRecords(int id, int userid);

        /// <summary>
        /// Only the list id is sent, so for id 5 the request is GET /list/5/mfr, and the reply is
        /// decoded as a list of ManufacturerListDto.
        /// </summary>
        [Get("/list/{id}/mfr")]
        Task<List<ManufacturerListDto>> ListMfr(int id);

        // List Remove User
        [Post("/list/{id}/remove/{userid}")]
        Task<bool> ListRemoveUser([Body] RemoveRepDto removeRepDto, int id, int userid);

        // Return Rep Another Rep List
        [Get("/list/{id}/return/{userid}/another")]
        Task<List<AnotherRepDto>> ReturnRepAnotherRepList(int id, int userId);

        // Return User
        [Post("/list/{id}/return/{userid}/jump/{listId}")]
        Task<bool> ListReturnUser([Body] ReturnRepDto returnRepDto, int id, int userid, int listId);

        // GetDynQuestions
        [Get("/tree/{id}/dyn/questions")]
        Task<List<DynQuestDto>> GetDynQuestions(int id);

        // ListRemoveBookmarkUser
        [Post("/list/{id}/remove/bookmark/{userid}")]
        Task<bool> ListRemoveBookmarkUser([Body] RemoveRepBookmarkDto removeRepBookmarkDto, int id, int userid);

        // ListAddRepOpp
        [Post("/list/{id}/add/opportunity/{userid}")]
        Task<bool> ListAddRepOpp([Body] AddRepOppDto addRepOppDto, int id, int userid);

        // PositonAddJump
        [Post("/list/{id}/add/{userid}/onlist/jump/onlist")]
        Task<bool> PositonAddJump([Body] JumpDto jumpDto, int id, int userid);

        // AppointmentCreate
        [Post("/customer/createdById/{personId}")]
        Task<bool> CreateCustomerAppt([Body] CustomerApptDto customerApptDto, int personId);

        // AppointmentUpdate
        [Post("/customer/updatedById/{updatedById}/update")]
        Task<bool> UpdateCustomerAppt([Body] CustomerApptDto customerApptDto, int updatedById);

        // ScheduledOppLink
        [Post("/customer/id/{id}/locationId/{locationId}/listId/{listId}/historyId/{historyId}/timeOffset/{timeOffset}/link")]
        Task<bool> ScheduledOppLink([Body] string dummy, int id, int locationId, int listId, int historyId, int timeOffset);

        // ReturnOnList
        [Post("/list/{id}/returnonlist/{userid}")]
        Task<bool> ReturnOnList([Body]OnListReturnDto dto, int id, int userId);

        // MobileNotificationAudit
        [Get("/notification/{locationId}/user/{personId}/type/{typeId}/{todaysDate}")]
        Task<List<MobileNotificationAuditDto>> MobileNotificationAudit(int locationId, int personId, string todaysDate, int typeId);
    }
}
