/*
 * Carries a result code, a description and a context value as plain read-write properties with no
 * checks, so any int or string, null included, is stored and returned unchanged.
 */
namespace Valnebex.Web.Silverlight.Core.Services.ServiceModel {
    public class Header {
        /// <summary>
        /// Unset fields read as 0, 0 and null.
        /// </summary>
        int result;
        string description;
        int context;
        public int Result {
            get {
                return result;
            }
            set {
                result=value;
            }
        }
        public string Description {
            get {
                return description;
            }
            set {
                description=value;
            }
        }
        public int Context {
            get {
                return context;
            }
            set {
                context=value;
            }
        }
    }
}
