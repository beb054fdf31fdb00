using System;
using System.Collections.Generic;

namespace Providers
{
    /// <summary>
    /// Orders folders by title, by the culture rules of string CompareTo.
    /// </summary>
    public class SortFoldersByTitle : IComparer<ISearchFolder>
    {
        public int Compare(ISearchFolder folder1, ISearchFolder folder2)
        {
            // Throws if either folder or its Title is null.
            return folder1.Title.CompareTo(folder2.Title);
        }
    }
}
