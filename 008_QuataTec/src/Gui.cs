using System.Windows.Forms;

namespace QuataTec
{
    /// <summary>
    /// The main form: hosts the full panel of request rows that ServerTest builds, and logs out
    /// when it closes.
    /// </summary>
    public class Gui : Form
    {
        private ServerTest m_ServerTest = null;

        public Gui()
        {
            AutoScroll = true;
            m_ServerTest = new ServerTest(this);
            m_ServerTest.Initialize();
            m_ServerTest.CreateFullTest(Properties.Settings.Default.NucleusIP);
            m_ServerTest.LayoutTheControls(this);
            FormClosing += new FormClosingEventHandler(Gui_FormClosing);
        }

        private void Gui_FormClosing(object sender, FormClosingEventArgs e)
        {
            m_ServerTest.Terminate();
        }
    }
}
