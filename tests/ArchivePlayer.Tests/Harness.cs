/*
 * Sets up the archive player for tests. Open installs a WinForms synchronization context,
 * initializes and logs in the recorder, connects to its own site, activates its single archive
 * database and collects each transmitter's devices into Devices. With bWithArea, it also hosts a
 * CapVideoArea in a shown form whose events feed LastTime, Limits, Layout and Stopped. Replies are
 * asynchronous, so Await and Pump run this thread's message loop until a callback has run or a
 * timeout fails the test. Field and Mouse reach private state and protected handlers by
 * reflection, and Dispose terminates the area before freeing the form and the recorder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ArchivePlayer;
using ValnebexDotNet;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ArchivePlayer.Tests
{
    /// <summary>Records the video area's busy calls the way CapWindowBase keeps them.</summary>
    internal class WaitRecorder : IWaitAnimation
    {
        public bool Busy;
        /// <summary>
        /// A start while already busy returns false and changes nothing, so there is no nesting
        /// count: one stop ends the busy state however many starts came before.
        /// </summary>
        public bool StartWaitAnimation() { if (Busy) return false; Busy = true; return true; }
        public bool StopWaitAnimation() { if (!Busy) return false; Busy = false; return true; }
    }

    /// <summary>
    /// The recorder logged in and the archive's devices listed, as CapMain and CapDevicesList do it (the WPF part
    /// doesn't run here), and a CapVideoArea in a shown form, as CapMain hosts it. Replies come through this
    /// thread's WinForms message loop, pumped by Pump.
    /// </summary>
    internal sealed class Archive : IDisposable
    {
        public CvnRecorder2 Recorder;
        /// <summary>
        /// Filled in Open with one entry for each device of each transmitter of the archive
        /// database, with the transmitter kept as SiteAddress.
        /// </summary>
        public List<CapDeviceInfo> Devices = new List<CapDeviceInfo>();
        /// <summary>
        /// Copied from the activated archive database in Open; Add passes all four unchanged to
        /// AddPlaybackDevice.
        /// </summary>
        public IPAddress SiteIp;
        public MqsSiteType SiteType;
        public MqsSiteID SiteId;
        public MqsDBInformation DbInfo;
        public Form Form;
        public CapVideoArea Area;
        public WaitRecorder Wait = new WaitRecorder();
        /// <summary>
        /// Set only by the area's event handlers wired in Open. Stopped is never cleared here, so a
        /// test resets it before waiting for a second stop.
        /// </summary>
        public DateTime LastTime;
        public TimePair Limits;
        public List<CapDeviceInfo> Layout;
        public bool Stopped;

        public static readonly DateTime T0 = new DateTime(2026, 1, 5, 10, 0, 0);

        /// <summary>
        /// Every setup step is asserted. With bWithArea false, Form and Area stay null and Dispose
        /// only disposes the recorder.
        /// </summary>
        public static Archive Open(bool bWithArea = true)
        {
            // Gives this thread a WinForms context before any request, so replies delivered
            // through it run in Pump's DoEvents calls.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            Environment.SetEnvironmentVariable("VALNEBEX_DATA", Path.Combine(dir, "archive-data.xml"));
            // CapVideoArea reads its logos from ..\resources, relative to the working folder (the exe's bin).
            while (!Directory.Exists(Path.Combine(dir, "001_ArchivePlayer")))
                dir = Path.GetDirectoryName(dir);
            Environment.CurrentDirectory = Path.Combine(dir, "001_ArchivePlayer", "src");

            Archive a = new Archive();
            a.Recorder = new CvnRecorder2(true);
            // Await asserts that each request was accepted and pumps until its reply arrives;
            // login is requested only after the initialize reply is in.
            Assert.Equal(MqsResult.E_NoError, Await<MqsResult>(cb => a.Recorder.RequestInitialize(cb)));
            Assert.Equal(MqsResult.Success, Await<DataReply<MqsAuthorizationInfo>>(cb => a.Recorder.RequestLogin("admin", "admin123", cb)).Result);

            MqsMySiteInfo site = a.Recorder.GetMySiteInfo();
            CvnSite cvnSite = new CvnSite(a.Recorder, true);
            Assert.Equal(MqsResult.MqsResultSuccess, Await<MqsResult>(cb => cvnSite.RequestConnect(site.siteType, site.siteID, site.ipAddress, cb)));
            MqsDBInformation[] dbs = null;
            // List requests take a plain callback instead of a ReplyCbk, so they are awaited by
            // pumping until the callback has set the array.
            Assert.True(cvnSite.RequestGetListOfDbs((r, list) => dbs = list));
            Pump(() => dbs != null);
            CvnDatabase database = new CvnDatabase(a.Recorder, true);
            // Single throws unless exactly one listed database has isArchive set; that one is
            // activated.
            database.SetDatabaseParameters(new DatabaseDescriptor(new MqsSiteAddress(site.siteType, site.siteID), dbs.Single(d => d.isArchive)));
            Assert.Equal(MqsResult.MqsResultSuccess, Await<MqsResult>(cb => database.RequestActivate(cb)));
            SiteIdentity[] txs = null;
            Assert.True(database.RequestGetListOfDbTxs((r, list) => txs = list));
            Pump(() => txs != null);
            // Each transmitter's device list is awaited in turn; a reply carrying a null array
            // would leave Pump waiting until its timeout.
            foreach (SiteIdentity tx in txs)
            {
                DeviceIdentity[] devices = null;
                Assert.True(database.RequestGetListOfDbDevices(tx.siteType, tx.siteID, 0, (r, c, list) => devices = list));
                Pump(() => devices != null);
                foreach (DeviceIdentity device in devices)
                    a.Devices.Add(new CapDeviceInfo { DeviceAddress = device, SiteAddress = tx });
            }
            a.SiteIp = database.AssistantSiteIP;
            a.SiteType = database.AssistantSiteType;
            a.SiteId = database.AssistantSiteID;
            a.DbInfo = database.DbInformation;

            if (bWithArea)
            {
                a.Form = new Form();
                a.Form.ClientSize = new Size(808, 608);
                a.Area = new CapVideoArea(a.Recorder, a.Wait, null);
                a.Area.Dock = DockStyle.Fill;
                a.Area.PlaybackTimeChanged += t => a.LastTime = t;
                a.Area.PlaybackLimitsChanged += l => a.Limits = l;
                a.Area.PlaybackLayoutChanged += d => a.Layout = d;
                a.Area.PlaybacksStopped += () => a.Stopped = true;
                a.Form.Controls.Add(a.Area);
                a.Form.Show();
                Application.DoEvents();
            }
            return a;
        }

        public CapDeviceInfo Device(string name)
        {
            return Devices.Single(d => d.DeviceAddress.name == name);
        }

        /// <summary>Adds a device as CapDevicesList does when its box is checked, and waits for the queue.</summary>
        public void Add(string name)
        {
            // Asserts the immediate result, then waits for the area's busy flag to clear, which
            // the tests treat as the end of the add.
            Assert.Equal(MqsResult.Success, Area.AddPlaybackDevice(Device(name), SiteIp, SiteType, SiteId, DbInfo));
            Idle();
        }

        public void Idle()
        {
            Pump(() => !Wait.Busy);
        }

        public IPlaybackController Controller
        {
            get { return Area; }
        }

        public List<CapVideoWindow> Windows
        {
            get { return Area.Controls.OfType<CapVideoWindow>().OrderBy(w => w.Rectangle).ToList(); }
        }

        public CvnPlaybackGroup Group
        {
            get { return (CvnPlaybackGroup)Field(Area, "m_PlaybackGroup"); }
        }

        /// <summary>
        /// Checks the condition before each pass, so one already true returns without pumping;
        /// otherwise it runs DoEvents, sleeps 2 ms, and fails once nTimeoutMs has passed.
        /// </summary>
        public static void Pump(Func<bool> condition, int nTimeoutMs = 10000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.ElapsedMilliseconds < nTimeoutMs, "timed out waiting");
                Application.DoEvents();
                Thread.Sleep(2);
            }
        }

        /// <summary>
        /// bDone, not reply, marks completion, since a reply may equal default(T); the request's
        /// own return value must be true.
        /// </summary>
        public static T Await<T>(Func<ReplyCbk<T>, bool> request)
        {
            T reply = default(T);
            bool bDone = false;
            Assert.True(request(r => { reply = r; bDone = true; }));
            Pump(() => bDone);
            return reply;
        }

        /// <summary>
        /// Walks up the base types because GetField with NonPublic doesn't return private fields
        /// declared on a base class.
        /// </summary>
        public static object Field(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null)
                    return f.GetValue(o);
            }
            throw new MissingFieldException(o.GetType().Name, name);
        }

        /// <summary>Raises a protected mouse handler of a control, as a user's mouse does.</summary>
        public static void Mouse(Control control, string handler, MouseButtons button, Point location, int delta = 0)
        {
            // The click count is 2 only for OnMouseDoubleClick and 1 otherwise; delta carries a
            // wheel amount.
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { new MouseEventArgs(button, handler == "OnMouseDoubleClick" ? 2 : 1, location.X, location.Y, delta) });
        }

        // What a video window shows: its caption, the names of its icons, its time stamp and its bookmark images.
        public static string Caption(CapVideoWindow w) { return ((Label)Field(w, "m_lblCaption")).Text; }
        public static object IconsOf(CapVideoWindow w) { return Field(w, "m_IconsController"); }
        public static List<string> Icons(CapVideoWindow w)
        {
            return ((IEnumerable)Field(IconsOf(w), "m_DisplayedImages")).Cast<object>().Select(i => (string)Field(i, "sImageName")).ToList();
        }
        public static string TimeStamp(CapVideoWindow w) { return ((Label)Field(IconsOf(w), "m_lblTimeStamp")).Text; }
        public static int PositionalImages(CapVideoWindow w) { return ((ICollection)Field(IconsOf(w), "m_PositionalImages")).Count; }

        public void Dispose()
        {
            if (Area != null)
            {
                bool bDone = false;
                // Terminate is requested only when the area isn't already terminating, and waited
                // for only when the request returned MQS_RESULT_OK; otherwise the form is disposed
                // at once.
                if (!(bool)Field(Area, "m_bTerminating") && Area.RequestTerminate(r => bDone = true) == MqsResult.MQS_RESULT_OK)
                    Pump(() => bDone);
                Form.Dispose();
            }
            Recorder.Dispose();
        }
    }
}
