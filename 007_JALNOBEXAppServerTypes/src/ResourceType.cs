/*
 * Numbers resource kinds on a long base in spaced bands. Values 30 to 33 cover live and playback
 * audio and video, and 60 and 61 cover inputs and outputs. Groups, layouts, views, tours, maps and
 * URLs follow from 1001 upward. Most members carry HelpInfo text pointing to their help page;
 * LayoutGroup and Map instead carry RequestIgnore and ResponseIgnore.
 */
using JALNOBEX.WebApi.Attributes;
using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types
{
    //===============================================================================================================================
    public enum ResourceType : long
    {
		[HelpInfo("For more information on this resource type see: <a href='/AppServer/api/v1/help?apiId=GET-audios'>audios</a>")]
		AudioSource = 30,
		[HelpInfo("For more information on this resource type see: <a href='/AppServer/api/v1/help?apiId=GET-videos'>videos</a>")]
		VideoSource = 31,

		[HelpInfo("For more information on this resource type see: <a href='/AppServer/api/v1/help?apiId=GET-playback-audios'>playback-audios</a>")]
		PlaybackAudioSource = 32,
		[HelpInfo("For more information on this resource type see: <a href='/AppServer/api/v1/help?apiId=GET-playback-videos'>playback-videos</a>")]
		PlaybackVideoSource = 33,

		[HelpInfo("For more information on this resource type see: <a href='/AppServer/api/v1/help?apiId=GET-digital-inputs'>digital-inputs</a>")]
		DigitalInput = 60,
		[HelpInfo("For more information on this resource type see: <a href='/AppServer/api/v1/help?apiId=GET-relay-outputs'>relay-outputs</a>")]
		RelayOutput = 61,

		[HelpInfo("For more information on this resource type see: <a href='/AppServer/api/v1/help?apiId=GET-resource-groups'>resource-groups</a>")]
        ResourceGroup = 1001,

		/// <summary>
		/// LayoutGroup has no help entry and carries both ignore attributes, unlike the members
		/// around it.
		/// </summary>
		[RequestIgnore]
		[ResponseIgnore]
		LayoutGroup = 1010,

		[HelpInfo("For more information on this resource type see: <a href='/AppServer/api/v1/help?apiId=GET-layouts'>layouts</a>")]
		Layout = 1700,
		[HelpInfo("For more information on this resource type see: <a href='/AppServer/api/v1/help?apiId=GET-views'>views</a>")]
		View = 1701,
		[HelpInfo("For more information on this resource type see: <a href='/AppServer/api/v1/help?apiId=GET-tours'>tours</a>")]
		Tour = 1702,

		/// <summary>
		/// This is the value Map.ResourceType always returns; Stream.Create switches only on
		/// AudioSource and VideoSource, not on this.
		/// </summary>
		[RequestIgnore]
		[ResponseIgnore]
		Map = 1800,

		[HelpInfo("For more information on this resource type see: <a href='/AppServer/api/v1/help?apiId=GET-urls'>urls</a>")]
        Url = 1900,
    }
}
