/*
 * Extension methods that shift a tree node one place up or down among its siblings by removing it
 * and reinserting it at the neighbouring index. A child node moves within its parent's Nodes and a
 * root node within its TreeView's Nodes. A node already first (MoveUp) or last (MoveDown), or one
 * in no tree, stays put.
 */
using System;
using System.Windows.Forms;
namespace VMeditor
{
    public static class TreeViewExtensions
    {
        public static void MoveUp(this TreeNode node)
        {
            var parent = node.Parent;
            var treeView = node.TreeView;
            if (parent != null)
            {
                var index = parent.Nodes.IndexOf(node);
                if (index > 0)
                {
                    parent.Nodes.RemoveAt(index);
                    parent.Nodes.Insert(index - 1, node);
                }
            }
            else if (treeView != null && treeView.Nodes.Contains(node))
            {
                var index = treeView.Nodes.IndexOf(node);
                if (index > 0)
                {
                    treeView.Nodes.RemoveAt(index);
                    treeView.Nodes.Insert(index - 1, node);
                }
            }
        }
        public static void MoveDown(this TreeNode node)
        {
            var parent = node.Parent;
            var treeView = node.TreeView;
            if (parent != null)
            {
                var index = parent.Nodes.IndexOf(node);
                if (index < parent.Nodes.Count - 1)
                {
                    // After removal the list is one shorter, so index + 1 lands one below the old
                    // spot: in [a,b,c,d], moving b down removes it and inserts it at 2, giving
                    // [a,c,b,d].
                    parent.Nodes.RemoveAt(index);
                    parent.Nodes.Insert(index + 1, node);
                }
            }
            else if (treeView != null)
            {
                if (treeView.Nodes.Contains(node))
                {
                    var index = treeView.Nodes.IndexOf(node);
                    if (index < treeView.Nodes.Count - 1)
                    {
                        treeView.Nodes.RemoveAt(index);
                        treeView.Nodes.Insert(index + 1, node);
                    }
                }
            }
        }
    }
}
