/*
 * Holds the layout settings of one tab: its title, the column buttons in hashtables plus a list
 * that fixes their order, a window number, comparison and chart flags, and the charts as GraphInfo
 * entries. GraphInfo pairs a TipoGrafico with a column number and can be built from numeric
 * strings.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace ZENTEFEN.WIN
{
	public class TabInfo
	{
		public TabInfo(string titoloTab)
		{
			TitoloTab = titoloTab;
		}
        public string TitoloTab;
        public Hashtable PulsantiColonne = new Hashtable();
        public List<string> OrdinePulsantiColonne = new List<string>();
        public Hashtable PulsantiSubColonne = new Hashtable();
        public string[] PulsantiOrdine;
        public List<GraphInfo> lstGraph = new List<GraphInfo>();
        
        public int numero_finestra = 1;
        public bool ConfrontoAttivo;
        public string stringaGrafici;
        private bool hasGraph = true;
        public bool HasGraph
        {
            // An empty lstGraph reports false even when the flag is set, so setting HasGraph to
            // true alone does not make it true.
            get { return hasGraph && lstGraph.Count>0; }
            set { hasGraph = value; }
        }


        public string query_file;
        public string tab_appartenenza;
        public bool GraficoDisabilitato;
    }
    public class GraphInfo
    {
        public TipoGrafico Tipo;
        public int NumCol;
        public GraphInfo(TipoGrafico type, int numCol)
        {
            this.Tipo = type;
            this.NumCol = numCol;
        }
        /// <summary>
        /// Convert.ToInt32 throws FormatException on non-numeric text and gives 0 for a null
        /// string. The enum cast accepts any integer, whether or not TipoGrafico defines it.
        /// </summary>
        public GraphInfo(string type, int numCol)
            : this((TipoGrafico)Convert.ToInt32(type), numCol)
        { }
        public GraphInfo(string type, string numCol)
            : this(type, Convert.ToInt32(numCol))
        { }
    }
}
