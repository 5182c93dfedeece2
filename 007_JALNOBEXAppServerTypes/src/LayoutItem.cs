/*
 * Places one item within a layout: an Area for its position and size, an optional order index and
 * an optional keypad shortcut number.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;
using JALNOBEX.WebApi.Attributes;
using JALNOBEX.WebApi.Converters;


namespace JALNOBEX.AppServer.Types
{
	[JsonConverter(typeof(WebApiConverter))]
	[DataContract(Namespace = "http://ValnebexSecurity/2013/01/LayoutItem")]
	public class LayoutItem
	{
		[HelpInfo("Layout item id.")]
		[DataMember]
		public Guid Id { get; set; }	// LayoutItemId

		/// <summary>
		/// LayoutId has no DataMember and is ignored in both directions, so the owning layout's id
		/// is not part of the serialized item.
		/// </summary>
		[RequestIgnore]
		[ResponseIgnore]
		public Guid LayoutId { get; set; }

		[HelpInfo("Dimention and location of the layout item.")]
		[DataMember]
		public Area Area { get; set; }	// Area

        [HelpInfo("Order index of the layout item.")]
		[DataMember]
        public long? Order { get; set; }	// number - order of the item

        /// <summary>
        /// Unlike Order, this member is marked RequestIgnore.
        /// </summary>
        [HelpInfo("Shortcut number for quick access using a keypad.")]
		[DataMember]
        [RequestIgnore]
        public long? ShortcutNumber { get; set; }	// number - alias of keypad shortcut key
	}
}
