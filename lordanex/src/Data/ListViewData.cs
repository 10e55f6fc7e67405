/*
 * Holds fixed sample rows for rep, staff, queue and report views in static lists that a static
 * constructor fills once, before any of them is first read. Each list is a plain mutable List
 * exposed through a public static setter, so all callers share the same instances and see any
 * change or replacement made by another. Staff entries reuse the ids and names of the two rep
 * lists, so rows can be matched across lists by id. Nothing here reads or updates the lists after
 * filling them.
 */
using System;
using System.Collections.Generic;
using lordanex.Models;

namespace lordanex.Data
{
    /// <summary>
    /// The attribute makes each reference to this class raise a compiler warning; the class and its
    /// data still work as before.
    /// </summary>
    [Obsolete]
    public class ListViewData
    {
        /// <summary>
        /// Rep rows with status, breadcrumb and avatar fields set; all five share StatusId 11 and
        /// are not stored in StatusDate order, so a view that needs order has to sort them.
        /// </summary>
        public static IList<RepListView> RepListViews { get; set; }
        /// <summary>
        /// Ten rows with StatusId 41 whose StatusDate rises with Id; StatusIcon is an empty string
        /// rather than null, and only ids 12, 13 and 15 carry the breadcrumb "C".
        /// </summary>
        public static IList<RepListView> PosRepListViews { get; set; }
        /// <summary>
        /// Staff rows carry only Id, name and avatar fields, so StatusDate and the status fields
        /// keep their type defaults; every id from the two rep lists appears here, plus 25.
        /// </summary>
        public static IList<RepListView> StaffListViews { get; set; }
        /// <summary>
        /// Three named groups with one entry each; the entries set no Id and use StatusId -1, -2
        /// and -3, one per group.
        /// </summary>
        public static IList<RepListViewGroup> QueueListViews { get; set; }

        /// <summary>
        /// Four report tiles, each holding the same two named items, TestDrive then Proposal, each
        /// with a percent, plus a CurrResult on the tile.
        /// </summary>
        public static IList<RepAccTile> ReportDataItem { get; set; }

