using System.Drawing;

namespace QuataTec
{
    /// <summary>
    /// The logout row, always at the bottom of the panel: after the logout it calls its hook,
    /// which stops every poll and stream of the panel.
    /// </summary>
    public class LogoutRequestGuiControl : WebRequestGuiControl<LogoutRequest>
    {
        protected EndOfProcessHookDelegate m_delgLogoutHook = null;

        public LogoutRequestGuiControl(Point location, SessionContext context, EndOfProcessHookDelegate delgLogoutHook)
        {
            TLLocation = location;
            GlobalSessionContext = context;
            m_delgLogoutHook = delgLogoutHook;
            Initialize();
        }

        protected override void SendRequest()
        {
            base.SendRequest();
            if (m_delgLogoutHook != null)
                m_delgLogoutHook(this);
        }
    }
}
