using System;
using System.Windows;
using System.Windows.Controls;
using ArchivePlayer.Properties;
using ValnebexDotNet;

namespace ArchivePlayer
{
    /// <summary>
    /// Interaction logic for PlaybackController.xaml
    /// </summary>
    public partial class CapPlaybackController : UserControl
    {
        /**************************************************************************************
         * Constructor
         * 
         * [IN]  none
         *       
         * [OUT] none
         *
         * [Returns] none
         **************************************************************************************/
        public CapPlaybackController()
        {
            // The slider only reports user-driven moves through this event; playback-driven moves
            // are suppressed inside the slider.
            InitializeComponent();
            m_PlaybackSlider.PlaybackSliderValueChanged += new CapPlaybackSlider.PlaybackSliderValueChangedEventHandler(OnPlaybackSliderValueChanged);
            this.Loaded += new RoutedEventHandler( OnLoaded );
        }

        /*********************
         *  P R I V A T E
         *  *******************/

        // Playback speed and step
        private int m_nPlayStep;
        /// <summary>
        /// Step is the direction (1 forward, -1 backward) and speed is in hundredths of normal
        /// rate, so 100 is 1x, 50 is 1/2x and 10000 is 100x.
        /// </summary>
        private uint m_nPlaySpeed;


        // playback interface to view operating modes
        private IPlaybackController m_PlaybackInterface;

        #region Callbacks

        /**************************************************************************************
         * OnLoaded
         * Control Loaded Event Handler
         * 
         * [IN]  sender  : event source
         *       e       : event arg
         *       
         * [OUT] none
         *
         * [Returns] none
         **************************************************************************************/
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // 1x forward
            m_nPlayStep = 1;
            // Matches the Tag "1:100" on m_btnForward1 so the default speed equals the checked
            // radio button.
            m_nPlaySpeed = 100;
            // Setting IsChecked raises Checked or Unchecked, which enables the frame-step buttons
            // while paused.
            m_chkPlayPause.IsChecked = false;
            m_btnForward1.IsChecked = true;
        }


        /**************************************************************************************
         * OnButtonPrevious Handler
         * Single Step Backward
         * 
         * [IN]  sender  : event source
         *       e       : event args
         *       
         * [OUT] none
         *
         * [Returns] none
         **************************************************************************************/
        private void OnButtonPrevious(object sender, RoutedEventArgs e)
        {
            if ( m_PlaybackInterface != null )
                m_PlaybackInterface.RequestGetPreviousFrame();
        }


        /**************************************************************************************
         * OnButtonNext Handler
         * Single Step Forward
         * 
         * [IN]  sender  : event source
         *       e       : event args
         *       
         * [OUT] none
         *
         * [Returns] none
         **************************************************************************************/
        private void OnButtonNext(object sender, RoutedEventArgs e)
        {
            if ( m_PlaybackInterface != null )
                m_PlaybackInterface.RequestGetNextFrame();
        }


        /**************************************************************************************
         * OnButtonPlay Handler
         * Playback at the specified speed and direction
         * 
         * [IN]  sender  : event source
         *       e       : event args
         *       
         * [OUT] none
         *
         * [Returns] none
         **************************************************************************************/
        private void OnButtonPlay(object sender, RoutedEventArgs e)
        {
            RadioButton btn = sender as RadioButton;            

            // Tag has the form "step:speed", for example "-1:500" is backward at 5x; a Tag without
            // a colon throws on index 1.
            string strPlaybackSpeed = btn.Tag as string;   // e.g concatenate playback step:speed into tag            

            int PlayStep = System.Convert.ToInt32( strPlaybackSpeed.Split(':')[0] );
            uint uiPlaySpeed = System.Convert.ToUInt32( strPlaybackSpeed.Split(':')[1] );
          
            if ( m_PlaybackInterface != null )
            {
                // Step, speed and the checked play box change only when the request succeeds, so a
                // refused speed keeps the last accepted one for Play and resume.
                if ( m_PlaybackInterface.RequestPlay( PlayStep, uiPlaySpeed ) == MqsResult.Success )
                {
                    m_chkPlayPause.IsChecked = true;
                    m_nPlayStep = PlayStep;
                    m_nPlaySpeed = uiPlaySpeed;
                }
            }
        }


