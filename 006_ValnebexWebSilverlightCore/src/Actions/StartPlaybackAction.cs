/*
 * Starts playback in a video matrix when the button is clicked. The button's DataContext must be a
 * PlaybackDeviceWaitingForTimeSelection, or nothing happens. With an attached microphone it builds
 * a PlaybackGroup holding a camera and a microphone; otherwise it builds a single PlaybackCamera.
 * In both cases it fills names and Uri from the source device, replaces the assistant name with
 * Assistant's Name when Assistant is set, and joins StartDate's day with StartTime's clock time.
 * The result is added to the VideoMatrix named by VideoMatrixName, searched for from the button
 * upward.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Valnebex.Web.Silverlight.Core.Interactivity;
using Valnebex.Web.Silverlight.Core.Actions.Utilities;
using Valnebex.Web.Silverlight.Core.Controls;
using Valnebex.Web.Silverlight.Core.DomainModel;
using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;
using Valnebex.Web.Silverlight.Core.DomainModel.Playback;


namespace Valnebex.Web.Silverlight.Core.Actions
{
	public class StartPlaybackAction : TriggerAction<Button>
	{
		private static Type s_thisType = typeof(StartPlaybackAction);

		/// <summary>
		/// Bound as object, but when non-null it is cast to PlaybackSite, so any other bound type
		/// throws InvalidCastException.
		/// </summary>
		public static readonly DependencyProperty AssistantProperty = DependencyProperty.Register("Assistant", typeof(object), s_thisType, null);
		public object Assistant
		{
			get
			{
				return GetValue(StartPlaybackAction.AssistantProperty);
			}
			set
			{
				SetValue(StartPlaybackAction.AssistantProperty, value);
			}
		}

		/// <summary>
		/// Registered under the name StartTime. Only its hour, minute and second are used, and
		/// StartDate supplies the day; both are read with .Value on every Invoke, so both must be
		/// set first.
		/// </summary>
		public static readonly DependencyProperty TimeProperty = DependencyProperty.Register("StartTime", typeof(DateTime?), s_thisType, null);
		public DateTime? StartTime
		{
			get
			{
				return (DateTime)GetValue(StartPlaybackAction.TimeProperty);
			}
			set
			{
				SetValue(StartPlaybackAction.TimeProperty, value);
			}
		}

		public static readonly DependencyProperty DateProperty = DependencyProperty.Register("StartDate", typeof(DateTime?), s_thisType, null);
		public DateTime? StartDate
		{
			get
			{
				return (DateTime)GetValue(StartPlaybackAction.DateProperty);
			}
			set
			{
				SetValue(StartPlaybackAction.DateProperty, value);
			}
		}

		/// <summary>
		/// Name of the target VideoMatrix, matched first against the button's own name and then
		/// through FindName on each ancestor.
		/// </summary>
		private string videoMatrixName;
		public string VideoMatrixName
		{
			get { return videoMatrixName; }
			set{videoMatrixName=value;}
		}
		
		protected override void Invoke(object parameter)
		{
			object		element = null;
			string		sDeviceUri = string.Empty;
			DateTime	initTime = DateTime.Now;
			DateTime	timeValue = StartTime.Value;
			DateTime	dateValue = StartDate.Value;
			string		sValnebexIdorAssistantName = string.Empty;
			string		sSiteName = string.Empty;
			string		sDeviceName = string.Empty;

			//PlaybackDeviceWaitingForTimeSelection is for both of video and audio
			PlaybackDeviceWaitingForTimeSelection deviceWaitingForTime = (AssociatedObject as FrameworkElement).DataContext as PlaybackDeviceWaitingForTimeSelection;
			if(deviceWaitingForTime == null) 
				return;

			//start playback video with audio
			if(deviceWaitingForTime.AttachedMicrophone != null)
			{
				//set initial info as default value
				PlaybackGroup deviceGroup = new PlaybackGroup()
					{ 
						Camera = new PlaybackCamera(), 
						Microphone = new PlaybackMicrophone() 
					};

				//set camera's initial info as default value
				if (deviceWaitingForTime.SourceDevice is LiveDevice)
				{
					// A live source supplies only site name, device name and Uri, which are copied
					// into the fresh PlaybackCamera; its site name also becomes the default
					// assistant name. A PlaybackCamera source replaces the fresh camera instead.
					deviceGroup.Camera.AssistantName = (deviceWaitingForTime.SourceDevice as LiveDevice).SiteName;
					deviceGroup.Camera.SiteName = (deviceWaitingForTime.SourceDevice as LiveDevice).SiteName;
					deviceGroup.Camera.Name = (deviceWaitingForTime.SourceDevice as LiveDevice).Name;
					deviceGroup.Camera.Uri = (deviceWaitingForTime.SourceDevice as LiveDevice).Uri;
				}
				else if (deviceWaitingForTime.SourceDevice is PlaybackCamera)
					deviceGroup.Camera = (deviceWaitingForTime.SourceDevice as PlaybackCamera); 

				//set microphone's initial info as default value
				if (deviceWaitingForTime.AttachedMicrophone is LiveDevice)
				{
					// Same for the microphone, except that any non-LiveDevice source is taken
					// through an as-cast to PlaybackMicrophone.
					deviceGroup.Microphone.AssistantName = (deviceWaitingForTime.AttachedMicrophone as LiveDevice).SiteName;
					deviceGroup.Microphone.SiteName = (deviceWaitingForTime.AttachedMicrophone as LiveDevice).SiteName;
					deviceGroup.Microphone.Name = (deviceWaitingForTime.AttachedMicrophone as LiveDevice).Name;
					deviceGroup.Microphone.Uri = (deviceWaitingForTime.AttachedMicrophone as LiveDevice).Uri;
				}
				else
					deviceGroup.Microphone = (deviceWaitingForTime.AttachedMicrophone as PlaybackMicrophone);

				//set new info
				if (Assistant != null)
				{
					// When a source PlaybackCamera or PlaybackMicrophone was reused above rather
					// than copied, this writes the assistant name onto that source object itself.
					deviceGroup.Camera.AssistantName = ((PlaybackSite)Assistant).Name;
					deviceGroup.Microphone.AssistantName = ((PlaybackSite)Assistant).Name;
				}
				// Example: StartTime 10:25:07 joined with StartDate's year, month and day gives
				// 10:25:07 on that day; StartDate's own time and any milliseconds are dropped.
				deviceGroup.InitTime = new DateTime(dateValue.Year, dateValue.Month, dateValue.Day, timeValue.Hour, timeValue.Minute, timeValue.Second);

				element = deviceGroup;
			}
			//start playback video
			else
			{
				// A source that is neither LiveDevice nor PlaybackDevice ends the action without
				// adding anything.
				if (deviceWaitingForTime.SourceDevice is LiveDevice)
					sDeviceUri = (deviceWaitingForTime.SourceDevice as LiveDevice).Uri;
				else if (deviceWaitingForTime.SourceDevice is PlaybackDevice)
					sDeviceUri = (deviceWaitingForTime.SourceDevice as PlaybackDevice).Uri;
				else return;

				//get sValnebexIdorAssistantName
				if (deviceWaitingForTime.SourceDevice is LiveDevice)
				{
					sValnebexIdorAssistantName = (deviceWaitingForTime.SourceDevice as LiveDevice).SiteName;
					sSiteName = (deviceWaitingForTime.SourceDevice as LiveDevice).SiteName;
					sDeviceName = (deviceWaitingForTime.SourceDevice as LiveDevice).Name;
				}
				else if (deviceWaitingForTime.SourceDevice is PlaybackDevice)
				{
					// A PlaybackDevice carries its own assistant name, whereas a live device falls
					// back to its site name.
					sValnebexIdorAssistantName = (deviceWaitingForTime.SourceDevice as PlaybackDevice).AssistantName;
					sSiteName = (deviceWaitingForTime.SourceDevice as PlaybackDevice).SiteName;
					sDeviceName = (deviceWaitingForTime.SourceDevice as PlaybackDevice).Name;
	
				}
				else return;

				
				if (Assistant != null) 
					sValnebexIdorAssistantName = ((PlaybackSite)Assistant).Name;
				initTime = new DateTime(dateValue.Year, dateValue.Month, dateValue.Day, timeValue.Hour, timeValue.Minute, timeValue.Second);

				// Unlike the grouped case, a new PlaybackCamera is built here, so the source
				// device object is not modified.
				element = new PlaybackCamera()
				{
					AssistantName = sValnebexIdorAssistantName,
					Uri = sDeviceUri,
					InitTime = initTime,
					SiteName = sSiteName,
					Name = sDeviceName
				};
			}

			// If no matrix of that name is found upward, the built item is discarded.
			VideoMatrix matrix = VisualHelpers.FindVideoMatrix((FrameworkElement)AssociatedObject, VideoMatrixName);
			if (matrix == null)
				return;
			matrix.AddItem(element);
		}
	}
}
