/*
 * Holds filter choices and report tile data as plain property bags. RepAccFilter groups lists of
 * visit types, RoadToSale entries, extra questions, teams and manufacturers. RoadToSale, TeamItem
 * and ManufacturerItem share the same Id and Name shape. ReportData carries the YesterdayData,
 * TodayData and MtdData tile lists plus a list id. No list is initialized, so each stays null
 * until assigned.
 */
using System.Collections.Generic;
namespace lordanex.Models
{
    public class RepAccFilter
    {
        public List<string> VisitType { get; set; }
        public List<RoadToSale> RoadToSales { get; set; }
        public string MgrIntro { get; set; }
        public List<AddQtn> AddQtns { get; set; }
        public List<TeamItem> Teams { get; set; }
        public List<ManufacturerItem> Manufacturers { get; set; }  
    }

    public class RoadToSale
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
    
    public class TeamItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class ManufacturerItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class ReportData
    {
        public List<RepAccTile> YesterdayData { get; set; }          
        public List<RepAccTile> TodayData { get; set; }
        public List<RepAccTile> MtdData { get; set; }
        /// <summary>
        /// Kept as text rather than DateTime, so nothing here parses or checks its format.
        /// </summary>
        public string ReportLastUpdated { get; set; }
        public int ListId { get; set; }
    }  
}
