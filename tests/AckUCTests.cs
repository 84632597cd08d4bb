/*
 * Checks that AckUC loads an acknowledgement PDF into its first child control for a known measure
 * code, and loads nothing otherwise.
 */
using BelmeNo.Views;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace MelbeVel.Tests
{
    public class AckUCTests
    {
        [Fact]
        public void AcknowledgementPdfLoadsIntoTheViewer()
        {
            Control viewer = new AckUC("CBP").Controls[0];

            // The text must come from exactly one child line reporting one page.
            Assert.StartsWith("PDF document: 1 page(s)", Assert.Single(viewer.Controls.Cast<Control>()).Text);
        }

        [Fact]
        public void UnknownMeasureLeavesTheViewerEmpty()
        {
            Control viewer = new AckUC("NO-SUCH-MEASURE").Controls[0];

            Assert.Empty(viewer.Controls);
        }
    }
}
