/*
 * Prefix completion backed by a character trie. Each first letter maps to a root node in
 * startLetters. Each later character of a stored string is a child node one level deeper, and
 * strings with a common prefix share those nodes. Setting Values rebuilds the whole trie, while
 * Add inserts one string into the existing trie. Complete walks text through the trie as far as it
 * matches, then rebuilds the string on that path by following parent links back to the root.
 */
namespace CalbeNia.Extra.Algorithms.StringCompletion
{
    using System.Collections.Generic;
    using System.Linq;
    using CalbeNia.Extra.Collections;
    using CalbeNia.Extra.Algorithms;

    public class TreeStringCompletion : IStringCompletion
    {
        public string[] Values
        {
            get
            {
                return values;
            }
            set
            {
                // Expects a non-null array, because the rebuild iterates it. Add changes only the
                // trie, so this getter keeps returning the array last assigned.
                values = value;
                BuildCompletionTree();
            }
        }

        public bool CaseSensitive
        {
            get
            {
                return false;
            }
            set
            {
                // cant be done for performance
            }
        }

        private string[] values;
        Dictionary<char, INode<char>> startLetters = new Dictionary<char, INode<char>>();

        public void Add(string text)
        {
            AddStringToTree(text);
        }

        /// <summary>
        /// Returns one string: the path from the root to the deepest node matched by text. text
        /// must be non-empty, since text[0] is read. A first letter with no root yields an empty
        /// array.
        /// </summary>
        public string[] Complete(string text)
        {
            // Example: with only "cat" stored, "cab" stops after "ca" and yields "ca", while "dog"
            // has no root for 'd' and yields an empty array.
            INode<char> uniquePath = FindUniquePath(text);
            if (uniquePath == null)
            {
                return new string[0];
            }
            return new string[] { MakeString(uniquePath) };
        }
        #region private

        private void BuildCompletionTree()
        {
            // Clearing first drops any strings that are not in the new array.
            startLetters.Clear();
            foreach (var value in values)
            {
                AddStringToTree(value);
            }
        }

        private void AddStringToTree(string text)
        {
            var chars = text.ToCharArray();
            // Empty strings add nothing.
            if (chars.Length > 0)
            {
                INode<char> cur;
                if (startLetters.ContainsKey(chars[0]))
                {
                    cur = startLetters[chars[0]];
                }
                else
                {
                    cur = new Node<char>(chars[0]);
                    {
                        startLetters[chars[0]] = cur;
                    }
                }

                var node = cur;
                // Walks the remaining characters. It reuses a child with the same char, or appends
                // a new one when there is none. As a result each node's children hold distinct
                // chars, and adding a string a second time creates no nodes.
                foreach (var ch in Iterator.Skip(chars, 1))
                {
                    var res = FindNode(node.Children, ch);
                    if (res == null)
                    {
                        res = new Node<char>(ch);
                        node.Children.Add(res);
                    }
                    node = res;
                }
            }
        }

        private INode<char> FindNode(NodeList<char> nodes, char c)
        {
            // Linear scan of the children that returns the first one whose char matches, or null.
            foreach (Node<char> node in nodes)
            {
                if (node.Data == c)
                {
                    return node;
                }
            }
            return null;
        }

        private INode<char> FindUniquePath(string text)
        {
            INode<char> node = startLetters.ContainsKey(text[0]) ? startLetters[text[0]] : null;
            if (node == null)
            {
                return null;
            }

            foreach (var c in Iterator.Skip(text.ToCharArray(), 1))
            {
                var res = FindNode(node.Children, c);
                if (res == null)
                {
                    // A character with no matching child ends the walk at the last matched node;
                    // the walk does not fail.
                    return node;
                }
                node = res;
            }

            return node;
        }

        private string MakeString(INode<char> node)
        {
            string str = "";
            // Prepends each char while climbing: from the 't' of c-a-t it builds "t", then "at",
            // and the root char added after the loop gives "cat".
            while (node.Parent != null)
            {
                str = node.Data + str;
                node = node.Parent;
            }
            str = node.Data + str;

            return str;
        }

        #endregion private
    }
}
