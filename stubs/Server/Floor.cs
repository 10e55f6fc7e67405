// Stand-in for the app's backend server: the sales floor's state. Each list keeps its position list
// (the reps waiting for a customer, in their order), the reps away from it on a status (with a
// customer, on a break: the activity list) and its queue of guests; holds (locks) are kept per
// person, and every visit (time away on a status, with its return) is logged. Everything is changed
// behind one lock; the seed's "floor" section gives the start.
namespace Lordanex.Server;

public sealed class Floor
{
    /// <summary>The status of a rep waiting on the position list (the app's HB_OnOpportunity).</summary>
    public const int OnList = 41;

    private readonly object _gate = new();
    private readonly Store _store;
    private readonly Dictionary<int, List<int>> _positions = new();
    private readonly Dictionary<int, int> _topOf = new();
    private readonly Dictionary<int, DateTime> _topSince = new();
    private readonly Dictionary<int, FloorRecord> _records = new();
    private readonly Dictionary<int, List<QueueGuest>> _queues = new();
    private readonly Dictionary<int, Hold> _holds = new();
    private readonly List<Visit> _visits = new();
    private int _nextHistoryId = 1000;
    private int _nextGuestId = 9000;

    public Floor(Store store, IEnumerable<FloorSeed> seed)
    {
        _store = store;
        foreach (var list in store.Lists.Values)
        {
            _positions[list.UplistConfigId] = new List<int>();
            _queues[list.UplistConfigId] = new List<QueueGuest>();
        }
        foreach (var s in seed)
        {
            var list = store.Lists[s.ListId];
            var now = Store.LocalNow(list.TimeOffset);
            foreach (var personId in s.Positions)
            {
                _positions[s.ListId].Add(personId);
                _records[personId] = NewRecord(personId, list, OnList, "On List", 0, now);
            }
            foreach (var a in s.Activity)
            {
                var option = list.Tree.RemoveOptions.First(o => o.StatusId == a.StatusId);
                var record = NewRecord(a.PersonId, list, option.StatusId, option.StatusName, option.OpportunityTypeId, now.AddMinutes(-a.MinutesAgo));
                record.GuestFirstName = a.GuestFirstName;
                record.GuestLastName = a.GuestLastName;
                record.GuestComment = a.GuestComment;
                _records[a.PersonId] = record;
                _visits.Add(new Visit { HistoryId = record.ListHistoryId, PersonId = a.PersonId, ListId = s.ListId, StatusId = a.StatusId, StatusName = option.StatusName, OpportunityTypeId = option.OpportunityTypeId, Started = record.StatusDate });
            }
            foreach (var h in s.Holds)
                _holds[h.PersonId] = new Hold { HeldBy = h.HeldBy, Message = h.Message, IsCrmLock = h.IsCrmLock };
            foreach (var g in s.Queue)
                _queues[s.ListId].Add(new QueueGuest { Id = _nextGuestId++, GuestFirstName = g.GuestFirstName, GuestLastName = g.GuestLastName, GuestComment = g.GuestComment, Added = now });
            _topOf[s.ListId] = s.Positions.FirstOrDefault();
            _topSince[s.ListId] = now;
        }
    }

    private FloorRecord NewRecord(int personId, ListConfig list, int statusId, string statusName, int opportunityTypeId, DateTime date) => new()
    {
        PersonId = personId,
        ListId = list.UplistConfigId,
        StatusId = statusId,
        StatusName = statusName,
        OpportunityTypeId = opportunityTypeId,
        StatusDate = date,
        ListHistoryId = _nextHistoryId++,
    };

    /// <summary>Runs a change (or a read) of the floor behind its lock.</summary>
    public T Locked<T>(Func<T> work)
    {
        lock (_gate) return work();
    }

    public List<int> Positions(int listId) => _positions.TryGetValue(listId, out var p) ? p : new List<int>();

    public IEnumerable<FloorRecord> Records => _records.Values;

    public FloorRecord Record(int personId) => _records.TryGetValue(personId, out var r) ? r : null;

    /// <summary>A rep out on a status who kept their place on the position list.</summary>
    public bool IsBookmark(FloorRecord record) => record.StatusId != OnList && Positions(record.ListId).Contains(record.PersonId);

    /// <summary>Every visit (a rep's time away on a status), ended or not, oldest first.</summary>
    public IReadOnlyList<Visit> Visits => _visits;

