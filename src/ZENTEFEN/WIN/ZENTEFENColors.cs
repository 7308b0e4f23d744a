using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;
using System.IO;

namespace ZENTEFEN.WIN
{
    [Serializable]
    public class ZENTEFENColors : System.Collections.ICollection
    {
        #region Funzioni Varie
        /// <summary>
        /// Kept as an untyped ArrayList, so nothing stops a null or the same theme being added
        /// twice; Remove deletes only the first match.
        /// </summary>
        System.Collections.ArrayList colorArray = new System.Collections.ArrayList();
        public ZENTEFENColor this[int index]
        {
            get
            {
                // The cast assumes the list holds only ZENTEFENColor items, which holds as long as they
                // come in through Add.
                return (ZENTEFENColor)colorArray[index];
            }
        }
        public ZENTEFENColor this[string index]
        {
            get
            {
                foreach (ZENTEFENColor col in colorArray)
                {
                    if (col.Name == index)
                    {
                        return col;
                    }
                }
                // Names are compared exactly, so case matters; a name not found falls back to the
                // first theme, and an empty list throws instead of returning null.
                return this[0];
            }
        }

        /// <summary>
        /// Copia l'elenco in un array pre-dimensionato
        /// </summary>
        /// <param name="a">Array pre-dimensionato</param>
        /// <param name="index">Indice dove iniziare la copia</param>
        public void CopyTo(Array a, int index)
        {
            colorArray.CopyTo(a, index);
        }
        public int Count
        {
            get
            {
                return colorArray.Count;
            }
        }
        public object SyncRoot
        {
            get
            {
                // The collection is its own lock object; IsSynchronized is false, so callers must
                // lock it themselves.
                return this;
            }
        }
        public bool IsSynchronized
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Aggiunge un'istanza di ZENTEFENColor alla collezione e
        /// ritorna l'oggetto inserito per effettuarvi operazioni
        /// </summary>
        /// <param name="newColor">Oggetto ZENTEFENColor da inserire</param>
        /// <returns>L'istanza di ZENTEFENColor appena aggiunta</returns>
        public ZENTEFENColor Add(ZENTEFENColor newColor)
        {
            colorArray.Add(newColor);
            return newColor;
        }

        /// <summary>
        /// Rimuove un oggetto ZENTEFENColor dalla collezione
        /// </summary>
        /// <param name="rmColor">Oggetto ZENTEFENColor da rimuovere</param>
        public void Remove(ZENTEFENColor rmColor)
        {
            colorArray.Remove(rmColor);
        }


        /// <summary>
        /// Enumeratore per l'array ZENTEFENColors
        /// </summary>
        /// <returns>Enumeratore dell'array</returns>
        public System.Collections.IEnumerator GetEnumerator()
        {
            return colorArray.GetEnumerator();
        }

        #endregion

        #region Serializzazione
        /// <summary>
        /// Salva l'enumerazione nel file indicato
        /// </summary>
        /// <param name="fileName">Nome del file in XML da creare</param>
        public void Save(string fileName)
        {
            // XmlSerializer writes an ICollection through its Add method and integer indexer, so
            // Add must keep taking a ZENTEFENColor.
            XmlSerializer XS = new XmlSerializer(typeof(ZENTEFEN.WIN.ZENTEFENColors));
            // The writer is closed only if Serialize succeeds; an exception leaves the file open
            // until the writer is collected.
            TextWriter TW = new StreamWriter(fileName);
            XS.Serialize(TW, this);
            TW.Close();
        }

        /// <summary>
        /// Carica un enumeratore serializzato
        /// </summary>
        /// <param name="fileName">File da dove leggere la lista</param>
        /// <returns>La lista dei colori precedentemente serializzata in XML</returns>
        public static ZENTEFENColors Load(string fileName)
        {
            // A missing file gives null rather than an empty list, so callers must check for it; a
            // malformed file throws from Deserialize, after the file is closed.
            if (File.Exists(fileName))
            {
                XmlSerializer XS = new XmlSerializer(typeof(ZENTEFEN.WIN.ZENTEFENColors));
                using (TextReader TR = new StreamReader(fileName))
                {
                    return (ZENTEFENColors)XS.Deserialize(TR);
                }
            }
            return null;
        }
        #endregion
    }


