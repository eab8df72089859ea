/*
 * Edits the settings kept in the first row of the parent form's dtSetting table, and shows the
 * device serial. The row holds the GLN text and four flags stored as 0/1. On load the values are
 * read from that row into the text box and check boxes. The OK button checks the GLN with the
 * parent's CheckGTIN, writes every value back to the row as text, calls the parent's SaveSettings
 * and closes. Both handlers work on that parent form, so it must be supplied when the form is
 * created.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace MILENO
{
	public class FormAbout : Form
	{
		private System.ComponentModel.IContainer components;
        private ColoredButton buttonClose;
        private System.Windows.Forms.Label labelSOLRETORInventory;
        private System.Windows.Forms.Label labelSerial;

        /// <summary>
        /// Parent form whose dtSetting row 0 is both the source and the destination of every edited
        /// value, and whose CheckGTIN and SaveSettings run when OK is pressed.
        /// </summary>
        private FormSearch MainForm;
        private System.Windows.Forms.TextBox GLN;
        private System.Windows.Forms.CheckBox IsCommonMode;
        private System.Windows.Forms.CheckBox IsShortList;
        private System.Windows.Forms.CheckBox LockTag;
        private System.Windows.Forms.Label GLN_Name;
        private System.Windows.Forms.CheckBox cbOnlyByTrigger;

        /// <summary>
        /// The parent is stored before InitializeComponent, and FormAbout_Load is the first place
        /// that uses it.
        /// </summary>
        public FormAbout(FormSearch ParentForm)
		{
            MainForm = ParentForm;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.buttonClose = new ColoredButton();
            this.labelSOLRETORInventory = new System.Windows.Forms.Label();
            this.labelSerial = new System.Windows.Forms.Label();
            this.GLN = new System.Windows.Forms.TextBox();
            this.IsCommonMode = new System.Windows.Forms.CheckBox();
            this.IsShortList = new System.Windows.Forms.CheckBox();
            this.LockTag = new System.Windows.Forms.CheckBox();
            this.GLN_Name = new System.Windows.Forms.Label();
            this.cbOnlyByTrigger = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // buttonClose
            // 
            this.buttonClose.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(49)))), ((int)(((byte)(67)))));
            this.buttonClose.ForeColor = System.Drawing.Color.White;
            this.buttonClose.Location = new System.Drawing.Point(5, 272);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.NormalBtnColour = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(49)))), ((int)(((byte)(67)))));
            this.buttonClose.NormalTxtColour = System.Drawing.Color.White;
            this.buttonClose.PushedTxtColour = System.Drawing.Color.Gray;
            this.buttonClose.Size = new System.Drawing.Size(230, 30);
            this.buttonClose.TabIndex = 0;
            this.buttonClose.Text = "OK";
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // labelSOLRETORInventory
            // 
            this.labelSOLRETORInventory.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.labelSOLRETORInventory.ForeColor = System.Drawing.Color.White;
            this.labelSOLRETORInventory.Location = new System.Drawing.Point(5, 0);
            this.labelSOLRETORInventory.Name = "labelSOLRETORInventory";
            this.labelSOLRETORInventory.Size = new System.Drawing.Size(230, 20);
            this.labelSOLRETORInventory.Text = "АРМ Индивидуализации";
            this.labelSOLRETORInventory.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelSerial
            // 
            this.labelSerial.ForeColor = System.Drawing.Color.White;
            this.labelSerial.Location = new System.Drawing.Point(3, 20);
            this.labelSerial.Name = "labelSerial";
            this.labelSerial.Size = new System.Drawing.Size(232, 20);
            this.labelSerial.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // GLN
            // 
            this.GLN.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(49)))), ((int)(((byte)(67)))));
            this.GLN.ForeColor = System.Drawing.Color.White;
            this.GLN.Location = new System.Drawing.Point(5, 81);
            this.GLN.Name = "GLN";
            this.GLN.Size = new System.Drawing.Size(230, 23);
            this.GLN.TabIndex = 2;
            // 
            // IsCommonMode
            // 
            this.IsCommonMode.ForeColor = System.Drawing.Color.White;
            this.IsCommonMode.Location = new System.Drawing.Point(5, 122);
            this.IsCommonMode.Name = "IsCommonMode";
            this.IsCommonMode.Size = new System.Drawing.Size(230, 20);
            this.IsCommonMode.TabIndex = 3;
            this.IsCommonMode.Text = "Общий вид выгрузки";
            // 
            // IsShortList
            // 
            this.IsShortList.ForeColor = System.Drawing.Color.White;
            this.IsShortList.Location = new System.Drawing.Point(5, 160);
            this.IsShortList.Name = "IsShortList";
            this.IsShortList.Size = new System.Drawing.Size(228, 20);
            this.IsShortList.TabIndex = 3;
            this.IsShortList.Text = "Краткий список";
            // 
            // LockTag
            // 
            this.LockTag.ForeColor = System.Drawing.Color.White;
            this.LockTag.Location = new System.Drawing.Point(5, 197);
            this.LockTag.Name = "LockTag";
            this.LockTag.Size = new System.Drawing.Size(228, 20);
            this.LockTag.TabIndex = 3;
            this.LockTag.Text = "Блокировать RFID-метку";
            // 
            // GLN_Name
            // 
            this.GLN_Name.ForeColor = System.Drawing.Color.White;
            this.GLN_Name.Location = new System.Drawing.Point(3, 58);
            this.GLN_Name.Name = "GLN_Name";
            this.GLN_Name.Size = new System.Drawing.Size(232, 20);
            this.GLN_Name.Text = "GLN:";
            // 
            // cbOnlyByTrigger
            // 
            this.cbOnlyByTrigger.ForeColor = System.Drawing.Color.White;
            this.cbOnlyByTrigger.Location = new System.Drawing.Point(5, 237);
            this.cbOnlyByTrigger.Name = "cbOnlyByTrigger";
            this.cbOnlyByTrigger.Size = new System.Drawing.Size(228, 20);
            this.cbOnlyByTrigger.TabIndex = 3;
            this.cbOnlyByTrigger.Text = "Запись по замыканию курка";
            // 
            // FormAbout
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(49)))), ((int)(((byte)(67)))));
            this.ClientSize = new System.Drawing.Size(240, 305);
            this.ControlBox = false;
            this.Controls.Add(this.cbOnlyByTrigger);
            this.Controls.Add(this.LockTag);
            this.Controls.Add(this.IsShortList);
            this.Controls.Add(this.IsCommonMode);
            this.Controls.Add(this.GLN);
            this.Controls.Add(this.GLN_Name);
            this.Controls.Add(this.labelSerial);
            this.Controls.Add(this.labelSOLRETORInventory);
            this.Controls.Add(this.buttonClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAbout";
            this.Text = "SOLRETOR-Inventory";
            this.Load += new System.EventHandler(this.FormAbout_Load);
            this.ResumeLayout(false);

        }
		#endregion

        /// <summary>
        /// Only the exact stored value 1 checks a box; 0, 2 or any other number leaves it
        /// unchecked.
        /// </summary>
        private void FormAbout_Load(object sender, System.EventArgs e)
        {
            int OutFileCommonMode = 0;
            int ShowShortList = 0;
            int iLockTag = 0;
            int OnTrigger = 0;

            labelSerial.Text = ClassAtidSettings.Instance.serial;

            // All five values are copied into locals while the table is locked, so the controls
            // are filled after the lock is released.
            lock (MainForm.dtSetting)
            {
                GLN.Text = Convert.ToString(MainForm.dtSetting.Rows[0]["GLN"]);
                OutFileCommonMode = Convert.ToInt32(MainForm.dtSetting.Rows[0]["OutFileCommonMode"]);
                ShowShortList = Convert.ToInt32(MainForm.dtSetting.Rows[0]["ShowShortList"]);
                iLockTag = Convert.ToInt32(MainForm.dtSetting.Rows[0]["LockTag"]);
                OnTrigger = Convert.ToInt32(MainForm.dtSetting.Rows[0]["OnTrigger"]);
            }
            if (OutFileCommonMode == 1)
            {
                IsCommonMode.Checked = true;
            }
            else
            {
                IsCommonMode.Checked = false;
            }

            if (ShowShortList == 1)
            {
                IsShortList.Checked = true;
            }
            else
            {
                IsShortList.Checked = false;
            }

            if (iLockTag == 1)
            {
                this.LockTag.Checked = true;
            }
            else
            {
                this.LockTag.Checked = false;
            }

            // Same 1-means-checked rule as the three if/else blocks above, written as one
            // expression.
            cbOnlyByTrigger.Checked = OnTrigger == 1;

        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            // On a rejected GLN the message shows the entered text and returns, so the form stays
            // open and nothing is written to the table.
            if (!MainForm.CheckGTIN(GLN.Text))
            {
                MessageBox.Show("Ошибка формата GLN: " + GLN.Text);
                return;
            }
            
            
            lock (MainForm.dtSetting)
            {
                MainForm.dtSetting.Rows[0]["GLN"] = GLN.Text;
            }
            // Flags are written as the strings "1" and "0", which FormAbout_Load reads back
            // through Convert.ToInt32.
            if (IsCommonMode.Checked)
            {
                MainForm.dtSetting.Rows[0]["OutFileCommonMode"] = "1";
            }
            else
            {
                MainForm.dtSetting.Rows[0]["OutFileCommonMode"] = "0";
            }
            
            if (IsShortList.Checked)
            {
                MainForm.dtSetting.Rows[0]["ShowShortList"] = "1";
            }
            else
            {
                MainForm.dtSetting.Rows[0]["ShowShortList"] = "0";
            }
            
            if (LockTag.Checked)
            {
                MainForm.dtSetting.Rows[0]["LockTag"] = "1";
            }
            else
            {
                MainForm.dtSetting.Rows[0]["LockTag"] = "0";
            }

            MainForm.dtSetting.Rows[0]["OnTrigger"] = cbOnlyByTrigger.Checked ? "1" : "0";

            // Runs only after all five values are in the row; the form closes once it returns.
            MainForm.SaveSettings();
            Close();
        }

    }


}
