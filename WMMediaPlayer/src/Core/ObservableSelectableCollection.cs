/*
 * An ObservableCollection that also tracks one selected item and announces every change of it,
 * both as a PropertyChanged for "Selected" and through OnSelectedChanged. SelectToNext and
 * SelectToPrevious move the selection with wrap-around. Add appends and selects, while JustAdd
 * only appends. Setting the selection to null also resets the main page's mini mode, loading flag
 * and transition index through App.Locator.
 */
using System;
using System.Collections.ObjectModel;
using WMMediaPlayer.Util;

namespace WMMediaPlayer.Core
{
    public class ObservableSelectableCollection<T> : ObservableCollection<T>
    {
        private T selected;
        public event Action<T> OnSelectedChanged;

        public T Selected
        {
            get { return selected; }
            set
            {
                // Both notifications fire on every set, even when the value has not changed.
                selected = value;
                if (selected == null)
                {
                    App.Locator.MainPage.MiniMode = false;
                    App.Locator.MainPage.Lodingbool = false;
                    App.Locator.MainPage.TransitionIndex = 0;
                }
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Selected"));
                OnSelectedChanged?.Invoke(value);
            }
        }

        public void SelectToNext()
        {
            if (Count == 0)
            {
                Selected = default(T);
            }
            else if (Count == 1)
            {
                Selected = this[0];
            }
            else if (Selected == null)
            {
                Selected = this[0];
            }
            else
            {
                // The index wraps around. With 3 items and index 2 selected, (2+1)%3 gives 0. A
                // selection no longer in the list gives IndexOf -1 and so moves to index 0.
                int curIndex = IndexOf(Selected);
                int nextIndex = (curIndex + 1) % Count;
                Selected = this[nextIndex];
            }
        }

        public void SelectToPrevious()
        {
            if (Count == 0)
            {
                Selected = default(T);
            }
            else if (Count == 1)
            {
                Selected = this[0];
            }
            else if (Selected != null)
            {
                // With several items and nothing selected, the selection is left as it is. From
                // index 0, or from an item not in the list (IndexOf -1), it moves to the last
                // item.
                int curIndex = IndexOf(Selected);
                int nextIndex = curIndex - 1;
                if (nextIndex < 0)
                {
                    nextIndex = Count - 1;
                }
                Selected = this[nextIndex];
            }
        }

        /// <summary>
        /// This hides the base Add, so only calls made through this type select the item. Calls
        /// through an ObservableCollection or ICollection reference append without selecting. Null
        /// items are ignored here.
        /// </summary>
        public new void Add(T item)
        {
            if (item == null)
            {
                return;
            }
            base.Add(item);
            Selected = item;
        }

        public void JustAdd(T item)
        {
            base.Add(item);
        }
    }
}
