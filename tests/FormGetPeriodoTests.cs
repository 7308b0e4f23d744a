/*
 * Drives FormGetPeriodo the way a user would: the dialog is shown modally and each user step runs
 * from a timer tick inside its own message loop. Mostra runs the steps one per tick, closes every
 * other open form as a warning and counts it in avvisi. The tests then check the dialog result,
 * BtnAnnullaPremuto and DataSelez. Parallel runs are off, so Application.OpenForms only holds this
 * test's forms.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Xunit;
using ZENTEFEN.WIN;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class FormGetPeriodoTests
{
	/// <summary>
	/// The year radio buttons count back from the current year: the tests expect rdbYear5 to give
	/// Anno - 1 and rdbYear4 Anno - 2.
	/// </summary>
	static readonly int Anno = DateTime.Now.Year;
	FormGetPeriodo form;
	int avvisi;

	FormGetPeriodo Nuovo(tipo_periodo tp, string parametri = "")
	{
		return form = new FormGetPeriodo(tp, new ZENTEFENColor("prova"), parametri);
	}

	T C<T>(string nome) where T : Control
	{
		// Searches nested containers too; a missing name or a control of another type throws.
		return (T)form.Controls.Find(nome, true)[0];
	}

	void Premi(string nome)
	{
		C<Button>(nome).PerformClick();
	}

	void Scegli(params string[] nomi)
	{
		foreach (string nome in nomi)
			C<RadioButton>(nome).Checked = true;
	}

	// Come l'utente: entra nel campo data e lo cambia.
	void Data(string nome, DateTime valore)
	{
		C<DateTimePicker>(nome).Select();
		C<DateTimePicker>(nome).Value = valore;
	}

	// Mostra il dialogo come un chiamante, esegue un passo dell'utente per volta (il dialogo
	// chiuso prima della fine li ferma) e chiude gli avvisi.
	DialogResult Mostra(params Action[] passi)
	{
		// A throwing step cancels the dialog so that ShowDialog returns; the error is rethrown
		// after it.
		Exception errore = null;
		int passo = 0, attesa = 0;
		// Windows Forms timers tick on the UI thread, so they keep running inside ShowDialog's
		// modal loop; 200 ticks at 50 ms force a cancel after about ten seconds.
		Timer avvio = new Timer { Interval = 50 }, chiudiAvvisi = new Timer { Interval = 50 };
		avvio.Tick += delegate
		{
			if (passo == passi.Length) return;
			try { passi[passo++](); }
			catch (Exception e) { errore = e; Premi("btnAnnulla"); }
		};
		chiudiAvvisi.Tick += delegate
		{
			// Forms are collected first and closed afterwards, because closing one while
			// enumerating Application.OpenForms would change the collection.
			List<Form> aperti = new List<Form>();
			foreach (Form f in Application.OpenForms)
				if (f != form) aperti.Add(f);
			foreach (Form f in aperti) { avvisi++; f.Close(); }
			// Un dialogo rimasto aperto senza motivo non blocca i test.
			if (++attesa == 200) Premi("btnAnnulla");
		};
		avvio.Start();
		chiudiAvvisi.Start();
		DialogResult esito = form.ShowDialog();
		avvio.Dispose();
		chiudiAvvisi.Dispose();
		if (errore != null) throw new Exception("passi", errore);
		// A dialog that closes before its last step, such as on an Ok that should have been
		// refused, fails here.
		Assert.Equal(passi.Length, passo);
		return esito;
	}

	[Fact]
	public void Mensile_MeseEAnnoScelti_OkRestituisceIlMeseIntero()
	{
		Nuovo(tipo_periodo.attivo);
		// rdbMonth3 with rdbYear5 is March of Anno - 1, so the period runs from the 1st to the
		// 31st.
		DialogResult esito = Mostra(() => { Premi("btnMensile"); Scegli("rdbMonth3", "rdbYear5"); Premi("btnOk"); });

		Assert.Equal(DialogResult.OK, esito);
		Assert.False(form.BtnAnnullaPremuto);
		Assert.Equal(GesData.periodi.mensile, form.DataSelez.Periodo);
		Assert.Equal(new DateTime(Anno - 1, 3, 1), form.DataSelez.DtInizio);
		Assert.Equal(new DateTime(Anno - 1, 3, 31), form.DataSelez.DtFine);
	}

	[Fact]
	public void Annuale_OkPortaLaFineAl31Dicembre()
	{
		Nuovo(tipo_periodo.attivo);
		// rdbYear4 is Anno - 2; the annual period spans 1 January to 31 December of that year.
		Assert.Equal(DialogResult.OK, Mostra(() => { Premi("btnAnnuale"); Scegli("rdbYear4"); Premi("btnOk"); }));
		Assert.Equal(GesData.periodi.annuale, form.DataSelez.Periodo);
		Assert.Equal(new DateTime(Anno - 2, 1, 1), form.DataSelez.DtInizio);
		Assert.Equal(new DateTime(Anno - 2, 12, 31), form.DataSelez.DtFine);
	}

	[Fact]
	public void Ok_DataFuturaOInizioDopoFine_AvvisaETieneApertoFinoAdAnnulla()
	{
		int avvisiFutura = 0;
		Nuovo(tipo_periodo.mag_att);
		// Each Ok is refused with a warning, first for an end date in the future, then for a start
		// ten days after the end, so only the third step's Annulla closes the dialog.
		DialogResult esito = Mostra(() =>
		{
			Premi("btnLibero");
			Assert.Equal(GesData.periodi.libero, form.DataSelez.Periodo);
			Data("dtmEnd", DateTime.Today.AddDays(1));
			Premi("btnOk");
		}, () =>
		{
			avvisiFutura = avvisi;
			Data("dtmPers", DateTime.Today.AddDays(-10));
			Data("dtmEnd", DateTime.Today.AddDays(-20));
			Premi("btnOk");
		}, () => Premi("btnAnnulla"));

		Assert.Equal(1, avvisiFutura);
		Assert.Equal(2, avvisi);
		Assert.Equal(DialogResult.Cancel, esito);
		Assert.True(form.BtnAnnullaPremuto);
	}

	[Fact]
	public void SoloMeseAnno_LiberoDiventaMeseAnno_PiuDi12MesiRifiutati()
	{
		Nuovo(tipo_periodo.mag_att, "solo_meseanno");
		// 15 January of Anno - 2 to 10 February of Anno - 1 spans 13 months and is refused. Ending
		// in January of Anno - 1 (12 months) is accepted, and both dates fall back to the 1st.
		DialogResult esito = Mostra(() =>
		{
			Premi("btnLibero");
			Data("dtmPers", new DateTime(Anno - 2, 1, 15));
			Data("dtmEnd", new DateTime(Anno - 1, 2, 10));
			Premi("btnOk");
		}, () =>
		{
			Data("dtmEnd", new DateTime(Anno - 1, 1, 10));
			Premi("btnOk");
		});

		Assert.Equal(1, avvisi);
		Assert.Equal(DialogResult.OK, esito);
		Assert.Equal(GesData.periodi.libero_meseanno, form.DataSelez.Periodo);
		Assert.Equal("MM/yy", C<DateTimePicker>("dtmEnd").CustomFormat);
		Assert.Equal(new DateTime(Anno - 2, 1, 1), form.DataSelez.DtInizio);
		Assert.Equal(new DateTime(Anno - 1, 1, 1), form.DataSelez.DtFine);
	}

	[Fact]
	public void GiornoCheIlMeseNonHa_TornaIndietroAllUltimoGiornoDelMese()
	{
		DateTime aprile = DateTime.MinValue;
		Nuovo(tipo_periodo.attivo);
		DialogResult esito = Mostra(() =>
		{
			Premi("btnLibero");
			// Day 31 chosen under January, then a switch to April, gives 30 April; in February the
			// same day gives that month's last day, leap years included.
			Scegli("rdbYear5", "rdbMonth1", "rdbDay31", "rdbMonth4");
			aprile = form.DataSelez.DtInizio;
			Scegli("rdbMonth2", "rdbDay31");
			Premi("btnOk");
		});

		Assert.Equal(new DateTime(Anno - 1, 4, 30), aprile);
		Assert.Equal(DialogResult.OK, esito);
		Assert.Equal(GesData.periodi.liberomag, form.DataSelez.Periodo);
		Assert.Equal(new DateTime(Anno - 1, 2, DateTime.DaysInMonth(Anno - 1, 2)), form.DataSelez.DtInizio);
	}

	[Fact]
	public void PeriodoImpostatoDalChiamante_SaltaLaSceltaELaListaSegueLaDataIniziale()
	{
		List<DateTime> richieste = new List<DateTime>();
		int selezionatoAllaFine = -2;
		// Takes a start date, a callback giving the list entries for a date (each date asked for
		// is recorded here) and a label. Periodo set beforehand skips the choice, so grbPeriodo
		// stays hidden.
		form = new FormGetPeriodo(tipo_periodo.mag_att, new DateTime(Anno - 1, 6, 15), new ZENTEFENColor("prova"),
			dt => { richieste.Add(dt); return new[] { "conto " + dt.Month, "altro" }; }, "Conto");
		form.DataSelez.Periodo = GesData.periodi.mensile;
		DialogResult esito = Mostra(() =>
		{
			Assert.False(C<GroupBox>("grbPeriodo").Visible);
			Scegli("rdbMonth3");
			selezionatoAllaFine = form.cmbSelezionato;
			Assert.Equal("conto 3", C<ComboBox>("cmbLista").Text);
			Premi("btnOk");
		});

		Assert.Equal(DialogResult.OK, esito);
		Assert.Equal(0, selezionatoAllaFine);
		Assert.Equal(new DateTime(Anno - 1, 3, 1), richieste[richieste.Count - 1]);
		Assert.Equal(new DateTime(Anno - 1, 3, 1), form.DataSelez.DtInizio);
	}

	[Fact]
	public void CifreDigitate_ContateDaZero_FinoAlClicSullaFineCheFermaIlConteggio()
	{
		const System.Reflection.BindingFlags protetto = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
		int pers = 0, end = 0;
		Nuovo(tipo_periodo.mag_att);
		Mostra(() =>
		{
			Premi("btnLibero");
			ZENTEFENDateTimePicker dtmPers = C<ZENTEFENDateTimePicker>("dtmPers"), dtmEnd = C<ZENTEFENDateTimePicker>("dtmEnd");
			// A digit in the start field counts 1 from 0; a left click on the end field sets its
			// count to -1, and the next digit leaves it there.
			typeof(Control).GetMethod("OnKeyDown", protetto).Invoke(dtmPers, new object[] { new KeyEventArgs(Keys.D1) });
			typeof(Control).GetMethod("OnMouseDown", protetto).Invoke(dtmEnd, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
			typeof(Control).GetMethod("OnKeyDown", protetto).Invoke(dtmEnd, new object[] { new KeyEventArgs(Keys.D1) });
			pers = dtmPers.NumKeyPressed;
			end = dtmEnd.NumKeyPressed;
			Premi("btnAnnulla");
		});

		Assert.Equal(1, pers);
		Assert.Equal(-1, end);
	}
}
