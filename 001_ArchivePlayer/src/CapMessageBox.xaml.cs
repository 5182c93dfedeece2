using System;
using System.Windows;
using System.Windows.Controls;

namespace ArchivePlayer
{
    /// <summary>
    /// Interaction logic for MessageBox.xaml
    /// </summary>
    public partial class CapMessageBox : Window
    {
        /**************************************************************************************
         * Constructor
         * 
         * [IN]  text       : message to display
         *       caption    : non-client window caption
         *       buttons    : the buttons to display
         * 
         * [OUT] none
         *
         * [Returns] none
         **************************************************************************************/
        private CapMessageBox(String sText, String sCaption, MessageBoxButton eButton)
        {
            // InitializeComponent must run first so the named header, labels, buttons and picture
            // host exist before InitializeMessageBox touches them.
            InitializeComponent();

            m_sText = sText;
            m_sCaption = sCaption;
            m_eButton = eButton;
            m_eImage = MessageBoxImage.None;
            m_nTime = 0; // don't auto time-out
            // Cancel is the result when the dialog is closed without a button, by the window close
            // box or by the auto time-out.
            m_eResult = MessageBoxResult.Cancel;

            InitializeMessageBox();
        }


        /**************************************************************************************
         * Constructor
         * 
         * [IN]  text       : message to display
         *       caption    : non-client window caption
         *       buttons    : the buttons to display
         *       image      : the image to display
         * 
         * [OUT] none
         *
         * [Returns] none
         **************************************************************************************/
        private CapMessageBox(String sText, String sCaption, MessageBoxButton eButton, MessageBoxImage image)
        {
            InitializeComponent();

            m_sText = sText;
            m_sCaption = sCaption;
            m_eButton = eButton;
            m_eImage = image;
            m_nTime = 0; // don't auto time-out
            m_eResult = MessageBoxResult.Cancel;

            InitializeMessageBox();
        }


        /**************************************************************************************
         * Constructor
         * 
         * [IN]  text       : message to display
         *       caption    : non-client window caption
         *       buttons    : the buttons to display
         *       image      : the image to display
         *       time       : auto timeout in milliseconds
         * 
         * [OUT] none
         *
         * [Returns] none
         **************************************************************************************/
        private CapMessageBox(String sText, String sCaption, MessageBoxButton eButton, MessageBoxImage image, UInt32 nTime)
        {
            InitializeComponent();

            m_sText = sText;
            m_sCaption = sCaption;
            m_eButton = eButton;
            m_eImage = image;
            m_nTime = nTime;
            m_eResult = MessageBoxResult.Cancel;

            // Called last because it reads every field set above, including m_nTime to decide
            // whether to start the countdown.
            InitializeMessageBox();
        }


        /**************************************************************************************
         * Property Result
         * Used to retrieve the user's selcted result
         * 
         * [IN]  none
         * [OUT] none
         *
         * [Returns] MessageBoxResult : the user's selected result
         **************************************************************************************/
        private MessageBoxResult Result
        {
            get { return m_eResult; }
        }