    /// <summary>Sends the rep away from the position list on a status of the list's tree (a
    /// customer, a break); a removable status (gone for the day) takes them off the floor. With
    /// keepPlace the rep keeps their place on the position list (a bookmark).</summary>
    public void SetStatus(int personId, int listId, int statusId, string statusName, int opportunityTypeId, bool keepPlace)
    {
        var list = _store.Lists[listId];
        var option = list.Tree.RemoveOptions.FirstOrDefault(o => o.StatusId == BaseStatus(statusId));
        if (!keepPlace) RemoveFromPositions(personId);
        if (option != null && option.IsRemovable)
        {
            _records.Remove(personId);
            return;
        }
        var record = NewRecord(personId, list, statusId, option?.StatusName ?? statusName, opportunityTypeId, Store.LocalNow(list.TimeOffset));
        foreach (var open in _visits.Where(v => v.PersonId == personId && v.Returned == null))
            open.Returned = record.StatusDate;
        _records[personId] = record;
        _visits.Add(new Visit { HistoryId = record.ListHistoryId, PersonId = personId, ListId = listId, StatusId = statusId, StatusName = record.StatusName, OpportunityTypeId = opportunityTypeId, Started = record.StatusDate });
    }

    /// <summary>The bookmark statuses of a sales list (43, 44) stand for the statuses 12 and 13,
    /// as the app maps them.</summary>
    public static int BaseStatus(int statusId) => statusId == 43 ? 12 : statusId == 44 ? 13 : statusId;

    /// <summary>The visit a history id names.</summary>
    public Visit VisitOf(int historyId) => _visits.LastOrDefault(v => v.HistoryId == historyId);

    /// <summary>Brings a rep back from their status onto the list's position list: a bookmarked
    /// rep to their place, one back within the list's top grace period (not on a grace-bottom
    /// tree) to the top, any other to the bottom. The visit is ended with the answers given.</summary>
    public Visit Return(int personId, int listId, int returnStatusId, string returnStatusName, IDictionary<int, bool> answers)
    {
        var record = Record(personId);
        var list = _store.Lists[listId];
        var now = Store.LocalNow(list.TimeOffset);
        var visit = VisitOf(record.ListHistoryId);
        if (visit != null)
        {
            visit.Returned = now;
            visit.ReturnStatusId = returnStatusId;
            visit.ReturnStatusName = returnStatusName;
            visit.Answers = new Dictionary<int, bool>(answers);
        }
        var positions = Positions(listId);
        if (!positions.Contains(personId))
        {
            RemoveFromPositions(personId);
            var inGrace = (now - record.StatusDate).TotalMinutes <= list.ReturnGracePeriodTop && !list.Tree.IsGraceBottom;
            positions.Insert(inGrace ? 0 : positions.Count, personId);
        }
        _records[personId] = NewRecord(personId, list, OnList, "On List", 0, now);
        TopChanged(listId);
        return visit;
    }

    public Hold HoldOf(int personId) => _holds.TryGetValue(personId, out var h) ? h : null;

    public List<QueueGuest> Queue(int listId) => _queues.TryGetValue(listId, out var q) ? q : new List<QueueGuest>();

    /// <summary>The list's reps away from the position list on a status, longest away first.</summary>
    public IEnumerable<FloorRecord> Activity(int listId) =>
        _records.Values.Where(r => r.ListId == listId && r.StatusId != OnList).OrderBy(r => r.StatusDate);

    /// <summary>Puts the rep at the end of the list's position list, waiting for a customer.</summary>
    public void AddToPositions(int personId, int listId)
    {
        var list = _store.Lists[listId];
        RemoveFromPositions(personId);
        Positions(listId).Add(personId);
        _records[personId] = NewRecord(personId, list, OnList, "On List", 0, Store.LocalNow(list.TimeOffset));
        TopChanged(listId);
    }

    public void RemoveFromPositions(int personId)
    {
        foreach (var (listId, positions) in _positions)
            if (positions.Remove(personId))
                TopChanged(listId);
    }

    /// <summary>Moves a waiting rep to just above (or below) another rep of the same list.</summary>
    public bool Move(int listId, int movingId, int targetId, bool below)
    {
        var positions = Positions(listId);
        if (movingId == targetId || !positions.Contains(movingId) || !positions.Contains(targetId)) return false;
        positions.Remove(movingId);
        positions.Insert(positions.IndexOf(targetId) + (below ? 1 : 0), movingId);
        TopChanged(listId);
        return true;
    }

    public QueueGuest AddGuest(int listId, string firstName, string lastName, string comment, string addedBy)
    {
        var guest = new QueueGuest
        {
            Id = _nextGuestId++, GuestFirstName = firstName, GuestLastName = lastName, GuestComment = comment,
            AddedBy = addedBy, Added = Store.LocalNow(_store.Lists[listId].TimeOffset),
        };
        Queue(listId).Add(guest);
        return guest;
    }

