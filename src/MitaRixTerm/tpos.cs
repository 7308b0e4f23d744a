using System.Drawing;

namespace MitaRixTerm
{
    public class tpos
    {
        public int riga;
        public int colonna;
        public static int L;   //larghezza_finestra/COLONNE
        public static int A;   //altezza_finestra/RIGHE

        public tpos (int riga, int colonna) {
            this.riga = riga; this.colonna = colonna;
        }
        //ritorna coordinate pixel angolo sinitro-superiore relativo alla reale cella
        public Point pos(int marg_O, int marg_V)
        {
            return new Point((colonna - 1) * L + marg_O, (riga - 1) * A + marg_V);
        }//da colonna riga a pixel
        /// <summary>
        /// Inverse of pos, using integer division. With A=16, margin 2, y=34 gives row 3.
        /// </summary>
        public static int row(int y, int marg_V)
        {
            return (y - marg_V) / A + 1;    //qui interviene la variazione delle ms 20191130
        }
        public static int col(int x, int marg_O)
        {
            return (x - marg_O) / L + 1;    //qui interviene la variazione delle ms 20191130
        }      //da pixel a colonna riga
    }
}