        /**************************************************************************************
         * InitializeMessageBox
         * 
         * [IN]  none
         * [OUT] none
         *
         * [Returns] none
         **************************************************************************************/
        private void InitializeMessageBox()
        {
            // Title                
            m_DialogHeader.Title = m_sCaption;
            // Clears the header description so only the caption shows.
            m_DialogHeader.Description = "";

            // Message Text
            m_TextLabel.Content = m_sText;

            // MessageBox Image
            if (m_eImage == MessageBoxImage.None)
            {
                // Collapse the image control
                m_PictureBoxHost.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                // Create the winforms form box to host the image.
                System.Windows.Forms.PictureBox pictureBox = new System.Windows.Forms.PictureBox();

                // Determine the image to display
                switch (m_eImage)
                {
                    // Hand, Exclamation, Asterisk and Question cover the distinct images; enum
                    // aliases such as Error, Stop, Warning and Information share these values and
                    // land in the same cases.
                    case MessageBoxImage.Hand:
                        pictureBox.Image = System.Drawing.SystemIcons.Error.ToBitmap();
                        break;

                    case MessageBoxImage.Exclamation:
                        pictureBox.Image = System.Drawing.SystemIcons.Exclamation.ToBitmap();
                        break;

                    case MessageBoxImage.Asterisk:
                        pictureBox.Image = System.Drawing.SystemIcons.Information.ToBitmap();
                        break;

                    case MessageBoxImage.Question:
                        pictureBox.Image = System.Drawing.SystemIcons.Question.ToBitmap();
                        break;

                    default:
                        break;
                }

                // If no icon was chosen the host stays visible but empty, keeping its 32 by 32
                // space in the layout.
                if (pictureBox.Image != null)
                    m_PictureBoxHost.Child = pictureBox;
            }

            // MessageBox Buttons
            switch (m_eButton)
            {
                // Each case hides unused buttons and stores the MessageBoxResult in Tag, which
                // OnMsgBoxButtonClick casts back; a visible button without a Tag would fail that
                // cast.
                case MessageBoxButton.OK:
                    // hide unnecessary buttons
                    m_btnLeft.Visibility = System.Windows.Visibility.Collapsed;
                    m_btnRight.Visibility = System.Windows.Visibility.Collapsed;

                    // center button
                    m_btnCenter.Content = "OK";
                    m_btnCenter.Tag = MessageBoxResult.OK;
                    break;

                case MessageBoxButton.OKCancel:
                    // left button
                    m_btnLeft.Content = "OK";
                    m_btnLeft.Tag = MessageBoxResult.OK;

                    // right button
                    m_btnRight.Content = "Cancel";
                    m_btnRight.Tag = MessageBoxResult.Cancel;

                    // hide the center button
                    m_btnCenter.Visibility = System.Windows.Visibility.Collapsed;
                    break;

                case MessageBoxButton.YesNo:
                    // left button
                    m_btnLeft.Content = "Yes";
                    m_btnLeft.Tag = MessageBoxResult.Yes;

                    // right button
                    m_btnRight.Content = "No";
                    m_btnRight.Tag = MessageBoxResult.No;

                    // hide the center button
                    m_btnCenter.Visibility = System.Windows.Visibility.Collapsed;
                    break;

                // All three buttons stay visible here, so none is collapsed.
                case MessageBoxButton.YesNoCancel:
                    // left button
                    m_btnLeft.Content = "Yes";
                    m_btnLeft.Tag = MessageBoxResult.Yes;

                    // center button
                    m_btnCenter.Content = "No";
                    m_btnCenter.Tag = MessageBoxResult.No;

                    // right button
                    m_btnRight.Content = "Cancel";
                    m_btnRight.Tag = MessageBoxResult.Cancel;

                    break;

                // Any other button value leaves all three buttons visible with no content or Tag.
                default:
                    break;
            }

            // auto timer off?
            if ( m_nTime == 0 )
            {
                // A zero time means no countdown, so the label is hidden and no timer is created.
                m_TimerLabel.Visibility = System.Windows.Visibility.Collapsed;
            }
            else 
            {
                // set auto-timer label to init value
                m_TimerLabel.Content = ( m_nTime / 1000 ) + " secs";

                // init and run auto-timeout  
                m_Timer = new System.Windows.Forms.Timer();
                // Each tick removes 1000 ms, so the dialog closes after roughly m_nTime rounded up
                // to whole seconds; 2500 shows "2 secs", then 1500 shows "1 secs", 500 shows "0
                // secs" and the next tick closes it.
                m_Timer.Interval = 1000; // update once a second
                // A Windows Forms timer raises Tick on the UI thread's message loop, which the
                // modal ShowDialog loop keeps pumping, so the label and Close can be touched
                // directly.
                m_Timer.Tick += new System.EventHandler(OnTimerTick);                
                m_Timer.Start();
            }
        }


        
        /**************************************************************************************
         * Tick
         * autotime event to determine when to close dialog
         * 
         * [IN]  parameter
         * [OUT] none
         *
         * [Returns] none
         **************************************************************************************/
        private void OnTimerTick( Object sender, EventArgs e ) 
        {
            // decrement the timer
            m_nTime = ( m_nTime > 1000 ) ? m_nTime - 1000 : 0;
            // Integer division truncates, so the label can read "0 secs" while up to 999 ms
            // remain.
            m_TimerLabel.Content = ( m_nTime / 1000 ) + " secs";

            // we are done
            if ( m_nTime == 0 )
            {
                // stop counting down
                m_Timer.Stop();

                // close dialog
                this.Close();
            }
        }


        //**************************************************************************************
        // S T A T I C  M E M B E R
        //**************************************************************************************

        /**************************************************************************************
         * Show
         * method used to show this message box
         * 
         * [IN]  text       : message to display
         *       caption    : non-client window caption
         *       buttons    : the buttons to display
         * [OUT] none
         *
         * [Returns] MessageBoxResult : the user's selected result
         **************************************************************************************/
        public static MessageBoxResult Show(String sText, String sCaption, MessageBoxButton eButton)
        {
            // Each Show overload builds a new dialog, blocks in ShowDialog until it closes, then
            // reads the result from the closed instance.
            CapMessageBox msgBox = new CapMessageBox(sText,sCaption, eButton);

             // set startup position
            msgBox.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            
            // show dialog
            msgBox.ShowDialog();          

            return msgBox.Result;
        }


