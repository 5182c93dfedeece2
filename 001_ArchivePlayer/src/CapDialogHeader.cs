/*
 * Shows a dialog's title and description in its child text blocks, and lets the user drag the
 * containing window by pressing the left mouse button anywhere on the header.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ArchivePlayer
{
    /// <summary>
    /// Interaction logic for DialogHeader.xaml
    /// </summary>
    public partial class CapDialogHeader : UserControl
    {
        public CapDialogHeader()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads and writes the title text block directly, with no separate field.
        /// </summary>
        public string Title { set {this.m_txtTitle.Text = value; }
            get { return this.m_txtTitle.Text; }
        }

        public string Description
        {
            set { this.m_txtDescription.Text = value; }
            get { return this.m_txtDescription.Text; }
        }


        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            Window win = CapUtil.FindParentWindow(this);
            // A header not hosted in a window skips the drag.
            if (win != null)
                win.DragMove();
        }
    }
}
