namespace Valnebex.Web.Silverlight.Core.Services
{
    #region using ...
    using System;
    using Valnebex.Web.Silverlight.Core.Services.ServiceModel;
    #endregion using ...

    /// <summary>
    /// Provides the event data for the RequestFailed event
    /// </summary>
    public sealed class RequestFailedEventArgs : EventArgs
    {
        #region ctor ...
        /// <summary>
        /// Default constructor
        /// </summary>
        public RequestFailedEventArgs()
        {
        }

        /// <summary>
        /// Constructor with parameters
        /// </summary>
        /// <param name="result">error type</param>
        /// <param name="description">error description</param>
        /// <param name="code">error code</param>
        public RequestFailedEventArgs(int result, string description, int code)
        {
            // Values are stored as given with no range check, so Result may hold a number outside
            // the ErrorType enumeration and Description may be null.
            this.Result = result;
            this.Description = description;
            this.Code = code;
        }
        #endregion ctor ...

        #region public properties ...
        /// <summary>
        /// Description of the error
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Error code
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// Type of the error
        /// With a value from Valnebex.Web.Silverlight.Core.Services.ServiceModel.ErrorType enumeration
        /// </summary>
        public int Result { get; set; }
        #endregion public properties ...

        #region Operator ...
        /// <summary>
        /// Create an instance of the class inicialized with features of Header class
        /// </summary>
        public static RequestFailedEventArgs Create(Header header)
        {
            // The header's Context value becomes the Code property, while Result and Description
            // carry over unchanged. A null header throws NullReferenceException before any
            // instance is created.
            return new RequestFailedEventArgs(header.Result, header.Description, header.Context);
        }
        #endregion ...
    }
}
