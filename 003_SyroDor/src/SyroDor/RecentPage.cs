/*
 * Holds the path of a recently opened file and gives its bare file name.
 */
using System.IO;

namespace SyroDor
{
    public class RecentPage
    {
        private string fullName;

        public RecentPage(string fullName)
        {
            this.fullName = fullName;
        } // RecentPage

        public string FullName
        {
            get { return this.fullName; }
            set { this.fullName = value; }
        } // FullName

        public string Name
        {
            // With no separator, LastIndexOf gives -1 and the whole path is returned; a null path
            // throws.
            get { return this.fullName.Substring(this.fullName.LastIndexOf(Path.DirectorySeparatorChar) + 1); }
        } // Name
    } // RecentPage
} // SyroDor