    public void SetHold(int personId, Hold hold) => _holds[personId] = hold;

    public bool ReleaseHold(int personId) => _holds.Remove(personId);

    /// <summary>The rotation clock of the list's top rep: what is left of the list's rotation
    /// minutes since the rep came to the top, as m:ss; null when the list has no rotation.</summary>
    public string RotationClock(int listId)
    {
        var list = _store.Lists[listId];
        if (list.Rotation <= 0 || Positions(listId).Count == 0) return null;
        var since = _topSince.TryGetValue(listId, out var t) ? t : Store.LocalNow(list.TimeOffset);
        var left = TimeSpan.FromMinutes(list.Rotation) - (Store.LocalNow(list.TimeOffset) - since);
        if (left < TimeSpan.Zero) left = TimeSpan.Zero;
        return $"{(int)left.TotalMinutes}:{left.Seconds:00}";
    }

    private void TopChanged(int listId)
    {
        var top = Positions(listId).FirstOrDefault();
        if (!_topOf.TryGetValue(listId, out var was) || was != top)
        {
            _topOf[listId] = top;
            _topSince[listId] = Store.LocalNow(_store.Lists[listId].TimeOffset);
        }
    }
}

/// <summary>A rep's current record: the list they are on and their status there (41 while on the
/// position list); a new ListHistoryId each time the status changes.</summary>
public sealed class FloorRecord
{
    public int PersonId { get; set; }
    public int ListId { get; set; }
    public int StatusId { get; set; }
    public string StatusName { get; set; }
    public int OpportunityTypeId { get; set; }
    public DateTime StatusDate { get; set; }
    public int ListHistoryId { get; set; }
    public string GuestFirstName { get; set; }
    public string GuestLastName { get; set; }
    public string GuestComment { get; set; }
    /// <summary>1 while the rep's guest is handed to finance (to FinanceTurnToId, or waiting in
    /// the queue for one when 0).</summary>
    public int FinanceLockType { get; set; }
    public int FinanceTurnToId { get; set; }
    /// <summary>The rep paired with this one in a rep intro (both sides name each other).</summary>
    public int TurnToId { get; set; }
    /// <summary>The manager introduced to the rep's guest.</summary>
    public int MgrId { get; set; }
}

/// <summary>A rep's time away from the position list on a status, from leaving to returning,
/// with the return's outcome and the yes/no answers given (by question number).</summary>
public sealed class Visit
{
    public int HistoryId { get; set; }
    public int PersonId { get; set; }
    public int ListId { get; set; }
    public int StatusId { get; set; }
    public string StatusName { get; set; }
    public int OpportunityTypeId { get; set; }
    public DateTime Started { get; set; }
    public DateTime? Returned { get; set; }
    public int ReturnStatusId { get; set; }
    public string ReturnStatusName { get; set; }
    public Dictionary<int, bool> Answers { get; set; } = new();
    public int ScheduledEventId { get; set; }
    public int MgrId { get; set; }
    public int FinancePersonId { get; set; }
}

/// <summary>A guest waiting in a list's queue with nobody to attend them.</summary>
public sealed class QueueGuest
{
    public int Id { get; set; }
    public string GuestFirstName { get; set; }
    public string GuestLastName { get; set; }
    public string GuestComment { get; set; }
    public string AddedBy { get; set; }
    public DateTime Added { get; set; }
}

/// <summary>A lock on a rep: who set it and why (the app's HoldMessage).</summary>
public sealed class Hold
{
    public string HeldBy { get; set; }
    public string Message { get; set; }
    public bool IsCrmLock { get; set; }
}

/// <summary>The seed's start of one list: its position list, the reps on the activity list and
/// the guests in its queue.</summary>
public sealed class FloorSeed
{
    public int ListId { get; set; }
    public List<int> Positions { get; set; } = new();
    public List<ActivitySeed> Activity { get; set; } = new();
    public List<QueueSeed> Queue { get; set; } = new();
    public List<HoldSeed> Holds { get; set; } = new();
}

public sealed class HoldSeed
{
    public int PersonId { get; set; }
    public string HeldBy { get; set; }
    public string Message { get; set; }
    public bool IsCrmLock { get; set; }
}

public sealed class ActivitySeed
{
    public int PersonId { get; set; }
    public int StatusId { get; set; }
    public int MinutesAgo { get; set; }
    public string GuestFirstName { get; set; }
    public string GuestLastName { get; set; }
    public string GuestComment { get; set; }
}

public sealed class QueueSeed
{
    public string GuestFirstName { get; set; }
    public string GuestLastName { get; set; }
    public string GuestComment { get; set; }
}
