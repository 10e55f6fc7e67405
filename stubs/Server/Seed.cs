// Stand-in for the app's backend server: the server-side records (people, locations, lists, status
// trees, minimum builds) and their loading from the seed file (seed.json beside the server).
using System.Text.Json;

namespace Lordanex.Server;

/// <summary>The whole seed file. Read once at start; the records are not changed afterwards
/// (what changes while the server runs lives in <see cref="Store"/>).</summary>
public sealed class SeedData
{
    public MinBuilds MinBuilds { get; set; } = new();
    public List<DataTree> DataTrees { get; set; } = new();
    public List<LocationRecord> Locations { get; set; } = new();
    public List<Person> People { get; set; } = new();
    public List<FloorSeed> Floor { get; set; } = new();
    public List<EventSeed> Events { get; set; } = new();
    public List<NotificationSeed> Notifications { get; set; } = new();

    private static readonly JsonSerializerOptions ReadOptions = new(JsonSerializerDefaults.Web)
    {
        ReadCommentHandling = JsonCommentHandling.Skip,
        AllowTrailingCommas = true,
    };

    public static SeedData Load(string path)
    {
        var seed = JsonSerializer.Deserialize<SeedData>(File.ReadAllText(path), ReadOptions);
        seed.Complete();
        return seed;
    }

    /// <summary>Fills what the records inherit: location values on lists, tree ids on options and
    /// the people's defaults.</summary>
    private void Complete()
    {
        var trees = DataTrees.ToDictionary(t => t.DataTreeId);
        foreach (var t in DataTrees)
        {
            foreach (var o in t.RemoveOptions) o.DataTreeId = t.DataTreeId;
            foreach (var o in t.ReturnOptions) o.DataTreeId = t.DataTreeId;
        }

        var listLocation = new Dictionary<int, int>();
        foreach (var loc in Locations)
        {
            foreach (var h in loc.Hours) h.LocationId = loc.LocationId;
            foreach (var list in loc.Lists)
            {
                var tree = trees[list.DataTreeId];
                listLocation[list.UplistConfigId] = loc.LocationId;
                list.LocationId = loc.LocationId;
                list.TimeOffset = loc.TimeOffset;
                if (list.GeoRange == 0) list.GeoRange = loc.GeoRange;
                if (list.Lat == 0 && list.Lon == 0) { list.Lat = loc.Lat; list.Lon = loc.Lon; }
                list.Tree = new TreeView
                {
                    ListId = list.UplistConfigId,
                    GraceDisplayName = tree.GraceDisplayName,
                    ConversionDisplayName = tree.ConversionDisplayName,
                    IsGraceBottom = tree.IsGraceBottom,
                    RemoveOptions = tree.RemoveOptions,
                    ReturnOptions = tree.ReturnOptions,
                };
            }
        }

        foreach (var p in People)
        {
            p.Cell = Store.NormalizeNumber(p.Cell);
            if (p.DefaultLocationId == 0) p.DefaultLocationId = p.LocationIds[0];
            if (p.DefaultListId == 0)
                p.DefaultListId = p.ListIds.FirstOrDefault(id => listLocation[id] == p.DefaultLocationId);
        }
    }
}

/// <summary>The oldest app builds still let in (SessionSyncCheck).</summary>
public sealed class MinBuilds
{
    public int Apple { get; set; }
    public int Droid { get; set; }
}

/// <summary>A store (location): its settings as the app's Location class carries them, its opening
/// hours and its lists. Serialized into the session by <see cref="SessionView"/>.</summary>
public sealed class LocationRecord
{
    public int LocationId { get; set; }
    public string Name { get; set; }
    public int TimeOffset { get; set; }
    public string SmsHostNumber { get; set; }
    public double Lat { get; set; }
    public double Lon { get; set; }
    public int GeoRange { get; set; }
    public bool IsGeoActive { get; set; }
    public bool IsLiveDriveActive { get; set; }
    public bool IsBetaMsgCtr { get; set; }
    public int AdvFinTypeId { get; set; }
    public int DriveDistMin { get; set; }
    public int DriveDistReq { get; set; }
    public int DriveDistMax { get; set; }
    public int DriveTimeMin { get; set; }
    public int DriveTimeReq { get; set; }
    public int DriveTimeMax { get; set; }
    /// <summary>Role thresholds: a user may do the thing when their RoleId is at most this.</summary>
    public int MobileAddRoleId { get; set; } = 7;
    public int MobileRemoveRoleId { get; set; } = 7;
    public int MobileRemoveOtherRoleId { get; set; } = 5;
    public int MobileOppRoleId { get; set; } = 7;
    public int MobileContactRoleId { get; set; } = 7;
    public int MobileCommentRoleId { get; set; } = 7;
    public int MobileReturnRoleId { get; set; } = 7;
    public List<HoursRow> Hours { get; set; } = new();
    public List<ListConfig> Lists { get; set; } = new();
}

