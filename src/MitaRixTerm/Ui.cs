/*
 * Keeps a list of overlay boxes drawn over a character-cell terminal grid and paints, hit-tests
 * and edits them. ManageRequest parses a field array into geometry, padding, colors, style and
 * alignment. newUi then either updates the box with the same cell, size and screen or appends a
 * new Ui. Ui turns cell coordinates into pixels through tpos.L and tpos.A, and its shared font
 * sizes come from ComputeTestStringSize followed by GeneralResize, after which ResizeFonts
 * rebuilds each box's font. Boxes carry a screen number that save_screen and restore_screen move
 * like a stack index, and list order decides both paint order and which box a click finds.
 */
using System.Windows.Forms;
using System.Drawing;
using System;
using System.Collections.Generic;

namespace MitaRixTerm {
    /// <summary>
    /// Holds the boxes of every saved screen in one list; later entries are painted over earlier
    /// ones, and the hit tests search from the end, so the last entry under a point wins.
    /// </summary>
    public class Ui_container {
        //Lista degli elementi UI
        private List<Ui> Uis = new List<Ui>();
        /// <summary>
        /// Set by On after each ManageRequest and cleared by Off; nothing in this class reads it.
        /// </summary>
        public bool active;
        public bool suspended;
        /// <summary>
        /// Screen index that new boxes are tagged with; starts at 0, is raised by save_screen and
        /// lowered by restore_screen.
        /// </summary>
        public int current_screen;
        /// <summary>
        /// Last insert state given to SetIns, passed to every box built or updated by newUi so new
        /// boxes start in the same insert mode.
        /// </summary>
        private bool StatoInsOn;

        public Ui_container() {
            active = false;
            suspended = false;
        }

        //Riconosce se elemento in "coordinate" exist(in caso positivo faccio update) o coincidenti(in caso positivo lo aggiungo alla lista);
        public void newUi(tpos tp_iniziale, int righe, int colonne, int lower_padding, int left_padding, int upper_padding, int right_padding, System.Drawing.Color colore_bordo, System.Drawing.Color colore_sfondo, string testo, bool font_fisso, stile_testo stile, System.Drawing.Color colore_testo, allineamento all_testo, string etichetta, allineamento all_etichetta, string retkeys, int cursor_offset, bool campo_input, string ufiseq, int marg_O, int marg_V) {
            Ui uno = null; //forzo null per gestirla il caso non fosse trovato
            // A match needs the same top-left cell, the same size and the current screen; a box at
            // the same cell with a different size becomes a second entry and both stay in the
            // list.
            foreach (Ui mio_uib in Uis) {
                if (tp_iniziale.riga == mio_uib.tp.riga && tp_iniziale.colonna == mio_uib.tp.colonna && righe == mio_uib.righe && colonne == mio_uib.colonne && current_screen == mio_uib.screen_num) {
                    uno = mio_uib; break;
                }
            }
            // A new box goes to the end of the list, so it is painted on top and found first by
            // the hit tests.
            if (uno == null)
                Uis.Add(new Ui(tp_iniziale, righe, colonne, lower_padding, left_padding, upper_padding, right_padding, colore_bordo, colore_sfondo, testo, font_fisso, stile, colore_testo, all_testo, etichetta, all_etichetta, retkeys, cursor_offset, campo_input, current_screen, StatoInsOn, ufiseq, marg_O, marg_V));
            else
                uno.update_ui(tp_iniziale, righe, colonne, lower_padding, left_padding, upper_padding, right_padding, colore_bordo, colore_sfondo, testo, font_fisso, stile, colore_testo, all_testo, etichetta, all_etichetta, retkeys, cursor_offset, campo_input, current_screen, StatoInsOn, ufiseq, marg_O, marg_V);
        }

  
        //Metodi
        public void ClearUi() {
            //clear only current screen
            ClearUiCurrentScreen();
        }

        /// <summary>
        /// Parses a decimal integer and writes it as six hex digits for an HTML color, e.g.
        /// "16711680" becomes "#FF0000" and "255" becomes "#0000FF"; Int32.Parse throws
        /// FormatException on non-numeric input.
        /// </summary>
        public System.Drawing.Color ColorFromPar(string par) {
            int icolor = Int32.Parse(par);
            return ColorTranslator.FromHtml("#" + icolor.ToString("X6")); //to html color
        }

