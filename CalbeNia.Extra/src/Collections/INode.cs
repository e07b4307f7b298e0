namespace CalbeNia.Extra.Collections
{
    /// <summary>
    /// A Generic Node Interface
    /// </summary>
    /// <typeparam name="T">type of Node</typeparam>
    public interface INode<T>
    {
        /// <summary>
        /// Node children
        /// </summary>
        NodeList<T> Children { get; }
        /// <summary>
        /// Node parent
        /// </summary>
        INode<T> Parent { get; set; }
        /// <summary>
        /// Get Root
        /// </summary>
        INode<T> Root { get; }
        /// <summary>
        /// Node data
        /// </summary>
        T Data { get; set; }
        /// <summary>
        /// Is the other node an ancestor of this
        /// </summary>
        /// <param name="other">other node</param>
        /// <returns>True if it is</returns>
        bool IsAncestor(INode<T> other);
        /// <summary>
        /// Is the other node a descendent of this
        /// </summary>
        /// <param name="other">other node</param>
        /// <returns>True if it is</returns>
        bool IsDescendant(INode<T> other);
        /// <summary>
        /// Is the other node in this hierarchy
        /// </summary>
        /// <param name="other">other node</param>
        /// <returns>True if it is</returns>
        bool InHierarchy(INode<T> other);
    }
}
