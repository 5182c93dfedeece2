/*
 * Dialog that checks an archive's video devices for frame authentication one at a time, showing
 * progress for the current device and overall, with elapsed and estimated remaining time. Each
 * device gets a CapAuthenticationChecker. The checker's frame and completion events arrive off the
 * UI thread and are re-posted through the Dispatcher before they touch controls or state. A
 * successful completion starts the next device, and any failure shows a message and closes the
 * dialog. The Close button either requests a cancel that the completion handler acts on, or closes
 * at once when no checker is active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ValnebexDotNet;
using System.Net;


namespace ArchivePlayer
{
    /// <summary>
    /// Interaction logic for CheckDbAuthentication.xaml
    /// </summary>
    public partial class CapCheckDbAuthentication : CapWindowBase
    {
        #region Constructor

        /// <summary>
        /// Only video devices are kept, so audio devices are never checked. m_nCurrentDevice of -1
        /// means no device has started, so the first ActivateNextDevice moves to index 0.
        /// </summary>
        public CapCheckDbAuthentication(CvnRecorder2 recorder, List<CapDeviceInfo> aDevices, IPAddress AssistantSiteIp, MqsSiteType AssistantSiteType, MqsSiteID AssistantSiteId, MqsDBInformation dbInfo)
        {
            InitializeComponent();
           
            m_Recorder = recorder;

            m_AssistantSiteIp = AssistantSiteIp;
            m_AssistantSiteType = AssistantSiteType;
            m_AssistantSiteId = AssistantSiteId;
            m_dbInfo = dbInfo;

            m_aDevicesToCheck = new List<CapDeviceInfo>();

            foreach (CapDeviceInfo oInfo in aDevices)
            {
                if (oInfo.DeviceAddress.deviceAddress.deviceType == MqsDeviceType.eCapMqsDeviceTypeVideo)
                    m_aDevicesToCheck.Add(oInfo);
            }
            
            m_bCancel = false;
            m_nCurrentDevice = -1;

            m_lblArchiveName.Content = String.Format("Archive Name: {0}", m_dbInfo.name);
        }


        #endregion

        /// <summary>
        /// Starts the first device once the window source exists; with no video devices it shows a
        /// message and closes instead.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            if (m_aDevicesToCheck.Count == 0)
            {
                String strMessage = String.Format("Archive contains michrophones only{0}cannot be checked for authentication.", Environment.NewLine);
                CapMessageBox.Show(strMessage, m_DialogHeader.Title, MessageBoxButton.OK, MessageBoxImage.Information, this);
                this.Close();
            }
            else
            {
                m_nTotalFramesChecked = 0;
                m_nElapsed = 0;
                ActivateNextDevice();
            }
        }

        /// <summary>
        /// Advances to the next device or, after the last, reports success and closes; for example
        /// with 3 devices and index 2 finished, 2+1 equals 3. A checker that cannot start is
        /// disposed and the method recurses, so that device is skipped with no message, and if it
        /// was the last one the success message still appears.
        /// </summary>
        private void ActivateNextDevice()
        {
            //all done
            if (m_nCurrentDevice + 1 == m_aDevicesToCheck.Count)
            {
                CapMessageBox.Show("Authentication check completed successfuly.", m_DialogHeader.Title, MessageBoxButton.OK, MessageBoxImage.Information, this);
                this.Close();
            }
            else
            {
                //activate next device
                m_nCurrentDevice++;

                CapDeviceInfo oInfo = m_aDevicesToCheck[m_nCurrentDevice];
                m_lblCurrentDevice.Content = String.Format("Current device - {0}", oInfo.ToString());
                m_lblDevice.Content = String.Format("Device ({0} / {1})", m_nCurrentDevice + 1, m_aDevicesToCheck.Count);
                
                m_CurrentChecker = new CapAuthenticationChecker(m_Recorder, oInfo, m_AssistantSiteIp, m_AssistantSiteType, m_AssistantSiteId, m_dbInfo);
                // Both events fire off the UI thread; the handlers below only post to the
                // Dispatcher.
                m_CurrentChecker.OnAuthenticationCheckCompleted += new CapAuthenticationChecker.AuthenticationCheckCompletedHandler(OnCheckerCompleted);
                m_CurrentChecker.OnFrameChecked += new CapAuthenticationChecker.FrameCheckedEventHandler(OnFrameChecked);

                if (m_CurrentChecker.RequestCheckAuthentication() == false)
                {
                    m_CurrentChecker.Dispose();
                    m_CurrentChecker = null;
                    ActivateNextDevice();
                }
            }
            
        }

        void OnFrameChecked(int nFrameCounter, DateTime frameTime)
        {
            //This event will be invoked from the checker's thread
            //using the Dispather to invoke the same function 
            //in the main thread
            this.Dispatcher.BeginInvoke(new CapAuthenticationChecker.FrameCheckedEventHandler(OnPostFrameChecked), nFrameCounter, frameTime);
        }

        /// <summary>
        /// Runs on the UI thread. Frames posted before the completion handler cleared
        /// m_CurrentChecker can still arrive afterwards, and those are dropped here.
        /// </summary>
        void OnPostFrameChecked(int nFrameCounter, DateTime frameTime)
        {
            if (m_CurrentChecker == null)
                return;

            m_nTotalFramesChecked++;

            //first update
            if (m_nElapsed == 0)
                m_nElapsed = DateTime.Now.TimeOfDay.TotalSeconds;
            
            // m_nElapsed now holds the time of day in seconds at the first frame, the start point
            // for elapsed time.
            double dbPercentCompleted = GetCurrentCheckerProgressPercent(frameTime);
            double dbTotalPercentCompleted = GetTotalProgressPercent(dbPercentCompleted);
            
            //update percentage progress bars values
            m_deviceProgress.Value = dbPercentCompleted;
            m_totalProgress.Value = dbTotalPercentCompleted;
            
            //update labels
            SetCurrentDeviceLabel(nFrameCounter, dbPercentCompleted);

            // Refreshes the time label at most once a second; m_LastTimesUpdate starts at zero, so
            // the first frame normally updates it.
            if (DateTime.Now.TimeOfDay.TotalSeconds - m_LastTimesUpdate >= 1)
            {
                SetTimesLabel(frameTime, nFrameCounter, dbTotalPercentCompleted);
                m_LastTimesUpdate = DateTime.Now.TimeOfDay.TotalSeconds;
            }
        }

        private void SetCurrentDeviceLabel(int nFrameCounter, double percentCompleted)
        {
            if (m_CurrentChecker != null)
            {
                //set the "Current device" label
                m_lblCurrentDevice.Content = String.Format("Current device - {0}. {1}% completed.",
                    m_CurrentChecker.DeviceInfo.ToString(), percentCompleted.ToString("F02"));

            }
        }

        /// <summary>
        /// Once 20 seconds have passed, remaining time is extrapolated linearly from overall
        /// progress; for example 30 s elapsed at 25% gives 30*4 = 120 s total and 90 s remaining.
        /// lastFrameTime and nFrameNumber are not used.
        /// </summary>
        private void SetTimesLabel(DateTime lastFrameTime, int nFrameNumber, double totalPercentCompleted)
        {
            String strTimeElapsed;
            String strTimeRemaining;                   
            
            //calculate time elapsed
            double nElapsed = DateTime.Now.TimeOfDay.TotalSeconds - m_nElapsed;
            TimeSpan tElapsed = TimeSpan.FromSeconds(nElapsed);
            strTimeElapsed = GetTimeString(tElapsed);

            //calculate estimated time remaining
            //wait for some informative data to show
            if (tElapsed.TotalSeconds < 20)
                strTimeRemaining = "Calculating...";
            else
            {
                double nFraction = 100.0 / totalPercentCompleted;
                double nEstimatedTimeTotal = tElapsed.TotalSeconds * nFraction;
                double nEstimatedTimeRemaining = nEstimatedTimeTotal - tElapsed.TotalSeconds;

                TimeSpan tRemaining = TimeSpan.FromSeconds(nEstimatedTimeRemaining);
                strTimeRemaining = GetTimeString(tRemaining);
            }

            //set the label
            m_lblTime.Content = String.Format("Time Elapsed: {0}. Estimated Time Remaining: {1}",
                strTimeElapsed, strTimeRemaining);

        }

        /// <summary>
        /// Position of the frame within the recording's limits; for example limits 10:00:00 to
        /// 10:10:00 and a frame at 10:02:30 give 150/600*100 = 25.
        /// </summary>
        private double GetCurrentCheckerProgressPercent(DateTime lastFrameTime)
        {
            double nTotal = (m_CurrentChecker.EndTime - m_CurrentChecker.StartTime).TotalSeconds;
            double nCurrent = (lastFrameTime - m_CurrentChecker.StartTime).TotalSeconds;
            double nRes = (nCurrent / nTotal) * 100;

            return nRes;
        }

        /// <summary>
        /// Each device counts for an equal share; for example 4 devices give 25 each, so index 2 at
        /// 25% yields 2*25 + 25*0.25 = 56.25.
        /// </summary>
        private double GetTotalProgressPercent(double currentDeviceProgress)
        {
            double nCompletedDevicesPercent = (1.0 / m_aDevicesToCheck.Count) * 100.0;
            double nProgress = m_nCurrentDevice * nCompletedDevicesPercent;
            nProgress += currentDeviceProgress * (nCompletedDevicesPercent / 100.0);
            
            return nProgress;
        }

        /// <summary>
        /// Hours and minutes appear only when nonzero, and days are ignored; for example 1 h 5 min
        /// 3 s gives "1 Hours, 5 Minutes and 3 Seconds", and 7 s gives "7 Seconds".
        /// </summary>
        private String GetTimeString(TimeSpan t)
        {
            String strRes = "";
            
            if (t.Hours > 0)
                strRes += String.Format("{0} Hours, ", t.Hours);

            if (t.Minutes > 0)
                strRes += String.Format("{0} Minutes and ", t.Minutes);

            strRes += String.Format("{0} Seconds", t.Seconds);
            return strRes;
        }

        void OnCheckerCompleted(ValnebexDotNet.MqsResult eResult)
        {
            //This event will be invoked from the checker's thread
            //using the Dispather to invoke the same function 
            //in the main thread
            this.Dispatcher.BeginInvoke(new CapAuthenticationChecker.AuthenticationCheckCompletedHandler(OnPostCheckerCompleted), eResult);
        }

        /// <summary>
        /// Disposes and clears the checker first, so late frame posts see null. A pending cancel
        /// takes precedence over the result, so a check cancelled through the Close button ends
        /// with the cancel message even if it completed with an error.
        /// </summary>
        void OnPostCheckerCompleted(ValnebexDotNet.MqsResult eResult)
        {
            String strMessage = "";
            
            //dispose the checker
            m_CurrentChecker.Dispose();
            m_CurrentChecker = null;

            if (m_bCancel)
            {
                CapMessageBox.Show("Authentication check canceled.", m_DialogHeader.Title, MessageBoxButton.OK, MessageBoxImage.Information, this);
                this.Close();
                return;    
            }

            // Only eCapMqsResultOk continues; any other result ends the whole check at this
            // device.
            if (eResult == MqsResult.eCapMqsResultOk)
                ActivateNextDevice();
            else
            {
                switch (eResult)
                {
                    case MqsResult.eCapMqsResultFlagsNotFound:
                        strMessage = "Authentication flags could not be found.";
                        break;
                    case MqsResult.eCapMqsResultNoFramesAuthenticated:
                        strMessage = "Playback frames are not authenticated";
                        break;
                    default:
                        strMessage = "Failed to check authentication flags";
                        break;
                }

                CapMessageBox.Show(strMessage, m_DialogHeader.Title, MessageBoxButton.OK, MessageBoxImage.Error, this);
                this.Close();
            }           
        }
        /// <summary>
        /// With an active checker this only requests a cancel, and the dialog closes when the
        /// completion reaches OnPostCheckerCompleted with m_bCancel set. If that checker's worker
        /// has not started yet, the request is ignored and the device runs to its end before the
        /// cancel message appears. Without a checker it closes immediately.
        /// </summary>
        private void OnButtonClose(object sender, RoutedEventArgs e)
        {
            m_bCancel = true;
            if (m_CurrentChecker != null)
            {
                m_CurrentChecker.RequestCancelCheck();
            }
            else
            {
                //There was an error with current checker
                CapMessageBox.Show("Authentication check canceled.", m_DialogHeader.Title, MessageBoxButton.OK, MessageBoxImage.Information, this);
                this.Close();
            }
        }

        #region Members

        private CvnRecorder2 m_Recorder;
        private List<CapDeviceInfo> m_aDevicesToCheck;
        private IPAddress m_AssistantSiteIp;
        private MqsSiteType m_AssistantSiteType;
        private MqsSiteID m_AssistantSiteId;
        private MqsDBInformation m_dbInfo;
        
        /// <summary>
        /// Index into m_aDevicesToCheck of the device being checked; -1 before the first.
        /// </summary>
        private int m_nCurrentDevice;
        private CapAuthenticationChecker m_CurrentChecker;

        //Estimate time to complete
        double m_nTotalFramesChecked;
        /// <summary>
        /// Time of day in seconds at the first checked frame; zero means not yet set.
        /// </summary>
        double m_nElapsed;
        double m_LastTimesUpdate;
        
        private bool m_bCancel;
        #endregion
    }
}
