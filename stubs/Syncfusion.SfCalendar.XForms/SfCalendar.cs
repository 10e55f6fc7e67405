// Stand-in for Syncfusion.SfCalendar.XForms.SfCalendar (licensed, no build for this machine): called members only.
using System;
using Xamarin.Forms;

namespace Syncfusion.SfCalendar.XForms
{
    /// <summary>
    /// A month calendar holding its events in DataSource. Tapping one of the events listed under a
    /// day raises InlineItemTapped with that event.
    /// </summary>
    public class SfCalendar : View
    {
        public static readonly BindableProperty DataSourceProperty =
            BindableProperty.Create(nameof(DataSource), typeof(CalendarEventCollection), typeof(SfCalendar), null);

        public static readonly BindableProperty ViewModeProperty =
            BindableProperty.Create(nameof(ViewMode), typeof(ViewMode), typeof(SfCalendar), ViewMode.MonthView);

        public static readonly BindableProperty InlineViewModeProperty =
            BindableProperty.Create(nameof(InlineViewMode), typeof(InlineViewMode), typeof(SfCalendar), InlineViewMode.Agenda);

        public static readonly BindableProperty ShowInlineEventsProperty =
            BindableProperty.Create(nameof(ShowInlineEvents), typeof(bool), typeof(SfCalendar), false);

        /// <summary>
        /// These settings are only stored. This stub draws no month, indicators or inline list,
        /// which Syncfusion's calendar renders from them.
        /// </summary>
        public static readonly BindableProperty MaximumEventIndicatorCountProperty =
            BindableProperty.Create(nameof(MaximumEventIndicatorCount), typeof(int), typeof(SfCalendar), 0);

        public static readonly BindableProperty MonthViewSettingsProperty =
            BindableProperty.Create(nameof(MonthViewSettings), typeof(MonthViewSettings), typeof(SfCalendar), null);

        public event EventHandler<InlineItemTappedEventArgs> InlineItemTapped;

        public CalendarEventCollection DataSource
        {
            get { return (CalendarEventCollection)GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }

        public ViewMode ViewMode
        {
            get { return (ViewMode)GetValue(ViewModeProperty); }
            set { SetValue(ViewModeProperty, value); }
        }

        public InlineViewMode InlineViewMode
        {
            get { return (InlineViewMode)GetValue(InlineViewModeProperty); }
            set { SetValue(InlineViewModeProperty, value); }
        }

        public bool ShowInlineEvents
        {
            get { return (bool)GetValue(ShowInlineEventsProperty); }
            set { SetValue(ShowInlineEventsProperty, value); }
        }

        public int MaximumEventIndicatorCount
        {
            get { return (int)GetValue(MaximumEventIndicatorCountProperty); }
            set { SetValue(MaximumEventIndicatorCountProperty, value); }
        }

        public MonthViewSettings MonthViewSettings
        {
            get { return (MonthViewSettings)GetValue(MonthViewSettingsProperty); }
            set { SetValue(MonthViewSettingsProperty, value); }
        }

        /// <summary>
        /// The touch on one listed event, as the platform's calendar reports it.
        /// </summary>
        public void TapInlineEvent(CalendarInlineEvent inlineEvent)
        {
            InlineItemTapped?.Invoke(this, new InlineItemTappedEventArgs(inlineEvent));
        }
    }

    public enum ViewMode
    {
        MonthView
    }

    public enum InlineViewMode
    {
        Agenda
    }
}
