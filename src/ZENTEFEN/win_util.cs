/*
 * Gathers helpers for a Windows Forms program: a cellData record for one grid cell, and static
 * utilities that scale images, points and fonts between a reference size and the current size,
 * crop and re-encode bitmaps, and list years. CryptCode turns a code into four dash-separated
 * digit groups, and CheckCode compares such a value against another code by matching digit ranges
 * and a checksum.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;

namespace ZENTEFEN {
  /// <summary>
  /// Only Livello, Tipo, isLink and Confronto are set by the constructors; the other fields keep
  /// their defaults until callers fill them.
  /// </summary>
  public class cellData {
    public LivelloTabEnum Livello;
    public char Tipo;


    public bool Confronto;
    public string linkQuery;
    public string[] linkParam;
    public bool isLink;
    public int valore;
    public System.Windows.Forms.DataGridViewCellStyle cell_style;
    public string dati_graf;
    public int NumID;
    public float valore_f;

    /// <summary>
    /// Only the first character of tipo is used, so an empty string throws here.
    /// </summary>
    public cellData(int livello, string tipo)
      : this(livello, tipo[0]) {
    }
    /// <summary>
    /// The cast accepts any int, including ones matching no named LivelloTabEnum value.
    /// </summary>
    public cellData(int livello, char tipo)
      : this((LivelloTabEnum)livello, tipo) {
    }

    public cellData(LivelloTabEnum livello, char tipo) {
      Livello = livello;
      Tipo = tipo;
      isLink = false;
      Regex r = new Regex("[A-Z]");
      // Confronto ends up false only for an uppercase ASCII letter: 'B' gives false, while 'b' or
      // '3' gives true.
      if (r.Match(tipo.ToString()).Success) {
        Confronto = false;
      }
      else {
        Confronto = true;
      }
    }

  }
  public static class win_util {
    /// <summary>
    /// Read once when the class is first used, so later working-directory changes are not
    /// reflected.
    /// </summary>
    public static string pwd = Directory.GetCurrentDirectory();

    /// <summary>
    /// Fits source inside maxSize keeping its aspect ratio, first by width, then by height:
    /// 2000x1000 into 1000x1000 becomes 1000x500. When source already fits, that same instance is
    /// returned, so callers must not dispose both.
    /// </summary>
    public static Image ResizeImage(Image source, Size maxSize) {
      int width = maxSize.Width;
      int height = maxSize.Height;
      Image original = source;
      if (source.Width > width) {
        source = new Bitmap(source, new Size(width, (int)Math.Round(((float)source.Height * width / source.Width), 0)));
      }
      if (source.Height > height) {
        Bitmap ret = new Bitmap(source, new Size((int)Math.Round(((source.Width * height) / (float)source.Height), 0), height));
        // The first resize is only a step here; the caller's image is left alone.
        if (source != original)
          source.Dispose();
        return ret;
      } else {
        return source;
      }
    }

    /// <summary>
    /// Indexed by character code minus 48, covering '0' through 'Z'; every entry is a two-digit
    /// number, so each encoded character prints as exactly two digits.
    /// </summary>
    private static byte[] conv = new byte[] {
      90,
      89,
      88,
      87,
      86,
      85,
      84,
      83,
      82,
      81,
      90,
      90,
      90,
      90,
      90,
      90,
      90,
      73,
      72,
      71,
      70,
      69,
      68,
      67,
      66,
      65,
      74,
      75,
      76,
      77,
      78,
      79,
      80,
      57,
      56,
      55,
      54,
      53,
      52,
      51,
      50,
      49,
      48};
    /// <summary>
    /// Sends step c of CryptCode to slot 9 - c; CheckCode searches it to undo that placement.
    /// </summary>
    private static int[] pos = new int[] {9, 8, 7, 6, 5, 4, 3, 2, 1, 0};

    private static string fake = "StringFake";

    /// <summary>
    /// Encodes the last ten upper-cased characters of code, giving 20 digits. Reading from the end
    /// while pos fills slots from the end leaves shift in the characters' original order. A code
    /// shorter than ten gets fake, itself ten characters, prefixed, so ten are always available.
    /// </summary>
    public static string CryptCode(string code) {
      if (code.Length < 10)
        code = fake + code;
      byte[] Orig = System.Text.Encoding.ASCII.GetBytes(code.ToUpper().ToCharArray());
      byte[] Cripted = new byte[10];
      string[] shift = new string[10];
      string ret = "";

      for (int i = Orig.Length - 1, c = 0; c < 10; i--, c++) {
        // Characters outside '0'..'Z' count as '0', keeping the conv index in range.
        if (Orig[i] < 48 || Orig[i] > 90) {
          Orig[i] = 48;
        }
        Cripted[c] = conv[Orig[i] - 48];
        shift[pos[c]] = Cripted[c].ToString();
      }

      // Dashes precede slots 2, 5 and 8, giving dddd-dddddd-dddddd-dddd.
      for (int i = 0; i < 10; i++) {
        if ((i + 1) % 3 == 0)
          ret += "-";
        ret += shift[i];
      }
      return ret;
    }

    /// <summary>
    /// A local starting with 'M' is encoded with CryptCode first; otherwise it must already be in
    /// that form. After removing dashes, local is split into ten two-digit numbers, and code is
    /// reversed with its first ten bytes written into serial as decimal character codes.
    /// </summary>
    public static bool CheckCode(string local, string code) {
      byte[] Dest = new byte[10];
      byte[] OrCode = new byte[10];
      byte[] Shifted = new byte[10];

      string serial = "";
      int i = 0, r = 0;
      if (local[0] == 'M')
        local = CryptCode(local);
      local = local.Replace("-", "");
      code = code.Replace("-", "");
      Dest = System.Text.Encoding.ASCII.GetBytes(code.ToUpper().ToCharArray());
      // Local needs at least 20 characters after dash removal, each pair parsing as a byte.
      for (r = 0; i < 20; r++) {
        OrCode[r] = Convert.ToByte(local.Substring(i, 2));
        i += 2;
      }
      int stId = 0, nst = 0;
      for (; stId < 10; stId++) {
        nst = 0;
        for (; pos[nst] != stId; )
          nst++;
        // nst contiene la posizione
        Shifted[stId] = OrCode[nst];
      }
      // Code needs at least ten characters after dash removal, or the next loop indexes past the
      // end.
      System.Array.Reverse(Dest);
      for (int cc = 0; cc < 10; cc++)
        serial += Dest[cc].ToString();

      i = 0;
      // i is reused as the sum of the ten numbers, which characters 3 to 5 of the dashless code
      // must equal.
      for (int aa = 0; aa < 10; aa++) {
        i += OrCode[aa];
      }

      // Digits 0-7 and 14-19 of serial must match local; digits 8-13 are not compared.
      if (serial.Substring(0, 8) == local.Substring(0, 8)) {
        try {
          if (Convert.ToInt32(code.Substring(3, 3)) == i &&
              serial.Substring(14, 6) == local.Substring(14, 6)) {
            return true;
          }
        }

        catch {
          return false;
        }
      }
      return false;
    }

    /// <summary>
    /// With standard width 800 and current 1600, X 400 becomes 200; UnConvertPoint divides by the
    /// same ratio to return to 400.
    /// </summary>
    public static Point ConvertPoint(Point src, Size standard, Size current) {
      return new Point {
        X = (int)Math.Round((standard.Width / (float)current.Width) * src.X),
        Y = (int)Math.Round((standard.Height / (float)current.Height) * src.Y)
      };
    }

    public static Point UnConvertPoint(Point src, Size standard, Size current) {
      return new Point {
        X = (int)Math.Round(src.X / (standard.Width / (float)current.Width)),
        Y = (int)Math.Round(src.Y / (standard.Height / (float)current.Height))
      };
    }

    /// <summary>
    /// Only the width ratio is used: a 10pt font, standard width 800 and current 1600 give 20pt.
    /// </summary>
    public static Font ScalaFont(Font src, Size standard, Size current) {
      float rapp = ((float)standard.Width / current.Width);
      return new Font(src.FontFamily, src.Size / rapp, src.Style);
    }

    /// <summary>
    /// Lists the years from 2000 through the current year as boxed ints.
    /// </summary>
    public static ArrayList CaricaAnno() {
      ArrayList ret = new ArrayList();
      int anno = 2000;
      while (anno <= DateTime.Now.Year) {
        ret.Add(anno);
        anno++;
      }
      return ret;
    }

    /// <summary>
    /// The region is drawn into a 24-bit RGB bitmap, then re-encoded in the input's RawFormat; the
    /// temporary bitmap is disposed once ConvertBitmap has made its own.
    /// </summary>
    public static Bitmap CropBitmap(Bitmap inputBmp, Rectangle cropRectangle) {
      Bitmap tempBmp = new Bitmap(cropRectangle.Width, cropRectangle.Height, PixelFormat.Format24bppRgb);
      Graphics graphics = Graphics.FromImage(tempBmp);
      graphics.DrawImage(inputBmp, new Rectangle(0, 0, cropRectangle.Width, cropRectangle.Height), cropRectangle,
              GraphicsUnit.Pixel);
      graphics.Dispose();

      using (tempBmp)
        return ConvertBitmap(tempBmp, inputBmp.RawFormat);
    }

    public static Bitmap ConvertBitmap(Bitmap inputBmp, ImageFormat destFormat) {
      // A matching format returns a clone, so the caller always gets a separate bitmap.
      if (inputBmp.RawFormat.Equals(destFormat)) {
        return (Bitmap)inputBmp.Clone();
      }
      else {
        // The stream stays open because a Bitmap loaded from a stream needs it for its lifetime;
        // rewinding lets loading start at the beginning.
        Stream inStream = new MemoryStream();
        inputBmp.Save(inStream, destFormat);
        inStream.Position = 0;
        return new Bitmap(inStream);
      }
    }
  }
}