        /// <summary>
        /// A static constructor runs once, before the first access to any static member, so readers
        /// find every list filled unless a caller has since replaced it; an exception thrown here
        /// would surface as TypeInitializationException on each later access.
        /// </summary>
        static ListViewData()
        {

            // Tiles keep insertion order Total, WalkIn, Appt, beback, so any code that reads them
            // by index depends on that order.
            ReportDataItem = new List<RepAccTile>();
            ReportDataItem.Add(new RepAccTile() { Name = "Total", DataItems = new List<DataItem>() {new DataItem(){ Name="TestDrive",Percent = 100} ,new DataItem(){Name ="Proposal",Percent =50} },CurrResult=100 });
            ReportDataItem.Add(new RepAccTile() { Name = "WalkIn", DataItems = new List<DataItem>() { new DataItem() { Name = "TestDrive", Percent = 25 }, new DataItem() { Name = "Proposal", Percent = 30 } }, CurrResult = 100 });
            ReportDataItem.Add(new RepAccTile() { Name = "Appt", DataItems = new List<DataItem>() {new DataItem(){ Name="TestDrive",Percent = 100} ,new DataItem(){Name ="Proposal",Percent =50} },CurrResult=100 });
            ReportDataItem.Add(new RepAccTile() { Name = "beback", DataItems = new List<DataItem>() {new DataItem(){ Name="TestDrive",Percent = 25} ,new DataItem(){Name ="Proposal",Percent =30} },CurrResult=30 });

            RepListViews = new List<RepListView>();
            // DateTime.Parse reads these strings, which carry no offset, so each StatusDate has
            // DateTimeKind.Unspecified.
            RepListViews.Add(new RepListView() { Id = 26296, FriendlyName = "Pat Sample", StatusDate = DateTime.Parse("2020-09-23T17:59:00"), IsAvatarEnabled = true, AvatarIndex = 1, StatusIcon = "Icon", BreadCrumbIcon = "BCi", StatusId = 11 });
            RepListViews.Add(new RepListView() { Id = 2208, FriendlyName = "Bill Pippen", StatusDate = DateTime.Parse("2020-09-23T18:06:00"), IsAvatarEnabled = true, AvatarIndex = 0, StatusIcon = "Icon", BreadCrumbIcon = "S", StatusId = 11 });
            // The only rep row with IsAvatarEnabled false and null StatusIcon and BreadCrumbIcon,
            // so code rendering this list must cope with those nulls.
            RepListViews.Add(new RepListView() { Id = 3, FriendlyName = "Don Simon", StatusDate = DateTime.Parse("2020-09-23T18:40:00"), IsAvatarEnabled = false, AvatarIndex = 1, StatusIcon = null, BreadCrumbIcon = null, StatusId = 11 });
            // The only rep row with TurnTo fields set, giving a second person's id, name and
            // avatar index beside the rep's own.
            RepListViews.Add(new RepListView() { Id = 4, FriendlyName = "Eddie Drama", StatusDate = DateTime.Parse("2020-09-23T18:41:00"), IsAvatarEnabled = true, AvatarIndex = 0, TurnToId = 1, TurnToFriendlyName = "Joe Johnson", TurnToAvatarIndex = 1, StatusIcon = "Icon", BreadCrumbIcon = "S", StatusId = 11 });
            RepListViews.Add(new RepListView() { Id = 5, FriendlyName = "Tim Colorado", StatusDate = DateTime.Parse("2020-09-23T18:06:00"), IsAvatarEnabled = true, AvatarIndex = 1, StatusIcon = "Icon", BreadCrumbIcon = "S", StatusId = 11 });

            PosRepListViews = new List<RepListView>();
            PosRepListViews.Add(new RepListView() { Id = 6, FriendlyName = "Hank Johnson", StatusDate = DateTime.Parse("2020-09-23T17:06:00"), IsAvatarEnabled = true, AvatarIndex = 0, StatusIcon = "", BreadCrumbIcon = "", StatusId = 41 });
            PosRepListViews.Add(new RepListView() { Id = 7, FriendlyName = "Cole Darrow", StatusDate = DateTime.Parse("2020-09-23T17:10:00"), IsAvatarEnabled = true, AvatarIndex = 0, StatusIcon = "", BreadCrumbIcon = "", StatusId = 41 });
            PosRepListViews.Add(new RepListView() { Id = 8, FriendlyName = "John Baily", StatusDate = DateTime.Parse("2020-09-23T17:13:00"), IsAvatarEnabled = true, AvatarIndex = 1, StatusIcon = "", BreadCrumbIcon = "", StatusId = 41 });
            PosRepListViews.Add(new RepListView() { Id = 9, FriendlyName = "John Dow", StatusDate = DateTime.Parse("2020-09-23T17:20:00"), IsAvatarEnabled = true, AvatarIndex = 1, StatusIcon = "", BreadCrumbIcon = "", StatusId = 41 });
            PosRepListViews.Add(new RepListView() { Id = 10, FriendlyName = "Rory Vantrell", StatusDate = DateTime.Parse("2020-09-23T17:21:00"), IsAvatarEnabled = true, AvatarIndex = 1, StatusIcon = "", BreadCrumbIcon = "", StatusId = 41 });
            PosRepListViews.Add(new RepListView() { Id = 11, FriendlyName = "Justin Beiber", StatusDate = DateTime.Parse("2020-09-23T18:00:00"), IsAvatarEnabled = true, AvatarIndex = 0, StatusIcon = "", BreadCrumbIcon = "", StatusId = 41 });
            PosRepListViews.Add(new RepListView() { Id = 12, FriendlyName = "Selena Gomez", StatusDate = DateTime.Parse("2020-09-23T18:06:00"), IsAvatarEnabled = true, AvatarIndex = 1, StatusIcon = "", BreadCrumbIcon = "C", StatusId = 41 });
            PosRepListViews.Add(new RepListView() { Id = 13, FriendlyName = "Doctor Dre", StatusDate = DateTime.Parse("2020-09-23T18:07:00"), IsAvatarEnabled = true, AvatarIndex = 1, StatusIcon = "", BreadCrumbIcon = "C", StatusId = 41 });
            PosRepListViews.Add(new RepListView() { Id = 14, FriendlyName = "Nick Nurse", StatusDate = DateTime.Parse("2020-09-23T18:08:00"), IsAvatarEnabled = true, AvatarIndex = 1, StatusIcon = "", BreadCrumbIcon = "", StatusId = 41 });
            PosRepListViews.Add(new RepListView() { Id = 15, FriendlyName = "Kevin Durant", StatusDate = DateTime.Parse("2020-09-23T18:20:00"), IsAvatarEnabled = true, AvatarIndex = 1, StatusIcon = "", BreadCrumbIcon = "C", StatusId = 41 });

            StaffListViews = new List<RepListView>();

            // Every staff row sets IsAvatarEnabled true, including Id 3, whose rep row above has
            // it false.
            StaffListViews.Add(new RepListView() { Id = 26296, FriendlyName = "Pat Sample", IsAvatarEnabled = true, AvatarIndex = 1 });
            StaffListViews.Add(new RepListView() { Id = 2208, FriendlyName = "Bill Pippen", IsAvatarEnabled = true, AvatarIndex = 0 });
            StaffListViews.Add(new RepListView() { Id = 3, FriendlyName = "Don Simon", IsAvatarEnabled = true, AvatarIndex = 1 });
            StaffListViews.Add(new RepListView() { Id = 4, FriendlyName = "Eddie Drama", IsAvatarEnabled = true, AvatarIndex = 0 });
            StaffListViews.Add(new RepListView() { Id = 5, FriendlyName = "Tim Colorado", IsAvatarEnabled = true, AvatarIndex = 1 });
            StaffListViews.Add(new RepListView() { Id = 25, FriendlyName = "Joe Johnson", IsAvatarEnabled = true, AvatarIndex = 1 });
            StaffListViews.Add(new RepListView() { Id = 6, FriendlyName = "Hank Johnson", IsAvatarEnabled = true, AvatarIndex = 0 });
            StaffListViews.Add(new RepListView() { Id = 7, FriendlyName = "Cole Darrow", IsAvatarEnabled = true, AvatarIndex = 0 });
            StaffListViews.Add(new RepListView() { Id = 7, FriendlyName = "Cole Darrow", IsAvatarEnabled = true, AvatarIndex = 0 });
            StaffListViews.Add(new RepListView() { Id = 8, FriendlyName = "John Baily", IsAvatarEnabled = true, AvatarIndex = 1 });
            StaffListViews.Add(new RepListView() { Id = 9, FriendlyName = "John Dow", IsAvatarEnabled = true, AvatarIndex = 1 });
            StaffListViews.Add(new RepListView() { Id = 10, FriendlyName = "Rory Vantrell", IsAvatarEnabled = true, AvatarIndex = 1 });
            StaffListViews.Add(new RepListView() { Id = 11, FriendlyName = "Justin Beiber", IsAvatarEnabled = true, AvatarIndex = 0 });
            StaffListViews.Add(new RepListView() { Id = 12, FriendlyName = "Selena Gomez", IsAvatarEnabled = true, AvatarIndex = 1 });
            StaffListViews.Add(new RepListView() { Id = 13, FriendlyName = "Doctor Dre", IsAvatarEnabled = true, AvatarIndex = 1 });
            StaffListViews.Add(new RepListView() { Id = 14, FriendlyName = "Nick Nurse", IsAvatarEnabled = true, AvatarIndex = 1 });
            StaffListViews.Add(new RepListView() { Id = 15, FriendlyName = "Kevin Durant", IsAvatarEnabled = true, AvatarIndex = 1 });

            QueueListViews = new List<RepListViewGroup>();
            // Each group is built from a title and a one-item list; IsRowNum is false on every
            // queue entry.
            QueueListViews.Add(new RepListViewGroup("UnAttended", new List<RepListView>() { new RepListView() { FriendlyName = "John Doe", AvatarIndex = 1, IsAvatarEnabled = true, StatusDate = DateTime.Parse("2020-09-23T18:20:00"), StatusIcon ="C", StatusId =-1, IsRowNum = false } }));
            QueueListViews.Add(new RepListViewGroup("Waiting", new List<RepListView>() { new RepListView() { FriendlyName = "Doc Rivers", AvatarIndex = 1, IsAvatarEnabled = true, StatusDate = DateTime.Parse("2020-09-23T18:20:00"), StatusIcon ="C", StatusId =-2, IsRowNum = false } }));
            // This entry sets the FinanceTurnTo fields instead of a StatusIcon, unlike the other
            // two groups.
            QueueListViews.Add(new RepListViewGroup("Assigned", new List<RepListView>() { new RepListView() { FriendlyName = "Tyron Lue", AvatarIndex = 0, IsAvatarEnabled = true, StatusDate = DateTime.Parse("2020-09-23T18:20:00"), StatusId =-3,FinanceTurnToId = 1, FinanceTurnToFriendlyName = "Joe Finance", FinanceTurnToAvatarIndex = 0, IsRowNum = false } }));
        }
    }
}
