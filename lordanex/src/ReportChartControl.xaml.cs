using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using lordanex.Models;
using lordanex.ViewModels;

namespace lordanex
{
    public partial class ReportChartControl : ContentView
    {
        /// <summary>
        /// The report object bindable property.
        /// </summary>
        public static readonly BindableProperty ReportObjProperty =
            BindableProperty.Create("ReportObj", typeof(RepAccTile), typeof(ReportChartControl), null,
                BindingMode.TwoWay, propertyChanged: null);

        /// <summary>
        /// Gets or sets the report object.
        /// </summary>
        public RepAccTile ReportObj
        {
            get => (RepAccTile)GetValue(ReportObjProperty);
            set => SetValue(ReportObjProperty, value);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportChartControl"/> class.
        /// </summary>
        public ReportChartControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Invoked on tapping the report detail control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Parent's BindingContext must be a ReportViewModel; any other context throws an
            // InvalidCastException.
            var viewModel = (ReportViewModel)Parent.BindingContext;
            var parentTile = (RepAccTile)((Frame)sender).BindingContext;
            // Gets the included data items for report detail.
            var includedDataItems = parentTile.DataItems.Where(i => i.UseInChart || (!i.UseInChart && i.Name.Contains("Time")) || i.ChartTypeId == -1).ToList();
            // Visit-type details are uncharted items not named exactly "Time" with a ChartTypeId
            // other than -1, so an uncharted item whose name only contains "Time" lands in both
            // lists.
            var visitTypeInfo = parentTile.DataItems.Where(i => !i.UseInChart && i.Name != "Time" && i.ChartTypeId != -1).ToList();
            // DateRangeType 1 is today, 2 yesterday and 4 month to date; any other value resets
            // the yesterday tiles. The reset must run before the tapped tile is set white,
            // because the tapped tile is usually in that collection and would be greyed too.
            switch (parentTile.DateRangeType)
            {
                case 2:
                    UpdateBackgroundColor(viewModel.YesterdayCollection);
                    break;
                case 1:
                    UpdateBackgroundColor(viewModel.TodayCollection);
                    break;
                case 4:
                    UpdateBackgroundColor(viewModel.MtdCollection);
                    break;
                default:
                    UpdateBackgroundColor(viewModel.YesterdayCollection);
                    break;
            }

            parentTile.TileBackgroundColor = Color.White;
            // Send the data items to display them in detail view.
            MessagingCenter.Send(
                new ReportMessage()
                {
                    Subject = "SelectedDetail",
                    Message = includedDataItems,
                    Tile = parentTile,
                    VisitType = visitTypeInfo
                }, "ReportDetailMessage");
        }

        /// <summary>
        /// Updates the background color to default.
        /// </summary>
        /// <param name="tiles">The report tiles list.</param>
        private static void UpdateBackgroundColor(List<RepAccTile> tiles)
        {
            // Only tiles in the given range are reset; tiles in other ranges keep their colour.
            foreach (var tile in tiles)
            {
                tile.TileBackgroundColor = Color.FromHex("#F8F8F8");
            }
        }
    }
}
