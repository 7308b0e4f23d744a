using System.Windows.Forms;

namespace ZENTEFEN.WIN
{
	public class ZENTEFENDateTimePicker : DateTimePicker
	{
		/// <summary>
		/// Cifre digitate nel campo corrente (giorno, mese, anno); -1 se non si contano.
		/// </summary>
		public int NumKeyPressed = 0;
	}
}
