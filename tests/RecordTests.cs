/*
 * Builds raw records by hand, with ASCII text from byte 0 and int or double values written with
 * BitConverter at chosen offsets. It then checks that RECORD_STATVEND and RECORD_STATACQ read them
 * with Carica, write them back with Scarica and export them with WriteCsv.
 */
using System;
using System.IO;
using System.Text;
using Xunit;
using ZENTEFEN.WIN;

public class RecordTests
{
	// Record grezzo con il testo in testa e i numeri agli offset dati.
	static byte[] Record(int size, string testo, params object[] offsetValore)
	{
		byte[] b = new byte[size];
		Encoding.ASCII.GetBytes(testo).CopyTo(b, 0);
		// Arguments come in offset, value pairs; an int writes 4 bytes, and any other value is
		// cast to double and writes 8.
		for (int i = 0; i < offsetValore.Length; i += 2)
		{
			object v = offsetValore[i + 1];
			byte[] bytes = v is int ? BitConverter.GetBytes((int)v) : BitConverter.GetBytes((double)v);
			bytes.CopyTo(b, (int)offsetValore[i]);
		}
		return b;
	}

	[Fact]
	public void StatVend_CaricaLeggeOgniBloccoEScaricaCambiaSoloIlCampoModificato()
	{
		// The text splits as primario "AB1234", anno "2026" and mese "12", then two spaces that
		// trim to an empty giorno, then operatore "31".
		byte[] raw = Record(256, "AB1234202612  31", 16, 1.5, 96, 11.0, 104, 77, 136, 2.25, 208, 9, 212, 3.75, 244, 8.5);
		RECORD_STATVEND r = new RECORD_STATVEND();
		r.Carica(raw);

		Assert.Equal(new object[] { "AB1234", "2026", "12", "", "31" }, new object[] { r.primario, r.anno, r.mese, r.giorno, r.operatore });
		Assert.Equal(1.5, r.valore_contanti);
		Assert.Equal(11.0, r.valore_man_entrata);
		Assert.Equal(77, r.pezzi_contanti);
		Assert.Equal(2.25, r.valore_scambi);
		Assert.Equal(9, r.numero_ricette_int);
		Assert.Equal(3.75, r.valore_mutua_int);
		Assert.Equal(8.5, r.scontrini_a_credito);

		r.numero_ricette_int = 5;
		byte[] saved = r.Scarica();
		Assert.Equal(256, saved.Length);
		// Only bytes 208 to 211, the changed int, may differ from the input.
		for (int i = 0; i < 256; i++)
			if (i < 208 || i >= 212)
				Assert.Equal(raw[i], saved[i]);
		Assert.Equal(5, BitConverter.ToInt32(saved, 208));
	}

	[Fact]
	public void CampiDiTesto_TengonoLaLarghezza_RiempitiOTagliati()
	{
		RECORD_STATACQ r = new RECORD_STATACQ();
		r.Carica(Record(64, "PRIM01202601"));
		r.mese = "7";
		r.primario = "TROPPOLUNGO";
		byte[] saved = r.Scarica();

		Assert.Equal(64, saved.Length);
		// mese "7" is padded to "7 " and primario is cut to its 6 bytes, while reading the fields
		// back trims the padding.
		Assert.Equal("TROPPO20267 ", Encoding.ASCII.GetString(saved, 0, 12));
		Assert.Equal("7", r.mese);
		Assert.Equal("TROPPO", r.primario);
	}

	[Fact]
	public void StatAcq_CaricaScaricaEWriteCsvNuovoPoiAggiunta()
	{
		byte[] raw = Record(64, "PRIM01202601  F1", 16, 4, 20, 3, 24, 10.0, 48, 6.0);
		RECORD_STATACQ r = new RECORD_STATACQ();
		r.Carica(raw);
		Assert.Equal(new object[] { "PRIM01", "2026", "01", "", "F1", 4, 3, 10.0, 6.0 },
			new object[] { r.primario, r.anno, r.mese, r.giorno, r.fornitore, r.pezzi, r.prop, r.prezzo_effettivo, r.lordo });
		Assert.Equal(raw, r.Scarica());

		string file = Path.GetTempFileName();
		File.WriteAllText(file, "vecchio\n");
		r.WriteCsv("new", file);
		r.WriteCsv("add", file);
		string[] lines = File.ReadAllLines(file);
		// After "new" and "add" the old text is gone and the record is the second of two lines;
		// doubles print without decimals (10.0 as 10) and unset fields print as 0.
		Assert.Equal(2, lines.Length);
		Assert.Equal("PRIM01;2026;01;;F1;4;3;10;0;0;6", lines[1]);
		File.Delete(file);
	}

	[Fact]
	public void StatVend_WriteCsvScriveSeguendoLOrdineDelFileNonDelRecord()
	{
		// valore_pos (offset 192) dopo valore_vendita, ecommerce (236) e scontrini_a_credito (244)
		// prima di valore_rientri, valore_sconto_SOP_g (184) in fondo.
		byte[] raw = Record(256, "AB1234202612  31", 32, 3.0, 192, 4.0, 236, 14.0, 244, 15.0, 184, 37.0);
		RECORD_STATVEND r = new RECORD_STATVEND();
		r.Carica(raw);
		string file = Path.GetTempFileName();
		r.WriteCsv("new", file);
		r.WriteCsv("add", file);
		string[] lines = File.ReadAllLines(file);
		File.Delete(file);

		Assert.Equal(2, lines.Length);
		string[] col = lines[1].Split(';');
		Assert.Equal(37, col.Length);
		// Columns 7, 8, 13, 14 and 36 hold the values placed at offsets 32, 192, 236, 244 and 184.
		Assert.Equal(new[] { "3", "4", "14", "15", "37" }, new[] { col[7], col[8], col[13], col[14], col[36] });
	}
}
