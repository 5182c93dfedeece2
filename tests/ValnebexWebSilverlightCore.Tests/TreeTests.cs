/*
 * Drives the three navigation trees of a logged-in session. Each test wraps a domain item in a
 * tree node and fires an expand action through it. It then passes Plugin.Pump the child counts the
 * item should reach, and checks the types, names and ids of the children. All tests in the class
 * share one LoggedIn fixture.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Valnebex.Web.Silverlight.Core.Actions;
using Valnebex.Web.Silverlight.Core.Data;
using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;
using Valnebex.Web.Silverlight.Core.Interactivity;
using Xunit;

namespace ValnebexWebSilverlightCore.Tests
{
	public class TreeTests : IClassFixture<LoggedIn>
	{
		private readonly LoggedIn m_Session;

		public TreeTests(LoggedIn session)
		{
			m_Session = session;
			// This runs on every construction, and xUnit builds a new instance per test, so each
			// test starts with this session's main view model as current even if another test
			// replaced it.
			ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel = session.Main;
		}

		/// <summary>A tree node as the tree's item template builds it: a Grid header in a TreeViewItem,
		/// with the expand action on the Grid's left button.</summary>
		internal static TreeViewItem Click(object item, TriggerAction action)
		{
			var header = new Grid { DataContext = item };
			var node = new TreeViewItem { Header = header };
			// Header is set before the event is raised, so by the time the action runs the Grid
			// already sits inside the node that is returned.
			Plugin.Trigger(header, "MouseLeftButtonDown", action).RaiseMouseLeftButtonDown(new MouseButtonEventArgs());
			return node;
		}

		[Fact]
		public void LiveTree_ExpandingASite_LoadsItsDevices()
		{
			LiveSite site = m_Session.Main.LiveRoot[0].LiveTreeSites.First(s => s.Name == "Kollector_1");
			LiveSite transmitter = m_Session.Main.LiveRoot[0].LiveTreeSites.First(s => s.Name == "Transmitter_1");
			TreeViewItem node = Click(site, new ExpandCollapseLiveSiteAction());
			Assert.True(node.IsExpanded);
			// A second site expanded while the first one's devices are still coming loads its own too.
			Click(transmitter, new ExpandCollapseLiveSiteAction());
			// One Pump is given the final counts of both sites (3 devices for the first, 1 for the
			// second), so the second load may start before the first one ends.
			Plugin.Pump(() => site.Devices.Count == 3 && transmitter.Devices.Count == 1);
			Assert.IsType<LiveSimpleCamera>(site.Devices[0]);
			Assert.IsType<LivePtzCamera>(site.Devices[1]);
			Assert.IsType<LiveMicrophone>(site.Devices[2]);
			Assert.All(site.Devices, d => Assert.Equal("Kollector_1", d.SiteName));
		}

		[Fact]
		public void GroupsTree_ExpandingTheRootAndAGroup_LoadsGroupsAndTheirDevices()
		{
			var root = m_Session.Main.GroupsRoot[0];
			Click(root, new ExpandCollapseGroupsRootAction());
			// The group tree loads in two stages: the root's two groups must arrive before one of
			// them can be picked by name and expanded.
			Plugin.Pump(() => root.Groups.Count == 2);
			Assert.Equal("Cluster_1", root.Name);

			var outdoor = root.Groups.First(g => g.Name == "Outdoor");
			Click(outdoor, new ExpandCollapseGroupAction());
			Plugin.Pump(() => outdoor.Devices.Count == 2);
			// Names are compared in order, and each carries its site before the device name.
			Assert.Equal(new[] { "Kollector_1 - Parking", "Transmitter_1 - Gate" }, outdoor.Devices.Select(d => d.Name));
		}

		[Fact]
		public void PlaybackTree_ExpandingTheRoot_LoadsThePlaybackSites()
		{
			var root = m_Session.Main.PlaybackRoot[0];
			Click(root, new ExpandCollapsePlaybackRootAction());
			Plugin.Pump(() => root.PlaybackSites.Count == 1);
			Assert.Equal("Kollector_1", root.PlaybackSites[0].Name);
			Assert.Equal(1UL, root.PlaybackSites[0].ID);
		}
	}
}
