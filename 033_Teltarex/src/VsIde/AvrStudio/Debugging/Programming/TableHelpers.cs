/*
 * Builds WPF flow-document tables and renders them as aligned plain text. AddColumns, AddRow and
 * AddText fill a Table with auto-width columns, rows in the first row group and single-paragraph
 * cells. TableToText reads only that first group, sizes each column from its unspanned cells, then
 * renders each row, padding each cell to its width by its alignment.
 */
namespace Teltarex.VsIde.AvrStudio.Debugging.Programming
{
	using System;
	using System.Linq;
	using System.Windows;
	using System.Windows.Documents;

	public class TableHelpers
	{
		public static void AddColumns(Table table, int columns)
		{
			// Adds exactly columns entries; zero or a negative count adds none.
			while(columns-- > 0)
			{
				var column = new TableColumn()
				{
					Width = new GridLength(0, GridUnitType.Auto)
				};
				table.Columns.Add(column);
			}
		}

		public static TableRow AddRow(Table table, bool isHeader = false)
		{
			if(table.RowGroups.Count == 0)
			{
				table.RowGroups.Add(new TableRowGroup());
			}

			var row = new TableRow();
			// Rows always go into the first row group, the only one TableToText reads.
			table.RowGroups[0].Rows.Add(row);
			if(isHeader)
			{
				row.FontWeight = FontWeights.SemiBold;
			}
			return row;
		}

		public static void AddText(TableRow row, string text, int colspan = 1, TextAlignment alignment = TextAlignment.Center)
		{
			var tableCell = new TableCell(new Paragraph(new Run(text)))
			{
				ColumnSpan = colspan,
				TextAlignment = alignment
			};
			row.Cells.Add(tableCell);
		}

		public static string TableToText(Table table)
		{
			if (table.RowGroups.Count == 0)
				return string.Empty;

			var rows = table.RowGroups[0].Rows;
			// Cells past the declared columns get columns of their own.
			var numColumns = Math.Max(table.Columns.Count, rows.Select(row => row.Cells.Sum(cell => cell.ColumnSpan)).DefaultIfEmpty(0).Max());
			int[] columnWidths = new int[numColumns];
			foreach(var row in rows)
			{
				var colIndex = 0;
				foreach(var cell in row.Cells)
				{
					// Each column is as wide as its longest unspanned text plus two spaces of
					// padding. For example, "Name" needs a width of 6.
					var p = cell.Blocks.FirstBlock as Paragraph;
					if(cell.ColumnSpan == 1)
						columnWidths[colIndex] = Math.Max(columnWidths[colIndex], new TextRange(p.ContentStart, p.ContentEnd).Text.Length + 2);
					colIndex += cell.ColumnSpan;
				}
			}
			var formattedString = rows.Aggregate(string.Empty, (current, row) => current + TableRowToText(row, columnWidths));
			return formattedString;
		}

		private static string TableRowToText(TableRow row, int[] columnWidths)
		{
			var text = string.Empty;
			int columnIndex = 0;
			// columnIndex is shared across cells by ref, so a cell spanning two columns moves the
			// next cell two columns on.
			text = row.Cells.Aggregate(text, (current, cell) => current + TableCellToText(cell, columnWidths, ref columnIndex));

			// Padding after the last cells is trimmed before the newline.
			text = text.TrimEnd(new[] { ' ' }) + Environment.NewLine;
			return text;
		}

		private static string TableCellToText(TableCell cell, int[] columnWidths, ref int columnIndex)
		{
			var text = string.Empty;
			var paragraph = cell.Blocks.FirstBlock as Paragraph;
			if(paragraph == null)
				return string.Empty;

			var t = new TextRange(paragraph.ContentStart, paragraph.ContentEnd).Text;
			int width = 0;
			// A spanned cell gets its columns' summed widths, e.g. 6 + 8 = 14. Longer text is not
			// cut, as padding never shortens a string.
			for(int i = 0; i < cell.ColumnSpan; ++i)
			{
				width += columnWidths[columnIndex + i];
			}
			switch(cell.TextAlignment)
			{
				case TextAlignment.Left:
				case TextAlignment.Justify:
					text = t.PadRight(width);
					break;
				case TextAlignment.Right:
					text = t.PadLeft(width);
					break;
				case TextAlignment.Center:
					// Width 10 and "Name": PadLeft(7) adds three leading spaces, PadRight(10)
					// three trailing; an odd leftover puts the extra space on the right.
					text = t.PadLeft((width + t.Length) / 2).PadRight(width);
					break;
			}
			columnIndex += cell.ColumnSpan;
			return text;
		}
	}
}
