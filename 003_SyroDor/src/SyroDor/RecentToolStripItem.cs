using System.Windows.Forms;

namespace SyroDor
{
    /// <summary>
    /// A recent-files menu entry that shows the file's name and keeps its page.
    /// </summary>
    public class RecentToolStripItem : ToolStripMenuItem
    {
        public RecentPage RecentPage;

        public RecentToolStripItem(string fullName)
        {
            RecentPage = new RecentPage(fullName);
            Text = RecentPage.Name;
        }
    }
}
