namespace MILENO
{
    partial class FormSearch
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.panelStateBack = new System.Windows.Forms.Panel();
            this.panelState = new System.Windows.Forms.Panel();
            this.labelPWR = new System.Windows.Forms.Label();
            this.labelCount = new System.Windows.Forms.Label();
            this.panelPwrBack = new System.Windows.Forms.Panel();
            this.panelCountBack = new System.Windows.Forms.Panel();
            this.panelTaskBack = new System.Windows.Forms.Panel();
            this.labelTask = new System.Windows.Forms.Label();
            this.ViewTable = new System.Windows.Forms.DataGrid();
            this.UpdateTable = new System.Windows.Forms.Timer();
            this.SaveButton = new ColoredButton();
            this.buttonExit = new ColoredButton();
            this.ClearTableButon = new ColoredButton();
            this.panelStateBack.SuspendLayout();
            this.panelPwrBack.SuspendLayout();
            this.panelCountBack.SuspendLayout();
            this.panelTaskBack.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelStateBack
            // 
            this.panelStateBack.BackColor = System.Drawing.Color.White;
            this.panelStateBack.Controls.Add(this.panelState);
            this.panelStateBack.Location = new System.Drawing.Point(6, 4);
            this.panelStateBack.Name = "panelStateBack";
            this.panelStateBack.Size = new System.Drawing.Size(20, 20);
            // 
            // panelState
            // 
            this.panelState.BackColor = System.Drawing.Color.Gray;
            this.panelState.Location = new System.Drawing.Point(1, 1);
            this.panelState.Name = "panelState";
            this.panelState.Size = new System.Drawing.Size(18, 18);
            this.panelState.Click += new System.EventHandler(this.PanelState_Click);
            // 
            // labelPWR
            // 
            this.labelPWR.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(49)))), ((int)(((byte)(67)))));
            this.labelPWR.ForeColor = System.Drawing.Color.White;
            this.labelPWR.Location = new System.Drawing.Point(1, 1);
            this.labelPWR.Name = "labelPWR";
            this.labelPWR.Size = new System.Drawing.Size(37, 18);
            this.labelPWR.Text = "MAX";
            this.labelPWR.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelCount
            // 
            this.labelCount.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(49)))), ((int)(((byte)(67)))));
            this.labelCount.ForeColor = System.Drawing.Color.White;
            this.labelCount.Location = new System.Drawing.Point(1, 1);
            this.labelCount.Name = "labelCount";
            this.labelCount.Size = new System.Drawing.Size(37, 18);
            this.labelCount.Text = "0";
            this.labelCount.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // panelPwrBack
            // 
            this.panelPwrBack.BackColor = System.Drawing.Color.White;
            this.panelPwrBack.Controls.Add(this.labelPWR);
            this.panelPwrBack.Location = new System.Drawing.Point(31, 4);
            this.panelPwrBack.Name = "panelPwrBack";
            this.panelPwrBack.Size = new System.Drawing.Size(39, 20);
            // 
            // panelCountBack
            // 
            this.panelCountBack.BackColor = System.Drawing.Color.White;
            this.panelCountBack.Controls.Add(this.labelCount);
            this.panelCountBack.Location = new System.Drawing.Point(75, 4);
            this.panelCountBack.Name = "panelCountBack";
            this.panelCountBack.Size = new System.Drawing.Size(39, 20);
            // 
            // panelTaskBack
            // 
            this.panelTaskBack.BackColor = System.Drawing.Color.White;
            this.panelTaskBack.Controls.Add(this.labelTask);
            this.panelTaskBack.Location = new System.Drawing.Point(120, 4);
            this.panelTaskBack.Name = "panelTaskBack";
            this.panelTaskBack.Size = new System.Drawing.Size(108, 20);
            // 
            // labelTask
            // 
            this.labelTask.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(49)))), ((int)(((byte)(67)))));
            this.labelTask.ForeColor = System.Drawing.Color.White;
            this.labelTask.Location = new System.Drawing.Point(1, 1);
            this.labelTask.Name = "labelTask";
            this.labelTask.Size = new System.Drawing.Size(106, 18);
            this.labelTask.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // ViewTable
            // 
            this.ViewTable.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(49)))), ((int)(((byte)(67)))));
            this.ViewTable.Location = new System.Drawing.Point(7, 33);
            this.ViewTable.Name = "ViewTable";
            this.ViewTable.ReadOnly = true;
            this.ViewTable.Size = new System.Drawing.Size(224, 234);
            this.ViewTable.TabIndex = 8;
            this.ViewTable.Resize += new System.EventHandler(this.ViewTable_Resize);
            // 
            // UpdateTable
            // 
            this.UpdateTable.Interval = 200;
            this.UpdateTable.Tick += new System.EventHandler(this.UpdateTable_Tick);
            // 
            // SaveButton
            // 
            this.SaveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SaveButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(49)))), ((int)(((byte)(67)))));
            this.SaveButton.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.SaveButton.ForeColor = System.Drawing.Color.White;
            this.SaveButton.Location = new System.Drawing.Point(6, 272);
            this.SaveButton.Name = "SaveButton";
            this.SaveButton.NormalBtnColour = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(49)))), ((int)(((byte)(67)))));
            this.SaveButton.NormalTxtColour = System.Drawing.Color.White;
            this.SaveButton.PushedTxtColour = System.Drawing.Color.Gray;
            this.SaveButton.Size = new System.Drawing.Size(72, 30);
            this.SaveButton.TabIndex = 13;
            this.SaveButton.Text = "Сохранить";
            this.SaveButton.Click += new System.EventHandler(this.SaveResult_Click);
            // 
            // buttonExit
            // 
            this.buttonExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonExit.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(49)))), ((int)(((byte)(67)))));
            this.buttonExit.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.buttonExit.ForeColor = System.Drawing.Color.White;
            this.buttonExit.Location = new System.Drawing.Point(158, 272);
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.NormalBtnColour = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(49)))), ((int)(((byte)(67)))));
            this.buttonExit.NormalTxtColour = System.Drawing.Color.White;
            this.buttonExit.PushedTxtColour = System.Drawing.Color.Gray;
            this.buttonExit.Size = new System.Drawing.Size(72, 30);
            this.buttonExit.TabIndex = 7;
            this.buttonExit.Text = "Выход";
            this.buttonExit.Click += new System.EventHandler(this.ButtonExit_Click_1);
            // 
            // ClearTableButon
            // 
            this.ClearTableButon.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ClearTableButon.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(49)))), ((int)(((byte)(67)))));
            this.ClearTableButon.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.ClearTableButon.ForeColor = System.Drawing.Color.White;
            this.ClearTableButon.Location = new System.Drawing.Point(82, 272);
            this.ClearTableButon.Name = "ClearTableButon";
            this.ClearTableButon.NormalBtnColour = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(49)))), ((int)(((byte)(67)))));
            this.ClearTableButon.NormalTxtColour = System.Drawing.Color.White;
            this.ClearTableButon.PushedTxtColour = System.Drawing.Color.Gray;
            this.ClearTableButon.Size = new System.Drawing.Size(72, 30);
            this.ClearTableButon.TabIndex = 7;
            this.ClearTableButon.Text = "Очистить";
            this.ClearTableButon.Click += new System.EventHandler(this.ButtonClearTable_Click);
            // 
            // FormSearch
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(49)))), ((int)(((byte)(67)))));
            this.ClientSize = new System.Drawing.Size(240, 305);
            this.ControlBox = false;
            this.Controls.Add(this.SaveButton);
            this.Controls.Add(this.ViewTable);
            this.Controls.Add(this.panelTaskBack);
            this.Controls.Add(this.panelCountBack);
            this.Controls.Add(this.panelPwrBack);
            this.Controls.Add(this.panelStateBack);
            this.Controls.Add(this.ClearTableButon);
            this.Controls.Add(this.buttonExit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSearch";
            this.Text = "SOLRETOR-Inventory";
            this.Load += new System.EventHandler(this.FormSearch_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormSearch_Closing);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FormSearch_KeyUp);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormSearch_KeyDown);
            this.panelStateBack.ResumeLayout(false);
            this.panelPwrBack.ResumeLayout(false);
            this.panelCountBack.ResumeLayout(false);
            this.panelTaskBack.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private ColoredButton buttonExit;
        private System.Windows.Forms.Panel panelStateBack;
        private System.Windows.Forms.Panel panelState;
        private System.Windows.Forms.Label labelPWR;
        private System.Windows.Forms.Panel panelPwrBack;
        private System.Windows.Forms.Panel panelCountBack;
        private System.Windows.Forms.Panel panelTaskBack;
        private System.Windows.Forms.DataGrid ViewTable;
        public System.Windows.Forms.Label labelCount;
        private ColoredButton SaveButton;
        public System.Windows.Forms.Timer UpdateTable;
       
        private System.Windows.Forms.Label labelTask;
        private ColoredButton ClearTableButon;
    }
}
