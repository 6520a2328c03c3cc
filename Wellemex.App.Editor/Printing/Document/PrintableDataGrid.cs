/*
 * Holds the tabular data that goes on a printout as titled sections of rows. The grid owns its
 * sections and each section owns its rows, and both collections are exposed read-only, so content
 * is added only through AddSection and the section's Add methods. A row is either a user
 * label/value pair or a horizontal or vertical scale row that carries only a label.
 */
using System;
using System.Collections.Generic;

namespace Wellemex.App.Editor.Printing.Document {

    public class PrintableDataGridRow {
        /// <summary>
        /// UserData rows come only from the public constructor; ScaleH and ScaleV rows come only
        /// from the internal constructor, which the section's AddScaleH and AddScaleV use.
        /// </summary>
        internal enum RowType {
            UserData,
            ScaleH,
            ScaleV
        }

        // *******************************************************

        internal RowType Type { get; }

        public string Label { get; }
        public string Value { get; }

        // *******************************************************

        public PrintableDataGridRow(string label, string value) {
            Type = RowType.UserData;
            Label = label;
            Value = value;
        }

        /// <summary>
        /// Scale rows never set Value, so it stays null for them.
        /// </summary>
        internal PrintableDataGridRow(RowType type, string label) {
            Type = type;
            Label = label;
        }

        // *******************************************************

    }

    public class PrintableDataGridSection {

        // *******************************************************

        public string Title { get; }

        private readonly List<PrintableDataGridRow> _rows;

        /// <summary>
        /// This returns the live list typed as read-only, so a reference taken earlier still shows
        /// rows added later.
        /// </summary>
        public IReadOnlyCollection<PrintableDataGridRow> Rows => _rows;

        // *******************************************************

        public PrintableDataGridSection(string title, params PrintableDataGridRow[] rows) {
            Title = title;
            // Copying the params array into a new list keeps later additions from touching the
            // caller's array; calling with no rows gives an empty list.
            _rows = new List<PrintableDataGridRow>(rows);
        }

        public void AddRow(string label, string value) {
            _rows.Add(new PrintableDataGridRow(label, value));
        }

        public void AddScaleH(string label) {
            _rows.Add(new PrintableDataGridRow(PrintableDataGridRow.RowType.ScaleH, label));

        }

        public void AddScaleV(string label) {
            _rows.Add(new PrintableDataGridRow(PrintableDataGridRow.RowType.ScaleV, label));
        }

        // *******************************************************

    }

    public class PrintableDataGrid {

        // *******************************************************

        private readonly List<PrintableDataGridSection> _sections;

        public IReadOnlyCollection<PrintableDataGridSection> Sections => _sections;

        // *******************************************************

        public PrintableDataGrid(params PrintableDataGridSection[] sections) {
            // Sections passed here are copied into a new list, so the grid does not share the
            // caller's array.
            _sections = new List<PrintableDataGridSection>(sections);
        }

        /// <summary>
        /// Internal only: removes every section, leaving the grid empty for reuse.
        /// </summary>
        internal void Clear() {
            _sections.Clear();
        }

        /// <summary>
        /// Titles are not checked, so duplicate titles give separate sections; the new section is
        /// returned so the caller can add rows to it.
        /// </summary>
        public PrintableDataGridSection AddSection(string title) {
            PrintableDataGridSection section = new PrintableDataGridSection(title);
            _sections.Add(section);
            return section;
        }

        // *******************************************************

    }

}
