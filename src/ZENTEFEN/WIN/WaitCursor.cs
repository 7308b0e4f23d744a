using System;
using System.Windows.Forms;

namespace ZENTEFEN.WIN
{
	public static class WaitCursor
	{
		/// <summary>
		/// Mostra la clessidra finché il gestore che la chiama lavora: al primo momento di quiete
		/// il cursore torna quello del controllo.
		/// </summary>
		public static void Wait()
		{
			Cursor.Current = Cursors.WaitCursor;
			Application.Idle += Ripristina;
		}

		private static void Ripristina(object sender, EventArgs e)
		{
			Application.Idle -= Ripristina;
			Cursor.Current = null;
		}
	}
}
