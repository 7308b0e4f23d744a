/*
 * Holds one 256-byte sales-statistics record as a fixed-layout struct, loaded from received bytes
 * by Carica and serialised back by Scarica through the util helpers. Properties map one-to-one
 * onto struct fields, converting the short byte-array fields to and from strings and passing
 * numeric fields through unchanged. WriteCsv appends the current values as one semicolon-separated
 * line, so a caller exports a set of records by calling it once per record, the first time with
 * mode "new" to start a fresh file.
 */
using System.IO;
using System.Runtime.InteropServices;

namespace ZENTEFEN.WIN
{
	/// <summary>
	/// record delle statistiche delle vendite
	/// </summary>
	public class RECORD_STATVEND
	{
#pragma warning disable 0169, 0414 //variabili mai utilizzate 
		/// <summary>
		/// With Pack = 1 there is no padding: 16 bytes of text fields, 11 doubles (88), 8 ints
		/// (32), 9 doubles (72), one int (4), 5 doubles (40) and 4 reserved bytes add up to exactly
		/// the 256 set by Size.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Pack = 1, Size = 256)]
		struct _RECORD_STATVEND
		{
			/// <summary>
			/// Field order here is the byte order of the data passed to Carica; moving or resizing
			/// a field shifts every later offset, so a change must keep the same bytes at the same
			/// positions.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
			internal byte[] _primario;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
			internal byte[] _anno;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
			internal byte[] _mese;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
			internal byte[] _giorno;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
			internal byte[] _operatore;
			/// <summary>
			/// The first block of doubles starts at byte offset 16, right after the five text
			/// fields, and ends at offset 103.
			/// </summary>
			internal double _valore_contanti;
			internal double _valore_mutua;
			internal double _valore_vendita;
			internal double _ticket;
			internal double _valore_contanti_b;
			internal double _valore_sconto;
			internal double _valore_crediti;
			internal double _incasso_crediti;
			internal double _valore_rientri;
			internal double _valore_man_uscita;
			internal double _valore_man_entrata;
			/// <summary>
			/// The eight ints occupy offsets 104 to 135.
			/// </summary>
			internal int _pezzi_contanti;
			internal int _numero_vendite;
			internal int _numero_vendite_b;
			internal int _pezzi_mutua;
			internal int _numero_ricette;
			internal int _pezzi_rientri;
			internal int _pezzi_man_uscita;
			internal int _pezzi_man_entrata;
			/// <summary>
			/// Doubles resume at offset 136 and run to 207.
			/// </summary>
			internal double _valore_scambi;
			internal double _ricavo;
			internal double _valore_sconto_DL;
			internal double _valore_sconto_OTC;
			internal double _valore_sconto_SOP;
			internal double _valore_sconto_OTC_g;
			internal double _valore_sconto_SOP_g;
			internal double _valore_pos;
			internal double _valore_sconto_mutua_DL;
			/// <summary>
			/// A single int at offsets 208 to 211 sits between two blocks of doubles.
			/// </summary>
			internal int _numero_ricette_int;
			/// <summary>
			/// The last five doubles fill offsets 212 to 251.
			/// </summary>
			internal double _valore_mutua_int;
			internal double _valore_sconto_SSN;
			internal double _omaggi;
			internal double _ecommerce;
			internal double _scontrini_a_credito;
			/// <summary>
			/// Four spare bytes close the record at offsets 252 to 255.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray,SizeConst=4)]
			internal byte[] _reserved2;
		};
#pragma warning restore 0169, 0414 //riabilito gli avvertimenti sulle variabili non usate


		/// <summary>
		/// Until Carica runs this is the default struct: numbers are zero and the byte arrays are
		/// null.
		/// </summary>
		private _RECORD_STATVEND record_statvend;
		//numero di record completo
		public int numero_record;

