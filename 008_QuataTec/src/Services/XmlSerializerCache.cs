using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using QuataTec.Services.ServiceModel;

namespace QuataTec.Services
{
    /// <summary>
    /// Keeps one XmlSerializer per type so repeated parses do not build a new serializer each time.
    /// </summary>
    public static class XmlSerializerCache
    {
        private static Dictionary<Type, XmlSerializer> s_serializers = new Dictionary<Type, XmlSerializer>() ;
        private static Type s_responseType = typeof( Response );
        private static object s_locker = new object();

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

        public static XmlSerializer GetResponseSerializer()
        {
            // Shortcut for the serializer of the general Response type.
            return GetSerializer( s_responseType );
        }
    }
}
