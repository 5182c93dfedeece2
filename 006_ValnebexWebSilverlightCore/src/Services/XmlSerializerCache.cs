namespace Valnebex.Web.Silverlight.Core.Services
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using System.Xml.Serialization.Advanced;

    using Valnebex.Web.Silverlight.Core.Services.ServiceModel;

    /// <summary>
    /// The XmlSerializerCache provides the XMLSerializer, which has the type of
    /// </summary>
    /// 
    public static class XmlSerializerCache
    {
        #region member variables

        /// <summary>
        /// Building an XmlSerializer is costly, so one instance per type is kept and reused.
        /// </summary>
        private static Dictionary<Type, XmlSerializer> s_serializers = new Dictionary<Type, XmlSerializer>();

        /// <summary>
        /// Response is the envelope type that carries the header.
        /// </summary>
        private static readonly Type s_responseType = typeof(Response);

        private static readonly object s_locker = new object();

        #endregion

        #region Public Methods

        /// <summary>
        /// Get the XmlSerializer with the specific type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static XmlSerializer GetSerializer(Type type)
        {
            lock (s_locker)
            {
                // Looked up and added under the lock only, as a Dictionary may not be read while
                // another thread adds to it.
                if (!s_serializers.ContainsKey(type))
                    s_serializers.Add(type, new XmlSerializer(type));
                return s_serializers[type];
            }
        }

        /// <summary>
        /// Get the XmlSerializer of Response Type, that is with the header
        /// </summary>
        /// <returns></returns>
        public static XmlSerializer GetResponseSerializer()
        {
            return XmlSerializerCache.GetSerializer(s_responseType);
        }

        #endregion
    }
}
