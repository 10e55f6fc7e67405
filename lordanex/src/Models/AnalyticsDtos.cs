/*
 * Declares plain data holders for reports. A report carries lists of account configs, tiles and
 * filters, and each config describes one status entry of a list and how it shows on load. None of
 * these classes holds any logic.
 */
using System.Collections.Generic;

namespace lordanex.Models
{
    public class ReportDto
    {
        public int ServiceTypeId { get; set; }

        #region For view props

        public string Name { get; set; }
        public int Id { get; set; }

        public string RangeText { get; set; }
        public string RangeTitle { get; set; }
        /// <summary>
        /// Internal, so code outside the assembly can't see it, unlike the view properties around
        /// it.
        /// </summary>
        internal bool IsDetVisible { get; set; }

        public bool OpenOnLoad { get; set; }
        #endregion

        public int CurResult { get; set; }
        /// <summary>
        /// Configs, Tiles and Filters have no initializer, so each stays null until a caller
        /// assigns a list.
        /// </summary>
        public List<RepAccConfig> Configs { get; set; }
        public List<RepAccTile> Tiles { get; set; }

        public List<RepAccFilter> Filters { get; set; }


    }

    public class AddQtn
    {
        public string Id { get; set; }
        public string Long { get; set; }
    }

    public class RepAccConfig
    {
        public int ListId { get; set; }
        public int DataTreeId { get; set; }
        public int StatusId { get; set; }
        public string StatusName { get; set; }

        public bool IsShowOnLoad { get; set; }
        public bool IsExpandOnLoad { get; set; }
        internal int StatusTypeId { get; set; }

        public  string IconImageName { get; set; }
        /// <summary>
        /// Starts as true, so a config built without setting this counts as enabled.
        /// </summary>
        public bool IsMaxEnabled { get; set; } = true;
        internal int TileType { get; set; }
        internal int ServiceTypeId { get; set; }
        internal int ComparedToId { get; set; }
        internal int SortId { get; set; }
    }

}
