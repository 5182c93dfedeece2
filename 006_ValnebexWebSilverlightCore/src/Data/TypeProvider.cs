using System;
using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;
namespace Valnebex.Web.Silverlight.Core.Data
{
    /// <summary>
    /// This class expose internal type to be able to expose data
    /// from xml declaritive in the markup
    /// </summary>
    public sealed class TypeProvider
    {
        #region Public Properties

        /// <summary>
        /// Exposes the LiveSite type to markup, which cannot name a type directly.
        /// </summary>
        public Type LiveSite { get { return typeof(LiveSite); } }

        #endregion Public Properties
    }
}
