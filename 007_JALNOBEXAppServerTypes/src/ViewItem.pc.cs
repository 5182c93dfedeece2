using System;
using System.Runtime.Serialization;
using JALNOBEX.WebApi.Attributes;
using Newtonsoft.Json;
using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types
{
    /// <summary>
    /// A single view item defining the Resource and associated settings.
    /// 
    /// NOTE: LayoutItemId or Order must be set.
    /// </summary>
    [HelpInfo("NOTE: LayoutItemId or Order must be set.")]
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract]
    public class ViewItem
    {
        /// <summary>
        /// Gets or sets the view item id.
        /// </summary>
        /// <value>view item id.</value>
        [DataMember]
        [RequestIgnore]
        [ResponseIgnore]
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the id of cell in which to place the defined resource.
        /// </summary>
        /// <value>layout item id.</value>
        [HelpInfo("The id of the layout item in which to place the defined resource.")]
        [DataMember]
        public Guid? LayoutItemId { get; set; }

        /// <summary>
        /// The id of the resource of which settings this view item contains.
        /// </summary>
        [HelpInfo("The id of the resource to place inside the defined layout item id/order.")]
        [DataMember]
        public Guid ResourceId { get; set; }

        /// <summary>
        /// Gets or sets the order index.
        /// </summary>
        /// <value>order index.</value>
        [HelpInfo("The order index of the layout item.")]
        [DataMember]
        public Int32? Order { get; set; }

        /// <summary>
        /// Settings related to the defined resource.
        /// </summary>
        [HelpInfo("Additional settings related to the defined resource.")]
        [DataMember]
        public ViewItemSettings Settings { get; set; }

        /// <summary>
        /// The area in which to place the defined resource.
        /// </summary>
        [Obsolete]
        [DataMember]
        public Area Area { get; set; }
    }
}
