using System;

namespace ZENTEFEN.WIN
{
	/// <summary>
	/// Periodo scelto con FormGetPeriodo: tipo e date di inizio e fine.
	/// </summary>
	public class GesData
	{
		public enum periodi
		{
			ind1,
			ind2,
			ind3,
			ind4,
			ind5,
			annuale,
			mensile,
			libero,
			liberomag,
			libero_meseanno
		}

		public DateTime DtInizio;
		public DateTime DtFine;
		public bool Solo_meseanno;
		// ind5: periodo ancora da scegliere
		private periodi periodo = periodi.ind5;

		public periodi Periodo
		{
			get { return periodo; }
			// Il periodo libero scelto con Solo_meseanno diventa libero_meseanno (mese/anno).
			set { periodo = value == periodi.libero && Solo_meseanno ? periodi.libero_meseanno : value; }
		}
	}
}
