/*
 * Full-screen splash window that fetches its "LoadStoryBoard" resource when built and stops that
 * storyboard before closing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace ArchivePlayer
{
    /// <summary>
    /// Interaction logic for FullScreenSplash.xaml
    /// </summary>
    public partial class CapFullScreenSplash : Window
    {
        Storyboard m_LoadedStoryBoard;
        public CapFullScreenSplash()
        {
            InitializeComponent();
            m_LoadedStoryBoard = (Storyboard)FindResource("LoadStoryBoard");
        }

        /// <summary>
        /// Hides Window.Close with new, so the stop runs only when called through a
        /// CapFullScreenSplash reference.
        /// </summary>
        public new void Close()
        {
            try
            {
                // Any exception from stopping is swallowed so the window still closes.
                m_LoadedStoryBoard.Stop();
            }
            catch
            {
            }
            base.Close();
        }
    }
}
