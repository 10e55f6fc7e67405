using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using lordanex.Models;
using Refit;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace lordanex
{
    /// <summary>
    /// Wraps the Refit client generated from IDataService, the same interface this class
    /// implements. Every call builds that client over the shared App.HttpClient and catches all
    /// failures, so no exception reaches the caller. A failed call instead returns an empty object,
    /// an empty list, false, 0 or an error string. Callers therefore cannot tell "the server
    /// returned nothing" apart from "the call failed" by the return value alone.
    /// </summary>
    public class DataRepository : IDataService
    {
        /// <summary>
        /// Records the last error on App, writes a log line tagged with the connection type, and
        /// may redirect the user. The methodName argument is copied into the log as given, prefix
        /// included.
        /// </summary>
        private void LogException(string methodName, string message)
        {
            App.LastDataErrorMessage = methodName + " " + message;
            // Any state without a Wi-Fi profile is logged as "Cellular", including having no
            // connection at all.
            var connectionType = Connectivity.ConnectionProfiles.Contains(ConnectionProfile.WiFi) ? "Wi-Fi" : "Cellular";
            App.AddLog("   * " + methodName + " (" + connectionType + ")   " + message);
            // Error counting and navigation only happen once a session exists. Failures before
            // sign-in are logged but never move the user off the current page.
            if (App.Session != null){
                // A host-lookup failure is told by the start of the exception message, in the
                // wording of Windows or of Linux (the message ends with the host and port).
                if (message.StartsWith("No such host is known") || message.StartsWith("Name or service not known"))
                {
                  // Each host-lookup failure is counted. Below 100, each one navigates to the
                  // connectivity page again; from then on a toast is shown instead.
                  App.ApiErrorCount++;
                  if (App.ApiErrorCount >= 100)
                  {
                      Device.BeginInvokeOnMainThread(() => App.Toast("Commotion Issue", AppConstants.TypeOfToast.Error, "bottom", 6));
                  }
                  else
                  {
                      // Shell navigation has to run on the UI thread, but this method can be
                      // reached from a thread-pool continuation because of ConfigureAwait(false).
                      Device.BeginInvokeOnMainThread(async () => await Shell.Current.GoToAsync("checkinternetpage"));
                  }
                }
                else
                {
                  // Any failure other than a host-lookup failure resets the count to 0.
                  App.ApiErrorCount = 0;
                }
            }
        }

        /// <summary>
        /// On 404 or 403, the UI is told through MessagingCenter that the number or device was not
        /// found. Other API errors are logged through LogException and also return an empty
        /// SessionDto.
        /// </summary>
        public async Task<SessionDto> SessionInit(DeviceInfoDto deviceInfoDto, string mobileNumber, bool sendCode)
        {
            // sendCode is passed through to the server unchanged.
            try { return await RestService.For<IDataService>(App.HttpClient).SessionInit(deviceInfoDto, mobileNumber, sendCode).ConfigureAwait(false); }
            catch (ApiException apex)
            {
                if (apex.StatusCode == HttpStatusCode.NotFound || apex.StatusCode == HttpStatusCode.Forbidden)
                {
                    // Subscribers listen on the "UserInterfaceTaskMessage" key with InterfaceTask
                    // "NotFound". Changing either string silently breaks that hand-off.
                    MessagingCenter.Send(new UserInterfaceTaskMessage { InterfaceTask = "NotFound", Message = "NotFound" }, "UserInterfaceTaskMessage");
                }
                else LogException("&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp; SessionInit", apex.Message);
                return new SessionDto();
            }
            catch (Exception e) { LogException("&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp; SessionInit", e.Message); return new SessionDto(); }
        }

        /// <summary>
        /// Same error handling as SessionInit.
        /// </summary>
        public async Task<SessionDto> CloneSessionInit(DeviceInfoDto deviceInfoDto, int clonePersonId)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).CloneSessionInit(deviceInfoDto, clonePersonId).ConfigureAwait(false); }
            catch (ApiException apex)
            {
                if (apex.StatusCode == HttpStatusCode.NotFound || apex.StatusCode == HttpStatusCode.Forbidden)
                {
                    MessagingCenter.Send(new UserInterfaceTaskMessage { InterfaceTask = "NotFound", Message = "NotFound" }, "UserInterfaceTaskMessage");
                }
                else LogException("&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp; CloneSessionInit", apex.Message);
                return new SessionDto();
            }
            catch (Exception e) { LogException("&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp; CloneSessionInit", e.Message); return new SessionDto(); }
        }

        /// <summary>
        /// Any failure, API errors included, goes through LogException and yields an empty
        /// SessionDto.
        /// </summary>
        public async Task<SessionDto> SessionSync(DeviceInfoDto deviceInfoDto, int personId)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).SessionSync(deviceInfoDto, personId).ConfigureAwait(false); } catch (Exception e) { LogException("SessionSync", e.Message); return new SessionDto(); }
        }

        /// <summary>
        /// Returns a default MobileSyncCheckDto on failure, so its fields hold their default values
        /// rather than server data.
        /// </summary>
        public async Task<MobileSyncCheckDto> SessionSyncCheck(int personId)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).SessionSyncCheck(personId).ConfigureAwait(false); } catch (Exception e) { LogException("SessionSyncCheck", e.Message); return new MobileSyncCheckDto(); }
        }

        public async Task<LocListRepDto> GetSelectedLocation(int locationId)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).GetSelectedLocation(locationId).ConfigureAwait(false); } catch (Exception e) { LogException("GetSelectedLocation", e.Message); return new LocListRepDto(); }
        }

        /// <summary>
        /// Returns an empty list on failure, which looks the same as a location with no matching
        /// staff.
        /// </summary>
        public async Task<List<StaffModel>> Staff(int locationId, int roleId, bool isActive, int imagePathIndex)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).Staff(locationId, roleId, isActive, imagePathIndex).ConfigureAwait(false); } catch (Exception e) { LogException("Staff", e.Message); return new List<StaffModel>(); }
        }

        /// <summary>
        /// timeOffset is forwarded as given. This client applies no time-zone conversion here.
        /// </summary>
        public async Task<ListsModel> Lists(int id, int imageIndex, int timeOffset)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).Lists(id, imageIndex, timeOffset).ConfigureAwait(false); } catch (Exception e) { LogException("Lists", e.Message); return new ListsModel(); }
        }


        public async Task<List<WaitListDto>> WaitList(int id)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).WaitList(id).ConfigureAwait(false); } catch (Exception e) { LogException("WaitList", e.Message); return new List<WaitListDto>(); }
        }

        /// <summary>
        /// An empty queue comes back on failure as well as when the queue really is empty.
        /// </summary>
        public async Task<List<RepListView>> Queue(int id, int listId, int roleId, int waitListViewTypeId)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).Queue(id, listId, roleId, waitListViewTypeId).ConfigureAwait(false); }
            catch (Exception e) { LogException("Queue", e.Message); return new List<RepListView>(); }
        }

        public async Task<bool> UnAttendedGuestAdd([Body] UnAttendedGuestDto unAttendedGuestDto, int id, int userid)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).UnAttendedGuestAdd(unAttendedGuestDto, id, userid).ConfigureAwait(false); } catch (Exception e) { LogException("UnAttendedGuestAdd", e.Message); return false; }
        }
        public async Task<bool> UnAttendedGuestRemove([Body] UnAttendedGuestDto unAttendedGuestDto, int id, int userid)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).UnAttendedGuestRemove(unAttendedGuestDto, id, userid).ConfigureAwait(false); } catch (Exception e) { LogException("UnAttendedGuestRemove", e.Message); return false; }
        }

        public async Task<List<CustomerApptDto>> Events([Body] GetCustomerApptDto getCustomerApptDto, int id, int listId, int personId)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).Events(getCustomerApptDto, id, listId, personId).ConfigureAwait(false); } catch (Exception e) { LogException("Events", e.Message); return new List<CustomerApptDto>(); }
        }


        public async Task<bool> EventAdd([Body] CustomerApptDto customerApptDto, int personId)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).EventAdd(customerApptDto, personId).ConfigureAwait(false); } catch (Exception e) { LogException("EventAdd", e.Message); return false; }
        }

        public async Task<bool> EventUpdate([Body] CustomerApptDto customerApptDto, int updatedById)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).EventUpdate(customerApptDto, updatedById).ConfigureAwait(false); } catch (Exception e) { LogException("EventUpdate", e.Message); return false; }
        }

        /// <summary>
        /// dummy is forwarded untouched as the first argument. The useful data travels in the other
        /// parameters.
        /// </summary>
        public async Task<bool> ProfileSave(string dummy, int id, bool isCell, bool isEmail, string positions)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).ProfileSave(dummy, id, isCell, isEmail, positions).ConfigureAwait(false); } catch (Exception e) { LogException("ProfileSave", e.Message); return false; }
        }

        /// <summary>
        /// On failure this returns a readable error string instead of throwing. Callers that show
        /// the result will display that text as if it were the server reply.
        /// </summary>
        public async Task<string> SmsResponseMute(string mobileNumber)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).SmsResponseMute(mobileNumber).ConfigureAwait(false); } catch (Exception e) { LogException("SmsResponseMute", e.Message); return "Error with SmsResponseMute"; }
        }

        public async Task<string> SmsResponseUnMute(string mobileNumber)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).SmsResponseUnMute(mobileNumber).ConfigureAwait(false); } catch (Exception e) { LogException("SmsResponseUnMute", e.Message); return "Error with SmsResponseUnMute"; }
        }

        /// <summary>
        /// All seventeen filter values go to the server in this order. Reordering parameters here
        /// or in the interface changes which filter the server sees.
        /// </summary>
        public async Task<List<ReportDto>> Reports(int id, int listid, int personid, int timeoffset, int daterange, string sdate, string edate, int servicetypeid, string visittype, int q31, int q32, int q33, int mgrintro, int dynq1, int dynq2, int dynq3, int dynq4)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).Reports(id, listid, personid, timeoffset, daterange, sdate, edate, servicetypeid, visittype, q31, q32, q33, mgrintro, dynq1, dynq2, dynq3, dynq4).ConfigureAwait(false); } 
            catch (Exception e) { LogException("Reports", e.Message); return new List<ReportDto>(); }
        }

        public async Task<List<LiveReportDto>> ScoreBoard(int id, int datatreeid, int daterange, int timeoffset)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).ScoreBoard(id, datatreeid, daterange, timeoffset).ConfigureAwait(false); } 
            catch (Exception e) { LogException("ScoreBoard", e.Message); return new List<LiveReportDto>(); }
        }

        /// <summary>
        /// Returns 0 on failure, so 0 cannot be read as a valid server result without also checking
        /// the log.
        /// </summary>
        public async Task<int> UnLock(int id)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).UnLock(id).ConfigureAwait(false); } catch (Exception e) { LogException("UnLock", e.Message); return 0; }
        }

        /// <summary>
        /// heldBy and holdMessage are passed straight through, and failure yields 0 as with UnLock.
        /// </summary>
        public async Task<int> Lock(int id, string heldBy, string holdMessage)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).Lock(id, heldBy, holdMessage).ConfigureAwait(false); } catch (Exception e) { LogException("Lock", e.Message); return 0; }
        }

        public async Task<bool> CommentSave([Body] CommentDto commentDto, int id, int userid)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).CommentSave(commentDto, id, userid).ConfigureAwait(false); } catch (Exception e) { LogException("CommentSave", e.Message); return false; }
        }

        public async Task<RepStatusDto> UserStatus(int id, int listId, int timeOffset)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).UserStatus(id, listId, timeOffset).ConfigureAwait(false); }  catch (Exception e) { LogException("UserStatus", e.Message); return new RepStatusDto(); }
        }

        public async Task<RepStatusDto> RepStatus(int id, int listId, int jumpListId, int timeOffset)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).RepStatus(id, listId, jumpListId, timeOffset).ConfigureAwait(false); } catch (Exception e) { LogException("RepStatus", e.Message); return new RepStatusDto(); }
        }

        public async Task<bool> PositionAddRep([Body] AddRepDto addRepDto, int id, int userid)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).PositionAddRep(addRepDto, id, userid).ConfigureAwait(false); } catch (Exception e) { LogException("PositionAddRep", e.Message); return false; }
        }

        public async Task<bool> FinanceWaiterRemove([Body] AdvanceFinanceDto advanceFinanceDto, int id, int userid)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).FinanceWaiterRemove(advanceFinanceDto, id, userid).ConfigureAwait(false); } catch (Exception e) { LogException("FinanceWaiterRemove", e.Message); return false; }
        }

        public async Task<List<SourceDto>> ListSource(int id)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).ListSource(id).ConfigureAwait(false); } catch (Exception e) { LogException("ListSource", e.Message); return new List<SourceDto>(); }
        }

        /// <summary>
        /// This call has no ConfigureAwait(false), so its continuation resumes on the caller's
        /// synchronization context. The same holds for the other calls written without it.
        /// </summary>
        public async Task<List<CustomerApptDto>> GetCustomerApptList([Body] GetCustomerApptDto getCustomerApptDto, int id, int listId, int personId)
        {        
            try {  return await RestService.For<IDataService>(App.HttpClient).GetCustomerApptList(getCustomerApptDto, id, listId, personId); } catch (Exception e) { LogException("GetCustomerApptList", e.Message); return new List<CustomerApptDto>();}
        }

        public async Task<bool> AddDownListClient([Body] AddRepOppDto dto, int listId, int personId)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).AddDownListClient(dto, listId, personId); } catch (Exception e) { LogException("AddDownListClient", e.Message); return false;}
        }

        public async Task<DriveHistory> DriveHistoryFindAsync(int id)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).DriveHistoryFindAsync(id).ConfigureAwait(false); } catch (Exception e) { LogException("DriveHistoryFindAsync", e.Message); return new DriveHistory(); }
        }

        public async Task<List<DriveHistory>> DriveHistoryGetAsync(int locationId, int personId)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).DriveHistoryGetAsync(locationId, personId).ConfigureAwait(false); } catch (Exception e) { LogException("DriveHistoryGetAsync", e.Message); return new List<DriveHistory>(); }
        }

        public async Task<bool> DriveHistoryAddAsync([Body] DriveHistory driveHistory, int id)
        {
            // A false result covers both a server refusal and a transport failure.
            try { return await RestService.For<IDataService>(App.HttpClient).DriveHistoryAddAsync(driveHistory, id); } catch (Exception e) { LogException("DriveHistoryAddAsync", e.Message); return false; }
        }

        public async Task<UserInfoHeaderDto> GetStatusInfoHeader(int id) 
        {
            try { return await RestService.For<IDataService>(App.HttpClient).GetStatusInfoHeader(id); } catch (Exception e) { LogException("GetStatusInfoHeader", e.Message); return new UserInfoHeaderDto();}
        }

        public async Task<UserInfoStatusDto> GetUserInfoStatus(int id)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).GetUserInfoStatus(id); } catch (Exception e) { LogException("GetUserInfoStatus", e.Message); return new UserInfoStatusDto();}
        }

        public async Task<List<UserInfoBodyDto>> GetUserInfoBody(int id)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).GetUserInfoBody(id); } catch (Exception e) { LogException("GetUserInfoBody", e.Message); return new List<UserInfoBodyDto>();}
        }

        /// <summary>
        /// Nothing is returned, so a failed history write is visible only in the log.
        /// responseTypeId defaults to null and is sent as such.
        /// </summary>
        public async Task AddUserStatusHistory(int id, int userStatusTypeId, int notificationTypeId, int? responseTypeId = null)
        {
            try { await RestService.For<IDataService>(App.HttpClient).AddUserStatusHistory(id, userStatusTypeId, notificationTypeId, responseTypeId); } catch (Exception e) { LogException("AddUserStatusHistory", e.Message); }
        }

        public async Task<bool> CrmUnlock(int userid, int timeOffset, string releasedBy, int releaseById)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).CrmUnlock(userid, timeOffset, releasedBy, releaseById).ConfigureAwait(false); } catch (Exception e) { LogException("CrmUnlock", e.Message); return false; }
        }

        /// <summary>
        /// The full list of geo points is sent as the request body in one call. A failure drops the
        /// whole set and returns false.
        /// </summary>
        public async Task<bool> DriveComplete([Body] List<GeoHistory> locationGeoHistory, int timeOffset)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).DriveComplete(locationGeoHistory, timeOffset).ConfigureAwait(false); } catch (Exception e) { LogException("DriveComplete", e.Message); return false; }
        }

        /// <summary>
        /// dummy is the [Body] argument. The position and speed values go as the other parameters.
        /// </summary>
        public async Task<bool> NotifyMap([Body] string dummy, int id, int userid, string repName, double lat, double lon, double speed, double distance, string testDriveStatus)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).NotifyMap(dummy, id, userid, repName, lat, lon, speed, distance, testDriveStatus).ConfigureAwait(false); } catch (Exception e) { LogException("NotifyMap", e.Message); return false; }
        }

        public async Task<List<DriveDto>> RepDriveHistory(int userid)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).RepDriveHistory(userid).ConfigureAwait(false); } catch (Exception e) { LogException("RepDriveHistory", e.Message); return new List<DriveDto>(); }
        }

        public async Task<List<HoldLockDto>> HoldLockList(int listid)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).HoldLockList(listid).ConfigureAwait(false); } catch (Exception e) { LogException("HoldLockList", e.Message); return new List<HoldLockDto>(); }
        }

        public async Task<List<LocationHoursDto>> LocationHours(int id)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).LocationHours(id).ConfigureAwait(false); } catch (Exception e) { LogException("LocationHours", e.Message); return new List<LocationHoursDto>(); }
        }

        /// <summary>
        /// Both userid and currentuserid are sent and kept distinct, so swapping them changes whose
        /// record is marked.
        /// </summary>
        public async Task<bool> ManagerIntroMarkV2(int id, int userid, int managerId, string managerName, int historyId, int timeoffSet, int currentuserid)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).ManagerIntroMarkV2(id, userid, managerId, managerName, historyId, timeoffSet, currentuserid).ConfigureAwait(false); } catch (Exception e) { LogException("ManagerIntroMarkV2", e.Message); return false; }
        }

        public async Task<List<MgrIntroListDto>> GetManagerIntroList(int id)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).GetManagerIntroList(id).ConfigureAwait(false); } catch (Exception e) { LogException("GetManagerIntroList", e.Message); return new List<MgrIntroListDto>(); }
        }

        #region NextGroom Extensions
        /// <summary>
        /// toEmail is supplied by the caller and sent as given.
        /// </summary>
        public async Task<bool> MobileSupportMessage([Body] SupportMailDto supportMailDto, string toEmail)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).MobileSupportMessage(supportMailDto, toEmail).ConfigureAwait(false); } catch (Exception e) { LogException("MobileSupportMessage", e.Message); return false;  }
        }

        /// <summary>
        /// to is an integer recipient id, not an address.
        /// </summary>
        public async Task<bool> MobileMailSend([Body] string dummy, string subject, string messageBody, int to, int id)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).MobileMailSend(dummy, subject, messageBody, to, id).ConfigureAwait(false); } catch (Exception e) { LogException("MobileMailSend", e.Message); return false; }
        }

        /// <summary>
        /// Returns a bool, unlike Lock, which returns an int for a similar hold request.
        /// </summary>
        public async Task<bool> RepHold([Body] string dummy, int id, string heldBy, string holdMessage)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).RepHold(dummy, id, heldBy, holdMessage).ConfigureAwait(false); } catch (Exception e) { LogException("RepHold", e.Message); return false; }
        }

        public async Task<bool> RepHoldRelease(int id)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).RepHoldRelease(id).ConfigureAwait(false); } catch (Exception e) { LogException("RepHoldRelease", e.Message); return false; }
        }

        public async Task<bool> RepIntro([Body] string dummy, int id, int userid, int groomId, string groomName, int timeOffset, int historyId)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).RepIntro(dummy, id, userid, groomId, groomName, timeOffset, historyId).ConfigureAwait(false); } catch (Exception e) { LogException("RepIntro", e.Message); return false; }
        }

        public async Task<bool> RepIntroComplete([Body] string dummy, int id, int userid, int groomId, int timeOffset)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).RepIntroComplete(dummy, id, userid, groomId, timeOffset).ConfigureAwait(false); } catch (Exception e) { LogException("RepIntroComplete", e.Message); return false; }
        }

        public async Task<List<ListUserOpenRecordsDto>> GetOpenActiveRecords(int id, int userid)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).GetOpenActiveRecords(id, userid).ConfigureAwait(false); } catch (Exception e) { LogException("GetOpenActiveRecords", e.Message); return new List<ListUserOpenRecordsDto>(); }
        }

        public async Task<List<ManufacturerListDto>> ListMfr(int id)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).ListMfr(id).ConfigureAwait(false); } catch (Exception e) { LogException("ListMfr", e.Message); return new List<ManufacturerListDto>(); }
        }

        public async Task<bool> ListRemoveUser([Body] RemoveRepDto removeRepDto, int id, int userid)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).ListRemoveUser(removeRepDto, id, userid).ConfigureAwait(false); } catch (Exception e) { LogException("ListRemoveUser", e.Message); return false; }
        }

        public async Task<List<AnotherRepDto>> ReturnRepAnotherRepList(int id, int userId)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).ReturnRepAnotherRepList(id, userId).ConfigureAwait(false); } catch (Exception e) { LogException("ReturnRepAnotherRepList", e.Message); return new List<AnotherRepDto>(); }
        }
        public async Task<bool> ListReturnUser([Body] ReturnRepDto returnRepDto, int id, int userid, int listId)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).ListReturnUser(returnRepDto, id, userid, listId).ConfigureAwait(false); } catch (Exception e) { LogException("ListReturnUser", e.Message); return false; }
        }
        public async Task<List<DynQuestDto>> GetDynQuestions(int id)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).GetDynQuestions(id).ConfigureAwait(false); } catch (Exception e) { LogException("GetDynQuestions", e.Message); return new List<DynQuestDto>(); }
        }
        public async Task<bool> ListRemoveBookmarkUser([Body] RemoveRepBookmarkDto removeRepBookmarkDto, int id, int userid)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).ListRemoveBookmarkUser(removeRepBookmarkDto, id, userid).ConfigureAwait(false); } catch (Exception e) { LogException("ListRemoveBookmarkUser", e.Message); return false; }
        }
        public async Task<bool> ListAddRepOpp([Body] AddRepOppDto addRepOppDto, int id, int userid)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).ListAddRepOpp(addRepOppDto, id, userid).ConfigureAwait(false); } catch (Exception e) { LogException("ListAddRepOpp", e.Message); return false; }
        }
        public async Task<bool> PositonAddJump([Body] JumpDto jumpDto, int id, int userid)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).PositonAddJump(jumpDto, id, userid).ConfigureAwait(false); } catch (Exception e) { LogException("PositonAddJump", e.Message); return false; }
        }
        #endregion

        #region Finance Extensions
        public async Task<List<RepSelectDto>> FinanceReps(int id)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).FinanceReps(id).ConfigureAwait(false); } catch (Exception e) { LogException("FinanceReps", e.Message); return new List<RepSelectDto>(); }
        }
        /// <summary>
        /// fromPersonId and toPersonId decide the direction of the hand-off, so their order
        /// matters.
        /// </summary>
        public async Task<bool> WaiterListAdd([Body] AdvanceFinanceDto advanceFinanceDto, int id, int fromPersonId, int toPersonId)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).WaiterListAdd(advanceFinanceDto, id, fromPersonId, toPersonId).ConfigureAwait(false); } catch (Exception e) { LogException("WaiterListAdd", e.Message); return false; }
        }
        /// <summary>
        /// salesPersonId comes before financePersonId. Passing them reversed still compiles because
        /// both are int.
        /// </summary>
        public async Task<bool> ReAssignSalesWaiterToFinance([Body] AdvanceFinanceDto advanceFinanceDto, int id, int salesPersonId, int financePersonId)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).ReAssignSalesWaiterToFinance(advanceFinanceDto, id, salesPersonId, financePersonId).ConfigureAwait(false); } catch (Exception e) { LogException("ReAssignSalesWaiterToFinance", e.Message); return false; }
        }
        /// <summary>
        /// listhistoryid identifies which list entry is re-linked to the finance person.
        /// </summary>
        public async Task<bool> UnAssignReAssignRepFromLinkMobile([Body] AdvanceFinanceDto advanceFinanceDto, int id, int financePersonId, int listhistoryid)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).UnAssignReAssignRepFromLinkMobile(advanceFinanceDto, id, financePersonId, listhistoryid).ConfigureAwait(false); } catch (Exception e) { LogException("UnAssignReAssignRepFromLinkMobile", e.Message); return false; }
        }
        #endregion

        #region MobileAppt
        /// <summary>
        /// ListMoveAbove and ListMoveBelow take the same DTO. Only the chosen endpoint decides the
        /// direction.
        /// </summary>
        public async Task<bool> ListMoveAbove([Body] ListMoveDto listMoveDto, int id)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).ListMoveAbove(listMoveDto, id).ConfigureAwait(false); } catch (Exception e) { LogException("ListMoveAbove", e.Message); return false; }
        }

        public async Task<bool> ListMoveBelow([Body] ListMoveDto listMoveDto, int id)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).ListMoveBelow(listMoveDto, id).ConfigureAwait(false); } catch (Exception e) { LogException("ListMoveBelow", e.Message); return false; }
        }

        public async Task<bool> CreateCustomerAppt([Body] CustomerApptDto customerApptDto, int personId)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).CreateCustomerAppt(customerApptDto, personId).ConfigureAwait(false); } catch (Exception e) { LogException("CreateCustomerAppt", e.Message); return false;  }
        }

        public async Task<bool> UpdateCustomerAppt([Body] CustomerApptDto customerApptDto, int updatedById)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).UpdateCustomerAppt(customerApptDto, updatedById).ConfigureAwait(false); } catch (Exception e) { LogException("UpdateCustomerAppt", e.Message); return false; }
        }

        /// <summary>
        /// dummy fills the body. locationId, listId and historyId together identify the scheduled
        /// opportunity to link.
        /// </summary>
        public async Task<bool> ScheduledOppLink([Body] string dummy, int id, int locationId, int listId, int historyId, int timeOffset)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).ScheduledOppLink(dummy, id, locationId, listId, historyId, timeOffset).ConfigureAwait(false); } catch (Exception e) { LogException("ScheduledOppLink", e.Message); return false; }
        }

        public async Task<bool> ReturnOnList([Body] OnListReturnDto dto, int id, int userId)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).ReturnOnList(dto, id, userId).ConfigureAwait(false); } catch (Exception e) { LogException("ReturnOnList", e.Message); return false; }
        }

        /// <summary>
        /// todaysDate is sent as a string in whatever format the caller built. Nothing here parses
        /// or checks it.
        /// </summary>
        public async Task<List<MobileNotificationAuditDto>>  MobileNotificationAudit(int locationId, int personId, string todaysDate, int typeId)
        {
            try { return await RestService.For<IDataService>(App.HttpClient).MobileNotificationAudit(locationId, personId, todaysDate, typeId).ConfigureAwait(false); } catch (Exception e) { LogException("MobileNotificationAudit", e.Message); return new List<MobileNotificationAuditDto>(); }
        }

        #endregion

    }
}
