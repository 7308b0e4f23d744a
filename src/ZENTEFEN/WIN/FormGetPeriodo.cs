/*
 * A modal dialog for choosing a date period. The user first picks a mode (annual, monthly or free)
 * with a button or the keys 1 to 3. They then set a start date, and in the free modes an end date,
 * on two date pickers. Grids of day, month and year toggle buttons mirror the pickers. Every
 * picker change runs dtm_ValueChanged, which checks the matching toggles and writes
 * DataSelez.DtInizio and DtFine normalised to the mode, while toggle clicks write back into
 * whichever picker is highlighted. OK validates the range and completes DtFine, and nonChiudere
 * with FormClosing keeps the dialog open after a warning. An optional callback fills a combo from
 * the start date.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZENTEFEN.WIN
{
	public class FormGetPeriodo : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Panel grbOp;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnAnnulla;
		private System.Windows.Forms.Panel grbMain;
		private System.Windows.Forms.GroupBox grbPeriodo;
		/// <summary>
		/// Mode given to the constructor: it decides the caption of btnLibero and which free
		/// Periodo btnLibero_Click sets.
		/// </summary>
		private tipo_periodo tp;
		/// <summary>
		/// The result the caller reads after the dialog closes: Periodo plus DtInizio and DtFine,
		/// rewritten on every picker change.
		/// </summary>
		public GesData DataSelez;
		/// <summary>
		/// Set by btnOk_Click when a check fails; FormGetPeriodo_FormClosing cancels any close
		/// while it is true.
		/// </summary>
		private bool nonChiudere = false;
		public bool BtnAnnullaPremuto;
		private ZENTEFENDateTimePicker dtmPers;
		private System.Windows.Forms.GroupBox grbYear;
		private System.Windows.Forms.GroupBox grbMonth;
		private System.Windows.Forms.GroupBox grbDay;
		private System.Windows.Forms.GroupBox grbTxtPeriodo;
		/// <summary>
		/// Thirty-one day toggles; the handlers map index i to day i+1 and back.
		/// </summary>
		private System.Windows.Forms.RadioButton[] rdbDay=new System.Windows.Forms.RadioButton[31];
		private System.Windows.Forms.RadioButton[] rdbMonth=new System.Windows.Forms.RadioButton[12];
		/// <summary>
		/// Six year toggles labelled from five years before the current year up to the current
		/// year.
		/// </summary>
		private System.Windows.Forms.RadioButton[] rdbYear=new System.Windows.Forms.RadioButton[6];
		private System.Windows.Forms.Button btnLibero;
		private System.Windows.Forms.Button btnMensile;
		private System.Windows.Forms.Button btnAnnuale;

		/// <summary>
		/// Back colour that marks which picker the toggles edit; dtm_Enter applies it only in the
		/// free modes, so otherwise toggles always edit dtmPers.
		/// </summary>
		private System.Drawing.Color color_sel=System.Drawing.Color.LimeGreen;
		private string[] monthName = new string[] {"Gennaio","Febbraio","Marzo","Aprile","Maggio","Giugno","Luglio","Agosto","Settembre","Ottobre","Novembre","Dicembre"};
		private ZENTEFENDateTimePicker dtmEnd;
		private Label lblEnd;
		private Label lblPers;
		private GroupBox pnlCmb;
		/// <summary>
		/// Given the current start date, returns the entries shown in cmbLista.
		/// </summary>
		public delegate string[] CaricaComboBox(System.DateTime dt);
		private CaricaComboBox caricaCmb;
		/// <summary>
		/// Stays -1 until cmbLista raises SelectedIndexChanged.
		/// </summary>
		public int cmbSelezionato = -1;
		public bool visualizza_dialogo=true;
		private ComboBox cmbLista;
        public bool date_impostate = false;
        public bool solo_meseanno = false;
        /// <summary>
        /// Runs the main constructor, then installs the callback and makes the form taller so
        /// pnlCmb, which sits low in grbMain, becomes reachable. The list is filled here because
        /// caricaCmb was still null during the chained constructor.
        /// </summary>
        public FormGetPeriodo(tipo_periodo _tp,System.DateTime setupDate,ZENTEFENColor uc,CaricaComboBox ccb,string pnlText) : this(_tp, setupDate, uc, "")
		{
			pnlCmb.Text = pnlText;
			caricaCmb = ccb;
			this.Size=new Size(this.Size.Width,518);
			pnlCmb.Visible = true;
			aggiornaCombo();
		}

		/// <summary>
		/// Does nothing without a callback. Otherwise it rebuilds the list from DtInizio and
		/// selects the first entry when there is one, which sets cmbSelezionato to 0 through the
		/// selection handler.
		/// </summary>
		private void aggiornaCombo()
		{
			if (caricaCmb!=null)
			{
				this.cmbLista.Items.Clear();
				foreach (string f in caricaCmb(this.DataSelez.DtInizio))
				{

					this.cmbLista.Items.Add(f);
				}
				if (cmbLista.Items.Count > 0) {this.cmbLista.SelectedIndex=0;}
			}
		}

        public FormGetPeriodo(tipo_periodo _tp,System.DateTime setupDate,ZENTEFENColor uc,string parametri)
		{
			// Any parametri string that contains the text solo_meseanno turns the flag on; it is
			// also copied into DataSelez.
			this.solo_meseanno = parametri.Contains("solo_meseanno");
			InitializeComponent();
			// These handlers are added before the Value assignments below so DataSelez and the
			// buttons follow setupDate. Being first, they update DataSelez before
			// dtm_ValueChangedCombo reloads the list from DtInizio.
			this.dtmPers.ValueChanged+=new EventHandler(dtm_ValueChanged);
			this.dtmEnd.ValueChanged+=new EventHandler(dtm_ValueChanged);
			tp=_tp;
			// mag_att relabels the free button, and nessuno hides it. Only the caption and
			// visibility change here.
			if (tp==tipo_periodo.mag_att)
				this.btnLibero.Text = "&3. Libero";
			else if (tp==tipo_periodo.nessuno)
			{
				this.btnLibero.Visible = false;
			}
			DataSelez=new GesData();
            DataSelez.Solo_meseanno = this.solo_meseanno;
			iniDay();
			iniMonth();
			iniYear();
			// The limits are set before the values. setupDate must lie between 1 Jan 2000 and 31
			// Dec of next year, or the Value assignments below throw.
			dtmPers.MaxDate=new System.DateTime(System.DateTime.Now.Year+1,12,31);
			dtmPers.MinDate=new System.DateTime(2000,1,1);
			dtmEnd.MaxDate=new System.DateTime(System.DateTime.Now.Year+1,12,31);
			dtmEnd.MinDate=new System.DateTime(2000,1,1);
			dtmPers.Value=setupDate;
			dtmEnd.Value=setupDate;
			btnAnnulla.DialogResult=DialogResult.Cancel;
            this.BackColor = uc.SfondoFinestra.Colore;
            btnAnnuale.BackColor = uc.SfondoPulsante.Colore;
			btnAnnulla.BackColor = uc.SfondoPulsante.Colore;
			btnLibero.BackColor = uc.SfondoPulsante.Colore;
			btnMensile.BackColor = uc.SfondoPulsante.Colore;
			btnOk.BackColor = uc.SfondoPulsante.Colore;
			// These handlers come last so the initial values do not trigger a list reload before
			// the callback is set.
			this.dtmPers.ValueChanged+=new EventHandler(dtm_ValueChangedCombo);
            this.dtmEnd.ValueChanged+=new EventHandler(dtm_ValueChangedCombo);
		}

		private void dtm_ValueChangedCombo(object sender, EventArgs e)
		{
			aggiornaCombo();
		}

		/// <summary>
		/// MAGAZZINO and MASSIVO map to mag_att and any other operation to attivo; the start date
		/// is now.
		/// </summary>
		public FormGetPeriodo(TipoOperazione to,ZENTEFENColor uc) : this((to==TipoOperazione.MAGAZZINO||to==TipoOperazione.MASSIVO)?tipo_periodo.mag_att:tipo_periodo.attivo,System.DateTime.Now,uc,"")
		{
		}

		public FormGetPeriodo(tipo_periodo _tp,ZENTEFENColor uc) : this(_tp,System.DateTime.Now,uc,"")
		{
		}

		public FormGetPeriodo(tipo_periodo _tp,ZENTEFENColor uc,bool visualizza_dialogo) : this(_tp,System.DateTime.Now,uc,"")
		{
			this.visualizza_dialogo = visualizza_dialogo;
		}

		public FormGetPeriodo(tipo_periodo _tp,ZENTEFENColor uc,string parametri) : this(_tp,System.DateTime.Now,uc,parametri)
		{
		}

		private void iniDay()
		{
			for (int i=0;i<31;i++)
			{
				rdbDay[i]=new System.Windows.Forms.RadioButton();
				grbDay.Controls.Add(rdbDay[i]);
				rdbDay[i].Appearance = System.Windows.Forms.Appearance.Button;
				rdbDay[i].FlatStyle = System.Windows.Forms.FlatStyle.Flat;
				rdbDay[i].Name = String.Concat("rdbDay", (i+1).ToString());
				rdbDay[i].Size = new System.Drawing.Size(29, 29);
				rdbDay[i].TabIndex = 2;
				rdbDay[i].TabStop = true;
				rdbDay[i].Text = (i+1).ToString();
				rdbDay[i].TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
				rdbDay[i].UseVisualStyleBackColor = true;
				rdbDay[i].CheckedChanged += new EventHandler(rdbDay_CheckedChanged);
			}

			// Lays the days out as a calendar on a 28-pixel grid. Row 0 is shifted one column
			// right and its seventh slot does not advance j, so that slot's button (day 7) is
			// moved again to the start of row 1. Rows thus hold days 1–6, 7–13, 14–20, 21–27 and
			// 28–31.
			for (int i=0,j=0;i<5 && j<31; i++)
			{
				for (int ii=0;ii<7 && j<31;ii++)
				{
					rdbDay[j].Location=new Point(16+(i==0?28:0)+ii*28,	22+i*28);
					if (!(ii==6 && i==0)) {j++;}
				}
			}
		}

		private void iniMonth()
		{
			for (int i=0;i<12;i++)
			{
				rdbMonth[i]=new System.Windows.Forms.RadioButton();
				grbMonth.Controls.Add(rdbMonth[i]);
				rdbMonth[i].Appearance = System.Windows.Forms.Appearance.Button;
				rdbMonth[i].FlatStyle = System.Windows.Forms.FlatStyle.Flat;
				rdbMonth[i].Name = String.Concat("rdbMonth", (i+1).ToString());
				rdbMonth[i].Size = new System.Drawing.Size(67, 29);
				rdbMonth[i].TabIndex = 3;
				rdbMonth[i].TabStop = true;
				rdbMonth[i].Text = monthName[i];
				rdbMonth[i].TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
				rdbMonth[i].UseVisualStyleBackColor = true;
				rdbMonth[i].CheckedChanged += new EventHandler(rdbMonth_CheckedChanged);
			}
			// Four rows of three: the toggle at row i, column ii is month i*3+ii+1, with a
			// 66-pixel pitch.
			for (int i=0,j=0;i<4 && j<12; i++)
			{
				for (int ii=0;ii<3 && j<12;ii++,j++)
				{
					rdbMonth[j].Location=new Point(16+ii*66,22+i*28);
				}
			}
		}

		private void iniYear()
		{
			for (int i=0;i<6;i++)
			{
				rdbYear[i]=new System.Windows.Forms.RadioButton();
				grbYear.Controls.Add(rdbYear[i]);
				rdbYear[i].Appearance = System.Windows.Forms.Appearance.Button;
				rdbYear[i].FlatStyle = System.Windows.Forms.FlatStyle.Flat;
				rdbYear[i].Location = new System.Drawing.Point(18+i*71, 22);
				rdbYear[i].Name = "rdbYear" + (i+1).ToString();
				rdbYear[i].Size = new System.Drawing.Size(72, 29);
				rdbYear[i].TabIndex = 4;
				rdbYear[i].TabStop = true;
				rdbYear[i].Text = (i+DateTime.Now.Year-5).ToString();
				rdbYear[i].TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
				rdbYear[i].UseVisualStyleBackColor = true;
				rdbYear[i].CheckedChanged += new EventHandler(rdbYear_CheckedChanged);
			}
		}

		/// <summary>
		/// Runs for both the newly checked toggle and the one its group unchecks, so only the
		/// current choice stays green.
		/// </summary>
		private void setSelColor(System.Windows.Forms.RadioButton rdb)
		{
			if (rdb.Checked)
				rdb.BackColor = Color.Green;
			else
				rdb.BackColor = Color.Transparent;
		}

		/// <summary>
		/// Only the newly checked toggle acts: it replaces the day of the highlighted picker. That
		/// picker's ValueChanged then rechecks this same toggle, which sets the same value again
		/// and ends the chain.
		/// </summary>
		private void rdbDay_CheckedChanged(object sender, System.EventArgs e)
		{
			WaitCursor.Wait();
			RadioButton rdb = (RadioButton)sender;
			this.setSelColor(rdb);
			if (rdb.Checked)
			{
				try
				{
					if (this.dtmEnd.BackColor==color_sel)
						this.dtmEnd.Value = new DateTime(this.dtmEnd.Value.Year,this.dtmEnd.Value.Month,Convert.ToInt32(rdb.Text));
					else
						this.dtmPers.Value = new DateTime(this.dtmPers.Value.Year,this.dtmPers.Value.Month,Convert.ToInt32(rdb.Text));
				}
				catch
				{
					rdb.Checked=false;
					this.rdbDay[Convert.ToInt32(rdb.Text)-2].Checked=true;
				}
			}
		}

		private void rdbMonth_CheckedChanged(object sender, System.EventArgs e)
		{
			WaitCursor.Wait();
			RadioButton rdb = (RadioButton)sender;
			this.setSelColor(rdb);
			if (rdb.Checked)
			{
				try
				{
					if (this.dtmEnd.BackColor==color_sel)
						this.dtmEnd.Value = new DateTime(this.dtmEnd.Value.Year,this.getSelected(rdbMonth)+1,DataSelez.Periodo==GesData.periodi.mensile?1:this.dtmEnd.Value.Day);
					else
						this.dtmPers.Value = new DateTime(this.dtmPers.Value.Year,this.getSelected(rdbMonth)+1,DataSelez.Periodo==GesData.periodi.mensile?1:this.dtmPers.Value.Day);
				}
				catch
				{
					int d=getSelected(rdbDay),m=getSelected(rdbMonth);
					rdbDay[d].Checked=false;
					rdbDay[d-1].Checked=true;
					rdbMonth[m].Checked=true;
				}
			}		
		}

		private void rdbYear_CheckedChanged(object sender, System.EventArgs e)
		{
			WaitCursor.Wait();
			RadioButton rdb = (RadioButton)sender;
			this.setSelColor(rdb);
			if (rdb.Checked)
			{
				try
				{
					if (this.dtmEnd.BackColor==color_sel)
						this.dtmEnd.Value = new DateTime(Convert.ToInt32(rdb.Text),this.dtmEnd.Value.Month,this.dtmEnd.Value.Day);
					else
						this.dtmPers.Value = new DateTime(Convert.ToInt32(rdb.Text),this.dtmPers.Value.Month,this.dtmPers.Value.Day);
				}
				catch
				{
					int d=getSelected(rdbDay),y=getSelected(rdbYear);
					rdbDay[d].Checked=false;
					rdbDay[d-1].Checked=true;
					if (y>=0) rdbYear[y].Checked=true;
				}

			}		
		}

		/// <summary>
		/// Returns the index of the first checked toggle, or -1 when none is checked.
		/// </summary>
		private int getSelected(RadioButton[] rdb)
		{
			for (int i=0;i<rdb.Length;i++)
			{
				if (rdb[i].Checked) return i;
			}
			return -1;		
		}

		/// <summary>
		/// Syncs the toggles to the picker that changed, then recomputes DataSelez from both
		/// pickers.
		/// </summary>
		private void dtm_ValueChanged(object sender, System.EventArgs e)
		{
			WaitCursor.Wait();
			ZENTEFENDateTimePicker dtm = (ZENTEFENDateTimePicker)sender;
			if (rdbDay[0].Enabled)
				rdbDay[dtm.Value.Day-1].Checked=true;
			rdbMonth[dtm.Value.Month-1].Checked=true;
			// Pickers may reach next year, which has no toggle; in that case the checked year
			// toggle is cleared instead (index 0 when none is checked, a no-op).
			if (dtm.Value.Year<Convert.ToInt32(rdbYear[0].Text) || dtm.Value.Year>Convert.ToInt32(rdbYear[5].Text))
				rdbYear[this.getSelected(rdbYear)==-1?0:this.getSelected(rdbYear)].Checked=false;
			else
				rdbYear[dtm.Value.Year - Convert.ToInt32(rdbYear[0].Text)].Checked=true;
			// Normalises to the mode: monthly uses the first of each month and annual uses 1
			// January. Other modes copy the picker values, time of day included.
			if (DataSelez.Periodo==GesData.periodi.mensile)
			{
				DataSelez.DtFine=new DateTime(dtmEnd.Value.Year,dtmEnd.Value.Month,1);
				DataSelez.DtInizio=new DateTime(dtmPers.Value.Year,dtmPers.Value.Month,1);
			}
			else if (DataSelez.Periodo==GesData.periodi.annuale)
			{
				DataSelez.DtFine=new System.DateTime(dtmEnd.Value.Year,1,1);
				DataSelez.DtInizio=new System.DateTime(dtmPers.Value.Year,1,1);
			}
			else
			{
				DataSelez.DtFine = this.dtmEnd.Value;
				DataSelez.DtInizio = this.dtmPers.Value;
			}
		}

		private void btnAnnuale_Click(object sender, System.EventArgs e)
		{
			DataSelez.Periodo=GesData.periodi.annuale;
			visPeriodo();
		}

		private void btnMensile_Click(object sender, System.EventArgs e)
		{
			// Periodo is set first so the ValueChanged runs caused by the next two lines already
			// normalise. The explicit DataSelez lines cover a picker that was already on day 1 and
			// raised no event.
			DataSelez.Periodo=GesData.periodi.mensile;
			dtmEnd.Value = new DateTime(dtmEnd.Value.Year,dtmEnd.Value.Month,1);
			dtmPers.Value = new DateTime(dtmPers.Value.Year,dtmPers.Value.Month,1);
			DataSelez.DtFine=new DateTime(DataSelez.DtFine.Year,DataSelez.DtFine.Month,1);
			DataSelez.DtInizio=new DateTime(DataSelez.DtInizio.Year,DataSelez.DtInizio.Month,1);
			visPeriodo();
		}

		private void btnLibero_Click(object sender, System.EventArgs e)
		{
			// mag_att gets libero (start and end pickers); every other tp gets liberomag, which
			// keeps a single day picker.
			DataSelez.Periodo=tp==tipo_periodo.mag_att?GesData.periodi.libero:GesData.periodi.liberomag;
			visPeriodo();
		}

		private void FormGetPeriodo_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// KeyPreview sends digits here first. They only choose a mode while the chooser is
			// visible, because visPeriodo hides it and afterwards the digits reach the pickers.
			if (this.grbPeriodo.Visible)
			{
				switch (e.KeyCode)
				{
					case Keys.D1:
						btnAnnuale_Click(null,null);
						break;
					case Keys.D2:
						btnMensile_Click(null,null);
						break;
					case Keys.D3:
						btnLibero_Click(null,null);
						break;
				}
			}
		}

		/// <summary>
		/// Hides the chooser and shapes the pickers, labels and toggle groups for the chosen
		/// Periodo. Values with no case here, such as ind1 to ind5, keep the designer layout. It
		/// always ends by showing grbMain and enabling OK, which starts disabled, so OK needs a
		/// chosen or preset mode.
		/// </summary>
		private void visPeriodo()
		{
			grbPeriodo.Hide();
			switch (DataSelez.Periodo)
			{
				case GesData.periodi.annuale:
					this.grbDay.Hide();
					this.grbMonth.Hide();
					this.grbYear.Location = new Point(this.grbYear.Location.X,113);
					dtmPers.CustomFormat = "yyyy";
					this.dtmPers.ShowUpDown=true;
					this.dtmPers.Size = new Size(81,dtmPers.Size.Height);
					this.dtmPers.Location = new Point(190,dtmPers.Location.Y);
					this.lblPers.Location = new Point(190,lblPers.Location.Y);
					this.lblPers.Text= "Data (aaaa):";

					break;
				case GesData.periodi.mensile:
					this.grbDay.Hide();
					this.grbMonth.Location = new Point(108,grbMonth.Location.Y);
					this.dtmPers.CustomFormat = "MM/yyyy";
					this.dtmPers.Size = new Size(115,dtmPers.Size.Height);
					this.dtmPers.Location = new Point(168,dtmPers.Location.Y);
					dtmPers.ShowUpDown=true;
					this.lblPers.Location = new Point(168,lblPers.Location.Y);
					this.lblPers.Text = "Data (mm/aaaa):";
					break;
				case GesData.periodi.liberomag:
					this.dtmPers.CustomFormat = "dd/MM/yy";
					this.dtmPers.Size = new Size(141,dtmPers.Size.Height);
					this.dtmPers.Location = new Point(168,dtmPers.Location.Y);
					this.lblPers.Location = new Point(168,lblPers.Location.Y);
					this.lblPers.Text = "Data (gg/mm/aa):";
					dtmPers.ShowUpDown=false;
					break;
				case GesData.periodi.libero:
					this.dtmEnd.Visible = true;
					this.dtmEnd.Enabled = true;
					this.dtmPers.CustomFormat = "dd/MM/yy";
					this.dtmPers.Size = new Size(141,dtmPers.Size.Height);
					this.dtmEnd.Size = new Size(141,dtmEnd.Size.Height);
					dtmPers.ShowUpDown=false;
					dtmEnd.ShowUpDown=false;
					this.lblPers.Show();
					this.lblEnd.Show();
					break;
                // No button sets this mode; it takes effect only when DataSelez.Periodo was preset
                // before Load. Both dates snap to day 1 so the later checks compare whole months.
                case GesData.periodi.libero_meseanno:
                    this.dtmEnd.Visible = true;
                    this.dtmEnd.Enabled = true;
                    dtmPers.CustomFormat = "MM/yy";
                    dtmPers.Size = new Size(141, dtmPers.Size.Height);
                    DataSelez.DtInizio = new DateTime(DataSelez.DtInizio.Year, DataSelez.DtInizio.Month, 1);
                    DataSelez.DtFine = new DateTime(DataSelez.DtFine.Year, DataSelez.DtFine.Month, 1);
                    this.dtmEnd.CustomFormat = "MM/yy";
                    this.dtmEnd.Size = new Size(141, dtmEnd.Size.Height);
                    dtmPers.ShowUpDown = true;
                    dtmEnd.ShowUpDown = true;
                    grbMonth.Location = new Point(108, grbMonth.Location.Y);
                    grbDay.Hide();
                    this.lblPers.Show();
                    this.lblEnd.Show();
                    break;
			}
			grbMain.Show();
			btnOk.Enabled=true;
			this.dtmPers.Select();
		}

		/// <summary>
		/// Clears both highlights and then, in the free modes only, highlights the entered picker
		/// so the toggles edit it. Calling dtm_ValueChanged resyncs the toggles to that picker.
		/// </summary>
		private void dtm_Enter(object sender, System.EventArgs e)
		{
			this.dtmPers.BackColor = SystemColors.Window;
			this.dtmEnd.BackColor = SystemColors.Window;
			ZENTEFENDateTimePicker dtm = (ZENTEFENDateTimePicker)sender;
			if (DataSelez.Periodo==GesData.periodi.libero || DataSelez.Periodo == GesData.periodi.libero_meseanno)
				dtm.BackColor = color_sel;
			this.dtm_ValueChanged(dtm,null);
		}

		private void btnAnnulla_Click(object sender, System.EventArgs e)
		{
			WaitCursor.Wait();
			BtnAnnullaPremuto=true;
			// Cleared so that a warning left by an earlier OK cannot block this close.
			nonChiudere=false;
			this.Close();
		}

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			WaitCursor.Wait();
			BtnAnnullaPremuto=false;
			if (DataSelez.Periodo==GesData.periodi.libero_meseanno)
			{
				DataSelez.DtFine = new DateTime(DataSelez.DtFine.Year,DataSelez.DtFine.Month,1);
				DataSelez.DtInizio = new DateTime(DataSelez.DtInizio.Year,DataSelez.DtInizio.Month,1);
			}
			// The checks run in order: future dates, then start after end. The mode-specific
			// completion below runs only when both pass, so a month or year still in progress is
			// accepted even though its completed end lies ahead.
			if (DataSelez.DtFine > System.DateTime.Now || DataSelez.DtInizio > System.DateTime.Now)
			{
				MessageBox.Show("E' stata selezionata una data futura","Errore",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				nonChiudere = true;
			}
			else if (DataSelez.DtInizio > DataSelez.DtFine)
			{
				MessageBox.Show("La data di fine e' piu' recente della data iniziale","Errore",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				nonChiudere = true;
			}
			else
			{
				nonChiudere=false;
			}
			if (!nonChiudere)
			{
				switch (this.DataSelez.Periodo)
				{
					case GesData.periodi.ind1:
					case GesData.periodi.ind2:
					case GesData.periodi.ind3:
					case GesData.periodi.ind4:
					case GesData.periodi.ind5:
						break;
					case GesData.periodi.annuale:
						// Annual: DtFine becomes 31 December of the start year, whatever dtmEnd
						// held.
						DataSelez.DtFine = new System.DateTime(DataSelez.DtInizio.Year,12,31);
						break;
					case GesData.periodi.mensile:
						// Monthly: DtFine becomes the last day of the start month.
						DataSelez.DtFine 	= new System.DateTime(DataSelez.DtInizio.Year,DataSelez.DtInizio.Month,System.DateTime.DaysInMonth(DataSelez.DtInizio.Year,DataSelez.DtInizio.Month));
						break;
					case GesData.periodi.libero_meseanno:

                        // Both dates are on day 1 here. For example, 1 Jan to 1 Jan of the next
                        // year is 365 or 366 days and is accepted, while 1 Jan to 1 Feb of the
                        // next year is at least 396 days and is rejected.
                        if ((DataSelez.DtFine-DataSelez.DtInizio).Days > 370)
						{
						nonChiudere=true;
						MessageBox.Show("Sono stati scelti piu' di 12 mesi, scegliere un intervallo piu' breve.","Errore",MessageBoxButtons.OK,MessageBoxIcon.Warning);
						}
						break;
				}
			}
			// OK is set here, after the checks, and not on the button, which would close the dialog
			// before them under Mono; FormClosing cancels it while nonChiudere is set, keeping the
			// dialog open after a warning.
			this.DialogResult=DialogResult.OK;
		}

		private void FormGetPeriodo_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			e.Cancel=nonChiudere;
		}

		/// <summary>
		/// NumKeyPressed counts digits typed into the custom picker, and -1 turns this handling
		/// off. The arrow keys move it by 2, one two-digit field at a time, and reaching 6 sends
		/// Tab to leave the picker.
		/// </summary>
		private void dtm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			ZENTEFENDateTimePicker dtm=(ZENTEFENDateTimePicker)sender;
			if (dtm.NumKeyPressed!=-1)			
			{
				switch (e.KeyCode)
				{
					case Keys.Left:
						if (dtm.NumKeyPressed<2)
							SendKeys.Send("{RIGHT}");
						dtm.NumKeyPressed-=2;
						break;
					case Keys.Right:
						dtm.NumKeyPressed+=2;
						if (dtm.NumKeyPressed==6)
							SendKeys.Send("{TAB}");
						break;
				}
				// A digit increments the counter. On an even count other than 6, the count steps
				// back by 2 and Right moves to the next field.
				if (e.KeyCode>=System.Windows.Forms.Keys.D0 && e.KeyCode<=System.Windows.Forms.Keys.D9)
				{
					dtm.NumKeyPressed++;
					if (dtm.NumKeyPressed%2==0)
					{
						if (dtm.NumKeyPressed==6) 
							SendKeys.Send("{TAB}");
						else
						{
							dtm.NumKeyPressed-=2;
							SendKeys.Send("{RIGHT}");
						}
					}
				}
			}
		}

		private void dtm_Leave(object sender, System.EventArgs e)
		{
			((ZENTEFENDateTimePicker)sender).NumKeyPressed=-1;
		}

		/// <summary>
		/// A mouse press on dtmEnd turns the digit counting off, as leaving dtmPers does.
		/// </summary>
		private void dtmEnd_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			((ZENTEFENDateTimePicker)sender).NumKeyPressed=-1;
		}

		private void FormGetPeriodo_Load(object sender, System.EventArgs e)
		{
			// The dates are saved before any picker is touched, because each Value assignment runs
			// dtm_ValueChanged and rewrites both DataSelez dates from the pickers.
			System.DateTime appIni = DataSelez.DtInizio;
			System.DateTime appEnd = DataSelez.DtFine;
			// With ind5 the mode chooser stays up. Any other preset Periodo skips it: the saved
			// dates are restored, dtmEnd is selected first in the free modes, and visPeriodo lays
			// out the form.
			if (DataSelez.Periodo!=GesData.periodi.ind5)
			{
				dtmPers.Value = appIni;
				if (DataSelez.Periodo==GesData.periodi.libero || DataSelez.Periodo == GesData.periodi.libero_meseanno)
				{
					dtmEnd.Select();
					dtmEnd.Value = appEnd;
				}
				visPeriodo();
			}
		}

		private void cmbLista_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.cmbSelezionato = cmbLista.SelectedIndex;
		}
		private void FormGetPeriodo_Shown(object sender, EventArgs e)
		{
			// Refilled once the form is visible, since Load may have changed DtInizio after the
			// constructor filled the list.
			aggiornaCombo();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. btnOk starts disabled, grbMain hidden and dtmEnd hidden and disabled,
		/// so only the mode chooser is usable until visPeriodo runs. btnAnnulla is both the
		/// CancelButton and a Cancel DialogResult button.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormGetPeriodo));
			this.grbOp = new System.Windows.Forms.Panel();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnAnnulla = new System.Windows.Forms.Button();
			this.grbMain = new System.Windows.Forms.Panel();
			this.pnlCmb = new System.Windows.Forms.GroupBox();
			this.cmbLista = new System.Windows.Forms.ComboBox();
			this.grbMonth = new System.Windows.Forms.GroupBox();
			this.grbTxtPeriodo = new System.Windows.Forms.GroupBox();
			this.lblEnd = new System.Windows.Forms.Label();
			this.lblPers = new System.Windows.Forms.Label();
			this.grbYear = new System.Windows.Forms.GroupBox();
			this.grbDay = new System.Windows.Forms.GroupBox();
			this.grbPeriodo = new System.Windows.Forms.GroupBox();
			this.btnLibero = new System.Windows.Forms.Button();
			this.btnMensile = new System.Windows.Forms.Button();
			this.btnAnnuale = new System.Windows.Forms.Button();
			this.dtmEnd = new ZENTEFENDateTimePicker();
			this.dtmPers = new ZENTEFENDateTimePicker();
			this.grbOp.SuspendLayout();
			this.grbMain.SuspendLayout();
			this.pnlCmb.SuspendLayout();
			this.grbTxtPeriodo.SuspendLayout();
			this.grbPeriodo.SuspendLayout();
			this.SuspendLayout();
			// 
			// grbOp
			// 
			this.grbOp.Controls.Add(this.btnOk);
			this.grbOp.Controls.Add(this.btnAnnulla);
			this.grbOp.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.grbOp.Location = new System.Drawing.Point(0, 357);
			this.grbOp.Name = "grbOp";
			this.grbOp.Size = new System.Drawing.Size(475, 53);
			this.grbOp.TabIndex = 3;
			// 
			// btnOk
			// 
			this.btnOk.Enabled = false;
			this.btnOk.Location = new System.Drawing.Point(140, 18);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(75, 23);
			this.btnOk.TabIndex = 5;
			this.btnOk.Text = "Ok";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnAnnulla
			// 
			this.btnAnnulla.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnAnnulla.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnAnnulla.Location = new System.Drawing.Point(254, 18);
			this.btnAnnulla.Name = "btnAnnulla";
			this.btnAnnulla.Size = new System.Drawing.Size(75, 23);
			this.btnAnnulla.TabIndex = 6;
			this.btnAnnulla.Text = "Annulla";
			this.btnAnnulla.UseVisualStyleBackColor = true;
			this.btnAnnulla.Click += new System.EventHandler(this.btnAnnulla_Click);
			// 
			// grbMain
			// 
			this.grbMain.Controls.Add(this.pnlCmb);
			this.grbMain.Controls.Add(this.grbMonth);
			this.grbMain.Controls.Add(this.grbTxtPeriodo);
			this.grbMain.Controls.Add(this.grbYear);
			this.grbMain.Controls.Add(this.grbDay);
			this.grbMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grbMain.Location = new System.Drawing.Point(0, 0);
			this.grbMain.Name = "grbMain";
			this.grbMain.Size = new System.Drawing.Size(475, 410);
			this.grbMain.TabIndex = 0;
			this.grbMain.Visible = false;
			// 
			// pnlCmb
			// 
			this.pnlCmb.Controls.Add(this.cmbLista);
			this.pnlCmb.Location = new System.Drawing.Point(7, 358);
			this.pnlCmb.Name = "pnlCmb";
			this.pnlCmb.Size = new System.Drawing.Size(462, 66);
			this.pnlCmb.TabIndex = 67;
			this.pnlCmb.TabStop = false;
			this.pnlCmb.Text = "Conto";
			// 
			// cmbLista
			// 
			this.cmbLista.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbLista.FormattingEnabled = true;
			this.cmbLista.Location = new System.Drawing.Point(19, 28);
			this.cmbLista.Name = "cmbLista";
			this.cmbLista.Size = new System.Drawing.Size(419, 21);
			this.cmbLista.TabIndex = 0;
			this.cmbLista.SelectedIndexChanged += new System.EventHandler(this.cmbLista_SelectedIndexChanged);
			// 
			// grbMonth
			// 
			this.grbMonth.Location = new System.Drawing.Point(241, 114);
			this.grbMonth.Name = "grbMonth";
			this.grbMonth.Size = new System.Drawing.Size(228, 165);
			this.grbMonth.TabIndex = 65;
			this.grbMonth.TabStop = false;
			this.grbMonth.Text = "Mese";
			// 
			// grbTxtPeriodo
			// 
			this.grbTxtPeriodo.Controls.Add(this.lblEnd);
			this.grbTxtPeriodo.Controls.Add(this.lblPers);
			this.grbTxtPeriodo.Controls.Add(this.dtmEnd);
			this.grbTxtPeriodo.Controls.Add(this.dtmPers);
			this.grbTxtPeriodo.Location = new System.Drawing.Point(6, 12);
			this.grbTxtPeriodo.Name = "grbTxtPeriodo";
			this.grbTxtPeriodo.Size = new System.Drawing.Size(462, 96);
			this.grbTxtPeriodo.TabIndex = 67;
			this.grbTxtPeriodo.TabStop = false;
			this.grbTxtPeriodo.Text = "Periodo";
			// 
			// lblEnd
			// 
			this.lblEnd.AutoSize = true;
			this.lblEnd.Location = new System.Drawing.Point(258, 16);
			this.lblEnd.Name = "lblEnd";
			this.lblEnd.Size = new System.Drawing.Size(89, 13);
			this.lblEnd.TabIndex = 7;
			this.lblEnd.Text = "Fine (gg/mm/aa):";
			this.lblEnd.Visible = false;
			// 
			// lblPers
			// 
			this.lblPers.AutoSize = true;
			this.lblPers.Location = new System.Drawing.Point(65, 16);
			this.lblPers.Name = "lblPers";
			this.lblPers.Size = new System.Drawing.Size(93, 13);
			this.lblPers.TabIndex = 6;
			this.lblPers.Text = "Inizio (gg/mm/aa):";
			// 
			// grbYear
			// 
			this.grbYear.Location = new System.Drawing.Point(6, 286);
			this.grbYear.Name = "grbYear";
			this.grbYear.Size = new System.Drawing.Size(462, 66);
			this.grbYear.TabIndex = 66;
			this.grbYear.TabStop = false;
			this.grbYear.Text = "Anno";
			// 
			// grbDay
			// 
			this.grbDay.Location = new System.Drawing.Point(6, 114);
			this.grbDay.Name = "grbDay";
			this.grbDay.Size = new System.Drawing.Size(228, 165);
			this.grbDay.TabIndex = 64;
			this.grbDay.TabStop = false;
			this.grbDay.Text = "Giorno";
			// 
			// grbPeriodo
			// 
			this.grbPeriodo.Controls.Add(this.btnLibero);
			this.grbPeriodo.Controls.Add(this.btnMensile);
			this.grbPeriodo.Controls.Add(this.btnAnnuale);
			this.grbPeriodo.Location = new System.Drawing.Point(116, 63);
			this.grbPeriodo.Name = "grbPeriodo";
			this.grbPeriodo.Size = new System.Drawing.Size(238, 255);
			this.grbPeriodo.TabIndex = 45;
			this.grbPeriodo.TabStop = false;
			this.grbPeriodo.Text = "Periodo";
			// 
			// btnLibero
			// 
			this.btnLibero.Location = new System.Drawing.Point(65, 174);
			this.btnLibero.Name = "btnLibero";
			this.btnLibero.Size = new System.Drawing.Size(115, 50);
			this.btnLibero.TabIndex = 47;
			this.btnLibero.Text = "&3. Giornaliero";
			this.btnLibero.UseVisualStyleBackColor = true;
			this.btnLibero.Click += new System.EventHandler(this.btnLibero_Click);
			// 
			// btnMensile
			// 
			this.btnMensile.Location = new System.Drawing.Point(65, 100);
			this.btnMensile.Name = "btnMensile";
			this.btnMensile.Size = new System.Drawing.Size(115, 50);
			this.btnMensile.TabIndex = 46;
			this.btnMensile.Text = "&2. Mensile";
			this.btnMensile.UseVisualStyleBackColor = true;
			this.btnMensile.Click += new System.EventHandler(this.btnMensile_Click);
			// 
			// btnAnnuale
			// 
			this.btnAnnuale.Location = new System.Drawing.Point(65, 29);
			this.btnAnnuale.Name = "btnAnnuale";
			this.btnAnnuale.Size = new System.Drawing.Size(115, 50);
			this.btnAnnuale.TabIndex = 45;
			this.btnAnnuale.Text = "&1. Annuale";
			this.btnAnnuale.UseVisualStyleBackColor = true;
			this.btnAnnuale.Click += new System.EventHandler(this.btnAnnuale_Click);
			// 
			// dtmEnd
			// 
			this.dtmEnd.CustomFormat = "dd/MM/yy";
			this.dtmEnd.Enabled = false;
			this.dtmEnd.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.dtmEnd.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dtmEnd.Location = new System.Drawing.Point(261, 33);
			this.dtmEnd.Name = "dtmEnd";
			this.dtmEnd.ShowUpDown = true;
			this.dtmEnd.Size = new System.Drawing.Size(141, 31);
			this.dtmEnd.TabIndex = 1;
			this.dtmEnd.Visible = false;
			this.dtmEnd.Enter += new System.EventHandler(this.dtm_Enter);
			this.dtmEnd.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dtmEnd_MouseDown);
			this.dtmEnd.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dtm_KeyDown);
			// 
			// dtmPers
			// 
			this.dtmPers.CustomFormat = "dd/MM/yy";
			this.dtmPers.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.dtmPers.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dtmPers.Location = new System.Drawing.Point(68, 33);
			this.dtmPers.Name = "dtmPers";
			this.dtmPers.ShowUpDown = true;
			this.dtmPers.Size = new System.Drawing.Size(141, 31);
			this.dtmPers.TabIndex = 0;
			this.dtmPers.Enter += new System.EventHandler(this.dtm_Enter);
			this.dtmPers.Leave += new System.EventHandler(this.dtm_Leave);
			this.dtmPers.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dtm_KeyDown);
			// 
			// FormGetPeriodo
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnAnnulla;
			this.ClientSize = new System.Drawing.Size(475, 410);
			this.ControlBox = false;
			this.Controls.Add(this.grbOp);
			this.Controls.Add(this.grbMain);
			this.Controls.Add(this.grbPeriodo);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.Name = "FormGetPeriodo";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Seleziona periodo";
			this.TopMost = true;
			this.Shown += new System.EventHandler(this.FormGetPeriodo_Shown);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormGetPeriodo_FormClosing);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormGetPeriodo_KeyDown);
			this.Load += new System.EventHandler(this.FormGetPeriodo_Load);
			this.grbOp.ResumeLayout(false);
			this.grbMain.ResumeLayout(false);
			this.pnlCmb.ResumeLayout(false);
			this.grbTxtPeriodo.ResumeLayout(false);
			this.grbTxtPeriodo.PerformLayout();
			this.grbPeriodo.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