/// <summary>One opening-hours row (LocationHours answers the location's seven).</summary>
public sealed class HoursRow
{
    public int LocationId { get; set; }
    public int DayOfWeek { get; set; }
    public string DayName { get; set; }
    public string OpenTime { get; set; }
    public string CloseTime { get; set; }
    public bool IsClosed { get; set; }
}

/// <summary>One up list's configuration, with the member names of the app's List class; it goes
/// into the session as it is. LocationId, TimeOffset, Lat/Lon/GeoRange (when not set) and Tree come
/// from the location and the data tree at load.</summary>
public sealed class ListConfig
{
    public int LocationId { get; set; }
    public int UplistConfigId { get; set; }
    public string ListName { get; set; }
    public int ServiceTypeId { get; set; }
    public int VisitTypeId { get; set; }
    public int ReturnGracePeriodTop { get; set; }
    public int ReturnGracePeriodBottom { get; set; }
    public bool IsAnotherRepIsActive { get; set; }
    public int RepsOnPoint { get; set; }
    public bool IsApptActive { get; set; }
    public bool IsCustomReturnActive { get; set; }
    public string CustomReturnLabel { get; set; }
    public bool IsSourceActive { get; set; }
    public string SourceLabel { get; set; }
    public string NotificationStartTime { get; set; }
    public string NotificationEndTime { get; set; }
    public bool IsSmsNotifyActive { get; set; }
    public bool IsEmailNotifyActive { get; set; }
    public bool IsNotifyOnRemoveActive { get; set; }
    public bool IsTurnActive { get; set; }
    public string CreatedBy { get; set; }
    public DateTime Created { get; set; }
    public string UpdatedBy { get; set; }
    public DateTime Updated { get; set; }
    public bool IsActive { get; set; } = true;
    public bool IsRepBrowserAccess { get; set; }
    public bool ShowRowCount { get; set; }
    public int DisplayOrder { get; set; }
    public bool IsEveryUpAndUp { get; set; }
    public bool IsJumpList { get; set; }
    public bool IsCrmLock { get; set; }
    public bool IsDynamicQuestion { get; set; }
    public int DataTreeId { get; set; }
    public int TimeOffset { get; set; }
    public bool IsFinanceLink { get; set; }
    public bool FinanceRepLock { get; set; }
    public bool IsCommentEnabled { get; set; }
    public bool IsTrainingEnabled { get; set; }
    public int NoOfDays { get; set; }
    public bool IsBestPractice { get; set; }
    public bool IsPartialBestPractice { get; set; }
    public bool IsOnlistOnPoint { get; set; }
    public bool IsFinanceAutoAssign { get; set; }
    public bool IsMgrHandOff { get; set; }
    public bool IsFinanceBlindAssign { get; set; }
    /// <summary>Minutes the top rep of the position list has before the rotation moves on.</summary>
    public int Rotation { get; set; }
    public int OppApptTypeId { get; set; }
    public int GeoRange { get; set; }
    public double Lat { get; set; }
    public double Lon { get; set; }
    public bool IsMobileScanOn { get; set; }
    public int GuidelineId { get; set; }
    public int AssignTypeId { get; set; }
    public bool IsGuestWaitQueue { get; set; }
    public bool IsSalesUnlock { get; set; }
    public int? LinkFinListId { get; set; }
    public bool? IsAutoReAssign { get; set; }
    public TreeView Tree { get; set; }
}

