/*
 * Child list of a tree node that keeps each child's Parent in step with membership. Inserting,
 * adding or assigning a node sets its Parent to the owner. Removing, clearing or replacing a node
 * sets its Parent to null. Add also asks the owner whether the node already sits in its hierarchy
 * and refuses it if so, which keeps the tree free of cycles.
 */
namespace CalbeNia.Extra.Collections
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    /// <summary>
    /// Node list class.
    /// </summary>
    ///
    /// <typeparam name="T">Any type of node</typeparam>
    public class NodeList<T> : IList<INode<T>>
    {
        /// <summary>
        /// Owner of this list
        /// </summary>
        private INode<T> owner;

        /// <summary>
        /// Access to owner
        /// </summary>
        /// <returns>owner</returns>
        public INode<T> Owner
        {
            get { return owner; }
        }

        /// <summary>
        /// Nodes in this list
        /// </summary>
        private List<INode<T>> nodes = new List<INode<T>>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="owner">owner of this list</param>

        internal NodeList(INode<T> owner)
        {
            // Every list belongs to one node; Node creates its list in its constructor and passes
            // itself as owner.
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }
            this.owner = owner;
        }

        public int IndexOf(INode<T> item)
        {
            return nodes.IndexOf(item);
        }

        public void Insert(int index, INode<T> item)
        {
            item.Parent = owner;
            nodes.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            // Goes through Remove so that the removed node's Parent is cleared.
            Remove(this[index]);
        }

        public INode<T> this[int index]
        {
            get
            {
                return nodes[index];
            }
            set
            {
                // The replaced node is detached before the new one takes its slot.
                nodes[index].Parent = null;
                value.Parent = owner;
                nodes[index] = value;
            }
        }

        public void Add(INode<T> item)
        {
            // Rejects the owner itself, any node already below it and any of its ancestors,
            // because adding an ancestor as a child would form a loop.
            if (owner.InHierarchy(item))
            {
                throw new InvalidOperationException("Cyclic graph not allowed");
            }
            item.Parent = owner;
            nodes.Add(item);
        }

        public void Clear()
        {
            // Parents are cleared before the list is emptied, while the nodes can still be
            // enumerated.
            foreach (INode<T> item in this)
            {
                item.Parent = null;
            }
            nodes.Clear();
        }

        public bool Contains(INode<T> item)
        {
            return nodes.Contains(item);
        }

        public void CopyTo(INode<T>[] array, int arrayIndex)
        {
            nodes.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return nodes.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(INode<T> item)
        {
            // Only a node that is actually in this list has its Parent cleared; a node from
            // another list is left untouched.
            if (Contains(item))
            {
                item.Parent = null;
                return nodes.Remove(item);
            }
            else
            {
                return false;
            }
        }

        public IEnumerator<INode<T>> GetEnumerator()
        {
            return nodes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return nodes.GetEnumerator();
        }
    }
}
