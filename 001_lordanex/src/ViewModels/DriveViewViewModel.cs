using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading.Tasks;
using System.Windows.Input;
using lordanex.Services;
using Syncfusion.SfCalendar.XForms;
using Xamarin.Forms;

namespace lordanex.ViewModels
{
    public class DriveViewViewModel : BaseViewModel
    {
        private string _mapId;
        public ICommand RefreshCommand { get; }
        public ICommand ViewDriveCommand { get; }
        public ICommand OnAppearing { get; }
        public List<CalendarInlineEvent> Events { get; set; }

        public DriveViewViewModel()
        {
            ViewDriveCommand = new Command<Drive>(ViewDriveCommandExecute);
            OnAppearing = new Command(OnAppearingExecute);
            RefreshCommand = new Command(RefreshCommandExecute);
        }

        private async void OnAppearingExecute()
        {
            await OnAppearingExecuteAsync();
        }

        private async void RefreshCommandExecute()
        {
            await RefreshCommandExecuteAsync();
        }

        private async void ViewDriveCommandExecute(Drive drive)
        {
            await ViewDriveCommandExecuteAsync(drive);
        }

        private async Task ViewDriveCommandExecuteAsync(Drive drive)
        {
            // The id is kept in a field as well as sent in the message.
            _mapId = drive.DriveId.ToString();
            MessagingCenter.Send<DriveMessage>(new DriveMessage { StartOrStop = "LoadMapFromId", Id = _mapId }, "DriveMessage");
        }

        private async Task OnAppearingExecuteAsync()
        {
            IsRefreshing = true;
            // The call is synchronous, so it runs on whatever thread executes the command.
            FirstDataCollection = APIService.GetDrive(IdManager.Id).Drives.ToImmutableList();

            Events = new List<CalendarInlineEvent>();
            foreach (var drive in FirstDataCollection)
            {
                // SpecifyKind only relabels the times as UTC without shifting them, so the API
                // must already send UTC values.
                Events.Add(new CalendarInlineEvent { ClassId=drive.DriveId.ToString(), StartTime = DateTime.SpecifyKind(drive.StartDateTime, DateTimeKind.Utc), EndTime = DateTime.SpecifyKind(drive.EndDateTime, DateTimeKind.Utc), Subject = drive.FriendlyName });
            }

            IsRefreshing = false;

            // Sent after the data loads, and in upper case, so the listener's matching string must
            // be upper case too.
            MessagingCenter.Send<DriveMessage>(new DriveMessage { StartOrStop = "LoadMap".ToUpper() }, "DriveMessage");

            await Task.FromResult(true);
        }

        private async Task RefreshCommandExecuteAsync()
        {
            IsRefreshing = true;

            // Only the list is reloaded here; the calendar events keep their values from the last
            // appearance.
            FirstDataCollection = APIService.GetDrive(IdManager.Id).Drives.ToImmutableList();

            IsRefreshing = false;

            await Task.FromResult(true);
        }
    }
}
