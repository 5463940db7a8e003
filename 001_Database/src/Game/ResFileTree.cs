/*
 * Caches FileTree objects by directory name; each tree is built from a list file named after the
 * directory with an "fls" extension.
 */
using System.Collections.Generic;
using Common;
using UnityEngine;

namespace Game
{
    public static class ResFileTree
    {
        /// <summary>
        /// Only reads the cache and never loads, so it returns null until CacheTree has succeeded
        /// for this name.
        /// </summary>
        public static FileTree GetTree(string dirName)
        {
            FileTree tree = null;
            if (m_trees.TryGetValue(dirName, out tree))
            {
                return tree;
            }
                
            return null;
        }
        public static FileTree CacheTree(string dirName)
        {
            FileTree tree = null;
            if (m_trees.TryGetValue(dirName, out tree))
            {
                return tree;
            }

            // A failed load is not cached, so a later call tries again; a successful tree is
            // returned by every call that follows.
            FileTree newTree = LoadTree(dirName);
            if (newTree != null)
            {
                m_trees.Add(dirName, newTree);
                tree = newTree;
            }
            return tree;
        }

        private const string ExtensionName = "fls";
        private static Dictionary<string, FileTree> m_trees = null;
        static ResFileTree()
        {
            m_trees = new Dictionary<string, FileTree>();
        }
        private static FileTree LoadTree (string dirName)
        {
            
            // For example, dirName "Data/UI" becomes "Data/UI.fls".
            string filename = string.Format("{0}.{1}", dirName, ExtensionName);
			FileListFile listFile = new FileListFile ();
			if (listFile.ReadFromFile (filename) ) 
			{
				FileTree tree = new FileTree();
				// A tree comes back only when both the file read and LoadFromFileList succeed; if
				// either fails, the result is null.
				if (tree.LoadFromFileList(listFile)) 
					return tree;
            }
            return null;
        }
    }
}
