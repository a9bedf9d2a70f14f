/*
 * Orders tree nodes by their Name through string CompareTo, for sorters that take a non-generic
 * IComparer; any other object type fails the casts.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;

namespace RakutenWatcher
{
    public class NodeNameComparer : IComparer
    {
        public int Compare(Object x, Object y)
        {
            TreeNode t1 = (TreeNode)x;
            TreeNode t2 = (TreeNode)y;
            return t1.Name.CompareTo(t2.Name);
        }
    }
}
