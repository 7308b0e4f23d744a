/*
 * Tests the sorting of ZENTEFENDataGridView on a shown form. Riga tags each typed cell with a
 * cellData that holds the level, the column's type char and the cell's digits as valore_f. It also
 * fills a last REORDER column with the 1-based insertion order. Clic sends a header click straight
 * to ordina_per, and Ordine reads a column top to bottom, adding h to hidden rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZENTEFEN;
using ZENTEFEN.WIN;

public class GridTests : IDisposable
{
	Form form = new Form();
	ZENTEFENDataGridView grid = new ZENTEFENDataGridView { AllowUserToAddRows = false };

	public GridTests()
	{
		form.Controls.Add(grid);
		form.Show();
	}

	public void Dispose()
	{
		form.Dispose();
	}

	void Riga(int? tagRiga, int livello, params object[] valori)
	{
		int i = grid.Rows.Add(valori.Concat(new object[] { grid.Rows.Count + 1 }).ToArray());
		grid.Rows[i].Tag = tagRiga;
		for (int c = 0; c < valori.Length; c++)
		{
			char tipo = (char)grid.Columns[c].Tag;
			if (tipo != 0)
			{
				cellData cd = new cellData(livello, tipo);
				float f;
				// Only digits count: "n10" gives 10 and "05/03/25" gives 50325; a cell with no
				// digits leaves valore_f unset.
				if (float.TryParse(new string(valori[c].ToString().Where(char.IsDigit).ToArray()), out f)) cd.valore_f = f;
				grid.Rows[i].Cells[c].Tag = cd;
			}
		}
	}

	// Una colonna per tipo di cellData (0: nessun cellData), nel Tag della colonna; in fondo REORDER.
	void Tipi(params char[] tipi)
	{
		foreach (char t in tipi)
			grid.Columns[grid.Columns.Add("c" + grid.Columns.Count, "Valore")].Tag = t;
		grid.Columns.Add("r", "REORDER");
	}

	string Ordine(int colonna)
	{
		return string.Join(",", grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[colonna].Value + (r.Visible ? "" : "h")));
	}

	void Clic(int colonna)
	{
		grid.ordina_per(new DataGridViewCellMouseEventArgs(colonna, -1, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)));
	}

	[Fact]
	public void ClicSullIntestazione_Discendente_Ascendente_PoiOrdineDiREORDER()
	{
		Tipi('i');
		Riga(1, 1, "n5");
		Riga(null, 1, "n10");
		Riga(2, 1, "n7");
		Riga(1, 1, "n1");

		Clic(0);
		// Clicks cycle through descending, ascending and then back to REORDER order; the row
		// tagged 2 is hidden while sorted and shown again on the third click.
		Assert.Equal("n10,n7h,n5,n1", Ordine(0));
		Assert.Equal(SortOrder.Descending, grid.Columns[0].HeaderCell.SortGlyphDirection);
		Clic(0);
		Assert.Equal("n1,n5,n7h,n10", Ordine(0));
		Clic(0);
		Assert.Equal("n5,n10,n7,n1", Ordine(0));
		Assert.Equal(SortOrder.None, grid.Columns[0].HeaderCell.SortGlyphDirection);
	}

	[Fact]
	public void Confronto_DateDdMMyyECellaVuota_TestoENumeriSenzaCellData()
	{
		Tipi('c', (char)0);
		Riga(null, 1, "05/03/25", "9%");
		Riga(null, 1, "12/01/24", "10%");
		Riga(null, 1, "", "1%");
		grid.Rows[2].Cells[0].Value = null;
		Riga(null, 1, "28/02/24", "2%");

		Clic(0);
		// Dates compare as dd/MM/yy and not by their digits, which would put 280224 first; the
		// null cell goes last.
		Assert.Equal("05/03/25,28/02/24,12/01/24,", Ordine(0));
		Clic(1);
		// Without cellData the numbers still count: as plain text, 9% would come before 10%.
		Assert.Equal("10%,9%,2%,1%", Ordine(1));
	}

	[Fact]
	public void Livello0_NonSiOrdinaControGliAltriLivelli()
	{
		Tipi('i');
		Riga(null, 0, "n1");
		Riga(null, 1, "n100");

		// The level 0 row stays first even though n1 is below n100 in a descending sort.
		Clic(0);
		Assert.Equal("n1,n100", Ordine(0));
	}

	[Fact]
	public void RowComparer_OrdinaLeRigheSecondoLaLista()
	{
		Tipi((char)0);
		Riga(null, 1, "a");
		Riga(null, 1, "b");
		Riga(null, 1, "c");
		List<DataGridViewRow> lista = new List<DataGridViewRow> { grid.Rows[2], grid.Rows[0], grid.Rows[1] };

		grid.Sort(new RowComparer(lista));
		Assert.Equal("c,a,b", Ordine(0));
	}
}
