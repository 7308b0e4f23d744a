/*
 * Feeds Ui_container host requests in their pipe-separated UI format, draws the resulting boxes on
 * a real form and checks hit testing, keys, padding, style, alignment, saved screens, scrolling,
 * insert mode and selection. The static cell size tpos.L by tpos.A is set to 10 by 20 before each
 * test, so a row and column map to fixed pixels. Tests call Disegna, which measures text and
 * resizes every box, before finding boxes by pixel with Box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MitaRixTerm;
using Xunit;

public class UiContainerTests
{
	const int M = 2; // margini orizzontale e verticale
	Ui_container c = new Ui_container();

	public UiContainerTests()
	{
		tpos.L = 10;
		tpos.A = 20;
	}

	// Richiesta dell'host: riga|colonna|righe|colonne|bordi|col.bordo|sfondo|testo|stile|col.testo|all.testo|etichetta|all.etichetta|tasti|cursore
	void Richiesta(string campi, string seq)
	{
		// Prepending "UI" makes field 0 the command; seq identifies the box, and Testo lists the
		// boxes' seq values, each followed by ~.
		c.ManageRequest(("UI|" + campi).Split('|'), seq, M, M);
	}

	// Disegna i box su un form vero, come nel suo Paint, e restituisce l'immagine.
	Bitmap Disegna()
	{
		using (Form f = new Form { ClientSize = new Size(300, 300) })
		{
			f.Paint += (s, e) => c.Draw(e, M, M);
			f.Show();
			using (Graphics g = f.CreateGraphics())
				Ui.ComputeTestStringSize(g);
			Ui.GeneralResize();
			c.Resize();
			Bitmap bmp = new Bitmap(300, 300);
			f.DrawToBitmap(bmp, new Rectangle(0, 0, 300, 300));
			return bmp;
		}
	}

	Ui Box(int riga, int colonna)
	{
		return c.HoverUi(new tpos(riga, colonna).pos(M, M) + new Size(5, 10));
	}

	// Il timer che fa lampeggiare il cursore del box gira ancora.
	static bool Lampeggia(Ui ui)
	{
		Timer t = (Timer)typeof(Ui).GetField("cursor_timer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ui);
		return t != null && t.Enabled;
	}

	[Fact]
	public void Richiesta_DisegnataSuUnForm_IlClicDaITastiDelBoxInCima()
	{
		Richiesta("2|3|4|20|0000|0|16711680||0|0|5||1|KY_F1+x|0", "a");
		Richiesta("2|3|4|20|0000|0|65280||0|0|5||1|KY_ENTER+KY_UP|0", "a2");
		Richiesta("3|3|1|5|0000|0|255||0|0|5||1||0", "b");
		Assert.True(c.active);
		// The second request at the same row and column replaces the first, so only a2 and b
		// remain.
		Assert.Equal("a2~b~", c.Testo());

		Bitmap bmp = Disegna();
		Point soloPrimo = new tpos(4, 10).pos(M, M);
		Assert.Equal(Color.FromArgb(0, 255, 0).ToArgb(), bmp.GetPixel(soloPrimo.X, soloPrimo.Y).ToArgb());
		// A click inside a2 but outside b returns a2's keys converted: KY_ENTER becomes \r and
		// KY_UP becomes ESC [A. A point in b, which has no keys, or a point outside every box
		// gives null.
		Assert.Equal("\r\x1b[A", c.UiRetClick(soloPrimo));
		Assert.True(c.UiCliccabile(soloPrimo));
		Assert.Null(c.UiRetClick(new tpos(3, 4).pos(M, M)));
		Assert.Null(c.UiRetClick(new Point(290, 290)));
	}

	[Fact]
	public void Richiesta_BordiStiliEAllineamentiDalleCifreDellHost()
	{
		Richiesta("2|1|2|10|1203|0|16777215|å|1|0|1||1|Aå+KY_ESC|0", "s1");
		Richiesta("5|1|2|10|0000|0|16777215|MM|3|0|9||1||0", "s3");
		Richiesta("8|1|1|10|0000|0|16777215||7|0|5||1||2", "s7");
		Richiesta("10|1|1|10|0000|0|16777215||9|0|5||1||0", "s9");
		Disegna();

		Ui s1 = Box(2, 1);
		// The border digits 1203 become the paddings in the order lower, left, upper, right.
		Assert.Equal(new[] { 1, 2, 0, 3 }, new[] { s1.lower_padding, s1.left_padding, s1.upper_padding, s1.right_padding });
		// å in the keys converts to & and KY_ESC to the escape character.
		Assert.Equal("A&\x1b", c.ConvertKeys(s1.retkeys));
		Assert.Equal(new[] { false, false }, new[] { s1.font_fisso, s1.campo_input });
		// Style 1 gives neither a fixed font nor an input field, style 3 gives a fixed font, style
		// 7 with cursor 2 gives both, and style 9 gives neither.
		Assert.Equal(new[] { true, false }, new[] { Box(5, 1).font_fisso, Box(5, 1).campo_input });
		Assert.Equal(new[] { true, true }, new[] { Box(8, 1).font_fisso, Box(8, 1).campo_input });
		Assert.Equal(new[] { false, false }, new[] { Box(10, 1).font_fisso, Box(10, 1).campo_input });
	}

	// Pixel scuri del testo nella metà sinistra e destra di un box.
	static int[] Inchiostro(Bitmap bmp, Rectangle box)
	{
		int[] n = new int[2];
		for (int x = box.Left; x < box.Right; x++)
			for (int y = box.Top; y < box.Bottom; y++)
				if (bmp.GetPixel(x, y).GetBrightness() < 0.5)
					n[x < box.Left + box.Width / 2 ? 0 : 1]++;
		return n;
	}

	[Fact]
	public void AllineamentoDaUno_AltoASinistraENoveBassoADestra()
	{
		Richiesta("2|1|2|20|0000|16777215|16777215|MM|0|0|1||1||0", "nw");
		Richiesta("6|1|2|20|0000|16777215|16777215|MM|0|0|9||1||0", "se");
		Bitmap bmp = Disegna();

		int[] nw = Inchiostro(bmp, Box(2, 1).Tbox), se = Inchiostro(bmp, Box(6, 1).Tbox);
		// Alignment 1 leaves ink only in the left half of the box, and alignment 9 only in the
		// right half.
		Assert.True(nw[0] > 0 && nw[1] == 0);
		Assert.True(se[0] == 0 && se[1] > 0);
	}

	[Fact]
	public void Schermi_SalvaRipristinaPulisciESpegni()
	{
		Richiesta("1|1|1|5|0000|0|0||0|0|5||1||0", "a");
		c.save_screen();
		Richiesta("1|1|1|5|0000|0|0||0|0|5||1||0", "b");
		Richiesta("2|1|1|5|0000|0|0||0|0|5||1||0", "c");
		// save_screen keeps a, and the new screen is marked by an entry in Testo; b, at the same
		// place as a, does not replace it.
		Assert.Equal("a~UICLS&0~b~c~", c.Testo());

		c.restore_screen();
		Assert.Equal("a~", c.Testo());
		c.restore_screen();
		// A restore with no saved screen left changes nothing.
		Assert.Equal("a~", c.Testo());

		c.save_screen();
		Richiesta("3|1|1|5|0000|0|0||6|0|5||1||2", "d");
		Disegna();
		Ui d = Box(3, 1);
		Assert.True(Lampeggia(d));
		c.ClearUi();
		Assert.Equal("a~", c.Testo());
		// ClearUi removes only the current screen's boxes and stops their cursor timers; Off then
		// drops every box, including those of earlier screens.
		Assert.False(Lampeggia(d));

		c.Off();
		Assert.Equal("", c.Testo());
		Assert.False(c.active);
		Assert.Equal(0, c.current_screen);
	}

	[Fact]
	public void Righe_ScorronoNeiDueSensiSiPulisconoESiCancellano()
	{
		foreach (int riga in new[] { 4, 5, 6, 10, 19, 20 })
			Richiesta(riga + "|1|1|5|0000|0|0||0|0|5||1||0", "r" + riga);

		Disegna();
		Ui r4 = Box(4, 1), r5 = Box(5, 1), r10 = Box(10, 1);

		// Scroll(5, 20, 2) moves rows 5 to 20 down by two: r5 goes to 7 and r10 to 12, while r19
		// and r20 fall past row 20 and are removed.
		c.Scroll(5, 20, 2);
		Assert.Equal("r4~r5~r6~r10~", c.Testo());
		Assert.Equal(new[] { 4, 7, 12 }, new[] { r4.tp.riga, r5.tp.riga, r10.tp.riga });

		// Scrolling rows 7 to 20 up by one drops r5, which now sits on row 7, and moves r10 from
		// 12 to 11.
		c.Scroll(7, 20, -1);
		Assert.Equal("r4~r6~r10~", c.Testo());
		Assert.Equal(new[] { 4, 11 }, new[] { r4.tp.riga, r10.tp.riga });

		c.ClearLines(6, 2);
		Assert.Equal("r4~r10~", c.Testo());
		c.Delete(11, 1, 1, 6);
		c.Delete(11, 2, 1, 5);
		// Delete removes a box only when row, column and width all match, so a width of 6 or a
		// column of 2 misses r10.
		Assert.Equal("r4~r10~", c.Testo());
		c.Delete(11, 1, 1, 5);
		Assert.Equal("r4~", c.Testo());
	}

	[Fact]
	public void InsSoloAiBoxColCursore_InFondoAlSuoSchermo_Seleziona()
	{
		Richiesta("1|1|1|5|0000|0|0||6|0|5||1||2", "a");
		Richiesta("2|1|1|5|0000|0|0||0|0|5||1||0", "b");
		c.save_screen();
		Richiesta("3|1|1|5|0000|0|0||0|0|5||1||0", "c");
		c.restore_screen();
		c.save_screen();
		c.restore_screen();
		Disegna();
		Ui a = Box(1, 1), b = Box(2, 1);

		c.SetIns(true);
		Assert.True(a.InsOn);
		Assert.False(b.InsOn);
		Richiesta("4|1|1|5|0000|0|0||0|0|5||1||0", "d");
		Disegna();
		// SetIns marks only a, the box with a cursor, yet a box added afterwards is created with
		// insert on.
		Assert.True(Box(4, 1).InsOn);

		c.SpostaInFondo(a);
		Assert.Equal("b~d~a~", c.Testo());

		c.Seleziona(a);
		c.Seleziona(b);
		Assert.True(b.Selezionato);
		Assert.False(a.Selezionato);
	}

	[Fact]
	public void Tpos_PosERigaColonnaSonoInverse()
	{
		Point p = new tpos(3, 7).pos(M, M);
		// With L 10, A 20 and margins of 2, column 7 lands at 6 * 10 + 2 = 62 and row 3 at 2 * 20
		// + 2 = 42.
		Assert.Equal(new Point(62, 42), p);
		// The cell's last pixel, A - 1 below its top, still maps to row 3, and L - 1 to the right
		// still maps to column 7; one more pixel down is row 4.
		Assert.Equal(3, tpos.row(p.Y + tpos.A - 1, M));
		Assert.Equal(7, tpos.col(p.X + tpos.L - 1, M));
		Assert.Equal(4, tpos.row(p.Y + tpos.A, M));
	}
}