    /// <summary>
    /// A theme is a named set of background and border colours, written to XML through its public
    /// fields.
    /// </summary>
    [Serializable]
    public class ZENTEFENColor
    {
        #region Proprietà
        public MyColor SfondoFinestra;
        public MyColor SfondoPulsante;
        public MyColor SfondoPulsanteTab;
        public MyColor SfondoPrimaColonna;
        public MyColor SfondoUltimaRiga;
        public MyColor SfondoExplorerI;
        public MyColor SfondoExplorerF;
        public MyColor SfondoExplorerHeader;
        public MyColor SfondoExplorerMenu;
        public MyColor BordoExplorerMenu;
        public MyColor SfondoParteBiancaTabella;
        public MyColor SfondoPrimaRigaTabella;
        public string Name;
        #endregion
        #region Costruttori
        /// <summary>
        /// XmlSerializer needs this empty constructor; it leaves every colour null until the file
        /// fills them in, unlike the named constructor.
        /// </summary>
        public ZENTEFENColor()
        { }
        /// <summary>
        /// Every colour starts as white, so a new theme can be drawn before anyone edits it.
        /// </summary>
        public ZENTEFENColor(string name)
        {
            Name = name;
            SfondoFinestra = new MyColor();
            SfondoPulsante = new MyColor();
            SfondoPulsanteTab = new MyColor();
            SfondoPrimaColonna = new MyColor();
            SfondoUltimaRiga = new MyColor();
            SfondoExplorerI = new MyColor();
            SfondoExplorerF = new MyColor();
            SfondoExplorerHeader = new MyColor();
            SfondoExplorerMenu = new MyColor();
            BordoExplorerMenu = new MyColor();
            SfondoParteBiancaTabella = new MyColor();
            SfondoPrimaRigaTabella = new MyColor();
        }
        #endregion
        #region Funzioni
        /// <summary>
        /// Salva lo stile corrente nel formato xml
        /// </summary>
        /// <param name="fileName">Nome del file da creare</param>
        public void Save(string fileName)
        {
            XmlSerializer XS = new XmlSerializer(typeof(ZENTEFEN.WIN.ZENTEFENColor));
            TextWriter TW = new StreamWriter(fileName);
            XS.Serialize(TW, this);
            TW.Close();
        }

        /// <summary>
        /// Carica lo stile da un file in formato xml
        /// </summary>
        /// <param name="fileName">Nome del file xml in cui è stato salvato lo stile</param>
        /// <returns>Lo stile letto dal file, oppure null se il file non esiste</returns>
        public static ZENTEFENColor Load(string fileName)
        {
            // Returns null when the file does not exist, just like the collection loader.
            if (File.Exists(fileName))
            {
                XmlSerializer XS = new XmlSerializer(typeof(ZENTEFEN.WIN.ZENTEFENColor));
                using (TextReader TR = new StreamReader(fileName))
                {
                    return (ZENTEFENColor)XS.Deserialize(TR);
                }
            }
            return null;
        }
        #endregion
    }
    [Serializable]
    public class MyColor
    {
        /// <summary>
        /// Only R, G and B are stored; values outside 0-255 are not checked here and make Colore
        /// throw.
        /// </summary>
        public int R, G, B;
        /// <summary>
        /// Restituisce il colore corrispondente ai tre parametri R,G,B
        /// </summary>
        public Color Colore
        {
            get
            {
                // Alpha is always set to 255, so any transparency in the source colour is dropped.
                return Color.FromArgb(255, R, G, B);
            }
        }

        public MyColor(Color colore)
        {
            R = colore.R;
            G = colore.G;
            B = colore.B;
        }
        /// <summary>
        /// The default is white, and XmlSerializer also relies on this constructor to create the
        /// object.
        /// </summary>
        public MyColor()
        {
            R = 255;
            G = 255;
            B = 255;
        }
    }
}
