using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic ;
using CalbeNia.Extra.Collections;
namespace CalbeNia.Controls.Pages
{
    /// <summary>
    /// A special collection class used for storing selectable <see cref="Control"/>s.
    /// </summary>
    public class PagesCollection : IList<Page>, IListSource
	{
        /// <summary>
        /// Occurs when the collection changes.
        /// </summary>
        public event EventHandler CollectionChanged;
        #region IList<string,Control> Members
        
        /// <summary>
        /// Goes through Add(Page), so the control is hidden and CollectionChanged is raised as
        /// usual.
        /// </summary>
        public void Add(string name, Control control)
		{
            this.Add(new Page(name, control));
		}
        #endregion
        #region ICollection<string,Control> Members

        /// <summary>
        /// Clears the list of every item.
        /// </summary>
        public void Clear()
        {
            pairs.Clear();
            // Listeners receive null as the event arguments, not EventArgs.Empty, so handlers must
            // not dereference them. This is true of every CollectionChanged raise in this class.
            if (CollectionChanged != null)
            {
                CollectionChanged(this, null);
            }
        }

        #region ICollection<Control> Members

        /// <summary>
        /// Adds the page <paramref name="item"/> to the collection and hides its control.
        /// </summary>
        /// <param name="item">Page to add to collection.</param>
        public void Add(Page item)
        {
            // The control is hidden before it is stored, so the control must not be null or this
            // line throws. The control stays hidden even if the insert that follows fails.
            item.Control.Visible = false;
            pairs.Add(item);
            // Raised only after the insert succeeds. Subscribers see the new count.
            if (CollectionChanged != null)
            {
                CollectionChanged(this, null);
            }
        }

        /// <summary>
        /// Checks if the collection contains the specified <paramref name="item"/>.
        /// </summary>
        /// <param name="item">The <see cref="Page"/> to look for.</param>
        /// <returns>True if found; otherwise, false.</returns>
        public bool Contains(Page item)
        {
            // Page is a struct without an Equals override, so items are compared by the default
            // value equality over both the name and the control.
            return pairs.Contains(item);
        }

        /// <summary>
        /// Copies the entire list to the specified array.
        /// </summary>
        /// <param name="array">The array to copy to.</param>
        /// <param name="arrayIndex">The starting index of the destination array.</param>
        public void CopyTo(Page [] array, int arrayIndex)
        {
            pairs.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Gets the number of elements contained in the collection.
        /// </summary>
        public int Count
        {
            get { return pairs.Count; }
        }

        /// <summary>
        /// Specifies whether the collection is read-only, that is, whether modifications can be made.
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Removes the first occurrence of <paramref name="item"/> from the collection.
        /// </summary>
        /// <param name="item">The <see cref="Page"/> to remove.</param>
        /// <returns>True if the <see cref="Page"/> was found and removed; otherwise, false.</returns>
        public bool Remove(Page item)
        {
            // CollectionChanged is raised even when nothing was removed, so listeners can be
            // notified of a no-op.
            var retVal = pairs.Remove(item);
            if (CollectionChanged != null)
            {
                CollectionChanged(this, null);
            }
            return retVal;
        }
        #endregion

        #region IEnumerator<string,Control> Members

        /// <summary>
        /// Returns the enumerator.
        /// </summary>
        /// <returns>Enumerator for the collection.</returns>
        public IEnumerator<Page> GetEnumerator()
        {
            return pairs.GetEnumerator();
        }

        #region IEnumerator Members

        /// <summary>
        /// Returns the enumerator.
        /// </summary>
        /// <returns> Enumerator for the collection.</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
        
        #endregion

        #endregion

        #endregion

        #region IList<Control> Members

        /// <summary>
        /// Returns the index of the specified <paramref name="item"/> if it is contained in the collection.
        /// </summary>
        /// <param name="item">The <see cref="Page"/> to find.</param>
        /// <returns>The index if the item was found; otherwise, -1.</returns>
        public int IndexOf(Page item)
        {
            return pairs.IndexOf(item);
        }

        /// <summary>
        /// Inserts the specified <paramref name="item"/> at the specified <paramref name="index"/>.
        /// </summary>
        /// <param name="index">The index at which to create the new element.</param>
        /// <param name="item">Page to add at the specified <paramref name="index"/>.</param>
        public void Insert(int index, Page item)
        {
            // Unlike Add, Insert leaves the control's Visible state unchanged.
            pairs.Insert(index, item);
            if (CollectionChanged != null)
            {
                CollectionChanged(this, null);
            }
        }

        /// <summary>
        /// Removes the element at the specified <paramref name="index"/> from the collection.
        /// </summary>
        /// <param name="index">The index of the element to remove.</param>
        public void RemoveAt(int index)
        {
            
            // Out-of-range indices throw before any notification is sent.
            pairs.RemoveAt(index);
            if (CollectionChanged != null)
            {
                CollectionChanged(this, null);
            }
        }

        /// <summary>
        /// Gets the <see cref="Page"/> with the specified name.
        /// </summary>
        /// <param name="index">The name of the <see cref="Page"/> to get.</param>
        /// <returns>The <see cref="Page"/> with the specified name.</returns>
        public Page this[string index]
        {
            // Pages are keyed by Name through the selector passed to pairs. A missing name causes
            // whatever the keyed collection's indexer does on a miss.
            get { return pairs[index]; }

        }
        /// <summary>
        /// Gets or sets the <see cref="Page"/> at the specified <paramref name="index"/>.
        /// <remarks>To get a page, specify an existing <paramref name="index"/>.
        /// To set  a page, specify an existing <paramref name="index"/>.</remarks>
        /// </summary>
        /// <param name="index">The index of <see cref="Page"/> to get or set.</param>
        /// <returns>The <see cref="Page"/> at the specified index.</returns>
        public Page this[int index]
        {
            get { return pairs[index]; }
            set
            {
                // The replacement page keeps its control's Visible state as given; it is not
                // hidden the way Add hides it.
                pairs[index] = value;
                if (CollectionChanged != null)
                {
                    CollectionChanged(this, null);
                }
            }
        }

        #endregion

        #region IListSource Members

        /// <summary>
        /// Gets a value indicating whether the collection is a collection of <see cref="System.Collections.IList"/> objects. 
        /// </summary>
        public bool ContainsListCollection
        {
            // Data binding reads this value when deciding how to treat the list returned by
            // GetList.
            get { return true; }
        }

        /// <summary>
        /// Returns an <see cref="System.Collections.IList"/> that can be bound to a data source.
        /// </summary>
        /// <returns>An <see cref="System.Collections.IList"/> holding the pages.</returns>
        public System.Collections.IList GetList()
        {
            // Returns the live backing collection itself, so changes made through it bypass
            // CollectionChanged and the hiding done in Add.
            return pairs;
        }

        #endregion

        /// <summary>
        /// The key for each page is its Name, so the name determines how that page is found by
        /// name.
        /// </summary>
        DelegatedKeyedCollection<string, Page> pairs = new DelegatedKeyedCollection<string, Page>(page => page.Name);

       
    }
}