        /**************************************************************************************
         * Show
         * method used to show this message box centered on its owner
         * 
         * [IN]  text       : message to display
         *       caption    : non-client window caption
         *       buttons    : the buttons to display
         *       owner      : the owner window
         * [OUT] none
         *
         * [Returns] MessageBoxResult : the user's selected result
         **************************************************************************************/
        public static MessageBoxResult Show(String sText, String sCaption, MessageBoxButton eButton, Window owner)
        {
            CapMessageBox msgBox = new CapMessageBox(sText, sCaption, eButton);

            // set startup location and owner
            msgBox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Owner must be set before ShowDialog for CenterOwner to take effect; with a null
            // owner WPF cannot center on it.
            msgBox.Owner = owner;

            // show dialog
            msgBox.ShowDialog();

            return msgBox.Result;
        }


        /**************************************************************************************
         * Show
         * method used to show this message box
         * 
         * [IN]  text       : message to display
         *       caption    : non-client window caption
         *       buttons    : the buttons to display
         *       image      : the image to display
         * [OUT] none
         *
         * [Returns] MessageBoxResult : the user's selected result
         **************************************************************************************/
        public static MessageBoxResult Show(String sText, String sCaption, MessageBoxButton eButton, MessageBoxImage image)
        {
            CapMessageBox msgBox = new CapMessageBox(sText, sCaption, eButton, image);

            // set startup position
            msgBox.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // show dialog
            msgBox.ShowActivated = true;
            msgBox.ShowDialog();            

            return msgBox.Result;
        }

        /**************************************************************************************
         * Show
         * method used to show this message box centered on its owner
         * 
         * [IN]  text       : message to display
         *       caption    : non-client window caption
         *       buttons    : the buttons to display
         *       image      : the image to display
         *       owner      : the owner window
         * [OUT] none
         *
         * [Returns] MessageBoxResult : the user's selected result
         **************************************************************************************/
        public static MessageBoxResult Show(String sText, String sCaption, MessageBoxButton eButton, MessageBoxImage image, Window owner)
        {
            CapMessageBox msgBox = new CapMessageBox(sText, sCaption, eButton, image);

            // set startup position
            msgBox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            msgBox.Owner = owner;

            // show dialog
            msgBox.ShowDialog();

            return msgBox.Result;
        }

        /**************************************************************************************
         * Show
         * method used to show this message box centered on its owner
         * 
         * [IN]  text       : message to display
         *       caption    : non-client window caption
         *       buttons    : the buttons to display
         *       image      : the image to display
         *       owner      : the owner window
         *       bTopMost   : keep the dialog on top
         * [OUT] none
         *
         * [Returns] MessageBoxResult : the user's selected result
         **************************************************************************************/
        public static MessageBoxResult Show(String sText, String sCaption, MessageBoxButton eButton, MessageBoxImage image, Window owner, bool bTopMost)
        {
            CapMessageBox msgBox = new CapMessageBox(sText, sCaption, eButton, image);

            // set startup position
            msgBox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            msgBox.Owner = owner;
            // Topmost keeps the dialog above other top-most windows as well as its owner.
            msgBox.Topmost = bTopMost;

            // show dialog
            msgBox.ShowDialog();

            return msgBox.Result;
        }

        /**************************************************************************************
         * Show
         * method used to show this message box with auto timeout
         * 
         * [IN]  text       : message to display
         *       caption    : non-client window caption
         *       buttons    : the buttons to display
         *       image      : the image to display
         *       time       : auto timout in milliseconds
         * [OUT] none
         *
         * [Returns] MessageBoxResult : the user's selected result
         **************************************************************************************/
        public static MessageBoxResult Show(String sText, String sCaption, MessageBoxButton eButton, MessageBoxImage image, UInt32 nTime)
        {
            // No startup location is set here, so WPF places the timed dialog by its default
            // manual positioning.
            CapMessageBox msgBox = new CapMessageBox(sText, sCaption, eButton, image, nTime);

            // show dialog
            msgBox.ShowDialog();

            return msgBox.Result;
        }

        private void OnMsgBoxButtonClick(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            // Tag holds the MessageBoxResult set in InitializeMessageBox for the chosen button
            // layout.
            m_eResult = (MessageBoxResult)btn.Tag;
            // Closing here while a countdown runs leaves the timer running; its next tick calls
            // Close again on the closed window.
            this.Close();
        }

        /**************************************************************************************
         * M E M B E R S
         **************************************************************************************/
        // text to display
        private String m_sText= "";

        // non-client window caption
        private String m_sCaption = "";

        // buttons image type
        private MessageBoxButton m_eButton = MessageBoxButton.OK;
        
        // the user's selected result
        private MessageBoxResult m_eResult = MessageBoxResult.Cancel;

        // image to display in dialog
        private MessageBoxImage m_eImage = MessageBoxImage.None;

        // time in milliseconds to display this dialog. 0 indicates auto timeout is turned off
        private UInt32 m_nTime = 0;

        // used for time-out on this dialog...
        private System.Windows.Forms.Timer m_Timer;
    }
}
