/*
 * Checks two string-completion classes against the same four names, and a page manager that
 * switches panels by name. In the first test the tree completion must return one path equal to the
 * prefix, and the finder must return the full names that start with it. The finder ignores case
 * until CaseSensitive is set. The second test adds two panels, activates both in turn, then checks
 * visibility, the selected control and the two change events.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using CalbeNia.Controls.Pages;
using CalbeNia.Extra.Algorithms.StringCompletion;
using Xunit;

namespace CalbeNia.Controls.Tests
{
    public class PagesAndCompletionTests
    {
        private static readonly string[] Names = { "Status", "Options", "Technical", "Technical EWS" };

        [Fact]
        public void TreeAndFinderCompletionRecogniseTheSamePrefixes()
        {
            var finder = new FinderStringCompletion { Values = Names };
            var tree = new TreeStringCompletion { Values = Names };

            foreach (var prefix in new[] { "Sta", "Tech", "O" })
            {
                // For each prefix the tree must give exactly one path, the prefix itself, and
                // every finder match must start with that path.
                string path = Assert.Single(tree.Complete(prefix));
                Assert.Equal(prefix, path);
                Assert.NotEmpty(finder.Complete(prefix));
                Assert.All(finder.Complete(prefix), v => Assert.StartsWith(path, v));
            }
            // Lower-case "tech" still matches both Technical names, in list order, so the finder
            // ignores case by default; the same prefix matches nothing once CaseSensitive is true.
            Assert.Equal(new[] { "Technical", "Technical EWS" }, finder.Complete("tech"));
            Assert.Empty(finder.Complete("Zulu"));
            finder.CaseSensitive = true;
            Assert.Empty(finder.Complete("tech"));
        }

        [Fact]
        public void PageManagerActivatesAPageByName()
        {
            var manager = new PageManager();
            var status = new Panel();
            var options = new Panel();
            manager.SelectableControls.Add("Status", status);
            manager.SelectableControls.Add("Options", options);
            var changes = new List<PagePanelPageChangedEventArgs>();
            manager.SelectedViewChanged += (s, e) => changes.Add(e);

            manager.ActivatePage("Status");
            manager.ActivatePage("Options");

            Assert.False(status.Visible);
            Assert.Same(options, manager.SelectedControl.Control);
            Assert.Equal(2, changes.Count);
            // The first event came from activating Status, so the second carries Status as the old
            // page and Options as the new one.
            Assert.Equal("Status", changes[1].OldPage.Name);
            Assert.Equal("Options", changes[1].NewPage.Name);
            Assert.Equal(1, manager.SelectableControls.IndexOf(manager.SelectableControls["Options"]));
            Assert.Throws<KeyNotFoundException>(() => manager.ActivatePage("Missing"));
        }
    }
}
