/*
 * Extends ObservableCollection so that listeners also hear about changes inside the items. An
 * item's PropertyChanged is forwarded as ItemChanged, and a CollectionChanged from an item that is
 * itself a collection becomes a Reset on this collection. OnCollectionChanged attaches and
 * detaches these handlers as items come and go. The bulk methods set a shared flag that drops
 * every CollectionChanged, detach all handlers, run the work, and then reattach handlers to
 * whatever items remain. PerformBulkAction and the range methods then raise one Reset. Optional
 * callbacks let callers see each insert, replace and remove before it happens.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Cyteno.CamProps.Helpers;

namespace Cyteno.CalriRex.ViewModels
{
    public class EnhancedObservableCollection<T> : ObservableCollection<T> where T : class
    {
        /// <summary>
        /// True while a bulk or silent operation runs. OnCollectionChanged drops every event while
        /// it is set, and each bulk method checks it to run nested work directly instead of opening
        /// a second scope.
        /// </summary>
        private Boolean _performingBulkAction;

        public EnhancedObservableCollection() : base()
        {
        }

        /// <summary>
        /// The base constructor copies the items without raising CollectionChanged, so the item
        /// handlers are attached here.
        /// </summary>
        public EnhancedObservableCollection(IEnumerable<T> collection) : base(collection)
        {
            HookupItemChangedHandlers();
        }


        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Only CollectionChanged is held back; the base class still raises PropertyChanged for
            // Count and the indexer during bulk work.
            if (_performingBulkAction == true)
            {
                return;
            }


            // Handlers move from old to new items before the base raises the event, so a Replace
            // detaches the outgoing item and attaches the incoming one.
            if (e.OldItems != null)
            {
                foreach (Object oldItem in e.OldItems)
                {
                    if (oldItem is INotifyPropertyChanged oldNotifyChanged == true)
                    {
                        oldNotifyChanged.PropertyChanged -= HandleItemChanged;
                    }
                    if (oldItem is INotifyCollectionChanged oldNotifyCollectionChanged == true)
                    {
                        oldNotifyCollectionChanged.CollectionChanged -= HandleSubCollectionChanged;
                    }
                }
            }

            if (e.NewItems != null)
            {
                foreach (Object newItem in e.NewItems)
                {
                    if (newItem is INotifyPropertyChanged newNotifyChanged == true)
                    {
                        newNotifyChanged.PropertyChanged += HandleItemChanged;
                    }
                    if (newItem is INotifyCollectionChanged newNotifyCollectionChanged == true)
                    {
                        newNotifyCollectionChanged.CollectionChanged += HandleSubCollectionChanged;
                    }
                }
            }

            base.OnCollectionChanged(e);
        }


        /// <summary>
        /// A change inside a child collection is reported as a Reset of this whole collection,
        /// because no index here describes it.
        /// </summary>
        private void HandleSubCollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        private void HandleItemChanged(Object sender, PropertyChangedEventArgs e)
        {
            // The cast gives null when the sender is not a T, so ItemChanged can carry a null
            // Item.
            OnItemChanged(new ItemChangedEventArgs<T>(sender as T, e.PropertyName));
        }

        protected virtual void OnItemChanged(ItemChangedEventArgs<T> args)
        {
            ItemChanged?.Invoke(this, args);
        }


        public event EventHandler<ItemChangedEventArgs<T>> ItemChanged;


        /// <summary>
        /// Raises no CollectionChanged and no Reset afterwards. Listeners learn of the changes only
        /// when something later raises one, such as RaiseChangeNotification.
        /// </summary>
        public void PerformActionWithoutNotification(Action action)
        {
            if (_performingBulkAction == true)
            {
                action();
                return;
            }

            try
            {
                _performingBulkAction = true;

                // Detaching first means the reattach in finally cannot subscribe an item twice.
                // Items the action removes stay detached, and items it adds gain handlers there,
                // even if the action throws.
                RemoveItemChangedHandlers();
                action();
            }
            finally
            {
                HookupItemChangedHandlers();
                _performingBulkAction = false;
            }
        }

        /// <summary>
        /// base.Add still passes through InsertItem, so InsertingItemAction runs; only
        /// CollectionChanged is silenced.
        /// </summary>
        public void AddWithoutNotification(T newItem)
        {
            if (_performingBulkAction == true)
            {
                base.Add(newItem);
                return;
            }

            try
            {
                _performingBulkAction = true;

                RemoveItemChangedHandlers();
                base.Add(newItem);
            }
            finally
            {
                HookupItemChangedHandlers();
                _performingBulkAction = false;
            }
        }


        /// <summary>
        /// RemoveAt passes through RemoveItem, so RemovingItemAction still runs. An out-of-range
        /// index throws, but finally still restores the handlers and clears the flag.
        /// </summary>
        public void RemoveAtWithoutNotification(Int32 index)
        {
            if (_performingBulkAction == true)
            {
                RemoveAt(index);
                return;
            }

            try
            {
                _performingBulkAction = true;

                RemoveItemChangedHandlers();
                RemoveAt(index);
            }
            finally
            {
                HookupItemChangedHandlers();
                _performingBulkAction = false;
            }
        }

        /// <summary>
        /// When nested inside another bulk scope, it returns before the Reset, so only the
        /// outermost scope notifies.
        /// </summary>
        public void PerformBulkAction(Action action)
        {
            if (_performingBulkAction == true)
            {
                action();
                return;
            }

            try
            {
                _performingBulkAction = true;

                RemoveItemChangedHandlers();
                action();
            }
            finally
            {
                HookupItemChangedHandlers();
                _performingBulkAction = false;
            }

            // Raised after the flag is cleared, because OnCollectionChanged would drop it while
            // the flag is set.
            RaiseChangeNotification();
        }

        public void RaiseChangeNotification()
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// The action's result decides whether a Reset follows, and false reports nothing. When
        /// nested, the Reset is raised but dropped because the flag is still set. The result is
        /// returned either way.
        /// </summary>
        public Boolean PerformBulkAction(Func<Boolean> action)
        {
            Boolean result;

            if (_performingBulkAction == true)
            {
                result = action();
            }
            else
            {
                try
                {
                    _performingBulkAction = true;

                    RemoveItemChangedHandlers();
                    result = action();
                }
                finally
                {
                    HookupItemChangedHandlers();
                    _performingBulkAction = false;
                }
            }

            if (result == true)
            {
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }

            return result;
        }

        /// <summary>
        /// Clear plus one Add per item inside a single bulk scope: replacing 3 items with 5 raises
        /// one Reset instead of a Reset and five Adds.
        /// </summary>
        public void ReplaceAllItems(IEnumerable<T> newItems)
        {
            void replaceItemsInternal()
            {
                Clear();
                foreach (T newItem in newItems)
                {
                    Add(newItem);
                }
            }

            if (_performingBulkAction == true)
            {
                replaceItemsInternal();
            }
            else
            {
                PerformBulkAction(replaceItemsInternal);
            }
        }


        /// <summary>
        /// Removing a handler that is not attached does nothing, so running this again, as
        /// ClearItems does inside a bulk scope, is harmless.
        /// </summary>
        private void RemoveItemChangedHandlers()
        {
            foreach (INotifyPropertyChanged item in Items.OfType<INotifyPropertyChanged>())
            {
                item.PropertyChanged -= HandleItemChanged;
            }
            foreach (INotifyCollectionChanged item in Items.OfType<INotifyCollectionChanged>())
            {
                item.CollectionChanged -= HandleSubCollectionChanged;
            }
        }

        private void HookupItemChangedHandlers()
        {
            foreach (INotifyPropertyChanged item in Items.OfType<INotifyPropertyChanged>())
            {
                item.PropertyChanged += HandleItemChanged;
            }
            foreach (INotifyCollectionChanged item in Items.OfType<INotifyCollectionChanged>())
            {
                item.CollectionChanged += HandleSubCollectionChanged;
            }
        }


        /// <summary>
        /// Adds the items in order with one Reset at the end; even an empty newItems raises that
        /// Reset when not nested.
        /// </summary>
        public void AddRange(IEnumerable<T> newItems)
        {
            void addRangeInternal()
            {
                foreach (T newItem in newItems)
                {
                    Add(newItem);
                }
            }

            if (_performingBulkAction == true)
            {
                addRangeInternal();
            }
            else
            {
                PerformBulkAction(addRangeInternal);
            }
        }

        /// <summary>
        /// Linear scan from index 0 that returns the first match, or -1 when none matches or the
        /// collection is empty.
        /// </summary>
        public Int32 IndexOf(Func<T, Boolean> predicate)
        {
            for (Int32 i = 0; i < Count; i++)
            {
                if (predicate(this[i]) == true)
                {
                    return i;
                }
            }

            return -1;
        }


        protected override void InsertItem(Int32 index, T item)
        {
            // Runs before the base insert, also inside bulk scopes; an exception from the callback
            // leaves the collection unchanged.
            InsertingItemAction?.Invoke(index, item);
            base.InsertItem(index, item);
        }

        protected override void SetItem(Int32 index, T item)
        {
            // Receives the index, the item being replaced and its replacement.
            SettingItemAction?.Invoke(index, this[index], item);
            base.SetItem(index, item);
        }

        protected override void ClearItems()
        {
            // The Reset that Clear raises carries no old items, so their handlers are detached here.
            RemoveItemChangedHandlers();
            base.ClearItems();
        }

        protected override void RemoveItem(Int32 index)
        {
            // Clear does not pass through RemoveItem, so this callback only sees single removals.
            RemovingItemAction?.Invoke(index, this[index]);
            base.RemoveItem(index);
        }


        public Action<Int32, T> InsertingItemAction { get; set; }
        public Action<Int32, T, T> SettingItemAction { get; set; }
        public Action<Int32, T> RemovingItemAction { get; set; }
    }


    /// <summary>
    /// Item is the sender cast to the item type, and PropertyName is taken from the PropertyChanged
    /// event.
    /// </summary>
    public class ItemChangedEventArgs<TItem> : ItemEventArgs<TItem>
    {
        public String PropertyName { get; }

        public ItemChangedEventArgs(TItem? item, String? propertyName) : base(item)
        {
            PropertyName = propertyName;
        }
    }

    public class ItemEventArgs<TItem> : EventArgs
    {
        public TItem? Item { get; }

        public ItemEventArgs(TItem? item)
        {
            Item = item;
        }
    }
}