		public string primario
		{
			get { return util.bytearray_to_string(record_statvend._primario);  }
			// Passing the field by ref lets util fill or replace the array held inside the struct
			// field itself.
			set { util.string_to_bytearray(value, ref record_statvend._primario); }
		}
		public string anno
		{
			get { return util.bytearray_to_string(record_statvend._anno); }
			set { util.string_to_bytearray(value, ref record_statvend._anno); }
		}
		public string mese
		{
			get { return util.bytearray_to_string(record_statvend._mese); }
			set { util.string_to_bytearray(value, ref record_statvend._mese); }
		}
		public string giorno
		{
			get { return util.bytearray_to_string(record_statvend._giorno); }
			set { util.string_to_bytearray(value, ref record_statvend._giorno); }
		}
		public string operatore
		{
			get { return util.bytearray_to_string(record_statvend._operatore); }
			set { util.string_to_bytearray(value, ref record_statvend._operatore); }
		}
		public double valore_contanti
		{
			get { return record_statvend._valore_contanti; }
			set { record_statvend._valore_contanti = value; }
		}
		public double valore_mutua
		{
			get { return record_statvend._valore_mutua; }
			set { record_statvend._valore_mutua = value; }
		}
		public double valore_vendita
		{
			get { return record_statvend._valore_vendita; }
			set { record_statvend._valore_vendita = value; }
		}
		public double ticket
		{
			get { return record_statvend._ticket; }
			set { record_statvend._ticket = value; }
		}		
		public double valore_contanti_b
		{
			get { return record_statvend._valore_contanti_b; }
			set { record_statvend._valore_contanti_b = value; }
		}		
		public double valore_sconto
		{
			get { return record_statvend._valore_sconto; }
			set { record_statvend._valore_sconto = value; }
		}		
		public double valore_crediti
		{
			get { return record_statvend._valore_crediti; }
			set { record_statvend._valore_crediti = value; }
		}		
		public double incasso_crediti
		{
			get { return record_statvend._incasso_crediti; }
			set { record_statvend._incasso_crediti = value; }
		}		
		/// <summary>
		/// The properties are not declared in struct order: scontrini_a_credito, ecommerce and
		/// omaggi come from the end of the layout.
		/// </summary>
		public double scontrini_a_credito
		{
			get { return record_statvend._scontrini_a_credito; }
			set { record_statvend._scontrini_a_credito = value; }
		}		
		public double ecommerce
		{
			get { return record_statvend._ecommerce; }
			set { record_statvend._ecommerce = value; }
		}		
		public double omaggi
		{
			get { return record_statvend._omaggi; }
			set { record_statvend._omaggi = value; }
		}
		public double valore_rientri
		{
			get { return record_statvend._valore_rientri; }
			set { record_statvend._valore_rientri = value; }
		}
		public double valore_man_uscita
		{
			get { return record_statvend._valore_man_uscita; }
			set { record_statvend._valore_man_uscita = value; }
		}
		public double valore_man_entrata
		{
			get { return record_statvend._valore_man_entrata; }
			set { record_statvend._valore_man_entrata = value; }
		}
		public int pezzi_contanti
		{
			get { return record_statvend._pezzi_contanti; }
			set { record_statvend._pezzi_contanti = value; }
		}
		public int numero_vendite
		{
			get { return record_statvend._numero_vendite; }
			set { record_statvend._numero_vendite = value; }
		}
		public int numero_vendite_b
		{
			get { return record_statvend._numero_vendite_b; }
			set { record_statvend._numero_vendite_b = value; }
		}
		public int pezzi_mutua
		{
			get { return record_statvend._pezzi_mutua; }
			set { record_statvend._pezzi_mutua = value; }
		}
		public int numero_ricette
		{
			get { return record_statvend._numero_ricette; }
			set { record_statvend._numero_ricette = value; }
		}
		public int pezzi_rientri
		{
			get { return record_statvend._pezzi_rientri; }
			set { record_statvend._pezzi_rientri = value; }
		}
		public int pezzi_man_uscita
		{
			get { return record_statvend._pezzi_man_uscita; }
			set { record_statvend._pezzi_man_uscita = value; }
		}
		public int pezzi_man_entrata
		{
			get { return record_statvend._pezzi_man_entrata; }
			set { record_statvend._pezzi_man_entrata = value; }
		}
		public double valore_scambi
		{
			get { return record_statvend._valore_scambi; }
			set { record_statvend._valore_scambi = value; }
		}
		public double ricavo
		{
			get { return record_statvend._ricavo; }
			set { record_statvend._ricavo = value; }
		}
		public double valore_sconto_DL
		{
			get { return record_statvend._valore_sconto_DL; }
			set { record_statvend._valore_sconto_DL = value; }
		}
		public double valore_sconto_OTC
		{
			get { return record_statvend._valore_sconto_OTC; }
			set { record_statvend._valore_sconto_OTC = value; }
		}
		public double valore_sconto_SOP
		{
			get { return record_statvend._valore_sconto_SOP; }
			set { record_statvend._valore_sconto_SOP = value; }
		}
		public double valore_sconto_OTC_g
		{
			get { return record_statvend._valore_sconto_OTC_g; }
			set { record_statvend._valore_sconto_OTC_g = value; }
		}
		public double valore_sconto_SOP_g
		{
			get { return record_statvend._valore_sconto_SOP_g; }
			set { record_statvend._valore_sconto_SOP_g = value; }
		}
		public double valore_pos
		{
			get { return record_statvend._valore_pos; }
			set { record_statvend._valore_pos = value; }
		}
		public double valore_sconto_mutua_DL
		{
			get { return record_statvend._valore_sconto_mutua_DL; }
			set { record_statvend._valore_sconto_mutua_DL = value; }
		}
		public int numero_ricette_int
		{
			get { return record_statvend._numero_ricette_int; }
			set { record_statvend._numero_ricette_int = value; }
		}
		public double valore_mutua_int
		{
			get { return record_statvend._valore_mutua_int; }
			set { record_statvend._valore_mutua_int = value; }
		}
		public double valore_sconto_SSN
		{
			get { return record_statvend._valore_sconto_SSN; }
			set { record_statvend._valore_sconto_SSN = value; }
		}

