using System.Collections.Generic;

namespace Common
{
	/// <summary>
	/// The folders and files of a file list as a tree of nodes by name.
	/// </summary>
	public class FileTree
	{
		public class Node
		{
			public string name;
			public Dictionary<string, Node> children = new Dictionary<string, Node>();
		}

		private Node m_root = new Node();

		public Node root
		{
			get { return m_root; }
		}

		/// <summary>
		/// Builds the tree from the list; false when the list holds no file.
		/// </summary>
		public bool LoadFromFileList(FileListFile list)
		{
			m_root = new Node();
			if (list == null || list.files.Count == 0)
			{
				return false;
			}
			for (int i = 0; i < list.files.Count; i++)
			{
				Node node = m_root;
				string[] parts = list.files[i].Split('/');
				for (int j = 0; j < parts.Length; j++)
				{
					if (parts[j].Length == 0)
					{
						continue;
					}
					Node child;
					if (!node.children.TryGetValue(parts[j], out child))
					{
						child = new Node();
						child.name = parts[j];
						node.children.Add(parts[j], child);
					}
					node = child;
				}
			}
			return true;
		}
	}
}