        /// <summary>
        /// Turns a '+'-separated key list into the characters to send, mapping KY_ names to control
        /// characters or escape sequences, e.g. "KY_ESC+x" gives ESC followed by "x".
        /// </summary>
        public String ConvertKeys(string keys) {
            string ret = "";
            // An empty string, or one starting with '+', is returned unchanged with no
            // translation.
            if (keys.Length == 0 || keys[0] == '+')
                return keys;
            string[] lista;
            lista = keys.Split(new Char[] { '+' });
            foreach (string _key in lista) {
                if (_key.StartsWith("KY_")) {
                    switch (_key) {
                        case "KY_ESC":
                            ret += (char)27;
                            break;
                        case "KY_ENTER":
                            ret += (char)13;
                            break;
                        case "KY_BACKSPACE":
                            ret += (char)8;
                            break;
                        case "KY_DEL":
                            ret += (char)127;
                            break;
                        case "KY_TAB":
                            ret += (char)9;
                            break;
                        case "KY_UP":
                            ret += (char)27 + "[A";
                            break;
                        case "KY_DOWN":
                            ret += (char)27 + "[B";
                            break;
                        case "KY_RIGHT":
                            ret += (char)27 + "[C";
                            break;
                        case "KY_LEFT":
                            ret += (char)27 + "[D";
                            break;
                        case "KY_PGUP":
                            ret += (char)27 + "[5~";
                            break;
                        case "KY_PGDN":
                            ret += (char)27 + "[6~";
                            break;
                        case "KY_HOME":
                            ret += (char)27 + "[1~";
                            break;
                        case "KY_END":
                            ret += (char)27 + "[4~";
                            break;
                        case "KY_INS":
                            ret += (char)27 + "[2~";
                            break;
                        case "KY_F1":
                            ret += (char)27 + "OP";
                            break;
                        case "KY_F2":
                            ret += (char)27 + "OQ";
                            break;
                        case "KY_F3":
                            ret += (char)27 + "OR";
                            break;
                        case "KY_F4":
                            ret += (char)27 + "OS";
                            break;
                        case "KY_F5":
                            ret += (char)27 + "[15~";
                            break;
                        case "KY_F6":
                            ret += (char)27 + "[17~";
                            break;
                        case "KY_F7":
                            ret += (char)27 + "[18~";
                            break;
                        case "KY_F8":
                            ret += (char)27 + "[19~";
                            break;
                        case "KY_F9":
                            ret += (char)27 + "[20~";
                            break;
                        case "KY_F10":
                            ret += (char)27 + "[21~";
                            break;
                        case "KY_F11":
                            ret += (char)27 + "[23~";
                            break;
                        case "KY_F12":
                            ret += (char)27 + "[24~";
                            break;
                        case "KY_FMOV":
                            ret += (char)27 + "[25~";
                            break;
                        case "KY_EXIT":
                            ret += "~"; //reset ascii
                            break;
                        // A KY_ name not listed here adds nothing to the result.
                        default:
                            break;
                    }
                }
                else {
                    // Tokens without the KY_ prefix are copied as they are, with the '+'
                    // separators dropped, so "ab+KY_ENTER" gives "ab" followed by CR.
                    ret += _key;
                }
            }
            return ret;
        }

        //creiamo istanza Ui in ui_container
        public void ManageRequest(string[] par, string ZentefenSeq, int marg_O, int marg_V) {
            // Fields are read by fixed index: par[1] row, par[2] column, par[3] row count, par[4]
            // column count; par[0] is not read here. A short array throws IndexOutOfRangeException
            // and a non-numeric field throws FormatException.
            tpos tp_iniziale = new tpos(Int32.Parse(par[1]), Int32.Parse(par[2]));
            int num_righe = Int32.Parse(par[3]);
            int num_colonne = Int32.Parse(par[4]);
            int BordoSuperiore, BordoDx, BordoInferiore, BordoSx;
            int codice = Int32.Parse(par[5]); //LF_UI
            // The padding code is written as at least four digits with leading zeros, and each of
            // the first four digits is one padding value; e.g. 12 becomes "0012", giving 0, 0, 1
            // and 2.
            string bordi = codice.ToString("0000");
            // Subtracting 48, the code of '0', turns a digit character into its value 0 to 9.
            BordoInferiore = bordi[0] - 48; //-48 to int
            BordoDx = bordi[1] - 48;
            BordoSuperiore = bordi[2] - 48;
            BordoSx = bordi[3] - 48;
            System.Drawing.Color ColoreBordo, ColoreSfondo;
            ColoreBordo = ColorFromPar(par[6]);
            ColoreSfondo = ColorFromPar(par[7]);
            // Each 'å' becomes '&'; the label and the return keys below get the same replacement.
            string Testo = par[8].Replace('å', '&'); //Non sostituisco il valore nel parametro ma creo un'altra stringa con la sostituzione
            bool FontFisso = false, InputField = false;
            codice = Int32.Parse(par[9]);
            stile_testo ftesto;
            ftesto = stile_testo.NORMALE;
            // Codes 0 to 2 pick regular, bold or italic in the variable font; 3 to 5 pick the same
            // styles in the fixed font; 6 to 8 add input-field mode to the fixed font; any other
            // code falls back to regular variable.
            switch (codice) {
                case 1: ftesto = stile_testo.GRASSETTO; FontFisso = false; break;
                case 0: ftesto = stile_testo.NORMALE; FontFisso = false; break;
                case 2: ftesto = stile_testo.CORSIVO; FontFisso = false; break;
                case 3: ftesto = stile_testo.NORMALE; FontFisso = true; break;
                case 4: ftesto = stile_testo.GRASSETTO; FontFisso = true; break;
                case 5: ftesto = stile_testo.CORSIVO; FontFisso = true; break;
                case 6: ftesto = stile_testo.NORMALE; FontFisso = true; InputField = true; break;
                case 7: ftesto = stile_testo.GRASSETTO; FontFisso = true; InputField = true; break;
                case 8: ftesto = stile_testo.CORSIVO; FontFisso = true; InputField = true; break;
                default: ftesto = stile_testo.NORMALE; FontFisso = false; break;
            }
            System.Drawing.Color ColoreTesto;
            ColoreTesto = ColorFromPar(par[10]);
            allineamento ATesto;
            // Alignment arrives 1-based while the enum cast is 0-based, so 1 becomes enum value 0;
            // the label alignment below uses the same shift.
            ATesto = (allineamento)(Int32.Parse(par[11]) - 1);
            string Etichetta = par[12].Replace('å', '&');
            allineamento AEtiche;
            AEtiche = (allineamento)(Int32.Parse(par[13]) - 1);
            string RetKeys = par[14].Replace('å', '&');
            // A value above 0 gives the box a blinking cursor at that 1-based column; 0 or less
            // means no cursor.
            int cursor_offset = Int32.Parse(par[15]);
            // The four digits are passed in the order lower, second, upper, fourth, and land in
            // the lower_padding, left_padding, upper_padding and right_padding parameters.
            newUi(tp_iniziale, num_righe, num_colonne, BordoInferiore, BordoDx, BordoSuperiore, BordoSx, ColoreBordo, ColoreSfondo, Testo, FontFisso, ftesto, ColoreTesto, ATesto, Etichetta, AEtiche, RetKeys, cursor_offset, InputField, ZentefenSeq, marg_O, marg_V);

            // The container is marked active after every request, whether the box was added or
            // updated.
            On();
        }

