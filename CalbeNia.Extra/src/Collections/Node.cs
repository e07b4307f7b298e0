/*
 * Tree node holding a value, a parent link and a NodeList of children that sets each child's
 * Parent to this node. Root climbs parent links to the top. IsAncestor searches downward through
 * the children, IsDescendant climbs upward through the parents, and InHierarchy combines both with
 * an identity check. NodeList.Add uses InHierarchy to refuse cycles.
 */
using CalbeNia.Extra.Algorithms;
using System;
using System.Collections.Generic;
using System.Linq;
namespace CalbeNia.Extra.Collections
{
    /// <summary>
    /// The class to represent the Node.
    /// </summary>
    public class Node<T> : INode<T>
    {
        public NodeList<T> Children
        {
            get { return children; }
        }

        public INode<T> Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        public INode<T> Root
        {
            get 
            {
                if (parent != null)
                {
                    return parent.Root;
                }
                else
                {
                    return this;
                }
            }
        }

        public T Data
        {
            get { return data; }
            set { data = value; }
        }

        private NodeList<T> children;
        private INode<T> parent;
        private T data;

        public Node(T data)
        {
            children = new NodeList<T>(this);
            this.Data = data;
        }

        public bool IsAncestor(INode<T> other)
        {
            // True when other is anywhere below this node: either a direct child, or found by
            // recursing into each child's subtree.
            if (children.Contains(other))
            {
                return true;
            }
            else
            {
                foreach (INode<T> child in children)
                {
                    if (child.IsAncestor(other))
                    { 
                        return true; 
                    }
                }
            }
            return false;
        }

        public bool IsDescendant(INode<T> other)
        {
            // Each CompareRef gives a definite bool, or null for "undecided". A null other gives
            // false, no parent gives false, and other being the parent gives true; otherwise the
            // check repeats from the parent. The result is true only when other lies on this
            // node's parent chain.
            var nRet = Evaluate.CompareRef<bool?>(other, null, false);
            if (nRet == null)
            {
                nRet = Evaluate.CompareRef<bool?>(parent, null, false);
                if (nRet == null)
                {
                    nRet = Evaluate.CompareRef<bool?>(other, parent, true);
                    if (nRet == null)
                    {
                        return Evaluate.Return(parent.IsDescendant(other));
                    }
                    return nRet.GetValueOrDefault();
                }
                return nRet.GetValueOrDefault();
            }
            return nRet.GetValueOrDefault();
        }

        public bool InHierarchy(INode<T> other)
        {
            // True for reference identity, for any node below this one, or for any node above it.
            return this == other || IsAncestor(other) || IsDescendant(other);
        }
    }
}