        /**************************************************************************************
         * OnTogglePlayPause
         * Toggle Play pause button event handler
         * 
         * [IN]  sender  : event source
         *       e       : event args
         *       
         * [OUT] none
         *
         * [Returns] none
         **************************************************************************************/
        private void OnTogglePlayPause(object sender, RoutedEventArgs e)
        {                       
            // Click fires after the check state toggles, so IsChecked already holds the new state:
            // checked resumes at the stored speed, unchecked stops.
            if ( m_chkPlayPause.IsChecked.Value )
            {
                if ( m_PlaybackInterface != null )
                    m_PlaybackInterface.RequestPlay( m_nPlayStep, m_nPlaySpeed );
            }
            else
            {
                if ( m_PlaybackInterface != null )
                    m_PlaybackInterface.RequestStopPlay();
            }
        }


        /**************************************************************************************
         * OnTogglePlayPauseCheckChange
         * Enable/Disable | & >|  buttons
         * 
         * [IN]  sender  : event source
         *       e       : event args
         *       
         * [OUT] none
         *
         * [Returns] none
         **************************************************************************************/
        private void OnTogglePlayPauseCheckChange(object sender, RoutedEventArgs e)
        {
            // Frame stepping is allowed only while paused.
            m_btnNext.IsEnabled = !m_chkPlayPause.IsChecked.Value;
            m_btnPrevious.IsEnabled = !m_chkPlayPause.IsChecked.Value;
        }

        #endregion Callbacks

        /**************************************************************************************
         * Reset
         * Resets the playbackcontroller to the time zero initial visual state
         * 
         * [IN]  none                
         * [OUT] none
         *
         * [Returns] none
         **************************************************************************************/
        public void Reset()
        {
            // reset time line
            m_StartTimeLabel.Visibility = Visibility.Collapsed;
            m_EndTimeLabel.Visibility = Visibility.Collapsed;
            // Setting Value raises OnValueChanged, which can request a move to the start time if
            // limits were already set.
            m_PlaybackSlider.Value = 0;
            m_chkPlayPause.IsChecked = false;
        }


        /**************************************************************************************
         * SetPlaybackLimits
         * Initializes the playback slider and times
         * 
         * [IN]  startTime  : archive trial start time
         *       endTime    : archive trial end time               
         * [OUT] none
         *
         * [Returns] none
         **************************************************************************************/
        public void SetPlaybackLimits(System.DateTime startTime, System.DateTime endTime)
        {
            // init play back times
            m_StartTimeLabel.Content = startTime.ToString();
            // DateTime.ToString uses the current culture's format.
            m_EndTimeLabel.Content = endTime.ToString();

            // show play back times
            m_StartTimeLabel.Visibility = Visibility.Visible;
            m_EndTimeLabel.Visibility = Visibility.Visible;

            // set start and end times
            m_PlaybackSlider.SetPlaybackTimes(startTime, endTime);
        }


        /// <summary>
        /// Called only for user-driven slider changes: a finished drag or a click or key move, not
        /// playback updates.
        /// </summary>
        private void OnPlaybackSliderValueChanged(DateTime selectedTime)
        {
            // defer to client send playback to this time...
            if (m_PlaybackInterface != null)
                m_PlaybackInterface.RequestMovePlaybackToTime(selectedTime);
        }


        /**************************************************************************************
         * SetCurrentPlaybackTime
         * 
         * [IN]  PlaybackTime  : The datetime to set the selected time to              
         * [OUT] none
         *
         * [Returns] none
         **************************************************************************************/
        public void SetCurrentPlaybackTime(System.DateTime playbackTime)
        {            
            // set current time
            m_PlaybackSlider.SetCurrentTime(playbackTime);
        }

        /**************************************************************************************
         * SetPlaybackInterface
         * specified interface to send playback control commands
         * 
         * [IN]  playbackInterface  : reference to an object that implements the IPlaybackController interface
         *       
         * [OUT] none
         *
         * [Returns] none
         **************************************************************************************/
        public void SetPlaybackInterface(IPlaybackController playbackInterface)
        {
            // Until an interface is set every button only changes local state; commands are
            // dropped.
            m_PlaybackInterface = playbackInterface;
        }


        /**************************************************************************************
         * HandlePlaybackEndOfFile
         * Propagate all playback end of file situations
         * 
         * [IN]  none         
         * [OUT] none
         *
         * [Returns] none
         **************************************************************************************/
        public void HandlePlaybackEndOfFile()
        {
            // mark as paused
            m_chkPlayPause.IsChecked = false;
        }


        /**************************************************************************************
         * Play
         * request application to transition to playback at the selected speed and direction
         * 
         * [IN]  none         
         * [OUT] none
         *
         * [Returns] none
         **************************************************************************************/
        public void Play()
        {
            // attempt to start playback...
            if (m_PlaybackInterface != null)            
                if (m_PlaybackInterface.RequestPlay(m_nPlayStep, m_nPlaySpeed) == MqsResult.Success)
                    m_chkPlayPause.IsChecked = true;            
        }
    }
}
