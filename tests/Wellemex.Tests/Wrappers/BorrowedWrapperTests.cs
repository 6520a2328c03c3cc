/*
 * Checks that a wrapper taken from a parent object can be disposed while the parent keeps the item
 * behind it. The wrappers are a dimension's text, a vertical alignment's node and a cross-section
 * document's profile. In each case the data is read again through the parent after the dispose and
 * must be unchanged. The parent is disposed last.
 */
using System.IO;
using Wellemex.Wrappers.Alignments;
using Wellemex.Wrappers.Formats;
using Xunit;

namespace Wellemex.Tests.Wrappers
{
    /// <summary>
    /// A wrapper taken from a collection points into it: disposing the wrapper leaves the item there.
    /// </summary>
    public class BorrowedWrapperTests
    {
        [Fact]
        public void DisposingADimensionTextKeepsTheDimensionsText()
        {
            var alignment = new Alignment();
            alignment.Add(new AlignmentVertex { Type = SEGMENT_TYPE.STRAIGHT_LINE, Length = 100 });
            // The second dimension of the list is used; its first text is expected to read "50".
            var dimension = alignment.Dimensions(0, 100, false, 50, 100)[1];

            dimension.Texts[0].Dispose();

            Assert.Equal("50", dimension.Texts[0].Text);
            dimension.Dispose();
            alignment.Dispose();
        }

        [Fact]
        public void DisposingANodeKeepsTheVerticalAlignmentsNode()
        {
            var vertical = new VerticalAlignment();
            vertical.AddNode(0, 10);
            vertical.AddNode(100, 12);
            vertical[0].Type = VERTICAL_AGREEMENT_SIMMETRY.kAsymmetric;

            vertical[0].Dispose();

            // Indexing again after the dispose still reaches the node, which keeps the asymmetric
            // type.
            Assert.Equal(VERTICAL_AGREEMENT_SIMMETRY.kAsymmetric, vertical[0].Type);
            vertical.Dispose();
        }

        [Fact]
        public void DisposingAProfileKeepsTheCrossSectionsProfile()
        {
            var path = Path.GetTempFileName();
            // One profile keyed 5 with two P lines, so Profile(5) is expected to report two
            // points.
            File.WriteAllText(path, "TRS\nK 5\nP 1 2 0\nP 3 4 0\n");
            var trs = new TrsDocument();
            Assert.True(trs.Load(path));

            // Only the returned profile wrapper is disposed; the document is read again below.
            trs.Profile(5).Dispose();

            Assert.Equal(2, trs.Profile(5).PointCount());
            trs.Dispose();
            File.Delete(path);
        }
    }
}