		public void Carica(byte[] dati_ricevuti)
		{
			// Replaces the whole struct; numero_record is outside the layout and keeps its value.
			record_statvend = (_RECORD_STATVEND)util.byte_to_struct(dati_ricevuti, typeof(_RECORD_STATVEND));
		}

		public byte[] Scarica()
		{
			// The bytes hold only the struct fields, not numero_record.
			return util.struct_to_byte(record_statvend);
		}


		/// <summary>
		/// scrivi record statistiche vendita su file csv
		/// </summary>
		public void WriteCsv(string mode, string nomefile)
		{
			//cancella il file se è una nuova lettura
			if (mode == "new")
			{
				// File.Delete does not throw for a missing file; the comparison is exact and
				// case-sensitive, so any other mode keeps existing lines and appends.
				File.Delete(nomefile);
			}

			//apre il file in aggiunta
			using (StreamWriter swriter = new StreamWriter(new FileStream(nomefile, FileMode.Append, FileAccess.Write)))
			{
				// Each call opens the file, appends one line and closes it; numbers use the
				// writer's current culture, so the decimal separator of the doubles depends on
				// system settings.
				swriter.Write("{0};", primario);
				swriter.Write("{0};", anno);
				swriter.Write("{0};", mese);
				swriter.Write("{0};", giorno);
				swriter.Write("{0};", operatore);
				swriter.Write("{0};", valore_contanti);
				swriter.Write("{0};", valore_mutua);
				swriter.Write("{0};", valore_vendita);
				// Columns follow this sequence rather than the struct layout: valore_pos comes
				// right after valore_vendita, and whatever reads the CSV depends on this order.
				swriter.Write("{0};", valore_pos);
				swriter.Write("{0};", ticket);
				swriter.Write("{0};", valore_contanti_b);
				swriter.Write("{0};", valore_sconto);
				swriter.Write("{0};", valore_crediti);
				// ecommerce and scontrini_a_credito are placed right after valore_crediti, away
				// from their position at the end of the struct.
				swriter.Write("{0};", ecommerce);
				swriter.Write("{0};", scontrini_a_credito);
				swriter.Write("{0};", valore_rientri);
				swriter.Write("{0};", valore_man_uscita);
				swriter.Write("{0};", valore_man_entrata);
				swriter.Write("{0};", pezzi_contanti);
				swriter.Write("{0};", numero_vendite);
				swriter.Write("{0};", numero_vendite_b);
				swriter.Write("{0};", pezzi_mutua);
				swriter.Write("{0};", numero_ricette);
				swriter.Write("{0};", pezzi_rientri);
				swriter.Write("{0};", pezzi_man_uscita);
				swriter.Write("{0};", pezzi_man_entrata);
				swriter.Write("{0};", valore_scambi);
				swriter.Write("{0};", ricavo);
				swriter.Write("{0};", valore_sconto_DL);
				swriter.Write("{0};", valore_sconto_OTC);
				swriter.Write("{0};", valore_sconto_SOP);
				swriter.Write("{0};", valore_sconto_OTC_g);
				swriter.Write("{0};", valore_sconto_mutua_DL);
				swriter.Write("{0};", numero_ricette_int);
				swriter.Write("{0};", valore_mutua_int);
				swriter.Write("{0};", valore_sconto_SSN);
				// valore_sconto_SOP_g ends the line without a trailing semicolon, giving 37
				// columns in all; reserved2 is not written.
				swriter.WriteLine("{0}", valore_sconto_SOP_g);
			}

		}

	}
}
