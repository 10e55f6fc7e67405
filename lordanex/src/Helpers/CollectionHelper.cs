using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace lordanex.Helpers.CollectionHelper
{
    /// <summary>
    /// The observable collection the view models bind their lists to.
    /// </summary>
    public class ObservableRangeCollection<T> : ObservableCollection<T>
    {
        public ObservableRangeCollection()
        {
        }

        public ObservableRangeCollection(IEnumerable<T> collection) : base(collection)
        {
        }
    }
}
