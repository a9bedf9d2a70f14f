/*
 * Orders TreeNodes by Name with culture-sensitive string comparison; arguments that are not
 * TreeNodes throw InvalidCastException.
 */
using System;
using System.Windows.Forms;
using System.Collections;

namespace RakutenWatcher
{
	/// <summary>
	/// ノードの比較クラス
	/// </summary>
	public class NodeComparer : IComparer
	{
		/// <summary>
		/// ２つのノードの大小比較をする
		/// </summary>
		public int Compare(object x, object y) {
			TreeNode tnx = (TreeNode)x;
			TreeNode tny = (TreeNode)y;
			
			return tnx.Name.CompareTo(tny.Name);
		}
	}
}
