/*
 * A DataGridView that sorts by the cellData kept in each cell's Tag. Each cell's level and kind
 * decide how two cells compare, and cells without that data compare by their raw values. A
 * sortable header cycles None → Descending → Ascending → None. The last step re-sorts by a
 * "REORDER" column and shows the rows whose Tag is 2 or more, which the first two steps hide. The
 * Sort override works out the order through OnSortCompare and applies it with RowComparer. Added
 * rows are also recorded in the order they arrive.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Collections;

namespace ZENTEFEN.WIN
{
	public class ZENTEFENDataGridView : DataGridView
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public ZENTEFENDataGridView()
		{
			InitializeComponent();
		}
		
		protected override void OnColumnAdded(DataGridViewColumnEventArgs e)
		{
			
			base.OnColumnAdded(e);
		}
		/// <summary>
		/// Keeps the rows in the order they were inserted.
		/// </summary>
		List<DataGridViewRow> lstOrigRow = new List<DataGridViewRow>();
		/// <summary>
		/// Appends the added rows in index order. For example, RowIndex 3 with RowCount 2 appends
		/// rows 3 and 4.
		/// </summary>
		protected override void OnRowsAdded(DataGridViewRowsAddedEventArgs e)
		{
			for (int i = e.RowIndex; i < e.RowIndex + e.RowCount; i++)
			{
				lstOrigRow.Add(Rows[i]);
			}
			base.OnRowsAdded(e);
		}
		protected override void OnRowsRemoved(DataGridViewRowsRemovedEventArgs e)
		{
			// The rows are gathered first because removing them from lstOrigRow inside the foreach
			// over it would throw.
			List<DataGridViewRow> lstToRemove = new List<DataGridViewRow>();
			foreach (DataGridViewRow r in lstOrigRow)
			{
				// The removed rows are those the grid has let go of, wherever a sort has moved them.
				if (r.DataGridView != this) lstToRemove.Add(r);
			}
			foreach (DataGridViewRow r in lstToRemove)
			{
				lstOrigRow.Remove(r);
			}
			base.OnRowsRemoved(e);
		}
		protected override void OnSortCompare(DataGridViewSortCompareEventArgs e)
		{
			// Both Tags are cast to cellData, so a Tag of another type throws
			// InvalidCastException. A null Tag falls back to comparing the raw values.
			cellData cd1 = (cellData)Rows[e.RowIndex1].Cells[e.Column.Index].Tag;
			cellData cd2 = (cellData)Rows[e.RowIndex2].Cells[e.Column.Index].Tag;

			if (cd1 == null || cd2 == null)
			{
				OnSortCompare_OLD(e);
				return;
			}
			else if (cd1.Livello == 0)
			{
				// Level-0 cells compare only with other level-0 cells. A level-0 cell against a
				// cell of another level reports 0, so such pairs keep no set order between them.
				if (cd2.Livello == 0)
				{
					confronta_celle(e, cd1, cd2);
				}
				else
				{
					e.SortResult = 0;
				}
			}
			else if (cd2.Livello == 0)
			{
				e.SortResult = 0;
			}
			else
			{
				confronta_celle(e, cd1, cd2);
			}
			// Handled tells the grid to use SortResult instead of its own comparison.
			e.Handled = true;
			base.OnSortCompare(e);
		}
		/// <summary>
		/// Mono's column sort never calls OnSortCompare, so the order is worked out here through
		/// it, as the grid does on .NET, and applied with RowComparer. The new row stays last.
		/// </summary>
		public override void Sort(DataGridViewColumn dataGridViewColumn, ListSortDirection direction)
		{
			List<DataGridViewRow> righe = new List<DataGridViewRow>();
			foreach (DataGridViewRow r in Rows)
				if (!r.IsNewRow) righe.Add(r);
			// verso flips the comparer's result for descending order. For example, a SortResult of
			// -1 becomes 1.
			int verso = direction == ListSortDirection.Ascending ? 1 : -1;
			righe.Sort(delegate(DataGridViewRow r1, DataGridViewRow r2)
			{
				// The rows' Index values go in as RowIndex1 and RowIndex2 because OnSortCompare
				// reads the Tags through Rows at those indexes.
				DataGridViewSortCompareEventArgs e = new DataGridViewSortCompareEventArgs(dataGridViewColumn,
					r1.Cells[dataGridViewColumn.Index].Value, r2.Cells[dataGridViewColumn.Index].Value, r1.Index, r2.Index);
				OnSortCompare(e);
				return e.SortResult * verso;
			});
			if (NewRowIndex >= 0) righe.Add(Rows[NewRowIndex]);
			Sort(new RowComparer(righe));
		}
		/// <summary>
		/// Only cd1.Tipo chooses the branch, so both cells are handled as that kind.
		/// </summary>
		private static void confronta_celle(DataGridViewSortCompareEventArgs e, cellData cd1, cellData cd2)
		{
			switch (cd1.Tipo)
			{
				case 'c':
				case 'x':
					DateTime dt1;
					DateTime dt2;
					// Dates in dd/MM/yy form, e.g. 05/03/24 before 12/01/25, are compared as dates
					// only when both parse; otherwise the text is compared, an empty cell as "".
					if (Convert.ToString(e.CellValue1).Contains("/") &&
						Convert.ToString(e.CellValue2).Contains("/") &&
						DateTime.TryParseExact(e.CellValue1.ToString().Trim(), "dd/MM/yy", null, System.Globalization.DateTimeStyles.None, out dt1) &&
						DateTime.TryParseExact(e.CellValue2.ToString().Trim(), "dd/MM/yy", null, System.Globalization.DateTimeStyles.None, out dt2))
					{
						e.SortResult = dt1.CompareTo(dt2);
					}
					else
					{
						e.SortResult = String.Compare(Convert.ToString(e.CellValue1), Convert.ToString(e.CellValue2));
					}
					break;
				case '%':
				case 'f':
				case 'i':
					// Numeric kinds compare the stored valore_f, not the shown text, so 9 sorts
					// before 10.
					e.SortResult = cd1.valore_f.CompareTo(cd2.valore_f);
					break;
				case 'g':
				case 't':
					// Both values must be Bitmaps. If either image or Tag is null, SortResult is
					// left unchanged.
					Bitmap img1 = (Bitmap)e.CellValue1;
					Bitmap img2 = (Bitmap)e.CellValue2;
					if (img1 != null && img2 != null && img1.Tag != null && img2.Tag != null)
					{
						e.SortResult = string.Compare(img1.Tag.ToString(), img2.Tag.ToString());
					}
					break;
				default:
					// Any other kind compares the text with String.Compare, which follows the
					// current culture.
					e.SortResult = String.Compare(Convert.ToString(e.CellValue1), Convert.ToString(e.CellValue2));
					break;
			}
		}
		/// <summary>
		/// Bitmaps compare by their Tag text. Other values compare as floats after dropping "%", so
		/// "9%" and "12%" become 9 and 12 and 9 comes first. Values that do not parse compare as
		/// text. If either value is null, SortResult stays as it came in.
		/// </summary>
		protected void OnSortCompare_OLD(DataGridViewSortCompareEventArgs e)
		{
			if (e.CellValue1 != null && e.CellValue2 != null)
			{
				// The type of CellValue1 alone decides the branch for both values.
				if (e.CellValue1.GetType() == typeof(Bitmap))
				{
					Bitmap img1 = (Bitmap)e.CellValue1;
					Bitmap img2 = (Bitmap)e.CellValue2;
					if (img1.Tag != null && img2.Tag != null)
					{
						e.SortResult = String.Compare(img1.Tag.ToString(), img2.Tag.ToString());
					}
				}
				else
				{
					float val1;
					float val2;
					if (float.TryParse(e.CellValue1.ToString().Replace("%", ""), out val1) && float.TryParse(e.CellValue2.ToString().Replace("%", ""), out val2))
					{
						e.SortResult = val1.CompareTo(val2);
					}
					else
					{
						e.SortResult = String.Compare(e.CellValue1.ToString(), e.CellValue2.ToString());
					}
				}
			}
			e.Handled = true;
			base.OnSortCompare(e);
		}
		#region Menu Contestuali
		/// <summary>
		/// Permette di settare la GridView da codice simulando il click su un pulsante di Sort
		/// </summary>
		/// <param name="e">I parametri dell'evento Click</param>
		public void ordina_per(DataGridViewCellMouseEventArgs e)
		{
			OnColumnHeaderMouseClick(e);
		}
		protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
		{
			// A click on a column that is not sortable does nothing, and the base handler is not
			// called.
			if (Columns[e.ColumnIndex].SortMode != DataGridViewColumnSortMode.NotSortable)
			{
				foreach (DataGridViewColumn c in Columns)
				{
					if (c.Index != e.ColumnIndex)
					{
						c.HeaderCell.SortGlyphDirection = SortOrder.None;
					}
				}
				// Automatic mode becomes Programmatic so the grid does not sort on its own and
				// only the Sort calls below set the order.
				if (Columns[e.ColumnIndex].SortMode == DataGridViewColumnSortMode.Automatic)
				{
					Columns[e.ColumnIndex].SortMode = DataGridViewColumnSortMode.Programmatic;
				}
				switch (Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection)
				{
					case SortOrder.Ascending:
						Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection = SortOrder.None;
						// The search starts at the clicked column and takes the first header named
						// "REORDER". Without one, the last column is used: with 5 columns and no
						// REORDER header, the rows sort by column 4.
						int SortByXReorder = Columns.Count - 1;
						for (int i = e.ColumnIndex; i < Columns.Count; i++)
						{
							if (Columns[i].HeaderText == "REORDER")
							{
								SortByXReorder = i;
								// Setting i to Count ends the loop after the first match.
								i = Columns.Count;
							}
						}
						// Rows of level 2 or more are shown again before sorting back by REORDER.
						// The other two steps hide them after their sort.
						visualizza_righe_secondo_livello();
						Sort(Columns[SortByXReorder], ListSortDirection.Ascending);
						break;
					case SortOrder.Descending:
						Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection = SortOrder.Ascending;
						Sort(Columns[e.ColumnIndex], ListSortDirection.Ascending);
						nascondi_righe_secondo_livello();
						break;
					case SortOrder.None:
						Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection = SortOrder.Descending;
						Sort(Columns[e.ColumnIndex], ListSortDirection.Descending);
						nascondi_righe_secondo_livello();
						break;
				}
				base.OnColumnHeaderMouseClick(e);
			}
		}
		private void visualizza_righe_secondo_livello()
		{
			foreach (DataGridViewRow r in Rows)
			{
				// The cast assumes an int Tag, so any other non-null Tag throws.
				if (r.Tag != null && (int)r.Tag >= 2)
				{
					r.Visible = true;
				}
			}
		}
		private void nascondi_righe_secondo_livello()
		{
			foreach (DataGridViewRow r in Rows)
			{
				if (r.Tag != null && (int)r.Tag >= 2)
				{
					r.Visible = false;
				}
			}
		}
		#endregion
		protected override void OnCellMouseDown(DataGridViewCellMouseEventArgs e)
		{
			// A click on the top-left corner cell (-1, -1) is dropped here, so the base handler
			// never sees it.
			if (e.RowIndex == -1 && e.ColumnIndex == -1)
				return;
			base.OnCellMouseDown(e);
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#endregion
	}
	/// <summary>
	/// Orders rows by their last position in the given list. A row not in the list gets -1 and so
	/// sorts before every listed row.
	/// </summary>
	public class RowComparer : IComparer
	{
		List<DataGridViewRow> lstRow;
		public RowComparer(List<DataGridViewRow> lstRow)
		{
			this.lstRow = lstRow;
		}

		#region IComparer Members

		public int Compare(object x, object y)
		{
			int xIndex = lstRow.LastIndexOf((DataGridViewRow)x);
			int yIndex = lstRow.LastIndexOf((DataGridViewRow)y);

			return xIndex.CompareTo(yIndex);
		}

		#endregion
	}
}
