using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ZENTEFEN.WIN
{
	/// <summary>
	/// Conversioni tra i record grezzi dell'host e le loro strutture.
	/// </summary>
	public static class util
	{
		/// <summary>
		/// Testo ASCII di un campo a larghezza fissa, senza il riempimento finale.
		/// </summary>
		public static string bytearray_to_string(byte[] campo)
		{
			return Encoding.ASCII.GetString(campo).TrimEnd('\0', ' ');
		}

		/// <summary>
		/// Scrive il testo nel campo mantenendone la larghezza: riempie di spazi o taglia.
		/// </summary>
		public static void string_to_bytearray(string testo, ref byte[] campo)
		{
			campo = Encoding.ASCII.GetBytes(testo.PadRight(campo.Length).Substring(0, campo.Length));
		}

		public static object byte_to_struct(byte[] dati, Type tipo)
		{
			GCHandle handle = GCHandle.Alloc(dati, GCHandleType.Pinned);
			try
			{
				return Marshal.PtrToStructure(handle.AddrOfPinnedObject(), tipo);
			}
			finally
			{
				handle.Free();
			}
		}

		public static byte[] struct_to_byte(object struttura)
		{
			byte[] dati = new byte[Marshal.SizeOf(struttura)];
			GCHandle handle = GCHandle.Alloc(dati, GCHandleType.Pinned);
			try
			{
				Marshal.StructureToPtr(struttura, handle.AddrOfPinnedObject(), false);
			}
			finally
			{
				handle.Free();
			}
			return dati;
		}
	}
}
