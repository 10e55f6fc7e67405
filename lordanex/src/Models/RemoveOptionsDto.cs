/*
 * Holds the options for one status button plus its opacity, which is the only value that raises a
 * change event when set, so a bound view can dim or restore the button later.
 */
using System;
using System.ComponentModel;

namespace lordanex.Models
{
    public class RemoveOptionsDto : INotifyPropertyChanged
    {
        private Double _buttonOpacity = 1;

        /// <summary>
        /// Starts with an empty handler so the event is never null, which lets the ButtonOpacity
        /// setter raise it without a null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (d,e) =>{};

        public int DataTreeId { get; set; }
        public int DataTreeRemoveId { get; set; }
        public int StatusId { get; set; }
        public string StatusName { get; set; }
        public string IconImage { get; set; }
        public bool IsRemovable { get; set; }
        public bool IsBookMarkable { get; set; }
        public int DisplayOrder { get; set; }
        public int ReturnStatusId { get; set; }
        public int LeapFrogTypeId { get; set; }
        public bool IsTrueOpportunity { get; set; }
        public int OpportunityTypeId { get; set; }
        /// <summary>
        /// Defaults to true, so statuses are visible unless a caller turns them off.
        /// </summary>
        public bool IsStatusVisible { get; set; } = true;

        /// <summary>
        /// ButtonOpacity is the only property that notifies, so other values should be set before
        /// binding.
        /// </summary>
        public double ButtonOpacity
        {
            get => _buttonOpacity;

            set
            {
                // Raises PropertyChanged only when the value really changes; setting the same
                // opacity twice sends no second event.
                if (_buttonOpacity != value)
                {
                    _buttonOpacity = value;
                    PropertyChanged(this, new PropertyChangedEventArgs(nameof(ButtonOpacity)));
                }
            }
        }

    }
}
