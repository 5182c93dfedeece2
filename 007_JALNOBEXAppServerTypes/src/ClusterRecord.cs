using System;
using JALNOBEX.Common.Types;

namespace JALNOBEX.AppServer.Types
{
    /// <summary>
    /// NVR cluster record.
    /// </summary>
    public class ClusterRecord
    {
        /// <summary>
        /// Gets or sets the cluster identifier.
        /// </summary>
        /// <value>The cluster identifier.</value>
        public Guid ClusterId { get; set; }

        /// <summary>
        /// Gets or sets the server identifier.
        /// </summary>
        /// <value>The server identifier.</value>
        public Guid ChildId { get; set; }

        /// <summary>
        /// Gets or sets the type of the record.
        /// </summary>
        /// <value>The type of the record.</value>
        public RedundantType Type { get; set; }
    }
}
