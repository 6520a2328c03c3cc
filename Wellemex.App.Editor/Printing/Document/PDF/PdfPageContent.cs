/*
 * Gathers one page's layers, highlighted coordinates, footer lines and data grid, and draws them
 * onto a PDFsharp page. Write drives the pages: for each index it clears the shared lists, lets
 * the caller fill them and calls Draw, so nothing carries from one page to the next. Draw cuts the
 * printable area in a fixed order: the title comes off the top, the footer rows off the bottom and
 * a grid column off the right. All layer geometry and highlighted coordinates are fitted into what
 * remains through one Fit, and the grid uses that same Fit for its scale rows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using Wellemex.Wrappers.IO.PDF;
using XPdfDocument = PdfSharp.Pdf.PdfDocument;
using XPdfPage = PdfSharp.Pdf.PdfPage;

namespace Wellemex.App.Editor.Printing.Document.PDF {

	/// <summary>
	/// What the data providers put on one page of a PDF print, and its drawing with PDFsharp: the
	/// title at the top, the footer lines at the bottom, the data grid in a column on the right and
	/// the layers fitted into the rest, keeping the vertical factor. Holds no WPF type, so
	/// <see cref="PrintableDocumentPdf"/> converts colours before they reach it.
	/// </summary>
	internal class PdfPageContent {

		/// <summary>
		/// A layer's vector content with its pen colour, its line width in points and its point
		/// diameter; Clear disposes Canvas, so the content owns it once it is added.
		/// </summary>
		internal class Layer {
			internal CanvasLayer Canvas;
			internal XColor Color;
			internal double LineWidth;
			internal double PointSize;
		}

		/// <summary>
		/// Sizes in points: the font sizes of the title and of other text, the height of a footer
		/// or grid row, and the gap between blocks.
		/// </summary>
		private const double TitleSize = 14, TextSize = 8, RowHeight = 12, Gap = 6;

		// *******************************************************

		internal PrintableDataGrid DataGrid { get; } = new PrintableDataGrid();
		internal List<Layer> Layers { get; } = new List<Layer>();
		/// <summary>
		/// Each entry is an x value, drawn as a vertical line when IsVertical is true, or a y
		/// value, drawn as a horizontal line, both in drawing units.
		/// </summary>
		internal List<(bool IsVertical, double Coord)> HighlightedCoords { get; } = new List<(bool, double)>();
		internal List<(string Text, XColor Color)> Footer { get; } = new List<(string, XColor)>();

		static PdfPageContent() {
			// A resolver that is already set stays in place; this one is installed only when none
			// is set.
			if (GlobalFontSettings.FontResolver == null)
				GlobalFontSettings.FontResolver = new PdfFontResolver();
		}

		// *******************************************************

		internal void Clear() {
			// The canvases are disposed before the list is emptied, so none is dropped while still
			// live.
			foreach (Layer layer in Layers)
				layer.Canvas.Dispose();
			Layers.Clear();
			HighlightedCoords.Clear();
			Footer.Clear();
			DataGrid.Clear();
		}

		/// <summary>
		/// For each page: clears the content, lets <paramref name="fillPage"/> fill it and draws it on
		/// a new PDF page; then writes the file. False when anything fails, the file included.
		/// </summary>
		internal bool Write(PrintSettings settings, int pageCount, Action<int> fillPage, string path) {
			// Any exception from fillPage, from drawing or from saving ends in false, and the file
			// may be left unwritten.
			try {
				using (XPdfDocument pdf = new XPdfDocument()) {
					pdf.Info.Title = settings.Title ?? string.Empty;
					for (int page = 0; page < pageCount; page++) {
						Clear();
						fillPage(page);
						Draw(pdf.AddPage(), settings);
					}
					pdf.Save(path);
				}
				return true;
			}
			catch (Exception) {
				return false;
			}
			finally {
				// Runs on success and on failure alike, so the last page's canvases are disposed
				// either way.
				Clear();
			}
		}

		internal void Draw(XPdfPage page, PrintSettings settings) {
			// The size is in points, and landscape swaps the sides: A4 is about 595 by 842 points
			// and becomes 842 by 595.
			XSize size = PageSizeConverter.ToSize(PaperSize(settings.PaperSize));
			page.Width = XUnit.FromPoint(settings.Landscape ? size.Height : size.Width);
			page.Height = XUnit.FromPoint(settings.Landscape ? size.Width : size.Height);
			// One centimetre is about 28.35 points, so a 1 cm margin leaves roughly 538 by 785
			// points on portrait A4.
			double margin = XUnit.FromCentimeter(settings.PaperMarginInCm).Point;
			XRect area = new XRect(margin, margin, page.Width.Point - 2 * margin, page.Height.Point - 2 * margin);

			using (XGraphics gfx = XGraphics.FromPdfPage(page)) {
				if (!string.IsNullOrEmpty(settings.Title)) {
					gfx.DrawString(settings.Title, Font(null, TitleSize, true), XBrushes.Black, new XRect(area.X, area.Y, area.Width, TitleSize), XStringFormats.TopLeft);
					area = new XRect(area.X, area.Y + TitleSize + Gap, area.Width, area.Height - TitleSize - Gap);
				}
				// Runs from the last entry to the first, and each entry takes the row just cut off
				// the bottom, so the last entry sits lowest and Footer[0] sits highest.
				for (int i = Footer.Count - 1; i >= 0; i--) {
					area.Height -= RowHeight;
					gfx.DrawString(Footer[i].Text, Font(null, TextSize, false), new XSolidBrush(Footer[i].Color), new XRect(area.X, area.Bottom, area.Width, RowHeight), XStringFormats.CenterLeft);
				}
				XRect gridArea = XRect.Empty;
				if (DataGrid.Sections.Count > 0) {
					// The grid takes 30% of the width, capped at 200 points: 500 points wide gives
					// 150, and 800 gives 200. The drawing area also loses the gap.
					double width = Math.Min(area.Width * 0.3, 200);
					gridArea = new XRect(area.Right - width, area.Y, width, area.Height);
					area.Width -= width + Gap;
				}
				// The frame is drawn before the area is shrunk by the gap, so the drawing never
				// touches its border.
				gfx.DrawRectangle(new XPen(XColors.Black, 0.5), area);
				area.Inflate(-Gap, -Gap);

				// Built after every cut is made and before the grid is drawn, because the grid's
				// scale rows read its Scale.
				Fit fit = new Fit(this, area, settings.VerticalFactor);
				if (!gridArea.IsEmpty)
					DrawDataGrid(gfx, gridArea, fit);
				DrawHighlightedCoords(gfx, area, fit);
				foreach (Layer layer in Layers)
					DrawLayer(gfx, layer, fit);
			}
		}

		// *******************************************************

		private void DrawDataGrid(XGraphics gfx, XRect area, Fit fit) {
			XPen pen = new XPen(XColors.Black, 0.5);
			XFont bold = Font(null, TextSize, true), regular = Font(null, TextSize, false);
			double y = area.Y;
			foreach (PrintableDataGridSection section in DataGrid.Sections) {
				// Rows that do not fit are dropped; once a section header has no room, the rest of
				// the grid is left out.
				if (y + RowHeight > area.Bottom)
					break;
				XRect header = new XRect(area.X, y, area.Width, RowHeight);
				gfx.DrawRectangle(pen, XBrushes.LightGray, header);
				gfx.DrawString(section.Title ?? string.Empty, bold, XBrushes.Black, Inset(header), XStringFormats.CenterLeft);
				y += RowHeight;
				foreach (PrintableDataGridRow row in section.Rows) {
					if (y + RowHeight > area.Bottom)
						break;
					XRect cell = new XRect(area.X, y, area.Width, RowHeight);
					gfx.DrawRectangle(pen, cell);
					gfx.DrawString(row.Label ?? string.Empty, regular, XBrushes.Black, Inset(cell), XStringFormats.CenterLeft);
					gfx.DrawString(RowValue(row, fit) ?? string.Empty, regular, XBrushes.Black, Inset(cell), XStringFormats.CenterRight);
					y += RowHeight;
				}
				y += Gap;
			}
		}

		/// <summary>
		/// Scale rows show the drawing's scale on paper, taking drawing units as metres: "1:500"
		/// when 500 m of the drawing take one metre of paper; the vertical scale divides by the
		/// vertical factor.
		/// </summary>
		private static string RowValue(PrintableDataGridRow row, Fit fit) {
			switch (row.Type) {
				case PrintableDataGridRow.RowType.ScaleH:
					// 72 / 0.0254 is the number of points in a metre, about 2834.6; with Scale
					// 5.669 points per unit this gives 500, which prints as "1:500".
					return "1:" + (72 / 0.0254 / fit.Scale).ToString("0", CultureInfo.InvariantCulture);
				case PrintableDataGridRow.RowType.ScaleV:
					// The vertical factor enlarges the vertical scale: with Scale 5.669 and a
					// factor of 10 the row prints "1:50".
					return "1:" + (72 / 0.0254 / (fit.Scale * fit.VerticalFactor)).ToString("0", CultureInfo.InvariantCulture);
				default:
					return row.Value;
			}
		}

		private void DrawHighlightedCoords(XGraphics gfx, XRect area, Fit fit) {
			XPen pen = new XPen(XColors.Red, 0.5) { DashStyle = XDashStyle.Dash };
			XFont font = Font(null, TextSize, false);
			foreach ((bool isVertical, double coord) in HighlightedCoords) {
				// Printed with three decimals in the invariant culture, so 12.5 prints as "12.500"
				// whatever the system culture.
				string label = coord.ToString("F3", CultureInfo.InvariantCulture);
				if (isVertical) {
					double x = fit.ToPage(coord, 0).X;
					gfx.DrawLine(pen, x, area.Top, x, area.Bottom);
					gfx.DrawString(label, font, XBrushes.Red, new XPoint(x + 2, area.Top), XStringFormats.TopLeft);
				}
				else {
					double y = fit.ToPage(0, coord).Y;
					gfx.DrawLine(pen, area.Left, y, area.Right, y);
					gfx.DrawString(label, font, XBrushes.Red, new XPoint(area.Left, y - 2), XStringFormats.BottomLeft);
				}
			}
		}

		private static void DrawLayer(XGraphics gfx, Layer layer, Fit fit) {
			// On paper a white layer prints black; other colours stay.
			XColor color = layer.Color.R == 255 && layer.Color.G == 255 && layer.Color.B == 255 ? XColors.Black : layer.Color;
			XPen pen = new XPen(color, layer.LineWidth) { LineCap = XLineCap.Round, LineJoin = XLineJoin.Round };
			XSolidBrush brush = new XSolidBrush(color);
			foreach (double[] line in layer.Canvas.Lines)
				gfx.DrawLine(pen, fit.ToPage(line[0], line[1]), fit.ToPage(line[2], line[3]));
			foreach (double[] xy in layer.Canvas.Polylines)
				if (xy.Length >= 4)
					gfx.DrawLines(pen, fit.ToPage(xy));
			foreach (double[] xy in layer.Canvas.Polygons)
				if (xy.Length >= 6)
					gfx.DrawPolygon(pen, brush, fit.ToPage(xy), XFillMode.Winding);
			foreach (CanvasLayerPoint point in layer.Canvas.Points) {
				XPoint p = fit.ToPage(point.X, point.Y);
				// A point's own colour overrides the layer's brush.
				XBrush pointBrush = point.Color.HasValue ? new XSolidBrush(ToXColor(point.Color.Value)) : brush;
				gfx.DrawEllipse(pointBrush, p.X - layer.PointSize / 2, p.Y - layer.PointSize / 2, layer.PointSize, layer.PointSize);
			}
			foreach (CanvasLayerText text in layer.Canvas.Texts) {
				// Metric sizes are in drawing units and are turned into points by the scale: size
				// 2 at Scale 5 gives 10 points. Other sizes are used as points unchanged.
				XFont font = Font(text.FontPath, text.FontIsMetric ? text.FontSize * fit.Scale : text.FontSize, false);
				XPoint p = fit.ToPage(text.X, text.Y);
				// The angle is taken in the drawing's axes, as the data providers compute it from a
				// segment, and follows the drawing onto the page (y turned down, vertical factor).
				double angle = Math.Atan2(-Math.Sin(text.RotationCW) * fit.VerticalFactor, Math.Cos(text.RotationCW)) * 180 / Math.PI;
				// Saving and restoring the state keeps this rotation from reaching the next text.
				XGraphicsState state = gfx.Save();
				gfx.RotateAtTransform(angle, p);
				gfx.DrawString(text.Text, font, brush, p, Format(text.HorizontalAlignment, text.VerticalAlignment));
				gfx.Restore(state);
			}
		}

		// *******************************************************
		// STATIC METHODS

		private static XFont Font(string fontPath, double size, bool bold) {
			// Without a font path the default family is used, which PdfFontResolver maps to its
			// built-in faces.
			return new XFont(fontPath ?? PdfFontResolver.DefaultFamily, size, bold ? XFontStyleEx.Bold : XFontStyleEx.Regular);
		}

		private static XRect Inset(XRect cell) {
			// Keeps 2 points clear on each side, so cell text does not touch the cell's lines.
			return new XRect(cell.X + 2, cell.Y, cell.Width - 4, cell.Height);
		}

		private static XStringFormat Format(TextVertexHorizontalAlignment horizontal, TextVertexVerticalAlignment vertical) {
			// Any value other than Left or Right, or Top or Bottom, falls back to centred.
			return new XStringFormat {
				Alignment = horizontal == TextVertexHorizontalAlignment.Left ? XStringAlignment.Near : horizontal == TextVertexHorizontalAlignment.Right ? XStringAlignment.Far : XStringAlignment.Center,
				LineAlignment = vertical == TextVertexVerticalAlignment.Top ? XLineAlignment.Near : vertical == TextVertexVerticalAlignment.Bottom ? XLineAlignment.Far : XLineAlignment.Center,
			};
		}

		internal static XColor ToXColor(Color color) {
			// The channels here run from 0 to 1 and are scaled to bytes with rounding: 0.5 gives
			// 127.5, which rounds to 128.
			return XColor.FromArgb((int)Math.Round(color.A * 255), (int)Math.Round(color.R * 255), (int)Math.Round(color.G * 255), (int)Math.Round(color.B * 255));
		}

		private static PageSize PaperSize(PaperSizes paper) {
			switch (paper) {
				case PaperSizes.A0: return PageSize.A0;
				case PaperSizes.A1: return PageSize.A1;
				case PaperSizes.A2: return PageSize.A2;
				case PaperSizes.A3: return PageSize.A3;
				// Any size other than A0 to A3 prints on A4.
				default: return PageSize.A4;
			}
		}

		// *******************************************************

		/// <summary>
		/// The drawing's extents fitted into an area of the page: one scale for both axes, the
		/// vertical one multiplied by the vertical factor, y turned up, centred.
		/// </summary>
		private class Fit {

			/// <summary>
			/// Scale is page points per drawing unit on both axes; the y axis is multiplied by
			/// VerticalFactor as well.
			/// </summary>
			internal readonly double Scale, VerticalFactor;
			private readonly double _minX, _minY, _left, _bottom;

			internal Fit(PdfPageContent content, XRect area, double verticalFactor) {
				VerticalFactor = verticalFactor;
				// Text counts only by its anchor point, so the extent of its glyphs can run past
				// the area.
				List<double> xs = new List<double>(), ys = new List<double>();
				foreach (Layer layer in content.Layers) {
					CanvasLayer c = layer.Canvas;
					foreach (double[] xy in c.Lines.Concat(c.Polylines).Concat(c.Polygons))
						for (int i = 0; i + 1 < xy.Length; i += 2) {
							xs.Add(xy[i]); ys.Add(xy[i + 1]);
						}
					foreach (CanvasLayerPoint p in c.Points) {
						xs.Add(p.X); ys.Add(p.Y);
					}
					foreach (CanvasLayerText t in c.Texts) {
						xs.Add(t.X); ys.Add(t.Y);
					}
				}
				foreach ((bool isVertical, double coord) in content.HighlightedCoords)
					(isVertical ? xs : ys).Add(coord);
				_minX = xs.Count > 0 ? xs.Min() : 0;
				_minY = ys.Count > 0 ? ys.Min() : 0;
				double width = xs.Count > 0 ? xs.Max() - _minX : 0;
				// The height is stretched by the factor before fitting, so a drawing that is
				// stretched vertically still fits.
				double height = (ys.Count > 0 ? ys.Max() - _minY : 0) * verticalFactor;
				// A drawing 100 by 50 units in an area 400 by 300 points gets min(4, 6) = 4. When
				// only one axis has extent, that axis alone sets the scale; when neither has, the
				// scale is 1.
				if (width > 0 && height > 0)
					Scale = Math.Min(area.Width / width, area.Height / height);
				else if (width > 0)
					Scale = area.Width / width;
				else if (height > 0)
					Scale = area.Height / height;
				else
					Scale = 1;
				// The spare room is split evenly: in that example the width fills the whole area,
				// and the 200-point height leaves 50 points below and 50 above.
				_left = area.X + (area.Width - width * Scale) / 2;
				_bottom = area.Bottom - (area.Height - height * Scale) / 2;
			}

			internal XPoint ToPage(double x, double y) {
				// Page y grows downward, so _minY lands on _bottom and larger y values rise up the
				// page.
				return new XPoint(_left + (x - _minX) * Scale, _bottom - (y - _minY) * Scale * VerticalFactor);
			}

			internal XPoint[] ToPage(double[] xy) {
				// An odd trailing value is dropped.
				XPoint[] points = new XPoint[xy.Length / 2];
				for (int i = 0; i < points.Length; i++)
					points[i] = ToPage(xy[2 * i], xy[2 * i + 1]);
				return points;
			}

		}

	}

}