        /// <summary>
        /// Paints every box in list order, including boxes tagged with earlier screens, not only
        /// the current one.
        /// </summary>
        public void Draw(PaintEventArgs e, int marg_O, int marg_V) {
            foreach (Ui my_uib in Uis) {
                my_uib.Draw(e.Graphics, marg_O, marg_V);
            }
        }

        /// <summary>
        /// Call after Ui.GeneralResize so each box rebuilds its font from the new shared sizes.
        /// </summary>
        public void Resize() {
            foreach (Ui my_uib in Uis) {
                my_uib.ResizeFonts();
            }
        }

        public void ClearUiCurrentScreen() {
            // Matches are copied to a buffer first because removing from a List while enumerating
            // it throws InvalidOperationException.
            List<Ui> buff = new List<Ui>();
            foreach (Ui myb in Uis) {
                if (myb.screen_num == current_screen) {
                    buff.Add(myb);
                }
            }
            foreach (Ui myb in buff) {
                // The box's timer is stopped before removal so a dropped box does not keep
                // ticking.
                myb.FermaCursore();
                Uis.Remove(myb);
            }
        }

        /// <summary>
        /// Removes the boxes of every screen, using the same copy-then-remove pattern and timer
        /// stop as ClearUiCurrentScreen.
        /// </summary>
        public void ClearUis() {
            List<Ui> buff = new List<Ui>();
            foreach (Ui myb in Uis) {
                buff.Add(myb);
            }
            foreach (Ui myb in buff) {
                myb.FermaCursore();
                Uis.Remove(myb);
            }
        }

        /// <summary>
        /// No box is copied; boxes of lower screens stay in the list and keep being painted, while
        /// boxes created from now on carry the new index.
        /// </summary>
        public void save_screen() {
            //ad ogni salvataggio dello screen crea una nuova collezione ragionando per index
            current_screen++;
        }

        /// <summary>
        /// Pops one level by removing the current screen's boxes and then decrementing; on screen 0
        /// it does nothing, so screen 0's boxes stay.
        /// </summary>
        public void restore_screen() {
            if (current_screen > 0) {
                ClearUiCurrentScreen();
                current_screen--;
            }
        }

        /// <summary>
        /// Full reset: every box is removed, the screen index returns to 0 and the container is
        /// marked inactive.
        /// </summary>
        public void Off() {
            ClearUis();
            current_screen = 0;
            active = false;
        }

        public void On() {
            active = true;
        }

