using System.Drawing;
using System.Windows.Forms;

namespace QuataTec
{
    /// <summary>
    /// A row of the test panel: the control of one request. ServerTest places it at TLLocation,
    /// hands it the default parameters and the session context, then calls Initialize.
    /// </summary>
    public abstract class AbstractWebRequestGuiControl : Control
    {
        protected string[]       m_Params         = null;
        protected SessionContext m_SessionContext = null;

        /// <summary>
        /// Top-left corner of the row on the form.
        /// </summary>
        public Point TLLocation
        {
            get { return Location; }
            set { Location = value; }
        }

        /// <summary>
        /// The parameter values the row starts with.
        /// </summary>
        public string[] Params
        {
            get { return m_Params; }
            set { m_Params = value; }
        }

        public SessionContext GlobalSessionContext
        {
            get { return m_SessionContext; }
            set { m_SessionContext = value; }
        }

        /// <summary>
        /// Creates the row's controls and sizes the row.
        /// </summary>
        public abstract void Initialize();

        /// <summary>
        /// Stops the row's poll or stream, if one runs; with bWait, returns once it has ended.
        /// </summary>
        public abstract void StopActivity(bool bWait);
    }
}
