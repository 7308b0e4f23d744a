// Esempio: apre FormGetPeriodo e stampa il periodo scelto.
// Uso: Example [attivo|mag_att|nessuno] [parametri, es. solo_meseanno]
using System;
using System.Windows.Forms;
using ZENTEFEN.WIN;

static class Esempio
{
	[STAThread]
	static void Main(string[] args)
	{
		tipo_periodo tp = args.Length > 0 ? (tipo_periodo)Enum.Parse(typeof(tipo_periodo), args[0]) : tipo_periodo.attivo;
		FormGetPeriodo form = new FormGetPeriodo(tp, new ZENTEFENColor("standard"), args.Length > 1 ? args[1] : "");
		form.ShowDialog();
		if (form.BtnAnnullaPremuto)
			Console.WriteLine("Annulla");
		else
			Console.WriteLine("{0} {1:dd/MM/yyyy} {2:dd/MM/yyyy}", form.DataSelez.Periodo, form.DataSelez.DtInizio, form.DataSelez.DtFine);
	}
}
