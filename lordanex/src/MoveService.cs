/*
 * Drives the mobile flows that put a rep onto a position list, return them from an opportunity,
 * and remove them or their bookmark. Each flow mixes IDataService calls with confirmation dialogs,
 * toasts and Shell navigation. DispatchAddButton and DispatchFinder are the entry points. They
 * load the selected rep's status and branch by opportunity type, status and list membership into
 * DispatchPositionList (add, jump, bookmark and removal) or DispatchActivityList (returns and
 * unlocks). Steps pass state through the static CurrentRepStatusDto, MyStatusDto and
 * IsMultipleReturnAllowed, and through App.TempData before navigating, so later steps read, and
 * often overwrite, what earlier ones left. Permission checks compare the session RoleId with
 * per-location limits, and for reps a geofence check gates position changes.
 */
using lordanex.Helpers;
using lordanex.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace lordanex
{
    public static class MoveService
    {
        /// <summary>
        /// Replaced with a new source on each geolocation request in CheckSetLocaton; its token is
        /// passed to Geolocation.GetLocationAsync.
        /// </summary>
        static CancellationTokenSource cts;
        /// <summary>
        /// Status of the rep being acted on. DispatchFinder, DispatchPositionList,
        /// DispatchActivityList and ValidateMove each reload it from dataService.UserStatus, and
        /// the private helpers below read it rather than take it as a parameter, so it must be
        /// loaded before they run.
        /// </summary>
        public static RepStatusDto CurrentRepStatusDto { get; set; }
        /// <summary>
        /// Status of the signed-in user, loaded only by DispatchPositionList for the Rep role. When
        /// a rep acts on themselves it is the same object as CurrentRepStatusDto, so a change to
        /// one shows in the other. PositionAdd reads its IsAtLocation.
        /// </summary>
        public static RepStatusDto MyStatusDto { get; set; }

        /// <summary>
        /// Set true by DispatchFinder only for the AddRep command, cleared by the Complete command
        /// and after PositionAdd, and copied into the ReturnModelDto stored before the return page
        /// opens.
        /// </summary>
        public static bool IsMultipleReturnAllowed { get; set; }

        /// <summary>
        /// A non-rep session is sent to the addrep route and the method returns false without
        /// loading any status. For the Rep role it acts on the rep's own PersonId through
        /// DispatchFinder and returns that result. CurrentRepStatusDto is reset first, so no status
        /// from an earlier flow survives.
        /// </summary>
        public static async Task<bool> DispatchAddButton(IDataService dataService, string command, int? positionCount)
        {
            CurrentRepStatusDto = new RepStatusDto();

            RepListView selectedRep;
            // if logged in as a rep add myself to the list
            if (App.Session.RoleId != (int) Defaults.Role.Rep)
            {
                // positionCount must have a value on this branch, because casting a null int? to
                // int throws InvalidOperationException. The view goes into App.TempData before
                // navigation.
                selectedRep = new RepListView {PositionCount = (int) positionCount};
                App.TempData = selectedRep;
                await Shell.Current.GoToAsync("addrep");
                return false;
            }
            else
            {
                // Only Id is filled here; the dispatchers load everything else from the server by
                // that id.
                selectedRep = new RepListView {Id = App.Session.PersonId};
                return await DispatchFinder(dataService, selectedRep, command);
            }
        }

        /// <summary>
        /// Loads the rep's status and routes it. Opportunity types 1 and 2 go to the activity
        /// (return) flow. Type 0 is routed by list membership and StatusId. A rep whose Id is zero
        /// or less returns false with no UI. The result is true only when PositionAdd or
        /// PositionRemoveBookmark succeeds further down.
        /// </summary>
        public static async Task<bool> DispatchFinder(IDataService dataService, RepListView selectedRep, string command)
        {
            var bResult = false;
            if (selectedRep.Id > 0)
            {
                // Recomputed on every call with a positive Id, so a true left by an earlier AddRep
                // flow is cleared by any other command.
                IsMultipleReturnAllowed = command == "AddRep";

                if (command == "RepSelection" || command == "AddRep")
                {
                    var location = App.SessionGetActiveLocation();
                    CurrentRepStatusDto = await dataService.UserStatus(selectedRep.Id, App.Session.CurrentListId, location.TimeOffset);

                    // The type 1 and 2 block and the type 0 block are separate ifs. Any other
                    // OpportunityTypeId leaves bResult false and shows nothing.
                    if (CurrentRepStatusDto.OpportunityTypeId == 1 ||
                        CurrentRepStatusDto.OpportunityTypeId == 2)
                    {
                        bResult = await DispatchActivityList(dataService, selectedRep, command);
                    }

                    if (CurrentRepStatusDto.OpportunityTypeId == 0)
                    {
                        // The switch runs only for a rep who is neither on the list nor jumping.
                        // In C# the default arm is taken only when no case matches, wherever it is
                        // written. So StatusId 0 adds to the position list, HB_OnOpportunity on a
                        // jump list also adds, HB_OnOpportunity elsewhere does nothing, and every
                        // other status goes to the activity list.
                        if (CurrentRepStatusDto.IsRepOnList == false && CurrentRepStatusDto.ListIdJump == 0)
                            switch (CurrentRepStatusDto.StatusId)
                            {
                                case 0:
                                {
                                    bResult = await DispatchPositionList(dataService, selectedRep, command);
                                    App.ShowHideBusy();
                                    break;
                                }
                                default:
                                {
                                    bResult = await DispatchActivityList(dataService, selectedRep, command);
                                    App.ShowHideBusy();
                                    break;
                                }
                                case Defaults.Status.HB_OnOpportunity when
                                    App.SessionGetActiveList().IsJumpList:
                                {
                                    bResult = await DispatchPositionList(dataService, selectedRep, command);
                                    App.ShowHideBusy();
                                    break;
                                }
                                case Defaults.Status.HB_OnOpportunity:
                                    break;
                            }
                        else if (CurrentRepStatusDto.StatusId == Defaults.Status.HB_OnOpportunity)
                        {
                            bResult = await DispatchPositionList(dataService, selectedRep, command);
                            App.ShowHideBusy();
                        }
                    }
                }
                else
                {
                    // Any command other than RepSelection or AddRep ends here with a warning toast
                    // and false.
                    App.ShowHideBusy();
                    App.Toast("Email is not supported on this device", AppConstants.TypeOfToast.Warning, "top",
                        10);
                }
            }
            return bResult;
        }

        /// <summary>
        /// True when CurrentRepStatusDto.ListIdJump is positive; zero or a negative value counts as
        /// no jump.
        /// </summary>
        private static bool IsJumping(RepStatusDto repStatusDto)
        {
            var isJumping = false;
            if (CurrentRepStatusDto.ListIdJump > 0) isJumping = true;
            return isJumping;
        }

        /// <summary>
        /// Both overloads take the person id and list row version from their argument and hand them
        /// to ValidateMove.
        /// </summary>
        public static async Task<bool> ValidateMovement(IDataService dataService, ReturnRepDto returnRepDto)
        {
            return await ValidateMove(dataService, returnRepDto.PersonId, returnRepDto.ListRowVer);
        }

        public static async Task<bool> ValidateMovement(IDataService dataService, RepListView selectedRep)
        {
            return await ValidateMove(dataService, selectedRep.Id, selectedRep.ListRowVer);
        }

        /// <summary>
        /// Gated by the location's IsBeta text. Null or empty allows the move. Text containing
        /// rowver, in any case, compares row versions. Otherwise, text containing wp allows it, and
        /// anything else blocks it. The rowver test runs first, so a value holding both markers is
        /// compared. Example: "RowVer" lowercases to "rowver", so a changed version gives a toast
        /// and false. The comparison reloads CurrentRepStatusDto as a side effect.
        /// </summary>
        public static async Task<bool> ValidateMove(IDataService dataService, int personId, byte[] rowVer)
        {
            var location = App.SessionGetActiveLocation();
            if (string.IsNullOrEmpty(location.IsBeta)) return true;
            var isBeta = location.IsBeta.ToLower();

            if (isBeta.Contains("rowver"))
            {
                CurrentRepStatusDto = await dataService.UserStatus(personId, App.Session.CurrentListId, location.TimeOffset);

                // DataHelper.IsDataUnchanged compares the caller's version with the one just
                // loaded. A mismatch shows the warning and blocks the move.
                if (!DataHelper.IsDataUnchanged(rowVer, CurrentRepStatusDto.ListRowVer))
                {
                    App.Toast("This data has been changed by someone else. Refrshing data please try again!",
                        AppConstants.TypeOfToast.Warning, "top", 6);
                    return false;
                }

                return true;
            }

            if (isBeta.Contains("wp")) return true;

            return false;
        }

        /// <summary>
        /// Handles each position-list action for the selected rep: add or jump onto the list,
        /// remove a bookmark, remove a finance-linked rep as a deal, or open the opportunity page
        /// for a normal removal. Checks run in order: rep-role removal rules, then the geofence,
        /// then the status branches. A failed check shows a toast and returns false. The result is
        /// true only when PositionAdd or PositionRemoveBookmark succeeds.
        /// </summary>
        public static async Task<bool> DispatchPositionList(IDataService dataService, RepListView selectedRep, string command)
        {
            var bResult = false;
            var location = App.SessionGetActiveLocation();
            var list = App.SessionGetActiveList();

            // For RepSelection, the status DispatchFinder already loaded is reused. Other commands
            // reload it and stamp the selected id onto it.
            if (command != "RepSelection")
            {
                CurrentRepStatusDto = await dataService.UserStatus(selectedRep.Id, App.Session.CurrentListId, location.TimeOffset);
                CurrentRepStatusDto.PersonId = selectedRep.Id;
            }

            if (App.Session.RoleId == (int) Defaults.Role.Rep)
            {
                // A rep acting on someone else needs their own status loaded too. Acting on
                // themselves, both fields point at one object.
                if (App.Session.PersonId != selectedRep.Id)
                    MyStatusDto = await dataService.UserStatus(App.Session.PersonId, App.Session.CurrentListId, location.TimeOffset);
                else
                    MyStatusDto = CurrentRepStatusDto;
                // Removal rules for reps. A RepIndex of -1 means the rep has no active status on
                // the list. Example with RepsOnPoint 3: a rep at index 0 to 4 passes repsOnPoint +
                // 1 >= RepIndex and may remove anyone below index 3, but only themselves at index
                // 3 or more. A rep at index 5 may remove only themselves.
                if (command == "Opportunity")
                {
                    var repsOnPoint = list.RepsOnPoint;
                    if (MyStatusDto.RepIndex == -1)
                    {
                        App.Toast("Must have active status on a list to remove",
                            AppConstants.TypeOfToast.Warning, "top", 6);
                        return bResult;
                    }

                    if (repsOnPoint + 1 >= MyStatusDto.RepIndex)
                    {
                        if (CurrentRepStatusDto.RepIndex >= repsOnPoint && CurrentRepStatusDto.PersonId != MyStatusDto.PersonId)
                        {
                            App.Toast("You are only able to remove yourself below point",
                                AppConstants.TypeOfToast.Warning, "top", 6);
                            return bResult;
                        }
                    }
                    else
                    {
                        if (CurrentRepStatusDto.PersonId != MyStatusDto.PersonId)
                        {
                            App.Toast("Must be in point or watching point to remove others",
                                AppConstants.TypeOfToast.Warning, "top", 6);
                            return bResult;
                        }
                    }
                }
            }

            // Reps are geofenced on their own status; other roles are checked against the selected
            // rep's status. CheckSetLocaton writes IsAtLocation on whichever object is chosen.
            RepStatusDto statusToCheck;
            if (App.Session.RoleId == (int)Defaults.Role.Rep) // Role 7 = Rep
            {
                statusToCheck = MyStatusDto;
            }
            else
            {
                statusToCheck = CurrentRepStatusDto;
            }

            await CheckSetLocaton(statusToCheck);
            if (!statusToCheck.IsAtLocation)
            {
                App.ShowHideBusy();
                App.Toast("Based on location, you are unable to complete action",
                    AppConstants.TypeOfToast.Info, "top", 3);
                return bResult;
            }

            // A StatusId of 0 or a pending jump means an add. IsJumping reads CurrentRepStatusDto,
            // so a positive ListIdJump sends PositionAdd down the jump path. The multiple-return
            // flag is cleared whatever the outcome.
            if (CurrentRepStatusDto.StatusId == 0 || CurrentRepStatusDto.ListIdJump > 0)
            {
                var isJumping = IsJumping(statusToCheck);

                bResult = await PositionAdd(dataService, selectedRep, location, list, isJumping);
                IsMultipleReturnAllowed = false;
                return bResult;
            }
            // Bookmarked rep. On a partial best-practice list nothing happens and false is
            // returned. Otherwise a jump or a previous/future leapfrog only shows a toast, and any
            // other bookmark is removed after confirmation.
            if (CurrentRepStatusDto.IsBookMark)
            {
                if (!list.IsPartialBestPractice)
                {
                    if (IsJumping(statusToCheck))
                    {
                        App.Toast("Removal of book mark not completed",
                            AppConstants.TypeOfToast.Info, "top", 3);
                    }
                    else if (CurrentRepStatusDto.LeapFrogTypeId == (int) Defaults.Status.LeapFrogType.PreviousLeapFrog ||
                             CurrentRepStatusDto.LeapFrogTypeId == (int) Defaults.Status.LeapFrogType.FutureLeapFrog)
                    {
                        App.Toast("You can perform actions on activity list",
                            AppConstants.TypeOfToast.Info, "top", 3);
                    }
                    else
                    {
                        // Cancelling returns false. Confirming returns the server result of the
                        // bookmark removal.
                        var result = await Shell.Current.DisplayAlert("Confirm",
                            "Are you sure you want to Remove Opp " + selectedRep.FriendlyName, "OKAY", "CANCEL");
                        if (result)
                            bResult = await PositionRemoveBookmark(dataService);
                        return bResult;
                    }
                }
            }
            else
            {
                // A rep whose status belongs to another list is pulled onto the current one with
                // the jump path forced on.
                if (App.Session.CurrentListId != CurrentRepStatusDto.ListId)
                {
                    bResult = await PositionAdd(dataService, selectedRep, location, list, true);
                    return bResult;
                }
                var repId = CurrentRepStatusDto.PersonId;

                // The three error toasts differ only in their code, which tells apart the failed
                // lookup: no location, no rep collection on it, or no entry for this rep.
                if (location == null)
                {
                    App.ShowHideBusy();
                    App.Toast("Please verify user's list & team via web admin-code 007c", AppConstants.TypeOfToast.Error, "top", 10);
                }
                else if (location.Reps == null)
                {
                    App.ShowHideBusy();
                    App.Toast("Please verify user's list & team via web admin-code 007b", AppConstants.TypeOfToast.Error, "top", 10);
                }
                else
                {
                    var personDto = location.Reps.FirstOrDefault(x => x.PersonId == repId);
                    if (personDto != null)
                    {
                        CurrentRepStatusDto.UserCard = personDto.UserCard;
                        // The card's LocationName is rewritten as the status name, a space, and
                        // the short local time of StatusDateLocal.
                        CurrentRepStatusDto.UserCard.LocationName = CurrentRepStatusDto.StatusName + " " +
                                                                    CurrentRepStatusDto.StatusDateLocal.ToShortTimeString();
                        // Stored in App.TempData, the slot DispatchAddButton and
                        // DispatchActivityList also fill before navigating.
                        App.TempData = CurrentRepStatusDto;

                        // On a finance list, a rep with a positive FinanceTurnToId is removed
                        // directly as a deal. The confirmation names the rep found under that id
                        // in location.Reps, and the app then goes to the home route.
                        if (IsFinanceList() &&
                            CurrentRepIsLink())
                        {
                            var repName = App.SessionGetActiveLocation()
                                .Reps.Where(i => i.PersonId == CurrentRepStatusDto.FinanceTurnToId).Select(i => i.RepName)
                                .FirstOrDefault();
                            var result = await Shell.Current.DisplayAlert("Confirm",
                                "Are you sure you want to remove " + CurrentRepStatusDto.UserCard.FriendlyName +
                                " as a Deal with " + repName + "?", "OKAY", "CANCEL");
                            if (result)
                            {
                                var selectedRemoveOption = CreateDealRemoveOption();

                                await PositionRemove(dataService, selectedRemoveOption);
                                await LoadActivityPage();
                            }
                        }
                        else
                        {
                            // Otherwise removal continues on the opportunity page. The location's
                            // limit for removing others applies when the rep is not the session
                            // user, and the self-removal limit applies otherwise. A failed check
                            // shows its own toast.
                            if (CurrentRepStatusDto.PersonId != App.Session.PersonId)
                            {
                                if (ValidateMinRole(location.MobileRemoveOtherRoleId))
                                {
                                    App.ShowHideBusy();
                                    await Shell.Current.GoToAsync("opportunity");
                                }
                            }
                            else
                            {
                                if (ValidateMinRole(location.MobileRemoveRoleId))
                                {
                                    App.ShowHideBusy();
                                    await Shell.Current.GoToAsync("opportunity");
                                }
                            }
                        }
                    }
                    else
                    {
                        App.ShowHideBusy();
                        App.Toast("Please verify user's list & team via web admin-code 007a", AppConstants.TypeOfToast.Error, "top", 10);
                    }
                }
                // This branch returns false even after a deal removal or navigation.
                return false;
            }
            return bResult;
        }

        /// <summary>
        /// Fixed status id, name and opportunity type used when a finance-linked rep is removed as
        /// a deal.
        /// </summary>
        private static RemoveOptionsDto CreateDealRemoveOption()
        {
            return new RemoveOptionsDto
            { StatusId = 19, StatusName = "DEAL", OpportunityTypeId = 1 };
        }

        private static async Task LoadActivityPage()
        {
            await Shell.Current.GoToAsync("///home");
        }

        /// <summary>
        /// True when CurrentRepStatusDto has a positive FinanceTurnToId, the id
        /// DispatchPositionList uses to look up the other rep's name.
        /// </summary>
        private static bool CurrentRepIsLink()
        {
            return CurrentRepStatusDto.FinanceTurnToId > 0;
        }

        private static bool IsFinanceList()
        {
            return App.SessionGetActiveList().ServiceTypeId == (int) Defaults.ServiceType.Finance;
        }

        /// <summary>
        /// Prepares the return from an opportunity. It reloads the rep's status and card, applies
        /// lock, intro and finance checks, then stores a ReturnModelDto in App.TempData and opens
        /// the return page when allowed. bSuccess is never set, so it always returns false; callers
        /// see the outcome only through navigation and toasts.
        /// </summary>
        public static async Task<bool> DispatchActivityList(IDataService dataService, RepListView selectedRep, string command)
        {
            var bSuccess = false;
            var location = App.SessionGetActiveLocation();
            CurrentRepStatusDto = await dataService.UserStatus(selectedRep.Id, App.Session.CurrentListId, location.TimeOffset);
            CurrentRepStatusDto.PersonId = selectedRep.Id;
            // A rep missing from location.Reps is reported as in DispatchPositionList.
            var personDto = location.Reps.FirstOrDefault(x => x.PersonId == selectedRep.Id);
            if (personDto == null)
            {
                App.ShowHideBusy();
                App.Toast("Please verify user's list & team via web admin-code 007a", AppConstants.TypeOfToast.Error, "top", 10);
                return bSuccess;
            }
            CurrentRepStatusDto.UserCard = personDto.UserCard;
            CurrentRepStatusDto.UserCard.LocationName = CurrentRepStatusDto.StatusName + " " +
                                                        CurrentRepStatusDto.StatusDateLocal.ToShortTimeString();
            CurrentRepStatusDto.IsJumping = IsJumping(CurrentRepStatusDto);
            // Complete clears the multiple-return flag, then blocks a rep whose hold message, CRM
            // lock, or finance lock (on a list without sales unlock) is set.
            if (command == "Complete")
            {
                IsMultipleReturnAllowed = false;
                if (App.Session.RoleId == (int) Defaults.Role.Rep)
                    if (!string.IsNullOrEmpty(CurrentRepStatusDto.HoldMessage) || CurrentRepStatusDto.IsCrmLock || (!App.SessionGetActiveList().IsSalesUnlock && CurrentRepStatusDto.IsFinanceLock))
                    {
                        App.Toast("You are currently locked, See a manager to release lock",
                            AppConstants.TypeOfToast.Info, "top", 3);
                        return bSuccess;
                    }
            }

            // Roles numbered below Rep are offered to clear a hold or CRM lock, and declining ends
            // the flow. The CRM unlock runs before the general unlock, and neither result stops
            // the flow.
            if (App.Session.RoleId < (int) Defaults.Role.Rep)
                if (!string.IsNullOrEmpty(CurrentRepStatusDto.HoldMessage) || CurrentRepStatusDto.IsCrmLock)
                {
                    var result = await Shell.Current.DisplayAlert("REP IS LOCKED!",
                        "Are you sure you want to Unlock " + selectedRep.FriendlyName + "?", "OKAY", "CANCEL");
                    if (result)
                    {
                        await CrmUnLock(selectedRep.Id, dataService);
                        await UnLockRep(selectedRep.Id, dataService);
                    }
                    else
                    {
                        return bSuccess;
                    }
                }

            // A positive TurnToId blocks the return until the intro is completed.
            if (CurrentRepStatusDto.TurnToId > 0)
            {
                App.Toast("Must complete rep Intro in order to return",
                    AppConstants.TypeOfToast.Info, "top", 3);
                return bSuccess;
            }

            // Finance lock types 1 and 2 come from the list row passed in, not the reloaded
            // status. They block the return unless the list has sales unlock.
            if (!App.SessionGetActiveList().IsSalesUnlock)
            {
                if (IsFinanceAssignedOrAccepted(selectedRep))
                {
                    App.Toast("Finance is still attending client",
                        AppConstants.TypeOfToast.Info, "top", 3);
                    return bSuccess;
                }
            }

            // Set before the role check, so it is in place whenever the returnopportunity route
            // opens. The bool flag is copied at this moment; later changes to the static do not
            // reach it.
            App.TempData = new ReturnModelDto
                { CurrentRepStatusDto = CurrentRepStatusDto, IsMultipleReturnAllowed = IsMultipleReturnAllowed };

            // When the role passes, a jump needs an extra confirmation. IsRepLocked shows its own
            // toast and prevents navigation for a locked rep. A failed role check ends with the
            // permission toast.
            if (ValidateMinRole(location.MobileReturnRoleId))
            {
                if (IsJumping(CurrentRepStatusDto) && !IsRepLocked())
                {
                    if (await Shell.Current.DisplayAlert("Confirm",
                        "Confirm - Jump " + selectedRep.FriendlyName + " to position list!",
                        "OKAY", "CANCEL"))
                    {
                        await Shell.Current.GoToAsync("returnopportunity");
                    }
                }
                else
                {
                    if (!IsRepLocked()) await Shell.Current.GoToAsync("returnopportunity");
                }

                return bSuccess;
            }

            return bSuccess;
        }

        /// <summary>
        /// Applies only to the Rep role and shows the toast itself; other roles are never reported
        /// as locked.
        /// </summary>
        private static bool IsRepLocked()
        {
            var isLocked = false;
            if (App.Session.RoleId == (int) Defaults.Role.Rep)
                if (!string.IsNullOrEmpty(CurrentRepStatusDto.HoldMessage) || CurrentRepStatusDto.IsCrmLock ||
                    (CurrentRepStatusDto.IsFinanceLock && !App.SessionGetActiveList().IsSalesUnlock))
                {
                    App.Toast("You are currently locked, See a manager to release lock",
                        AppConstants.TypeOfToast.Info, "top", 3);
                    isLocked = true;
                }

            return isLocked;
        }

        private static bool IsFinanceAssignedOrAccepted(RepListView selectedRep)
        {
            return selectedRep.FinanceLockType == 1 ||
                   selectedRep.FinanceLockType == 2;
        }

        /// <summary>
        /// A session passes when its RoleId is at most the configured limit. Example: with limit 5,
        /// RoleId 7 gets the permission toast and false, while RoleId 3 passes silently.
        /// </summary>
        private static bool ValidateMinRole(int feature)
        {
            if (App.Session.RoleId > feature)
            {
                App.Toast("You do not have permission for this feature",
                    AppConstants.TypeOfToast.Info, "top", 3);
                return false;
            }
            return true;
        }


        /// <summary>
        /// Adds the selected rep to the current list, either as a jump from ListIdJump or as a
        /// plain add. A null session or a failed add-role check returns false at once. For the Rep
        /// role, MyStatusDto must already be loaded, since its IsAtLocation gates the add. Success
        /// navigates back and sends a RefreshViewView message for Position; failure shows an error
        /// toast.
        /// </summary>
        private static async Task<bool> PositionAdd(IDataService dataService, RepListView selectedRep, Location location,
            List list, bool isJumping)
        {
            var bSuccess = false;
            // The null test comes first, so ValidateMinRole never reads a null session.
            if (App.Session == null || !ValidateMinRole(location.MobileAddRoleId)) return bSuccess;
            if (App.Session.RoleId == (int) Defaults.Role.Rep && !MyStatusDto.IsAtLocation)
            {
                App.Toast("Based on location, you are unable to complete action",
                    AppConstants.TypeOfToast.Info, "top", 3);
                App.ShowHideBusy();
                return bSuccess;
            }

            var isLeapFrogPresent = false;
            // A null LeapFrogCount counts as none, as in PositionRemoveBookmark.
            if (CurrentRepStatusDto.LeapFrogCount > 0) isLeapFrogPresent = true;

            if (isJumping)
            {
                // Reps jump themselves, so the jump record carries the session name; other roles
                // send the selected rep's name.
                var friendlyName = App.Session.RoleId == (int) Defaults.Role.Rep ? App.Session.FriendlyName : selectedRep.FriendlyName;
                if (await Shell.Current.DisplayAlert("Confirm",
                                        "Jump " + selectedRep.FriendlyName + " to position list!",
                                        "OKAY", "CANCEL"))
                {
                    var jd = new JumpDto
                    {
                        VisitTypeId = (int) Defaults.HomebaseVisitType.LocalDriveBy, ListIdTo = App.Session.CurrentListId,
                        FriendlyName = friendlyName, TimeOffset = location.TimeOffset,
                        UpdatedBy = App.Session.FriendlyName
                    };

                    // The source list id comes from the current status; the target list id travels
                    // inside the DTO from the session.
                    bSuccess = await dataService.PositonAddJump(jd, CurrentRepStatusDto.ListIdJump, selectedRep.Id);
                    if (bSuccess)
                    {
                        await Shell.Current.GoToAsync("..");
                        MessagingCenter.Send(new UserInterfaceTaskMessage
                        {
                            InterfaceTask = "RefreshViewView", Message = "Position"
                        }, "UserInterfaceTaskMessage");
                        return bSuccess;
                    }
                    App.Toast("Problem adding Rep", AppConstants.TypeOfToast.Error, "bottom", 10);
                    App.ShowHideBusy();
                    return bSuccess;
                }
            }
            else
            {
                var alertMsg = "Add " + selectedRep.FriendlyName + " to position list!";
                var alertTitle = string.Empty;

                // A locked rep cannot add themselves. Other roles get a confirmation that also
                // releases the lock. The empty title is used when no lock is set.
                if (App.Session.RoleId == (int) Defaults.Role.Rep)
                {
                    if (CurrentRepStatusDto.IsCrmLock || !string.IsNullOrEmpty(CurrentRepStatusDto.HoldMessage))
                    {
                        App.Toast("You are currently locked, See a manager to release lock",
                            AppConstants.TypeOfToast.Error, "bottom", 10);
                        App.ShowHideBusy();
                        return bSuccess;
                    }
                }
                else
                {
                    if (CurrentRepStatusDto.IsCrmLock || !string.IsNullOrEmpty(CurrentRepStatusDto.HoldMessage))
                    {
                        alertMsg = "Release lock & Add " + selectedRep.FriendlyName + " to position list!";
                        alertTitle = "REP IS LOCKED!";
                    }
                }

                if (await Shell.Current.DisplayAlert(alertTitle, alertMsg, "OKAY", "CANCEL"))
                {
                    // Both locks are released before the add, as in the return flow, so the rep is
                    // not added while still locked.
                    if (CurrentRepStatusDto.IsCrmLock || !string.IsNullOrEmpty(CurrentRepStatusDto.HoldMessage))
                    {
                        await CrmUnLock(selectedRep.Id, dataService);
                        await UnLockRep(selectedRep.Id, dataService);
                    }

                    // A null PositionCount is sent as 0 for both counts. Lat, Lon and the IP
                    // addresses are copied from the current status.
                    var ar = new AddRepDto
                    {
                        LocationId = location.LocationId, TimeOffset = location.TimeOffset,
                        ListRepCount = CurrentRepStatusDto.PositionCount ?? 0, PrMin = 0, PrSec = 0,
                        UpListRepCount = CurrentRepStatusDto.PositionCount ?? 0, AddedBy = App.Session.FriendlyName, ClearOffsite = true, IsJumpList = list.IsJumpList,
                        IsLeapFrogPresent = isLeapFrogPresent, IsGuestWaitQueue = list.IsGuestWaitQueue,
                        UpdatedBy = string.Empty,
                        Lat = CurrentRepStatusDto.Lat, Lon = CurrentRepStatusDto.Lon, IPV4 = CurrentRepStatusDto.IPV4,
                        IPV6 = CurrentRepStatusDto.IPV6
                    };
                    ar.UpdatedBy = App.Session.FriendlyName;


                    bSuccess = await dataService.PositionAddRep(ar, list.UplistConfigId, selectedRep.Id);
                    if (bSuccess)
                    {
                        await Shell.Current.GoToAsync("..");
                        MessagingCenter.Send(new UserInterfaceTaskMessage
                        {
                            InterfaceTask = "RefreshViewView", Message = "Position"
                        }, "UserInterfaceTaskMessage");
                        App.ShowHideBusy();
                        return bSuccess;
                    }
                    App.Toast("Problem adding Rep", AppConstants.TypeOfToast.Error, "bottom", 10);
                    App.ShowHideBusy();
                    return bSuccess;
                }
            }
            // Reached when the user cancels either confirmation; returns false.
            App.ShowHideBusy(false, "Loading...");
            return bSuccess;
        }
        /// <summary>
        /// Removes the bookmark for CurrentRepStatusDto.PersonId on the current list, after the
        /// same self/other role split as PositionRemove. Returns the server result; a failure also
        /// shows alert 021.
        /// </summary>
        public static async Task<bool> PositionRemoveBookmark(IDataService dataService)
        {
            var bSuccess = false;
            var location = App.SessionGetActiveLocation();

            bool hasRole;
            if (CurrentRepStatusDto.PersonId != App.Session.PersonId)
                hasRole = ValidateMinRole(location.MobileRemoveOtherRoleId);
            else
                hasRole = ValidateMinRole(location.MobileRemoveRoleId);
            if (!hasRole) return bSuccess;

            var list = App.SessionGetActiveList();
            var rrbd =
                new RemoveRepBookmarkDto
                {
                    IsJumpList = list.IsJumpList, ListRepCount = CurrentRepStatusDto.PositionCount ?? 0,
                    LocationId = location.LocationId, Position = 0, TimeOffset = location.TimeOffset,
                    IsLeapFrogPresent = CurrentRepStatusDto.LeapFrogCount > 0,
                    UpdatedBy = App.Session.FriendlyName
                };

            // Position is sent as 0, and the leapfrog flag is true only for a positive
            // LeapFrogCount.
            bSuccess = await dataService.ListRemoveBookmarkUser(rrbd, list.UplistConfigId,
                CurrentRepStatusDto.PersonId);

            if (bSuccess) return bSuccess;
            App.Alert("Data Error:021", "Please contact Lordanex", "CLOSE");
            App.ShowHideBusy();
            return bSuccess;
        }

        /// <summary>
        /// Removes the current rep. For a bookmarkable option on a list that is not partial best
        /// practice, with the rep below point, it records the opportunity through ListAddRepOpp
        /// instead. Navigates back on success, but always returns false because bSuccess is never
        /// assigned. A server failure shows alert 022.
        /// </summary>
        public static async Task<bool> PositionRemove(IDataService dataService,
            RemoveOptionsDto selectedRemoveOption)
        {
            var bSuccess = false;
            var location = App.SessionGetActiveLocation();

            bool hasRole;
            if (CurrentRepStatusDto.PersonId != App.Session.PersonId)
                hasRole = ValidateMinRole(location.MobileRemoveOtherRoleId);
            else
                hasRole = ValidateMinRole(location.MobileRemoveRoleId);
            if (!hasRole) return bSuccess;

            var list = App.SessionGetActiveList();
            // Lowering RepsOnPoint by one makes IsRepBelowPoint mean RepIndex >= RepsOnPoint.
            // Example: with 3 on point the threshold is 2, so index 3 or more counts as below
            // point, matching the check in DispatchPositionList.
            var repsOnPoint = list.RepsOnPoint - 1;
            var isPartial = list.IsPartialBestPractice;
            var isSales = list.ServiceTypeId == 1;
            var repListView = location.Reps.FirstOrDefault(x => x.PersonId == CurrentRepStatusDto.PersonId);

            var returnResult = false;

            if (selectedRemoveOption.IsBookMarkable && !isPartial && IsRepBelowPoint(repsOnPoint))
            {
                var rao = CreateNewAddRepDto(selectedRemoveOption, location, list);
                // On sales lists two status ids are remapped before sending; other ids pass
                // through unchanged.
                if (isSales)
                {
                    if (selectedRemoveOption.StatusId == 12)
                        rao.StatusId = 43;
                    else if (selectedRemoveOption.StatusId == 13)
                        rao.StatusId = 44;
                }

                // ListAddRepOpp is called only for an on-opportunity status. For any other status
                // returnResult stays false and the error alert shows.
                if (CurrentRepStatusDto.StatusId == Defaults.Status.HB_OnOpportunity)
                    returnResult = await dataService.ListAddRepOpp(rao, App.Session.CurrentListId,
                        CurrentRepStatusDto.PersonId);
            } 
            else
            {
                // repListView is the location.Reps entry for the current person id and supplies
                // the mobile number.
                var rr = new RemoveRepDto
                {
                    VisitTypeId = (int) Defaults.HomebaseVisitType.LocalDriveBy,
                    StatusId = selectedRemoveOption.StatusId, StatusName = selectedRemoveOption.StatusName,
                    TimeOffset = location.TimeOffset, ListRepCount = CurrentRepStatusDto.PositionCount ?? 0,
                    PrMin = 0, PrSec = 0, GraceMin = list.ReturnGracePeriodTop, Positon = 0, TopRepId = 0,
                    CurStatusId = CurrentRepStatusDto.StatusId, Comment = string.Empty,
                    MobileNumber = repListView.MobileNumber, LocationId = location.LocationId,
                    UpdatedById = App.Session.PersonId, Updated = App.GetServerTime(),
                    UpdatedBy = App.Session.FriendlyName, AdvFinTypeId = location.AdvFinTypeId, IsGuestWaitQueue = false,
                    IsFinanceList = list.ServiceTypeId == (int) Defaults.ServiceType.Finance,
                    IsFinanceLink = list.IsFinanceLink,
                    IsLeapFrogPresent = CurrentRepStatusDto.LeapFrogCount > 0,
                    IsTrueOpportunity = selectedRemoveOption.OpportunityTypeId == 1,
                    OpportunityTypeId = selectedRemoveOption.OpportunityTypeId
                };

                returnResult = await dataService.ListRemoveUser(rr, App.Session.CurrentListId,
                    CurrentRepStatusDto.PersonId);
            }

            if (!returnResult)
            {
                App.Alert("Data Error:022", "Please contact Lordanex", "CLOSE");
                App.ShowHideBusy();
                return bSuccess;
            }

            await Shell.Current.GoToAsync("..");
            return bSuccess;
        }

        /// <summary>
        /// Builds the opportunity record PositionRemove sends, with grace minutes and hold position
        /// worked out from the current rep's index.
        /// </summary>
        private static AddRepOppDto CreateNewAddRepDto(RemoveOptionsDto selectedRemoveOption, Location location, List list)
        {
            return new AddRepOppDto()
            {
                ServiceTypeCategoryId = 1,
                StatusId = selectedRemoveOption.StatusId,
                LocationId = location.LocationId,
                ServiceTypeId = list.ServiceTypeId,
                GraceMin = GetGraceMin(list),
                TimeOffset = location.TimeOffset,
                IsJumpList = list.IsJumpList,
                StatusDate = App.GetServerTime(),
                PrMin = 0,
                PrSec = 0,
                UpdatedBy = App.Session.FriendlyName,
                LeapFrogTypeId = selectedRemoveOption.LeapFrogTypeId,
                IsTrueOpportunity = true,
                OpportunityTypeId = selectedRemoveOption.OpportunityTypeId,
                HoldPosition = GetHoldPosition(list, selectedRemoveOption),
                IsAddClient = false
            };
        }

        /// <summary>
        /// A previous leapfrog keeps the rep's index. A future leapfrog keeps it only when the
        /// index equals RepsOnPoint, for example index 3 with 3 on point. Anything else gives -1.
        /// </summary>
        private static int GetHoldPosition(List list, RemoveOptionsDto selectedRemoveOption)
        {
            if (selectedRemoveOption.LeapFrogTypeId == (int) Defaults.Status.LeapFrogType.PreviousLeapFrog)
            {
                return CurrentRepStatusDto.RepIndex;
            }
            if (selectedRemoveOption.LeapFrogTypeId ==(int) Defaults.Status.LeapFrogType.FutureLeapFrog &&
                list.RepsOnPoint == CurrentRepStatusDto.RepIndex)
            {
                return CurrentRepStatusDto.RepIndex;
            }
            return -1;
        }

        /// <summary>
        /// Index 0 gets the top grace period; every other index gets the bottom one.
        /// </summary>
        private static int GetGraceMin(List list)
        {
            return CurrentRepStatusDto.RepIndex == 0 ? list.ReturnGracePeriodTop : list.ReturnGracePeriodBottom;
        }

        private static bool IsRepBelowPoint(int repsOnPoint)
        {
            return CurrentRepStatusDto.RepIndex > repsOnPoint;
        }
        /// <summary>
        /// Writes IsAtLocation on the given status. Without a geofence it passes with a bypass
        /// toast. With one it starts false, then passes on a virtual device, for any non-rep role,
        /// or when GeoRange is below 50. An inactive geo setting leaves it false. Otherwise the
        /// device position is fetched at medium accuracy with a 10 second timeout and compared with
        /// the list's coordinates. A null position leaves false, and each exception also shows a
        /// toast.
        /// </summary>
        private static async Task CheckSetLocaton(RepStatusDto statusToCheck)
        {
            if (statusToCheck.IsGeoFence)
            {
                statusToCheck.IsAtLocation = false;

                if (DeviceInfo.DeviceType == DeviceType.Virtual || App.Session.RoleId != (int) Defaults.Role.Rep)
                {
                    statusToCheck.IsAtLocation = true;
                    return;
                }

                var location = App.SessionGetActiveLocation();
                var activeList = App.SessionGetActiveList();

                if (!location.IsGeoActive)
                {
                    return;
                }
                if (activeList.GeoRange < 50)
                {
                    statusToCheck.IsAtLocation = true;
                    return;
                }

                try
                {
                    var homebaseLocation = new Xamarin.Essentials.Location(activeList.Lat, activeList.Lon);

                    var request = new GeolocationRequest(GeolocationAccuracy.Medium, TimeSpan.FromSeconds(10));
                    cts = new CancellationTokenSource();
                    var repLocation = await Geolocation.GetLocationAsync(request, cts.Token);
                    if (repLocation != null)
                    {
                        // The distance in kilometres is multiplied by 100 before the comparison
                        // with GeoRange. Example: 0.4 km gives 40, which passes with GeoRange 60,
                        // while 0.7 km gives 70 and fails.
                        var calLocationDiff =  Xamarin.Essentials.Location.CalculateDistance(repLocation, homebaseLocation, DistanceUnits.Kilometers) * 100;
                        if (calLocationDiff <= activeList.GeoRange)
                        {
                            statusToCheck.IsAtLocation = true;
                            return;
                        }
                        statusToCheck.IsAtLocation = false;
                    }
                }
                catch (FeatureNotSupportedException)
                {
                    App.Toast("Feature Not Supported", AppConstants.TypeOfToast.Error, "bottom", 10);
                    statusToCheck.IsAtLocation = false;
                }
                catch (FeatureNotEnabledException)
                {
                    App.Toast("Feature Not Enabled", AppConstants.TypeOfToast.Error, "bottom", 10);
                    statusToCheck.IsAtLocation = false;
                }
                catch (PermissionException)
                {
                    App.Toast("Permission Exception", AppConstants.TypeOfToast.Error, "bottom", 10);
                    statusToCheck.IsAtLocation = false;
                }
                catch (Exception)
                {

                    App.Toast("Geolocation Request Exception", AppConstants.TypeOfToast.Error, "bottom", 10);
                    statusToCheck.IsAtLocation = false;
                }
            }
            else
            {
                statusToCheck.IsAtLocation = true;
                App.Toast("Location check bypassed", AppConstants.TypeOfToast.Info, "top", 3);
            }
        }

        /// <summary>
        /// The code treats a result of 1 as success. Any other value shows a failure toast but does
        /// not stop the caller.
        /// </summary>
        private static async Task UnLockRep(int repId, IDataService dataService)
        {
            {
                if (await dataService.UnLock(repId) == 1)
                    App.Toast("UnLock complete", AppConstants.TypeOfToast.Info, "top", 3);
                else
                    App.Toast("UnLock failed", AppConstants.TypeOfToast.Error, "bottom", 10);
            }
        }

        /// <summary>
        /// Sends the location's time offset with the acting user's name and id; the call's result
        /// is not checked.
        /// </summary>
        private static async Task CrmUnLock(int repId, IDataService dataService)
        {
            var location = App.SessionGetActiveLocation();
            await dataService.CrmUnlock(repId, location.TimeOffset, App.Session.FriendlyName,
                App.Session.PersonId);
        }


        /// <summary>
        /// Resolved once by the static field initializer and shared by every caller of this class.
        /// </summary>
        public static IDependencyService dependencyService = DependencyService.Get<IDependencyService>();
    }
}
