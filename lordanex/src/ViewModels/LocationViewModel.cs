/*
 * Fills a bindable list of locations from the session and filters it by name as the search text
 * changes. The role decides which session list is used: role id 1 reads Session.LocationLists, and
 * every other role reads Session.Locations, both in InitDataCommand and in Search. Either source
 * is copied into new Location items that keep only the id and name, and the first item becomes the
 * selected location.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using lordanex.Helpers;
using lordanex.Helpers.CollectionHelper;
using lordanex.Models;
using Xamarin.Forms;

namespace lordanex.ViewModels
{
    public class LocationViewModel : BaseViewModel
    {
        string _searchText = string.Empty;
        public ObservableRangeCollection<Location> LocationCollection { get; set; }
        public string SearchText 
        {
            get => _searchText;

            set
            {
                // Null is stored as empty, and any change re-runs the search at once, so clearing
                // the box brings back the full list.
                if (_searchText != value)
                {
                    if (value == null)
                        SetProperty(ref _searchText, string.Empty);
                    else
                        SetProperty(ref _searchText, value);
                    SearchCommand.Execute(null);
                }
            }
        }

        Location _selectedLocation;
        public Location SelectedLocation
        {
            get => _selectedLocation;
            set => SetProperty(ref _selectedLocation, value);
        }

        private Command _searchCommand;
        public ICommand SearchCommand
        {
            get
            {
                // Created once and cached, so the setter and the bindings share one instance.
                _searchCommand = _searchCommand ?? new Command(Search, CanExecuteSearchCommand);
                return _searchCommand;
            }
        }



        // *********************************
        // Constructor
        // *********************************
        public LocationViewModel()
        {
            // The busy indicator is hidden again before the constructor returns. Rows arrive only
            // when InitDataCommand runs.
            App.AddPageLoadLog("LocationView Page Loaded");
            App.ShowHideBusy(true, "Loading...");
            LocationCollection = new ObservableRangeCollection<Location>();
            App.ShowHideBusy(false, "Loading...");
        }

        /// <summary>
        /// Contains is case-sensitive, and empty text matches every name, so all locations come
        /// back. When nothing matches, a toast appears and the list keeps its previous rows.
        /// </summary>
        void Search()
        {
            if (App.Session.RoleId == 1)
            {
                var filterLocationList = App.Session.LocationLists.Where(x => x.Name.Contains(_searchText)).ToList();
                if (filterLocationList != null && filterLocationList.Count > 0)
                {
                    InitDataFromLocationList(filterLocationList);
                    return;
                }
                App.Toast("No results found", AppConstants.TypeOfToast.Info, "top", 6);
                return;
            }
            else
            {
                var filterLocationList = App.Session.Locations.Where(x => x.Name.Contains(_searchText)).ToList();
                if (filterLocationList != null && filterLocationList.Count > 0)
                {
                    InitDataFromLocationList(filterLocationList);
                    return;
                }
                App.Toast("No results found", AppConstants.TypeOfToast.Info, "top", 6);
                return;
            }
        }

        private bool CanExecuteSearchCommand()
        {
            return true;
        }


        // *********************************
        // Data
        // *********************************
        public Command InitDataCommand => new Command(() =>
        {
            if (App.Session.RoleId == 1)
                InitDataFromLocationList(App.Session.LocationLists);
            else
                InitDataFromLocationList(App.Session.Locations);
        });

        /// <summary>
        /// Rebuilds the rows from full Location records, copying only LocationId and Name. The
        /// first row is written straight to the selection field, bypassing SetProperty, so
        /// SelectedLocation raises no change notification; with no rows, the selection becomes
        /// null.
        /// </summary>
        public void InitDataFromLocationList(List<Location> locations)
        {
            // Clear
            LocationCollection.Clear();

            // Fill
            foreach (var location in locations)
            {
                var item = new Location
                {
                    LocationId = location.LocationId,
                    Name = location.Name,
                };
                LocationCollection.Add(item);
            }

            // Highlight
            if (LocationCollection != null)
                _selectedLocation = LocationCollection.FirstOrDefault();
            else
                App.Alert("Data Error:020", "Please contact Lordanex", "CLOSE");

            // Clears any busy state that callers may have set before loading.
            BusyMessage = string.Empty;
            IsBusy = false;
        }

        /// <summary>
        /// Same as the Location overload, but maps LocationList.Id to LocationId. Role id 1
        /// supplies this type.
        /// </summary>
        public void InitDataFromLocationList(List<LocationList> locations)
        {
            // Clear
            LocationCollection.Clear();

            // Fill
            foreach (var location in locations)
            {
                var item = new Location
                {
                    LocationId = location.Id,
                    Name = location.Name,
                };
                LocationCollection.Add(item);
            }

            // Highlight
            if (LocationCollection != null)
                _selectedLocation = LocationCollection.FirstOrDefault();
            else
                App.Alert("Data Error:020", "Please contact Lordanex", "CLOSE");

            BusyMessage = string.Empty;
            IsBusy = false;
        }


    }



}
