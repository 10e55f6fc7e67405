/*
 * Models one report tile for a Xamarin.Forms view. It holds the tile's identifiers and results,
 * picks the data items to chart, and sizes the tile from the current main page. Only
 * TileBackgroundColor raises PropertyChanged, through OnPropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using System.ComponentModel;

namespace lordanex.Models
{
    public class RepAccTile : INotifyPropertyChanged
    {
        public int DataTreeId { get; set; }

        public int ListId { get; set; }

        public int StatusId { get; set; }

        public string Name { get; set; }

        public string IconName { get; set; }

        public int CurrResult { get; set; }

        public string CurrResultStr
        {
            get
            {
                // Tiles whose Name contains "Time" (in any case: names are upper-cased) show an
                // empty string instead of the count. Name must not be null here.
                return Name.ToUpper().Contains("TIME") == false ? $"{CurrResult}" : $"{string.Empty}";
            }
        }

        public int PrevResult { get; set; }

        public int TileType  { get; set; }

        internal int StatusTypeId { get; set; }

        public List<DataItem> DataItems { get; set; }

        public List<DataItem> DataItemsInChart
        {
            // Since && binds tighter than ||, an item is kept if it is charted, or if its
            // case-sensitive Name contains "Time" and it is not charted, or if its ChartTypeId is
            // -1. A null or empty DataItems yields a new empty list, and each read builds a new
            // list.
            get => DataItems != null && DataItems.Count()>0 ? DataItems.Where(i => i.UseInChart == true || i.Name.Contains("Time") && i.UseInChart == false || i.ChartTypeId == -1).ToList() : new List<DataItem>();
        }

           

        public string Sub { get; set; }

        public int ReportTypeId { get; set; }

        public int ComparedToId { get; set; }

        /// <summary>
        /// Width and both heights are fixed fractions of the main page, recomputed on each read, so
        /// Application.Current.MainPage must be set. They raise no change events.
        /// </summary>
        public double TileWidth { get => Application.Current.MainPage.Width * 0.19464217; }

        public double TileHeight { get => Application.Current.MainPage.Height * 0.24901786; }

        public double TileHeightSummary { get => Application.Current.MainPage.Height * 0.33482143; }

        public int DateRangeType { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Copies the handler to a local first, so the null check and the call use the same
            // delegate.
            var handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        Color _tileBackgroundColor = Color.FromHex("#F8F8F8");

        public Color TileBackgroundColor
        {
            get { return _tileBackgroundColor; }

            set
            {
                // Notifies on every assignment, even when the colour is the same.
                _tileBackgroundColor = value;
                OnPropertyChanged();
            }
        }

    }

}
