/*
 * Holds one 64-byte purchase-statistics record as a fixed-layout struct, loaded from received
 * bytes by Carica and turned back into bytes by Scarica through the util helpers. The properties
 * read and write the struct fields directly, converting the short byte-array fields to and from
 * strings. WriteCsv appends the current values as one semicolon-separated line.
 */
using System.IO;
using System.Runtime.InteropServices;


namespace ZENTEFEN.WIN
{
	/// <summary>
	/// record delle statistiche acquisto
	/// </summary>
	public class RECORD_STATACQ
	{
#pragma warning disable 0169, 0414 //variabili mai utilizzate 
		/// <summary>
		/// Pack = 1 leaves no padding, so the fields add up exactly: 16 bytes of text fields, 8 for
		/// the two ints, 32 for the four doubles and 8 reserved give the 64 set by Size.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Pack = 1, Size = 64)]
		struct _RECORD_STATACQ
		{
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
			internal byte[] _primario;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
			internal byte[] _anno;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
			internal byte[] _mese;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
			internal byte[] _giorno;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
			internal byte[] _fornitore;				
			/// <summary>
			/// The two ints sit at byte offsets 16 to 23, right after the text fields, and the
			/// doubles follow from offset 24 to 55.
			/// </summary>
			internal int _pezzi;				
			internal int _prop;				
			internal double _prezzo_effettivo;	
			internal double _prezzo_deivato;	
			internal double _valore;			
			internal double _lordo;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			internal byte[] _reserv;				
		};
#pragma warning restore 0169, 0414 


		/// <summary>
		/// Until Carica runs this is the default struct: numbers are zero and the byte arrays are
		/// null.
		/// </summary>
		private _RECORD_STATACQ record_statacq;

		//numero di record completo
		public int numero_record;

		public string primario
		{
			get { return util.bytearray_to_string(record_statacq._primario);  }
			// Passing the field by ref lets util fill or replace the array held inside the struct
			// field itself.
			set { util.string_to_bytearray(value, ref record_statacq._primario); }
		}
		public string anno
		{
			get { return util.bytearray_to_string(record_statacq._anno); }
			set { util.string_to_bytearray(value, ref record_statacq._anno); }
		}
		public string mese
		{
			get { return util.bytearray_to_string(record_statacq._mese); }
			set { util.string_to_bytearray(value, ref record_statacq._mese); }
		}
		public string giorno
		{
			get { return util.bytearray_to_string(record_statacq._giorno); }
			set { util.string_to_bytearray(value, ref record_statacq._giorno); }
		}
		public string fornitore
		{
			get { return util.bytearray_to_string(record_statacq._fornitore); }
			set { util.string_to_bytearray(value, ref record_statacq._fornitore); }
		}
		public int pezzi
		{
			get { return record_statacq._pezzi; }
			set { record_statacq._pezzi = value; }
		}
		public int prop
		{
			get { return record_statacq._prop; }
			set { record_statacq._prop = value; }
		}
		public double prezzo_effettivo
		{
			get { return record_statacq._prezzo_effettivo; }
			set { record_statacq._prezzo_effettivo = value; }
		}
		public double prezzo_deivato
		{
			get { return record_statacq._prezzo_deivato; }
			set { record_statacq._prezzo_deivato = value; }
		}
		public double valore
		{
			get { return record_statacq._valore; }
			set { record_statacq._valore = value; }
		}
		public double  lordo
		{
			get { return record_statacq._lordo; }
			set { record_statacq._lordo = value; }
		}
		public string reserv
		{
			get { return util.bytearray_to_string(record_statacq._reserv); }
			set { util.string_to_bytearray(value, ref record_statacq._reserv); }
		}

		public void Carica(byte[] dati_ricevuti)
		{
			// The whole struct is replaced; numero_record is outside the layout and keeps its
			// value.
			record_statacq = (_RECORD_STATACQ)util.byte_to_struct(dati_ricevuti, typeof(_RECORD_STATACQ));
		}

		public byte[] Scarica()
		{
			// The bytes hold only the struct fields, not numero_record.
			return util.struct_to_byte(record_statacq);
		}


		/// <summary>
		/// scrive i record dati in formato csv
		/// </summary>
		public void WriteCsv(string mode, string nomefile)
		{
			//cancella il file se è una nuova lettura
			if (mode == "new")
			{
				// File.Delete does not throw for a missing file; the test is exact and
				// case-sensitive, so any other mode appends.
				File.Delete(nomefile);
			}

			//apre il file in aggiunta
			using (StreamWriter swriter = new StreamWriter(new FileStream(nomefile, FileMode.Append, FileAccess.Write)))
			{
				// Each call opens the file, appends one line and closes it; numbers use the
				// writer's current culture, so the decimal separator of doubles follows system
				// settings.
				swriter.Write("{0};", primario);
				swriter.Write("{0};", anno);
				swriter.Write("{0};", mese);
				swriter.Write("{0};", giorno);
				swriter.Write("{0};", fornitore);
				swriter.Write("{0};", pezzi);
				swriter.Write("{0};", prop);
				swriter.Write("{0};", prezzo_effettivo);
				swriter.Write("{0};", prezzo_deivato);
				swriter.Write("{0};", valore);
				// The line has 11 columns; reserv is not written.
				swriter.WriteLine("{0}", lordo);
			}

		}
	}
}
