using System;
using System.Windows;

namespace Valnebex.Web.Silverlight.Core.Utilities
{
    /// <summary>
    /// Static helper class to find a Resource by its key
    /// </summary>
    public class ResourceLookup
    {
        /// <summary>
        /// Search a resource dictionary and its merged dictionaries for the resource needed.
        /// </summary>
        public static object FindResource(ResourceDictionary resourceDictionary, object key)
        {
            // Depth-first search: the dictionary's own entries win over merged ones, and earlier
            // merged dictionaries win over later ones.
            object retVal;

            if (resourceDictionary == null)
                return null;

            if (resourceDictionary.Contains(key))
                return resourceDictionary[key];

            foreach (ResourceDictionary dictionary in resourceDictionary.MergedDictionaries)
            {
                retVal = FindResource(dictionary, key);
                // A key stored with a null value is treated as not found and the search continues.
                if (retVal != null)
                    return retVal;
            }

            return null;
        }
    }
}
