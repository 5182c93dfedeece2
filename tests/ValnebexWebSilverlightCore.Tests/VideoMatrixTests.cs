/*
 * Checks the video matrix's item handling, and checks the XAML views against the core assembly.
 * VideoMatrixTests runs matching and removal with a Plugin, and checks tile placement and resizing
 * on a bare VideoMatrix. VideoMatrixViewsTests finds the source tree by walking up from the test
 * output folder. It parses Templates.xaml and generic.xaml with LINQ to XML rather than loading
 * them as controls. Through reflection it checks that the template keys, element names, binding
 * paths, element types and attributes used on one side exist on the other.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Valnebex.Web.Silverlight.Core.AppModel;
using Valnebex.Web.Silverlight.Core.Controls;
using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;
using Valnebex.Web.Silverlight.Core.DomainModel.Playback;
using Valnebex.Web.Silverlight.Core.Presentation;
using Xunit;

namespace ValnebexWebSilverlightCore.Tests
{
    public class VideoMatrixTests
    {
        [Fact]
        public void MatchingItemsByUriOrBySiteAndNameOfTheSameKind()
        {
            // The using block disposes the plugin even when an assertion fails partway.
            using (var plugin = new Plugin(18180))
            {
                VideoViews.OpenSession(plugin);
                var matrix = VideoViews.MatrixInPage(plugin, 4);
                var live = new LivePtzCamera { Name = "Parking", Uri = "Kollector_1$Ptz$2", SiteName = "Kollector_1", DisplayFullName = true };
                var playback = new PlaybackCamera { Name = "Parking", Uri = "Kollector_1$Ptz$2", SiteName = "Kollector_1", AssistantName = "Kollector_1" };
                // A live and a playback item share one Uri, so each lookup below must tell them
                // apart by kind. A LiveSimpleCamera probe still finds the LivePtzCamera, so the
                // live or playback kind counts, not the exact class.
                matrix.AddItem(live);
                matrix.AddItem(playback);

                Assert.Same(live, matrix.FindMatchingItem(new LiveSimpleCamera { Uri = "Kollector_1$Ptz$2" }));
                Assert.Same(playback, matrix.FindMatchingItem(new PlaybackCamera { Uri = "Kollector_1$Ptz$2" }));
                // By site and name: the name without the site prefix that DisplayFullName shows.
                Assert.Same(live, matrix.FindMatchingItem(new LiveSimpleCamera { SiteName = "Kollector_1", Name = "Parking" }));
                // Same name under another site gives no match.
                Assert.Null(matrix.FindMatchingItem(new LiveSimpleCamera { SiteName = "Transmitter_1", Name = "Parking" }));
                // A Uri that differs gives no match, and this probe has no site or name to fall
                // back on.
                Assert.Null(matrix.FindMatchingItem(new LiveSimpleCamera { Uri = "Kollector_1$Camera$1" }));
                // Matching by site and name left DisplayFullName on the stored item as it was.
                Assert.True(live.DisplayFullName);

                // Removal goes by matching too: a fresh probe holding only the Uri removes the
                // playback item and leaves the live one.
                matrix.RemoveItem(new PlaybackCamera { Uri = "Kollector_1$Ptz$2" });
                Assert.False(matrix.IsItemActive(playback));
                Assert.True(matrix.IsItemActive(live));
                matrix.RemoveAllItems();
                // Pump is given the condition that the server holds no streams once every item is
                // gone.
                Plugin.Pump(() => plugin.Server.Streams.IsEmpty);
            }
        }

        [Fact]
        public void PlacementInTheCurrentTileTheFirstFreeOneOrTheGivenOne()
        {
            // No Plugin here: placement and size are checked on the control alone.
            var matrix = new VideoMatrix { Size = 4 };
            object a = new PlaybackDeviceWaitingForTimeSelection(), b = new PlaybackDeviceWaitingForTimeSelection(), c = new PlaybackDeviceWaitingForTimeSelection();

            // Tile indexes are 0-based, so 2 is the third tile, as the next asserts confirm.
            matrix.SetCurrentRectangle(2);
            matrix.AddItem(a);
            Assert.Same(a, VideoViews.TileOf(matrix, a).Content);
            Assert.Equal(2, matrix.Children.IndexOf(VideoViews.TileOf(matrix, a)));
            // The current tile is taken: the first free one, which becomes current.
            matrix.AddItem(b);
            // Tile 0 is chosen as the first free one, since tile 2 holds a.
            Assert.Equal(0, matrix.Children.IndexOf(VideoViews.TileOf(matrix, b)));
            Assert.Same(b, matrix.SelectedItem);
            // A given tile (0-based) replaces what it shows.
            matrix.AddItem(c, 0);
            // b sat in tile 0, so c replaces it and b is no longer active.
            Assert.False(matrix.IsItemActive(b));
            Assert.Same(c, matrix.SelectedItem);
            // Out of range: nothing changes.
            matrix.SetCurrentRectangle(16);
            matrix.AddItem(b, -1);
            Assert.Same(c, matrix.SelectedItem);
            Assert.False(matrix.IsItemActive(b));

            // A smaller size keeps the items of the tiles it hides; the previous size is kept for the way back.
            matrix.Size = 1;
            Assert.Equal(4, matrix.PreviousSize);
            Assert.True(matrix.IsItemActive(a));
            Assert.True(VideoViews.TileOf(matrix, a).IsSuspended);
            Assert.False(VideoViews.TileOf(matrix, c).IsSuspended);
        }
    }

    /// <summary>The views (Silverlight XAML, not loaded here) against the code they bind to.</summary>
    public class VideoMatrixViewsTests
    {
        /// <summary>
        /// All reflection lookups below search only this assembly, found through a type it holds.
        /// </summary>
        private static readonly Assembly Core = typeof(MainViewModel).Assembly;

        private static XDocument Load(string relativePath)
        {
            DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // If no ancestor holds the source folder, dir.Parent becomes null past the file system
            // root and the loop ends with a NullReferenceException.
            while (!Directory.Exists(Path.Combine(dir.FullName, "006_ValnebexWebSilverlightCore")))
                dir = dir.Parent;
            return XDocument.Load(Path.Combine(dir.FullName, "006_ValnebexWebSilverlightCore", "src", relativePath));
        }

        /// <summary>
        /// The XAML language namespace, under which the x:Key and x:Name attributes read below
        /// live.
        /// </summary>
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        [Fact]
        public void TheRootViewShowsTheCurrentViewModel()
        {
            var model = Valnebex.Web.Silverlight.Core.Data.ApplicationDataManager.Instance.ApplicationModel;
            // Replacing the model afterwards must change what the root view shows with no further
            // call, so the view follows the model rather than a value taken at construction.
            model.CurrentMasterViewModel = new LoginViewModel();
            var root = new Valnebex.Web.Silverlight.Core.Views.RootView();
            var content = (System.Windows.Controls.ContentControl)root.Content;
            Assert.Same(model.CurrentMasterViewModel, content.Content);

            var next = new LoginViewModel();
            model.CurrentMasterViewModel = next;
            Assert.Same(next, content.Content);
        }

        [Fact]
        public void EveryKeyNameAndStateTheCodeLooksUpIsThere()
        {
            XDocument templates = Load("Views/Templates.xaml");
            XDocument generic = Load("Themes/generic.xaml");
            // Only top-level resources of Templates.xaml count as keys, and elements without x:Key
            // are dropped rather than adding null.
            var keys = new HashSet<string>(templates.Root.Elements().Select(e => (string)e.Attribute(X + "Key")).Where(k => k != null));

            // The templates that the view models and devices name.
            foreach (Type type in Core.GetTypes())
            {
                // inherit is false: only attributes declared on each type itself are read, so a
                // template named on a base type is checked once, on that base.
                foreach (DataTemplateAttribute attribute in type.GetCustomAttributes(typeof(DataTemplateAttribute), false))
                    Assert.Contains(attribute.TemplateName, keys);
                foreach (ControllerDataTemplateAttribute attribute in type.GetCustomAttributes(typeof(ControllerDataTemplateAttribute), false))
                    Assert.Contains(attribute.TemplateName, keys);
            }
            // The converters' keys.
            foreach (string key in new[] { "LiveTreePtzCameraControlTemplate", "LiveTreeCameraControlTemplate", "LiveTreeMicrophoneControlTemplate",
                "H264VideoPresenterControlTemplate", "JpegVideoPresenterControlTemplate", "EmptyVideoPresenterControlTemplate" })
                Assert.Contains(key, keys);

            // Names and states, where the code looks for them.
            Func<XElement, string, IEnumerable<string>> names = (root, attribute) => root.Descendants().Select(e => (string)e.Attribute(X + attribute)).Where(n => n != null);
            // Single throws if the key is missing or repeated, so each of these templates must
            // appear exactly once at the top level.
            XElement main = templates.Root.Elements().Single(e => (string)e.Attribute(X + "Key") == "MainViewTemplate");
            XElement small = templates.Root.Elements().Single(e => (string)e.Attribute(X + "Key") == "SmallMainViewTemplate");
            Assert.Contains("_videoMatrix", names(main, "Name"));
            Assert.Contains("_videoMatrix", names(small, "Name"));
            Assert.Contains("alarmsToggle", names(main, "Name"));
            // _menuBar must be named inside a VideoController element of the main template, not
            // just anywhere in it.
            Assert.Contains("_menuBar", main.Descendants().Where(e => e.Name.LocalName == "VideoController").SelectMany(e => names(e, "Name")));
            // The first argument is the superset: every listed state or part must appear as an
            // x:Name at some depth of Templates.xaml.
            Assert.Subset(new HashSet<string>(names(templates.Root, "Name")), new HashSet<string> { "Highlighted", "MenuClosed", "MenuOpenInBack", "MenuOpenInFront",
                "Spinning", "Normal", "_panTiltPanel", "_presetsListBox", "_panSpeedSlider" });
            // Styles are found by their TargetType text, so the c: prefix must be written exactly
            // as here.
            XElement tile = generic.Root.Elements().Single(e => (string)e.Attribute("TargetType") == "c:VideoMatrixItem");
            Assert.Subset(new HashSet<string>(names(tile, "Name")), new HashSet<string> { "Normal", "Selected" });
            XElement listBox = generic.Root.Elements().Single(e => (string)e.Attribute("TargetType") == "c:VideoListBox");
            Assert.Contains("ItemsPresenter", names(listBox, "Name"));
        }

        [Fact]
        public void TheViewsBindToTheViewModelsAndUseTheActionsByTheirNames()
        {
            XDocument templates = Load("Views/Templates.xaml");
            var viewModels = new Dictionary<string, Type>
            {
                { "LoginViewTemplate", typeof(LoginViewModel) },
                { "MainViewTemplate", typeof(MainViewModel) },
                { "SmallMainViewTemplate", typeof(SmallMainViewModel) },
                { "LiveVideoTemplate", typeof(LivePtzCamera) },
                { "PlaybackVideoTemplate", typeof(PlaybackCamera) },
                { "PlaybackGroupVideoTemplate", typeof(PlaybackGroup) },
                { "PlaybackTimeSelectionDataTemplate", typeof(PlaybackDeviceWaitingForTimeSelection) },
            };
            // Matches an attribute that is one whole Binding markup extension and captures its
            // first word as the path. For example, "{Binding Name, Mode=TwoWay}" gives Name, and a
            // dotted A.B gives only A.
            var binding = new Regex(@"^\{Binding\s+([A-Za-z]+)[^}]*\}$");
            foreach (var pair in viewModels)
            {
                // Each listed key must occur once among the top-level resources.
                XElement template = templates.Root.Elements().Single(e => (string)e.Attribute(X + "Key") == pair.Key);
                // The bindings of the template itself, not those of the templates nested in it.
                foreach (XAttribute attribute in template.Descendants().Where(e => !e.Ancestors().Any(a => a != template && IsTemplate(a)) && !IsTemplate(e)).Attributes())
                {
                    Match match = binding.Match(attribute.Value);
                    // Bindings to a named element, a relative source or an explicit Source do not
                    // resolve against the template's view model, so they are skipped.
                    if (!match.Success || attribute.Value.Contains("ElementName") || attribute.Value.Contains("RelativeSource") || attribute.Value.Contains("Source="))
                        continue;
                    // The failure message names the template and the whole binding text.
                    Assert.True(pair.Value.GetProperty(match.Groups[1].Value) != null, pair.Key + ": " + attribute.Value);
                }
            }

            // Every element of the library's namespaces is one of its types, and its attributes are its properties.
            foreach (XElement element in templates.Root.Descendants().Concat(Load("Themes/generic.xaml").Root.Descendants()))
            {
                string ns = element.Name.NamespaceName;
                // Property-element tags hold a dot and are not types, so they are skipped along
                // with everything outside the library's namespaces.
                if (!ns.StartsWith("clr-namespace:Valnebex.Web.Silverlight.Core") || element.Name.LocalName.Contains("."))
                    continue;
                // For example, namespace
                // "clr-namespace:Valnebex.Web.Silverlight.Core.Controls;assembly=…" with element
                // VideoMatrix gives Valnebex.Web.Silverlight.Core.Controls.VideoMatrix.
                string typeName = ns.Substring("clr-namespace:".Length).Split(';')[0] + "." + element.Name.LocalName;
                Type type = Core.GetType(typeName);
                Assert.True(type != null, typeName);
                // Only unprefixed, undotted attributes are checked, so x:Name, x:Key and attached
                // properties such as Grid.Row are left out.
                foreach (XAttribute attribute in element.Attributes().Where(a => a.Name.Namespace == XNamespace.None && !a.Name.LocalName.Contains(".")))
                    Assert.True(type.GetProperty(attribute.Name.LocalName) != null, typeName + "." + attribute.Name.LocalName);
            }
        }

        /// <summary>
        /// Used twice by the binding walk: to skip such an element itself, and to skip every
        /// element below one nested in the template being checked.
        /// </summary>
        private static bool IsTemplate(XElement element)
        {
            // Templates, and the columns of a grid, which bind to its rows.
            return element.Name.LocalName.EndsWith("Template") || element.Name.LocalName.EndsWith(".Columns");
        }
    }
}
