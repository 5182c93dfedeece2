using System;
using QuataTec.Services.ServiceModel;

namespace QuataTec.Services
{
	/// <summary>
	/// Manages the data passed to when the request failed.
	/// </summary>
	public sealed class RequestFailedEventArgs : EventArgs
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public RequestFailedEventArgs()
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="result">
		/// Result of the execution.
		/// </param>
		/// <param name="description">
		/// Description of the event.
		/// </param>
		/// <param name="code">
		/// The context number.
		/// </param>
		public RequestFailedEventArgs(int result, string description, int code)
		{
			// Result and Description mirror the reply header. Code carries the header's Context
			// value.
			Result = result;
			Description = description;
            Code = code;
		}

		/// <summary>
		/// Result of the execution.
		/// </summary>
		public int Result
		{
            get;
            set;
		}

        /// <summary>
        /// Description of the event.
        /// </summary>
        public string Description
        {
            get;
            set;
        }

        /// <summary>
        /// Result code.
        /// </summary>
        public int Code
        {
            get;
            set;
        }

		/// <summary>
		/// Factory method.
		/// </summary>
		/// <param name="header">
		/// Header with the information of the error in the request.
		/// </param>
		/// <returns>
		/// An instance of this class.
		/// </returns>
		public static RequestFailedEventArgs Create(Header header)
		{
			// The header must be non-null. Its Context becomes the event's Code.
			return new RequestFailedEventArgs( header.Result, header.Description, header.Context );
		}
	}
}
