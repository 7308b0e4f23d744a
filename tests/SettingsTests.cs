/*
 * Round-trips themes through the Save and Load methods of ZENTEFENColors and ZENTEFENColor. It
 * then checks TabInfo.HasGraph, GraphInfo parsing, and the win_util image, point, font, year and
 * code helpers. It also checks cellData.Confronto, and that an OptionException keeps its name and
 * message through BinaryFormatter.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using NDesk.Options;
using Xunit;
using ZENTEFEN;
using ZENTEFEN.WIN;

public class SettingsTests
{
	[Fact]
	public void Temi_SalvatiERicaricati_RestanoUguali()
	{
		ZENTEFENColors temi = new ZENTEFENColors();
		temi.Add(new ZENTEFENColor("chiaro"));
		ZENTEFENColor scuro = temi.Add(new ZENTEFENColor("scuro"));
		scuro.SfondoFinestra = new MyColor(Color.FromArgb(10, 20, 30));
		scuro.BordoExplorerMenu = new MyColor(Color.Red);
		string file = Path.GetTempFileName();
		temi.Save(file);

		ZENTEFENColors letti = ZENTEFENColors.Load(file);
		Assert.Equal(2, letti.Count);
		Assert.Equal("scuro", letti["scuro"].Name);
		Assert.Equal(Color.FromArgb(10, 20, 30), letti["scuro"].SfondoFinestra.Colore);
		Assert.Equal(Color.FromArgb(255, 0, 0), letti[1].BordoExplorerMenu.Colore);
		// A color that was never set reads back as white.
		Assert.Equal(Color.FromArgb(255, 255, 255), letti["chiaro"].SfondoPulsante.Colore);
		// Lookup by name ignores case.
		Assert.Same(letti[0], letti["Scuro"]);

		scuro.Save(file);
		Assert.Equal(Color.FromArgb(10, 20, 30), ZENTEFENColor.Load(file).SfondoFinestra.Colore);
		File.Delete(file);
		// Once the file is gone, both Load methods return null instead of throwing.
		Assert.Null(ZENTEFENColors.Load(file));
		Assert.Null(ZENTEFENColor.Load(file));
	}

	[Fact]
	public void TabInfo_HasGraphVuoleFlagEGrafico_GraphInfoDaStringhe()
	{
		TabInfo tab = new TabInfo("Vendite");
		Assert.False(tab.HasGraph);
		tab.lstGraph.Add(new GraphInfo("2", "3"));
		Assert.True(tab.HasGraph);
		// HasGraph turns true when a graph is added, yet setting it to false wins while the graph
		// is still in the list.
		tab.HasGraph = false;
		Assert.False(tab.HasGraph);

		Assert.Equal(new object[] { (TipoGrafico)2, 3 }, new object[] { tab.lstGraph[0].Tipo, tab.lstGraph[0].NumCol });
		// GraphInfo accepts either strings or an int for the column count; a type string that is
		// not a number throws FormatException.
		Assert.Throws<FormatException>(() => new GraphInfo("due", 3));
	}

	[Fact]
	public void WinUtil_ImmaginiPuntiFontAnniECellData()
	{
		// ResizeImage keeps the aspect ratio inside the box: 200x100 into 100x100 gives 100x50 and
		// 50x200 gives 25x100, while a smaller image comes back as the same object.
		Assert.Equal(new Size(100, 50), win_util.ResizeImage(new Bitmap(200, 100), new Size(100, 100)).Size);
		Assert.Equal(new Size(25, 100), win_util.ResizeImage(new Bitmap(50, 200), new Size(100, 100)).Size);
		Bitmap piccola = new Bitmap(40, 30);
		Assert.Same(piccola, win_util.ResizeImage(piccola, new Size(100, 100)));
		Bitmap ritaglio = win_util.CropBitmap(new Bitmap(100, 80), new Rectangle(10, 10, 30, 20));
		Assert.Equal(new Size(30, 20), ritaglio.Size);
		MemoryStream png = new MemoryStream();
		new Bitmap(100, 80).Save(png, System.Drawing.Imaging.ImageFormat.Png);
		// Cropping a bitmap loaded from PNG keeps PNG as its RawFormat.
		ritaglio = win_util.CropBitmap(new Bitmap(png), new Rectangle(10, 10, 30, 20));
		Assert.Equal(System.Drawing.Imaging.ImageFormat.Png, ritaglio.RawFormat);
		Assert.Equal(new Size(30, 20), ritaglio.Size);

		Size standard = new Size(800, 600), attuale = new Size(1600, 1200);
		// With the screen at twice the standard size, ConvertPoint halves 300,200 to 150,100,
		// UnConvertPoint reverses it, and ScalaFont doubles size 10 to 20.
		Point convertito = win_util.ConvertPoint(new Point(300, 200), standard, attuale);
		Assert.Equal(new Point(150, 100), convertito);
		Assert.Equal(new Point(300, 200), win_util.UnConvertPoint(convertito, standard, attuale));
		Assert.Equal(20f, win_util.ScalaFont(new Font(FontFamily.GenericSansSerif, 10), standard, attuale).Size);

		System.Collections.ArrayList anni = win_util.CaricaAnno();
		// The year list runs from 2000 up to the current year.
		Assert.Equal(2000, anni[0]);
		Assert.Equal(DateTime.Now.Year, anni[anni.Count - 1]);

		Assert.True(new cellData(1, "f").Confronto);
		Assert.False(new cellData(1, 'F').Confronto);
	}

	[Fact]
	public void CheckCode_RifiutaUnCodiceCheNonCorrisponde()
	{
		Assert.False(win_util.CheckCode("M123456789", "ABCDEFGHIJ"));
	}

	[Fact]
	public void OptionException_SerializzataTieneIlNomeDellOpzione()
	{
		BinaryFormatter bf = new BinaryFormatter();
		MemoryStream ms = new MemoryStream();
		bf.Serialize(ms, new OptionException("valore mancante", "--periodo"));
		ms.Position = 0;
		OptionException letta = (OptionException)bf.Deserialize(ms);

		Assert.Equal("--periodo", letta.OptionName);
		Assert.Equal("valore mancante", letta.Message);
	}
}
