/*
 * A BindingList that, once deserialized, passes each stored item back through SetItem so the
 * list's per-item handling runs again for restored items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace AlertLib
{
    [Serializable]
    public class BaseBindingList<T> :
        BindingList<T>
    {
        [OnDeserialized]
        internal void OnDeserializing(StreamingContext context)
        {
            // Copied first, because SetItem writes into Items.
            List<T> cachedList = new List<T>(this.Items);
            int counter = 0;
            foreach (T item in cachedList)
            {
                SetItem(counter, item);
                counter++;
            }
        }
    }
}