/// <summary>A status tree: the remove options (why a rep leaves the list) and the return options
/// (how a rep comes back), shared by the lists that name its DataTreeId.</summary>
public sealed class DataTree
{
    public int DataTreeId { get; set; }
    public string GraceDisplayName { get; set; }
    public string ConversionDisplayName { get; set; }
    public bool IsGraceBottom { get; set; }
    public List<RemoveOption> RemoveOptions { get; set; } = new();
    public List<ReturnOption> ReturnOptions { get; set; } = new();
}

/// <summary>A list's tree as the app's TreeDto carries it.</summary>
public sealed class TreeView
{
    public int ListId { get; set; }
    public string GraceDisplayName { get; set; }
    public string ConversionDisplayName { get; set; }
    public bool IsGraceBottom { get; set; }
    public List<RemoveOption> RemoveOptions { get; set; }
    public List<ReturnOption> ReturnOptions { get; set; }
    public List<object> DynQuestions { get; set; } = new();
}

/// <summary>A remove status (members of the app's RemoveOptionsDto).</summary>
public sealed class RemoveOption
{
    public int DataTreeId { get; set; }
    public int DataTreeRemoveId { get; set; }
    public int StatusId { get; set; }
    public string StatusName { get; set; }
    public string IconImage { get; set; }
    public bool IsRemovable { get; set; }
    public bool IsBookMarkable { get; set; }
    public int DisplayOrder { get; set; }
    /// <summary>The StatusId of the return option that brings a rep back from this status.</summary>
    public int ReturnStatusId { get; set; }
    public int LeapFrogTypeId { get; set; }
    public bool IsTrueOpportunity { get; set; }
    public int OpportunityTypeId { get; set; }
    public bool IsStatusVisible { get; set; } = true;
}

/// <summary>A return status (members of the app's ReturnOptionsDto).</summary>
public sealed class ReturnOption
{
    public int DataTreeId { get; set; }
    public int DataTreeReturnId { get; set; }
    public int StatusId { get; set; }
    public int StatusTypeId { get; set; }
    public string StatusName { get; set; }
    /// <summary>The remove statuses this return brings a rep back from, comma-separated.</summary>
    public string RemoveStatusIdArray { get; set; }
    public int DisplayOrder { get; set; }
    public bool IsMgrIntro { get; set; }
    public bool IsTrueOpportunity { get; set; }
    public int OpportunityTypeId { get; set; }
    public bool IsSchedOppShown { get; set; }
    public int IsAutoReturn { get; set; }
    public bool IsAdditionalQuestion1 { get; set; }
    public bool IsAdditionalQuestion2 { get; set; }
    public bool IsAdditionalQuestion3 { get; set; }
    public bool IsAdditionalQuestion4 { get; set; }
}

/// <summary>A user: manager (role 5), representative (role 7), ...; the finance reps are flagged.</summary>
public sealed class Person
{
    public int PersonId { get; set; }
    public string FriendlyName { get; set; }
    public string UserName { get; set; }
    /// <summary>Digits only after load (see Store.NormalizeNumber).</summary>
    public string Cell { get; set; }
    public string Email { get; set; }
    /// <summary>The web password; the login page accepts it in place of the SMS code.</summary>
    public string Password { get; set; }
    public int RoleId { get; set; }
    public bool IsActive { get; set; } = true;
    public bool IsFinance { get; set; }
    public string TeamColor { get; set; }
    public int AvatarIndex { get; set; }
    public List<int> LocationIds { get; set; } = new();
    public List<int> ListIds { get; set; } = new();
    public int DefaultLocationId { get; set; }
    public int DefaultListId { get; set; }
    public string Features { get; set; }
    public string MessageSignature { get; set; }
    public string AlertOnPositions { get; set; }
    public bool IsManagerTurnOff { get; set; }
    public bool IsAssignButtonEnabled { get; set; }
    public bool IsActiveEmail { get; set; } = true;
    public bool IsActivePush { get; set; } = true;
    public bool IsActiveSms { get; set; } = true;
    public bool IsRepBrowserAccess { get; set; }
    public bool DefaultIsPositionCountdownShown { get; set; } = true;
    public bool? NotificationMute { get; set; }
}