        /// <summary>
        /// True only when the topmost box under the point has return keys; a box without them hides
        /// any box below it.
        /// </summary>
        public bool UiCliccabile(Point point) {
            if (UiRetClick(point) == null)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Searches from the end so the box painted last wins. Tbox is only set by Draw, so a box
        /// not drawn since its last update has an empty rectangle and is never found.
        /// </summary>
        public Ui HoverUi(Point point) {
            for (int i = Uis.Count - 1; i >= 0; i--) {
                if (Uis[i].Tbox.Contains(point)) {
                    return Uis[i]; //l'ultimo 
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the converted keys of the topmost box under the point, or null when that box has
        /// no keys or no box is under the point.
        /// </summary>
        public String UiRetClick(Point point) {
            for (int i = Uis.Count - 1; i >= 0; i--) {
                if (Uis[i].Tbox.Contains(point)) {
                    //in questo caso sotto una tastiera non dovrei trovare nulla
                    if (Uis[i].retkeys.Length > 0) {
                        return ConvertKeys(Uis[i].retkeys);
                    }
                    else
                        return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Mirrors a terminal scroll of rows riga_ini to riga_fin by righe rows: boxes pushed out
        /// of the region are dropped and the rest are shifted, checked by their top row only and
        /// only on the current screen.
        /// </summary>
        public void Scroll(int riga_ini, int riga_fin, int righe) {
            for (int i = Uis.Count - 1; i >= 0; i--) {
                if (Uis[i].screen_num == current_screen) {
                    if (righe > 0) {
                        // Scrolling down drops boxes in the last righe rows of the region, e.g.
                        // riga_fin 20 and righe 2 drop rows 19 and 20.
                        if (Uis[i].tp.riga >= riga_fin - righe + 1 && Uis[i].tp.riga <= riga_fin) {
                            Uis[i].FermaCursore();
                            Uis.RemoveAt(i);
                            continue;
                        }
                    }
                    else {
                        // Scrolling up (righe negative) drops boxes in the first |righe| rows,
                        // e.g. riga_ini 1 and righe -2 drop rows 1 and 2.
                        if (Uis[i].tp.riga >= riga_ini && Uis[i].tp.riga <= riga_ini - righe - 1) {
                            Uis[i].FermaCursore();
                            Uis.RemoveAt(i);
                            continue;
                        }
                    }
                    // Boxes that remain in the region move by righe rows; boxes whose top row is
                    // outside the region are left alone.
                    if (Uis[i].tp.riga >= riga_ini && Uis[i].tp.riga <= riga_fin) {
                        Uis[i].tp.riga += righe;
                    }
                }
            }
        }

        public void SetIns(bool stato) //MitaRix quando muove il cursor set ins oe chiama questo per trasferire lo stato agli elementi
        {
            //set ins di tutti i ui
            StatoInsOn = stato;
            // Only boxes on the current screen that have a cursor take the new state; others keep
            // theirs.
            foreach (Ui my_uib in Uis) {
                if (my_uib.screen_num == current_screen) {
                    if (my_uib.cursor_offset > 0)
                        my_uib.InsOn = stato;
                }
            }
        }

        /// <summary>
        /// Drops current-screen boxes whose top row lies in riga_ini to riga_ini+righe-1, e.g.
        /// riga_ini 3 and righe 2 clear rows 3 and 4; a box starting above the range stays even if
        /// it reaches into it.
        /// </summary>
        public void ClearLines(int riga_ini, int righe) {
            for (int i = Uis.Count - 1; i >= 0; i--) {
                if (Uis[i].screen_num == current_screen) {
                    if (Uis[i].tp.riga >= riga_ini && Uis[i].tp.riga <= riga_ini + righe - 1) {
                        Uis[i].FermaCursore();
                        Uis.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds a command string from the stored sequences: each box adds its ufiseq followed
        /// by "~", with a "UICLS&amp;0~" marker whenever the screen number changes between
        /// consecutive boxes.
        /// </summary>
        public String Testo() {
            string ret = "";
            int curr_scr = 0;
            foreach (Ui myb in Uis) {
                //se cambia lo screen inserisco comando per ripulire i ui precedente
                if (curr_scr != myb.screen_num) {
                    ret += "UICLS&0" + "~";
                }
                ret += myb.Testo();
                ret += "~";
                curr_scr = myb.screen_num;
            }

            return ret;
        }

        /// <summary>
        /// Moves the box to the last place among boxes of its own screen, just before the first box
        /// of a higher screen, or to the very end, so it paints on top within its screen and is
        /// found first.
        /// </summary>
        public void SpostaInFondo(Ui cur_ui) {
            Uis.Remove(cur_ui);
            for (int i = 0; i < Uis.Count; i++) {
                if (Uis[i].screen_num > cur_ui.screen_num) {
                    Uis.Insert(i, cur_ui);
                    return;
                }

            }
            Uis.Add(cur_ui);
        }
        /// <summary>
        /// Leaves exactly this box selected; Draw outlines the selected box in magenta instead of
        /// its border color.
        /// </summary>
        public void Seleziona(Ui cur_ui) {
            for (int i = 0; i < Uis.Count; i++) {
                Uis[i].Selezionato = false;
            }
            cur_ui.Selezionato = true;
        }

        /// <summary>
        /// Removes current-screen boxes at the given cell and size, comparing x with the row and y
        /// with the column.
        /// </summary>
        public void Delete(int x, int y, int righe, int colonne) {
            for (int i = Uis.Count - 1; i >= 0; i--) {
                if (
                    (Uis[i].screen_num == current_screen) &&
                    (Uis[i].tp.riga == x) &&
                    (Uis[i].tp.colonna == y) &&
                    (Uis[i].righe == righe) &&
                    (Uis[i].colonne == colonne)
                    ) {
                    Uis[i].FermaCursore();
                    Uis.RemoveAt(i);
                }
            }
        }

        private static Color defaultColor = Color.LightGray;

        private enum style { STYLE_REGULAR, STYLE_BOLD, STYLE_ITALIC, STYLE_FIXED_REGULAR, STYLE_FIXED_BOLD, STYLE_FIXED_ITALIC, STYLE_INPUT_REGULAR, STYLE_INPUT_BOLD, STYLE_INPUT_ITALIC };
    }
    
    /// <summary>
    /// One overlay box: its cell position and size, padding, colors, label, text, return keys and
    /// optional cursor, plus shared font sizes and margins that every box uses.
    /// </summary>
    public class Ui {
        //un'istanza della stringa rappresenta la configurazione dell'elemento UI prima di essere layoutizata
        public tpos tp;
        public int righe;
        public int colonne;
        /// <summary>
        /// Inner text margins shared by all boxes, a quarter of the cell width and a sixth of the
        /// cell height, set by GeneralResize.
        /// </summary>
        private static int marg_O_box, marg_V_box;
        private Color colore_bordo;
        public int lower_padding;
        public int left_padding;
        public int upper_padding;
        public int right_padding;
        private System.Drawing.Color colore_sfondo;
        private System.Drawing.Brush BrushSfondo;
        private System.Drawing.Brush BrushBordo;
        private static System.Drawing.Brush BlackBrush;
        private static Pen blackPen;
        private System.Drawing.Point p_etich;
        private String etichetta;
        private allineamento all_etichetta;
        public String retkeys;
        private System.Drawing.Point p_testo;
        private String testo;
        private allineamento all_testo;
        private stile_testo stile;
        private System.Drawing.Font FontTesto;
        private System.Drawing.FontStyle stileTesto;
        private System.Drawing.Brush BrushTesto;
        private System.Drawing.Color colore_testo;
        private SizeF ingombroEtichetta;
        private StringFormat formato_testo;
        private StringFormat formato_etichetta;
        public int cursor_offset; //determina se UI è di Input e quindi se visualizzare cursore
        /// <summary>
        /// Windows Forms timer created on the first Draw with a cursor; its Tick runs on the UI
        /// thread.
        /// </summary>
        private System.Windows.Forms.Timer cursor_timer;
        private bool cursor_visible;
        public bool font_fisso;
        public bool campo_input;
        public int screen_num;
        /// <summary>
        /// Pixel rectangle of the box, recomputed on each Draw and emptied by update_ui; the
        /// container's hit tests use it.
        /// </summary>
        public Rectangle Tbox;
        public bool InsOn;
        public bool Selezionato;
        /// <summary>
        /// Reference size at which the test string is measured; GeneralResize scales from it.
        /// </summary>
        private static float TestFontSize;
        private static SizeF FixTestStringSize;
        private static SizeF VarTestStringSize;
        private static float fixFontSize;
        private static float varFontSize;
        private static string testString;
        private string ufiseq;
        public static string fixFontName;
        public static string varFontName;
        public static string labelFontName;
        private static Font labelFont;

        public static int get_marg_O_box() { return marg_O_box; }
        public static int get_marg_V_box() { return marg_V_box; }

        /// <summary>
        /// Measures the test string at the reference size in both the fixed and the variable font;
        /// GeneralResize divides by these measurements, so this must run before it.
        /// </summary>
        public static void ComputeTestStringSize(Graphics g) {
            Font _font;
            _font = new Font(fixFontName, TestFontSize, FontStyle.Regular);
            FixTestStringSize = g.MeasureString(testString, _font);
            _font.Dispose();
            _font = new Font(varFontName, TestFontSize, FontStyle.Regular);
            VarTestStringSize = g.MeasureString(testString, _font);
            _font.Dispose();
        }

        private FontStyle RicavaStile(stile_testo stile) {
            switch (stile) {
                case stile_testo.NORMALE: return FontStyle.Regular;
                case stile_testo.CORSIVO: return FontStyle.Italic;
                default: return FontStyle.Bold;
            }
        }

        static Ui() {
            testString = "lpM"; //lpM tester string in widthxheight
            TestFontSize = 10;
            fixFontSize = 10;
            varFontSize = 10;
            fixFontName = "Courier New";
            varFontName = "Arial";
            labelFontName = "Segoe UI";
            //questi valori verranno cambiati dall'invocazione di GeneralResize
            BlackBrush = new SolidBrush(Color.Black);
            blackPen = new Pen(Color.Black);
        }

        /// <summary>
        /// Sizes the shared fonts so one character fits one cell. E.g. if "lpM" measures 24 by 16
        /// px at size 10, a char is 8 px wide; with L 12 and A 24 the width gives 10*12/8 = 15 and
        /// the height 10*24/16 = 15, and the fixed size becomes 15*0.9 = 13.5.
        /// </summary>
        public static void GeneralResize() {
            marg_O_box = tpos.L / 4;
            marg_V_box = tpos.A / 6;
            float previousHeight = TestFontSize;
            // Width per character is the measured string width divided by its three characters.
            float curPixelWidthPerChar = FixTestStringSize.Width / testString.Length;
            var proposed3x80WidthFontSize = previousHeight * tpos.L / curPixelWidthPerChar;

            float curPixelHeightPerChar = FixTestStringSize.Height;
            var proposed3x80HeightFontSize = previousHeight * tpos.A / curPixelHeightPerChar;

            // The smaller of the width-based and height-based proposals is taken so a character
            // fits the cell both ways.
            fixFontSize = (proposed3x80WidthFontSize < proposed3x80HeightFontSize) ? proposed3x80WidthFontSize : proposed3x80HeightFontSize;
            fixFontSize *= 0.9F;

            curPixelWidthPerChar = VarTestStringSize.Width / testString.Length;
            var proposed3x80WidthvarFontSize = previousHeight * tpos.L / curPixelWidthPerChar;

            curPixelHeightPerChar = VarTestStringSize.Height;
            var proposed3x80HeightvarFontSize = previousHeight * tpos.A / curPixelHeightPerChar;

            varFontSize = (proposed3x80WidthvarFontSize < proposed3x80HeightvarFontSize) ? proposed3x80WidthvarFontSize : proposed3x80HeightvarFontSize;
            varFontSize *= 0.85F; //in local è minore il differenziale
            // The Font constructor rejects a size of zero, so a zero result is raised to 0.01.
            if (varFontSize == 0)
                varFontSize = 0.01F;
            if (fixFontSize == 0)
                fixFontSize = 0.01F;
            // Label font is 62% of the variable text size; boxes read this shared font when
            // drawing labels.
            labelFont = new Font(labelFontName, varFontSize * 0.62F, FontStyle.Regular);
        }

        /// <summary>
        /// New boxes go through update_ui, the same path as updated boxes, so both set state the
        /// same way.
        /// </summary>
        public Ui(tpos tp_iniziale, int righe, int colonne, int lower_padding, int left_padding, int upper_padding, int right_padding, System.Drawing.Color colore_bordo, System.Drawing.Color colore_sfondo, string testo, bool font_fisso, stile_testo stile, System.Drawing.Color colore_testo, allineamento all_testo, string etichetta, allineamento all_etichetta, string retkeys,int cursor_offset, bool campo_input, int current_screen, bool stato_ins_on, string ufiseq, int marg_O, int marg_V) {
            this.update_ui(tp_iniziale, righe, colonne, lower_padding, left_padding, upper_padding, right_padding, colore_bordo, colore_sfondo, testo, font_fisso, stile, colore_testo, all_testo, etichetta, all_etichetta, retkeys,cursor_offset, campo_input, current_screen,stato_ins_on,ufiseq,marg_O,marg_V);
        }

        internal void update_ui(tpos tp_iniziale, int righe, int colonne, int lower_padding, int left_padding, int upper_padding, int right_padding, System.Drawing.Color colore_bordo, System.Drawing.Color colore_sfondo, string testo, bool font_fisso, stile_testo stile, System.Drawing.Color colore_testo, allineamento all_testo, string etichetta, allineamento all_etichetta, string retkeys,int cursor_offset ,bool campo_input ,int current_screen,bool stato_ins_on,string ufiseq ,int marg_O, int marg_V) {
            //tutti parametri dichiarati in dichiarare nell'oggetto attuale
            this.tp = tp_iniziale;
            this.righe = righe;
            this.colonne = colonne;
            this.lower_padding = lower_padding;
            this.left_padding = left_padding;
            this.right_padding = right_padding;
            this.upper_padding = upper_padding;
            this.colore_bordo = colore_bordo;
            this.colore_sfondo = colore_sfondo;
            this.testo = testo;
            this.stile = stile; this.colore_testo = colore_testo; this.all_etichetta = all_etichetta; this.all_testo = all_testo;
            this.etichetta = etichetta;
            this.retkeys = retkeys;
            this.cursor_offset = cursor_offset;
            this.font_fisso = font_fisso;
            this.campo_input = campo_input;
            this.screen_num = current_screen;
            this.InsOn = stato_ins_on;
            this.ufiseq = ufiseq;

            //variabili di classe
            Tbox = new Rectangle(0, 0, 0, 0);
            p_etich = tp.pos(marg_O, marg_V);
            p_testo = tp.pos(marg_O, marg_V);
            // These are allocated again on each update, so the previous ones are disposed first.
            if (FontTesto != null) {
                BrushSfondo.Dispose(); BrushBordo.Dispose(); BrushTesto.Dispose(); FontTesto.Dispose();
                formato_testo.Dispose(); formato_etichetta.Dispose();
            }
            BrushSfondo = new SolidBrush(this.colore_sfondo);
            BrushBordo = new SolidBrush(this.colore_bordo);
            BrushTesto = new SolidBrush(colore_testo);
            stileTesto = RicavaStile(stile);
            formato_testo = new StringFormat();
            formato_etichetta = new StringFormat();
            // The font takes the shared size in effect at update time; later resizes reach it only
            // through ResizeFonts.
            if (font_fisso) {
                FontTesto = new Font(fixFontName, fixFontSize, stileTesto);
            }
            else {
                FontTesto = new Font(varFontName, varFontSize, stileTesto);
            }
            //formatto etichetta
            switch (all_etichetta) {
                case allineamento.UPPER_LEFT: formato_etichetta.Alignment = StringAlignment.Near; formato_etichetta.LineAlignment = StringAlignment.Near; break;
                case allineamento.UPPER: formato_etichetta.Alignment = StringAlignment.Center; formato_etichetta.LineAlignment = StringAlignment.Near; break;
                case allineamento.UPPER_RIGHT: formato_etichetta.Alignment = StringAlignment.Far; formato_etichetta.LineAlignment = StringAlignment.Near; break;
                case allineamento.LEFT: formato_etichetta.Alignment = StringAlignment.Near; formato_etichetta.LineAlignment = StringAlignment.Center; break;
                case allineamento.CENTER: formato_etichetta.Alignment = StringAlignment.Center; formato_etichetta.LineAlignment = StringAlignment.Center; break;
                case allineamento.RIGHT: formato_etichetta.Alignment = StringAlignment.Far; formato_etichetta.LineAlignment = StringAlignment.Center; break;
                case allineamento.LOWER_LEFT: formato_etichetta.Alignment = StringAlignment.Near; formato_etichetta.LineAlignment = StringAlignment.Far; break;
                case allineamento.LOWER: formato_etichetta.Alignment = StringAlignment.Center; formato_etichetta.LineAlignment = StringAlignment.Far; break;
                case allineamento.LOWER_RIGHT: formato_etichetta.Alignment = StringAlignment.Far; formato_etichetta.LineAlignment = StringAlignment.Far; break;
            }
            //formatto testo
            switch (all_testo) {
                case allineamento.UPPER_LEFT: formato_testo.Alignment = StringAlignment.Near; formato_testo.LineAlignment = StringAlignment.Near; break;
                case allineamento.UPPER: formato_testo.Alignment = StringAlignment.Center; formato_testo.LineAlignment = StringAlignment.Near; break;
                case allineamento.UPPER_RIGHT: formato_testo.Alignment = StringAlignment.Far; formato_testo.LineAlignment = StringAlignment.Near; break;
                case allineamento.LEFT: formato_testo.Alignment = StringAlignment.Near; formato_testo.LineAlignment = StringAlignment.Center; break;
                case allineamento.CENTER: formato_testo.Alignment = StringAlignment.Center; formato_testo.LineAlignment = StringAlignment.Center; break;
                case allineamento.RIGHT: formato_testo.Alignment = StringAlignment.Far; formato_testo.LineAlignment = StringAlignment.Center; break;
                case allineamento.LOWER_LEFT: formato_testo.Alignment = StringAlignment.Near; formato_testo.LineAlignment = StringAlignment.Far; break;
                case allineamento.LOWER: formato_testo.Alignment = StringAlignment.Center; formato_testo.LineAlignment = StringAlignment.Far; break;
                case allineamento.LOWER_RIGHT: formato_testo.Alignment = StringAlignment.Far; formato_testo.LineAlignment = StringAlignment.Far; break;
            }
        }

        /// <summary>
        /// Rebuilds the text font from the current shared size while keeping the old font's style,
        /// disposing the old one first.
        /// </summary>
        public void ResizeFonts() {
            var style = FontTesto.Style;
            FontTesto.Dispose();
            if (font_fisso) {
                FontTesto = new Font(fixFontName, fixFontSize, style);
            }
            else {
                FontTesto = new Font(varFontName, varFontSize, style);
            }
        }

        public void Draw(Graphics g, int marg_O, int marg_V) {
            Tbox = new Rectangle();
            // Box rectangle is the cell block minus padding; e.g. 10 columns, L 12, left 1 and
            // right 2 give width 120-2-1 = 117.
            Tbox.X = (tp.pos(marg_O, marg_V).X + left_padding);
            Tbox.Y = (tp.pos(marg_O, marg_V).Y + upper_padding);
            Tbox.Width = (colonne * tpos.L - right_padding - left_padding);
            Tbox.Height = (righe * tpos.A - upper_padding - lower_padding);
            g.FillRectangle(BrushSfondo, Tbox);

            //riduzione con area di testo uguale per tutti
            float StringBoxWidth = colonne * tpos.L - 2 * marg_O_box;
            float StringBoxHeigth = righe * tpos.A - 2 * marg_V_box;
            float StringBoxX = tp.pos(marg_O, marg_V).X + marg_O_box;
            float StringBoxY = tp.pos(marg_O, marg_V).Y + marg_V_box;

            if (Selezionato) {
                //bisogna tenerne conto nel calcolo del punto sinistro 
                g.DrawRectangle(Pens.Magenta, Tbox);
            }
            else {
                using (Pen bordo = new Pen(BrushBordo))
                    g.DrawRectangle(bordo, Tbox);
            }
            // Paints one pixel in border color just outside the rectangle's top-left corner.
            g.FillRectangle(BrushBordo, Tbox.X - 1, Tbox.Y - 1, 1, 1);

            // When border and background colors differ, a white line is drawn one pixel inside the
            // top edge and along the right inner edge.
            if (colore_bordo != colore_sfondo) {
                Pen p = Pens.White;
                g.DrawLine(p, Tbox.X, Tbox.Y + 1, Tbox.X + Tbox.Width - 1, Tbox.Y + 1);
                g.DrawLine(p, Tbox.X + Tbox.Width - 1, Tbox.Y + 1, Tbox.X + Tbox.Width - 1, Tbox.Y + Tbox.Height - 1);
            }

            // The label is measured and drawn across the whole text area, positioned by its own
            // alignment; the measured width is used below.
            if (etichetta != "") {
                ingombroEtichetta = g.MeasureString(etichetta, labelFont);
                var rect = new RectangleF(StringBoxX, StringBoxY, StringBoxWidth, StringBoxHeigth);
                g.DrawString(etichetta, labelFont, BrushTesto, rect, formato_etichetta);
            }

            // A LEFT label pushes the text area right and narrows it by label width plus one
            // margin; a RIGHT label only narrows it; other alignments share the area with the
            // text.
            if ((etichetta != "") && (all_etichetta == allineamento.LEFT)) {
                StringBoxWidth -= ingombroEtichetta.Width + marg_O_box ;
                StringBoxX += ingombroEtichetta.Width + marg_O_box;
            }
            else if ((etichetta != "") && (all_etichetta == allineamento.RIGHT)) {
                StringBoxWidth -= ingombroEtichetta.Width + marg_O_box;
            }

            // In an input field the cursor is drawn before the characters so they appear on top of
            // it.
            if (campo_input) {
                if ((cursor_offset > 0) && (cursor_visible)) {
                    // Each cell is width/colonne wide; e.g. width 100, 10 columns, cursor_offset 3
                    // puts the cursor 20 px from the text area's left edge. Insert mode shows a 2
                    // px bar, otherwise a filled block one cell plus one pixel wide.
                    if (InsOn) {
                        using (Pen barra = new Pen(Brushes.Magenta, 2))
                            g.DrawLine(barra, new PointF(StringBoxX + StringBoxWidth / colonne * (cursor_offset - 1), StringBoxY), new PointF(StringBoxX + StringBoxWidth / colonne * (cursor_offset - 1), StringBoxY + StringBoxHeigth));
                    }
                    else {
                        g.FillRectangle(Brushes.Magenta, StringBoxX + (cursor_offset - 1) * StringBoxWidth / colonne, StringBoxY - 1, StringBoxWidth / colonne + 1, StringBoxHeigth);
                    }
                }
                // Each character is drawn in its own column slot at x + i*width/colonne, so the
                // text lines up with the cursor cells whatever the font's own spacing.
                for (int i = 0; i < testo.Length; i++) {
                    var rect = new RectangleF(StringBoxX + i * StringBoxWidth / (colonne), StringBoxY, StringBoxWidth, StringBoxHeigth);
                    g.DrawString(testo[i].ToString(), FontTesto, BrushTesto, rect, formato_testo);
                }
            }
            else {
                // Outside input mode the whole text is drawn once in the text area with its
                // alignment.
                var rect = new RectangleF(StringBoxX, StringBoxY, StringBoxWidth, StringBoxHeigth);
                g.DrawString(testo, FontTesto, BrushTesto, rect, formato_testo);
            }

            if (cursor_offset > 0) {
                // The timer is created once and flips visibility every 500 ms; the tick only flips
                // the flag, so the blink shows only when the form is repainted.
                if (cursor_timer == null) {
                    cursor_visible = true;
                    cursor_timer = new System.Windows.Forms.Timer();
                    cursor_timer.Tick += new EventHandler(cursor_timer_Tick);
                    cursor_timer.Interval = 500;
                    cursor_timer.Start();
                }
                if (cursor_visible) {
                    var ingombro_lettera = StringBoxWidth / colonne;
                    Console.WriteLine("xStartUi:" + StringBoxX.ToString() + "ingombro_lettera:" + ingombro_lettera.ToString() + "cursor_offset:" + cursor_offset.ToString());
                }
            }
            else {
                // With no cursor offset any running timer is stopped and released.
                FermaCursore();
            }
        }

        /// <summary>
        /// Stops and releases the cursor timer, when the box loses its cursor or leaves the
        /// container. Clearing the reference lets the timer start again if the box is drawn with a
        /// cursor later.
        /// </summary>
        internal void FermaCursore() {
            if (cursor_timer != null) { cursor_timer.Dispose(); cursor_timer = null; }
        }

        /// <summary>
        /// Only flips the flag; the change becomes visible at the next paint.
        /// </summary>
        private void cursor_timer_Tick(object sender, EventArgs e) {
            cursor_visible = !cursor_visible;
        }

        /// <summary>
        /// Returns the ufiseq given at creation or last update, which the container's Testo joins
        /// into its output.
        /// </summary>
        internal string Testo() {
            return ufiseq;
        }


    }
}
