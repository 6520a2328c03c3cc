using System;
using System.IO;
using System.Linq;
using PdfSharp.Drawing;
using PdfSharp.Pdf.Content;
using PdfSharp.Pdf.Content.Objects;
using PdfSharp.Pdf.IO;
using Wellemex.App.Editor.Printing;
using Wellemex.App.Editor.Printing.Document.PDF;
using Wellemex.Wrappers.IO.PDF;
using Xunit;

namespace Wellemex.Tests.Printing
{
    /// <summary>
    /// PrintableDocumentPdf implements interfaces that name WPF's Color, which Mono cannot load; the
    /// pages it prints are filled, laid out and written by PdfPageContent, tested here.
    /// </summary>
    public class PdfPrintTests
    {
        [Fact]
        public void EachPageIsFilledDrawnAndWritten()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pdf");
            var content = new PdfPageContent();
            try
            {
                Assert.True(content.Write(new PrintSettings { Title = "Road 1", VerticalFactor = 2 }, 2, page =>
                {
                    var layer = new CanvasLayer();
                    layer.AddLine(0, 0, 40, 10);
                    layer.AddText(40, 0, "25.00%", TextVertexHorizontalAlignment.Left, TextVertexVerticalAlignment.Bottom, 0, null, 6, false);
                    layer.AddPolyline(new double[] { 0, 0, 10, 5, 20, 0 });
                    content.Layers.Add(new PdfPageContent.Layer { Canvas = layer, Color = XColors.White, LineWidth = 1, PointSize = 1 });
                    var section = content.DataGrid.AddSection("Page " + page);
                    section.AddScaleH("H");
                    section.AddScaleV("V");
                }, path));

                var pdf = PdfReader.Open(path, PdfDocumentOpenMode.Import);
                Assert.Equal(2, pdf.PageCount);
                Assert.Equal(842, pdf.Pages[1].Width.Point, 0);
                var ops = ContentReader.ReadContent(pdf.Pages[1]).OfType<COperator>().ToList();
                var texts = ops.Where(o => o.Name == "Tj").Select(o => ((CString)o.Operands[0]).Value).ToList();
                Assert.Equal(new[] { "Road 1", "Page 1", "H" }, texts.Take(3));
                Assert.Contains("25.00%", texts);
                // The white layer is drawn black on the white page: no white fill or stroke.
                Assert.DoesNotContain(ops, o => (o.Name == "rg" || o.Name == "RG") && o.Operands.All(x => (x is CInteger i ? i.Value : ((CReal)x).Value) == 1));
                // The line and the two segments of the polyline.
                Assert.Equal(3, ops.Count(o => o.Name == "l"));
                // The vertical scale is the horizontal one divided by the vertical factor.
                var h = double.Parse(texts[3].Substring(2));
                var v = double.Parse(texts[5].Substring(2));
                Assert.InRange(v, h / 2 - 0.5, h / 2 + 0.5);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void UnwritablePathGivesFalse()
        {
            Assert.False(new PdfPageContent().Write(new PrintSettings(), 1, page => { }, Path.Combine(Path.GetTempPath(), "no-such-folder", "x.pdf")));
        }
    }
}
