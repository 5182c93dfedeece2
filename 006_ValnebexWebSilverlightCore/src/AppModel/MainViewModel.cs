/*
 * Builds the main screen's state: an alarm list, and live, playback and group trees, each seeded
 * with one item named "Root". The constructor stores the session id, reads the ack service
 * singleton, initializes the events manager with the id and registers itself as its event handler,
 * then waits five seconds before loading the sites under the live root. Alarm and server-down
 * notices are posted to the UI thread. New alarms go to the top of the list and highlight the
 * alarms toggle while the list is closed. Setting IsServerDown to true tears down the events,
 * streams and ack singletons.
 */
using System;
using System.Threading;
using Valnebex.Web.Silverlight.Core.Presentation;
using Valnebex.Web.Silverlight.Core.Services;
using Valnebex.Web.Silverlight.Core.DomainModel.Video;
using Valnebex.Web.Silverlight.Core.Services.Playback;
using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;
using Valnebex.Web.Silverlight.Core.DomainModel.Playback;
using Valnebex.Web.Silverlight.Core.DomainModel.Groups;
using Valnebex.Web.Silverlight.Core.Services.Alarms;
using Valnebex.Web.Silverlight.Core.DomainModel.Alarms;
using System.Windows;
using Valnebex.Web.Silverlight.Core.Actions;
using Valnebex.Web.Silverlight.Core.Actions.Utilities;
using System.Windows.Controls;
using Valnebex.Web.Silverlight.Core.Events;
using System.Windows.Threading;
using Valnebex.Web.Silverlight.Core.Streams;
using Valnebex.Web.Silverlight.Core.Services.Ack;

namespace Valnebex.Web.Silverlight.Core.AppModel
{
    [DataTemplate("MainViewTemplate")]
    public class MainViewModel : MasterViewModel, IEventHandler
    {
        private AlarmCollection _alarms;
        private string _loggedInUser;
        private DateTime _sessionStartTime;
        private LiveRootCollection _liveRoot;
        private PlaybackRootCollection _playbackRoot;
        private ClusterCollection _clusterRoot;
        private bool _bIsServerDown;
        private bool _bIsAlarmsListOpen;

        /// <summary>
        /// valnebex_id becomes SessionValnebexId and is used both to initialize events and to load
        /// the live root's sites.
        /// </summary>
        public MainViewModel(string valnebex_id)
        {
            _alarms = new AlarmCollection();
            _loggedInUser = string.Empty;
            _sessionStartTime = DateTime.Now;
            _liveRoot = new LiveRootCollection()
                        {
                            new LiveRoot()
                            {
                                Name = "Root"
                            }
                        };

            _playbackRoot = new PlaybackRootCollection()
                            {
                                new PlaybackRoot()
                                {
                                    Name = "Root"
                                }
                            };

            _clusterRoot = new ClusterCollection()
                           {
                               new Cluster()
                               {
                                   Name = "Root"
                               }
                           };
            
            _bIsServerDown = false;
            _bIsAlarmsListOpen = false;
            SessionValnebexId = valnebex_id;

            {
                // Reading Instance obtains the ack service before the events manager is
                // initialized; the local itself is not read again.
                StreamsAckManagementService ack = StreamsAckManagementService.Instance;
                // Initialize runs before Register, so this object is handed as an IEventHandler to
                // a manager already bound to the session.
                EventsManager.Instance.Initialize(SessionValnebexId);
                EventsManager.Instance.Register(this);
            }
 
			// Blocks the constructing thread for 5000 ms before the site list is requested.
			Thread.Sleep(5000);

			// The live tree holds exactly one item at this point, so index 0 is the "Root" seeded
			// above.
			new ExpandCollapseLiveRootAction().LoadListOfSitesForRootItem( _liveRoot[0], SessionValnebexId);
        }

        ~MainViewModel()
        {
        }

        public AlarmCollection Alarms
        {
            get { return _alarms; }
        }

        public LiveRootCollection LiveRoot
        {
            get 
            { 
                return _liveRoot;
            }
        }

        public PlaybackRootCollection PlaybackRoot
        {
            get
            {
                return _playbackRoot;
            }
        }

        public ClusterCollection GroupsRoot
        {
            get
            {
                return _clusterRoot;
            }
        }

        public VideoSettings VideoSettings
        {
            get
            {
                // Returns a shared instance, so every MainViewModel exposes the same settings
                // object.
                return VideoSettings.Intance;
            }
        }

        public string LoggedInUserName
        {
            get { return _loggedInUser; }
            set 
            {
                _loggedInUser = value;
                OnPropertyChanged("LoggedInUserName");
            }
        }

        public DateTime SessionStartTime
        {
            get { return _sessionStartTime; }
        }

        public bool IsServerDown
        {
            get { return _bIsServerDown; }
            set 
            {
                // Only a real change goes on; assigning the current value neither tears down again
                // nor notifies.
                if (_bIsServerDown != value)
                {
                    _bIsServerDown = value;

                    // Going down destroys the three singletons; setting back to false only
                    // notifies and recreates nothing.
                    if (_bIsServerDown)
                    {
                        EventsManager.Destroy();
                        StreamsManager.Destroy();
                        StreamsAckManagementService.Destroy();
                    }
                    
                    OnPropertyChanged("IsServerDown");
                }
            }
        }

        public bool EnableDebugging
        {
            get
            {
                // Always true, whatever the state.
                return (true);
            }
        }

        public bool IsAlarmsListOpen
        {
            get { return _bIsAlarmsListOpen; }
            set 
            { 
                _bIsAlarmsListOpen = value;
                OnPropertyChanged("IsAlarmsListOpen");
            }
        }

        /// <summary>
        /// Each alarm is inserted at index 0, so a batch A, B, C ends up at the top as C, B, A,
        /// reversing the batch order.
        /// </summary>
        private void AlarmService_RequestAlarmsCompleted(object sender, RequestAlarmsAsyncEventArgs e)
		{
            // The collection change is posted to the UI thread, where bound collections must be
            // changed.
            Execute.Instance.PostToUiThread(delegate(Object param)
            {
                foreach (var alarm in e.Alarms)
                {
                    _alarms.Insert(0, alarm);
                }
            }, null);
        }

        /// <summary>
        /// May be called from any thread; the insert and the visual-state change both run on the UI
        /// thread.
        /// </summary>
        public void HandleNewAlarm(Alarm alarm)
        {
            Execute.Instance.PostToUiThread(delegate(Object param)
            {
                _alarms.Insert(0, alarm);

                if (IsAlarmsListOpen == false)
                {
                    // Searches the visual tree from the root visual by the name "alarmsToggle"; if
                    // the root isn't a FrameworkElement or no control is found, no highlight
                    // happens.
                    Control alarmsToggle = VisualHelpers.FindControlByName(Application.Current.RootVisual as FrameworkElement, "alarmsToggle");
                    if (alarmsToggle != null)
                        VisualStateManager.GoToState(alarmsToggle, "Highlighted", true);
                }
            }, null);
        }

        public void HandleServerDown()
        {
            // Routes through the setter on the UI thread, so the teardown and the change
            // notification both run there.
            Execute.Instance.PostToUiThread(param => { IsServerDown = true; }, null);
        }
    }
}
