using System.Collections.Generic;
using lordanex.Models;

namespace lordanex
{
    /// <summary>
    /// A list as the server returns it: the position list in its order, and the activity list
    /// (the list's reps away from it, with a customer or on another status).
    /// </summary>
    public class ListsModel
    {
        public List<UpListRep> UpList { get; set; }
        public List<RepListView> ActivityList { get; set; }
    }

    /// <summary>
    /// A row of the position list; PersonId names the rep as Id does.
    /// </summary>
    public class UpListRep : RepListView
    {
        public int PersonId { get; set; }
    }

    /// <summary>
    /// One opening-hours row of a location; the app only counts them.
    /// </summary>
    public class LocationHoursDto
    {
    }

    /// <summary>
    /// Option rows of a list's settings; the app does not read their members.
    /// </summary>
    public class RemoveDto
    {
    }

    public class ReturnDto
    {
    }

    // Bodies of the drive and manifestation calls (IDriveAPI, IManifestationAPI).
    public class Drive
    {
    }

    public class Manifestation
    {
    }

    public class FileStartStop
    {
    }
}
