/*
 * Error header fields Result, Description and Context; RequestFailedEventArgs.Create copies them
 * into its Result, Description and Code.
 */
using System.Xml.Serialization;
using QuataTec.Services.ServiceModel;

namespace QuataTec.Services.ServiceModel
{
    public class Header
    {
        public int Result
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        public int Context
        {
            get;
            set;
        }
    }
}
