/*
 * A bindable staff record whose settable properties, except RowColor, store a value and raise
 * PropertyChanged under their own name, but only when the new value differs from the stored one.
 * Views bound to an instance learn of each change by property name. Initals is rebuilt from
 * FriendlyName on every read rather than served from its field, and NameTextColor is a fixed
 * colour. RowColor is a plain auto-property, so changing it notifies nobody. The event starts with
 * an empty handler, which lets every setter raise it with no null check.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace lordanex
{
    public class StaffModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Setters write these fields and raise notification; writing a field directly from inside
        /// the class changes the value silently, as the Initals getter does with _initals.
        /// </summary>
        private int _personId;
        private int _roleId;
        private string _roleName;
        private string _friendlyName;
        private string _alertOnPositions;
        private bool _isOnHold;
        private bool _isCrmLock;
        private string _name;
        private int _listId;
        private string _listName;
        private int _statusId;
        private string _statusName;
        private string _statusIcon;
        private string _avitar;
        private string _cell;
        private string _email;
        private bool _isActiveSms;
        private bool _isDarkTheme;
        private bool _isLiteTheme;
        private bool _isAvatar;
        private string _initals;
        private string _holdBy;
        private string _teamColor;


        public int PersonId
        {
            get { return _personId; }
            set
            {
                // The equality guard means assigning the current value raises nothing, so a
                // two-way binding that writes back the value it just read does not trigger another
                // refresh.
                if (_personId != value)
                {
                    _personId = value;
                    PropertyChanged(this, new PropertyChangedEventArgs(nameof(PersonId)));
                }
            }
        }

        public int RoleId
        {
            get { return _roleId; }
            set
            {
                if (_roleId != value)
                {
                    _roleId = value;
                    PropertyChanged(this, new PropertyChangedEventArgs(nameof(RoleId)));
                }
            }
        }

        public string RoleName
        {
            get { return _roleName; }
            set
            {
                // For strings, != compares contents, not instances, so an equal string held in a
                // different object raises nothing; null and empty string do count as different, so
                // switching between them notifies.
                if (_roleName != value)
                {
                    _roleName = value;
                    PropertyChanged(this, new PropertyChangedEventArgs(nameof(RoleName)));
                }
            }
        }

        public string FriendlyName
        {
            get { return _friendlyName; }
            set
            {
                if (_friendlyName != value)
                {
                    _friendlyName = value;
                    PropertyChanged(this, new PropertyChangedEventArgs(nameof(FriendlyName)));
                }
            }
        }

        public string AlertOnPositions
        {
            get { return _alertOnPositions; }
            set
            {
                if (_alertOnPositions != value)
                {
                    _alertOnPositions = value;
                    PropertyChanged(this, new PropertyChangedEventArgs(nameof(AlertOnPositions)));
                }
            }
        }

        /// <summary>
        /// IsOnHold and HoldBy are separate fields with separate notifications; setting one does
        /// not change or notify the other.
        /// </summary>
        public bool IsOnHold
        {
            get { return _isOnHold; }
            set
            {
                if (_isOnHold != value)
                {
                    _isOnHold = value;
                    PropertyChanged(this, new PropertyChangedEventArgs(nameof(IsOnHold)));
                }
            }
        }

        public bool IsCrmLock
        {
            get { return _isCrmLock; }
            set
            {
                if (_isCrmLock != value)
                {
                    _isCrmLock = value;
                    PropertyChanged(this, new PropertyChangedEventArgs(nameof(IsCrmLock)));
                }
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    PropertyChanged(this, new PropertyChangedEventArgs(nameof(Name)));
                }
            }
        }

        public int ListId
        {
            get { return _listId; }
            set
            {
                if (_listId != value)
                {
                    _listId = value;
                    PropertyChanged(this, new PropertyChangedEventArgs(nameof(ListId)));
                }
            }
        }

        public string ListName
        {
            get { return _listName; }
            set
            {
                if (_listName != value)
                {
                    _listName = value;
                    PropertyChanged(this, new PropertyChangedEventArgs(nameof(ListName)));
                }
            }
        }

        public int StatusId
        {
            get { return _statusId; }
            set
            {
                if (_statusId != value)
                {
                    _statusId = value;
                    PropertyChanged(this, new PropertyChangedEventArgs(nameof(StatusId)));
                }
            }
        }

        public string StatusName
        {
            get { return _statusName; }
            set
            {
                if (_statusName != value)
                {
                    _statusName = value;
                    PropertyChanged(this, new PropertyChangedEventArgs(nameof(StatusName)));
                }
            }
        }

        public string StatusIcon
        {
            get { return _statusIcon; }
            set
            {
                if (_statusIcon != value)
                {
                    _statusIcon = value;
                    PropertyChanged(this, new PropertyChangedEventArgs(nameof(StatusIcon)));
                }
            }
        }

        public string Avitar
        {
            get { return _avitar; }
            set
            {
                if (_avitar != value)
                {
                    _avitar = value;
                    PropertyChanged(this, new PropertyChangedEventArgs(nameof(Avitar)));
                }
            }
        }

        public string Cell
        {
            get { return _cell; }
            set
            {
                if (_cell != value)
                {
                    _cell = value;
                    PropertyChanged(this, new PropertyChangedEventArgs(nameof(Cell)));
                }
            }
        }

        public string Email
        {
            get { return _email; }
            set
            {
                if (_email != value)
                {
                    _email = value;
                    PropertyChanged(this, new PropertyChangedEventArgs(nameof(Email)));
                }
            }
        }

        public bool IsActiveSms
        {
            get { return _isActiveSms; }
            set
            {
                if (_isActiveSms != value)
                {
                    _isActiveSms = value;
                    PropertyChanged(this, new PropertyChangedEventArgs(nameof(IsActiveSms)));
                }
            }
        }

        /// <summary>
        /// IsDarkTheme and IsLiteTheme are stored independently, so both can be true or both false
        /// at once; nothing here keeps them opposite.
        /// </summary>
        public bool IsDarkTheme
        {
            get { return _isDarkTheme; }
            set
            {
                if (_isDarkTheme != value)
                {
                    _isDarkTheme = value;
                    PropertyChanged(this, new PropertyChangedEventArgs(nameof(IsDarkTheme)));
                }
            }
        }

        public bool IsLiteTheme
        {
            get { return _isLiteTheme; }
            set
            {
                if (_isLiteTheme != value)
                {
                    _isLiteTheme = value;
                    PropertyChanged(this, new PropertyChangedEventArgs(nameof(IsLiteTheme)));
                }
            }
        }

        public bool IsAvatar
        {
            get { return _isAvatar; }
            set
            {
                if (_isAvatar != value)
                {
                    _isAvatar = value;
                    PropertyChanged(this, new PropertyChangedEventArgs(nameof(IsAvatar)));
                }
            }
        }

        public string Initals
        {
            // The getter ignores whatever the setter stored and derives the result from
            // _friendlyName on each read. Changing FriendlyName raises no Initals notification, so
            // a view bound to Initals only sees the new result when it reads the property again.
            get
            {
                // A null name becomes empty, and only the space character splits words;
                // RemoveEmptyEntries drops the gaps from doubled or edge spaces, so every part has
                // at least one character and Substring(0, 1) cannot throw.
                string[] nameParts = (_friendlyName ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                string initials = string.Empty;

                // One to four words give an initial from the first word plus one from the last:
                // "Ada" gives "A", "Ada King" gives "AK", and "Mary Ann Smith" gives "MS". No
                // words, or five or more, leave the result empty.
                if (nameParts.Length == 1)
                    initials = nameParts[0].Substring(0, 1);
                if (nameParts.Length == 2)
                    initials = nameParts[0].Substring(0, 1) + nameParts[1].Substring(0, 1);
                if (nameParts.Length == 3)
                    initials = nameParts[0].Substring(0, 1) + nameParts[2].Substring(0, 1);
                if (nameParts.Length == 4)
                    initials = nameParts[0].Substring(0, 1) + nameParts[3].Substring(0, 1);

                // The computed value overwrites _initals without notification, so a value assigned
                // through the setter lasts only until the next read.
                _initals = initials;
                return initials;
            }
            // Assigning a different value notifies listeners, but a later read of the getter
            // returns the value derived from FriendlyName, not the one assigned here.
            set
            {
                if (_initals != value)
                {
                    _initals = value;
                    PropertyChanged(this, new PropertyChangedEventArgs(nameof(Initals)));
                }
            }
        }

        public Color NameTextColor
        {
            // Read-only with no backing field or notification; each read builds the same grey from
            // the hex string.
            get { return Color.FromHex("#919191"); }
        }

        public string HoldBy
        {
            get { return _holdBy; }
            set
            {
                if (_holdBy != value)
                {
                    _holdBy = value;
                    PropertyChanged(this, new PropertyChangedEventArgs(nameof(HoldBy)));
                }
            }
        }

        public string TeamColor
        {
            get { return _teamColor; }
            set
            {
                if (_teamColor != value)
                {
                    _teamColor = value;
                    PropertyChanged(this, new PropertyChangedEventArgs(nameof(TeamColor)));
                }
            }
        }

        /// <summary>
        /// The empty delegate is always subscribed, so the setters can call the event as a method
        /// even when no view has subscribed; listeners added later are called after it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        /// <summary>
        /// No notification is raised when this changes, so bound views only pick up a new colour
        /// when they read the property again, for example on rebinding.
        /// </summary>
        public Color RowColor { get; set; } = Color.FromHex("#f0f0f0");
    }
}
