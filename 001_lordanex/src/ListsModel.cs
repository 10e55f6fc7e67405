using System.Collections.Generic;

namespace lordanex
{
    /// <summary>
    /// A list's position list as the server returns it.
    /// </summary>
    public class ListsModel
    {
        public List<Reps> UpList { get; set; }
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
