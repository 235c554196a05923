namespace JalriVan
{
    partial class Form1
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.btnOK = new System.Windows.Forms.Button();
            this.tabDriverSettings = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.label2 = new System.Windows.Forms.Label();
            this.numPrintEnd = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.numPrintStart = new System.Windows.Forms.NumericUpDown();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.chkPartialErase = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.numEraseStartX = new System.Windows.Forms.NumericUpDown();
            this.numEraseEndX = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.btnSaveErase = new System.Windows.Forms.Button();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.label4 = new System.Windows.Forms.Label();
            this.numEraseStart = new System.Windows.Forms.NumericUpDown();
            this.numEraseEnd = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.tabMain = new System.Windows.Forms.TabControl();
            this.tabService = new System.Windows.Forms.TabPage();
            this.grpTrwMaterialType = new VELSATO.Controls.EingabeComboGroupBox();
            this.frmLoader = new VELSATO.Controls.FirmwareLoaderView();
            this.numPrintEnergy = new VELSATO.Controls.EingabeNumberGroupBox();
            this.txtInfo = new System.Windows.Forms.TextBox();
            this.btnUpdate = new System.Windows.Forms.Button();
            this.lblConnection = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.timUpdate = new System.Windows.Forms.Timer(this.components);
            this.lblVersion = new System.Windows.Forms.Label();
            this.tabDriverSettings.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPrintEnd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPrintStart)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numEraseStartX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numEraseEndX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numEraseStart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numEraseEnd)).BeginInit();
            this.tabMain.SuspendLayout();
            this.tabService.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(525, 233);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // tabDriverSettings
            // 
            this.tabDriverSettings.Controls.Add(this.groupBox1);
            this.tabDriverSettings.Controls.Add(this.groupBox2);
            this.tabDriverSettings.Location = new System.Drawing.Point(4, 22);
            this.tabDriverSettings.Name = "tabDriverSettings";
            this.tabDriverSettings.Padding = new System.Windows.Forms.Padding(3);
            this.tabDriverSettings.Size = new System.Drawing.Size(263, 189);
            this.tabDriverSettings.TabIndex = 0;
            this.tabDriverSettings.Text = "Driver Settings";
            this.tabDriverSettings.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.pictureBox2);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.numPrintEnd);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.numPrintStart);
            this.groupBox1.Location = new System.Drawing.Point(6, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(251, 76);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Print area";
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(6, 19);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(32, 32);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox2.TabIndex = 4;
            this.pictureBox2.TabStop = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(45, 44);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(39, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "End Y:";
            // 
            // numPrintEnd
            // 
            this.numPrintEnd.Location = new System.Drawing.Point(88, 42);
            this.numPrintEnd.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.numPrintEnd.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numPrintEnd.Name = "numPrintEnd";
            this.numPrintEnd.Size = new System.Drawing.Size(54, 20);
            this.numPrintEnd.TabIndex = 2;
            this.numPrintEnd.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(42, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(42, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Start Y:";
            // 
            // numPrintStart
            // 
            this.numPrintStart.Location = new System.Drawing.Point(88, 18);
            this.numPrintStart.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.numPrintStart.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numPrintStart.Name = "numPrintStart";
            this.numPrintStart.Size = new System.Drawing.Size(54, 20);
            this.numPrintStart.TabIndex = 0;
            this.numPrintStart.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.chkPartialErase);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.numEraseStartX);
            this.groupBox2.Controls.Add(this.numEraseEndX);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.btnSaveErase);
            this.groupBox2.Controls.Add(this.pictureBox3);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.numEraseStart);
            this.groupBox2.Controls.Add(this.numEraseEnd);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Location = new System.Drawing.Point(6, 85);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(251, 100);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Erase area";
            // 
            // chkPartialErase
            // 
            this.chkPartialErase.AutoSize = true;
            this.chkPartialErase.Location = new System.Drawing.Point(6, 75);
            this.chkPartialErase.Name = "chkPartialErase";
            this.chkPartialErase.Size = new System.Drawing.Size(85, 17);
            this.chkPartialErase.TabIndex = 15;
            this.chkPartialErase.Text = "Partial Erase";
            this.chkPartialErase.UseVisualStyleBackColor = true;
            this.chkPartialErase.CheckedChanged += new System.EventHandler(this.chkPartialErase_CheckedChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(146, 47);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(39, 13);
            this.label5.TabIndex = 14;
            this.label5.Text = "End X:";
            // 
            // numEraseStartX
            // 
            this.numEraseStartX.Location = new System.Drawing.Point(191, 19);
            this.numEraseStartX.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this.numEraseStartX.Name = "numEraseStartX";
            this.numEraseStartX.Size = new System.Drawing.Size(54, 20);
            this.numEraseStartX.TabIndex = 11;
            this.numEraseStartX.Value = new decimal(new int[] {
            99,
            0,
            0,
            0});
            // 
            // numEraseEndX
            // 
            this.numEraseEndX.Location = new System.Drawing.Point(191, 45);
            this.numEraseEndX.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this.numEraseEndX.Name = "numEraseEndX";
            this.numEraseEndX.Size = new System.Drawing.Size(54, 20);
            this.numEraseEndX.TabIndex = 13;
            this.numEraseEndX.Value = new decimal(new int[] {
            99,
            0,
            0,
            0});
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(146, 21);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(42, 13);
            this.label6.TabIndex = 12;
            this.label6.Text = "Start X:";
            // 
            // btnSaveErase
            // 
            this.btnSaveErase.Location = new System.Drawing.Point(191, 71);
            this.btnSaveErase.Name = "btnSaveErase";
            this.btnSaveErase.Size = new System.Drawing.Size(54, 23);
            this.btnSaveErase.TabIndex = 10;
            this.btnSaveErase.Text = "Save";
            this.btnSaveErase.UseVisualStyleBackColor = true;
            this.btnSaveErase.Click += new System.EventHandler(this.btnSaveErase_Click);
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
            this.pictureBox3.Location = new System.Drawing.Point(6, 19);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(32, 32);
            this.pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox3.TabIndex = 8;
            this.pictureBox3.TabStop = false;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(45, 47);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(39, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "End Y:";
            // 
            // numEraseStart
            // 
            this.numEraseStart.Location = new System.Drawing.Point(88, 19);
            this.numEraseStart.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.numEraseStart.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numEraseStart.Name = "numEraseStart";
            this.numEraseStart.Size = new System.Drawing.Size(54, 20);
            this.numEraseStart.TabIndex = 4;
            this.numEraseStart.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // numEraseEnd
            // 
            this.numEraseEnd.Location = new System.Drawing.Point(88, 45);
            this.numEraseEnd.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.numEraseEnd.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numEraseEnd.Name = "numEraseEnd";
            this.numEraseEnd.Size = new System.Drawing.Size(54, 20);
            this.numEraseEnd.TabIndex = 6;
            this.numEraseEnd.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(42, 21);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(42, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Start Y:";
            // 
            // tabMain
            // 
            this.tabMain.Controls.Add(this.tabDriverSettings);
            this.tabMain.Controls.Add(this.tabService);
            this.tabMain.Location = new System.Drawing.Point(145, 12);
            this.tabMain.Name = "tabMain";
            this.tabMain.SelectedIndex = 0;
            this.tabMain.Size = new System.Drawing.Size(271, 215);
            this.tabMain.TabIndex = 5;
            // 
            // tabService
            // 
            this.tabService.Controls.Add(this.grpTrwMaterialType);
            this.tabService.Controls.Add(this.frmLoader);
            this.tabService.Controls.Add(this.numPrintEnergy);
            this.tabService.Location = new System.Drawing.Point(4, 22);
            this.tabService.Name = "tabService";
            this.tabService.Padding = new System.Windows.Forms.Padding(3);
            this.tabService.Size = new System.Drawing.Size(263, 189);
            this.tabService.TabIndex = 1;
            this.tabService.Text = "Service";
            this.tabService.UseVisualStyleBackColor = true;
            // 
            // grpTrwMaterialType
            // 
            this.grpTrwMaterialType.ButtonWidth = 50;
            this.grpTrwMaterialType.ComboItems = new string[] {
        "No reader!"};
            this.grpTrwMaterialType.Location = new System.Drawing.Point(6, 139);
            this.grpTrwMaterialType.Name = "grpTrwMaterialType";
            this.grpTrwMaterialType.SelectedIdx = 0;
            this.grpTrwMaterialType.SelectedName = "No reader!";
            this.grpTrwMaterialType.ShowReadButton = true;
            this.grpTrwMaterialType.ShowSaveButton = true;
            this.grpTrwMaterialType.Size = new System.Drawing.Size(251, 51);
            this.grpTrwMaterialType.TabIndex = 4;
            this.grpTrwMaterialType.ValueName = "TRW Material Type";
            this.grpTrwMaterialType.Save_Click += new System.EventHandler(this.grpTrwMaterialType_Save_Click);
            this.grpTrwMaterialType.Read_Click += new System.EventHandler(this.grpTrwMaterialType_Read_Click);
            // 
            // frmLoader
            // 
            this.frmLoader.FirmwareFilename = "";
            this.frmLoader.Location = new System.Drawing.Point(6, 53);
            this.frmLoader.Name = "frmLoader";
            this.frmLoader.Progress = ((short)(0));
            this.frmLoader.ShowUseRomBootloader = false;
            this.frmLoader.Size = new System.Drawing.Size(251, 85);
            this.frmLoader.TabIndex = 3;
            this.frmLoader.Firmware_Load_Click += new System.EventHandler(this.frmLoader_Firmware_Load_Click);
            // 
            // numPrintEnergy
            // 
            this.numPrintEnergy.Location = new System.Drawing.Point(6, 3);
            this.numPrintEnergy.MaxValue = ((short)(20));
            this.numPrintEnergy.MinValue = ((short)(-20));
            this.numPrintEnergy.Name = "numPrintEnergy";
            this.numPrintEnergy.ShowReadButton = false;
            this.numPrintEnergy.ShowSaveButton = true;
            this.numPrintEnergy.Size = new System.Drawing.Size(251, 50);
            this.numPrintEnergy.TabIndex = 2;
            this.numPrintEnergy.Value = ((short)(0));
            this.numPrintEnergy.ValueName = "Print energy";
            this.numPrintEnergy.Save_Click += new System.EventHandler(this.numPrintEnergy_Save_Click);
            // 
            // txtInfo
            // 
            this.txtInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtInfo.Location = new System.Drawing.Point(3, 16);
            this.txtInfo.Multiline = true;
            this.txtInfo.Name = "txtInfo";
            this.txtInfo.ReadOnly = true;
            this.txtInfo.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtInfo.Size = new System.Drawing.Size(172, 196);
            this.txtInfo.TabIndex = 1;
            // 
            // btnUpdate
            // 
            this.btnUpdate.Location = new System.Drawing.Point(444, 233);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Size = new System.Drawing.Size(75, 23);
            this.btnUpdate.TabIndex = 0;
            this.btnUpdate.Text = "Update";
            this.btnUpdate.UseVisualStyleBackColor = true;
            this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
            // 
            // lblConnection
            // 
            this.lblConnection.AutoSize = true;
            this.lblConnection.Location = new System.Drawing.Point(158, 238);
            this.lblConnection.Name = "lblConnection";
            this.lblConnection.Size = new System.Drawing.Size(71, 13);
            this.lblConnection.TabIndex = 6;
            this.lblConnection.Text = "lblConnection";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Left;
            this.pictureBox1.Image = global::JalriVan.Properties.Resources.VELSATO_Left_SharpSetup;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(139, 264);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 4;
            this.pictureBox1.TabStop = false;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.txtInfo);
            this.groupBox3.Location = new System.Drawing.Point(422, 12);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(178, 215);
            this.groupBox3.TabIndex = 7;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Printer Info";
            // 
            // timUpdate
            // 
            this.timUpdate.Interval = 25;
            this.timUpdate.Tick += new System.EventHandler(this.timUpdate_Tick);
            // 
            // lblVersion
            // 
            this.lblVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblVersion.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.lblVersion.Location = new System.Drawing.Point(337, 3);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblVersion.Size = new System.Drawing.Size(262, 7);
            this.lblVersion.TabIndex = 8;
            this.lblVersion.Text = "Version 1.0.0.0";
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(605, 264);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.lblConnection);
            this.Controls.Add(this.tabMain);
            this.Controls.Add(this.btnUpdate);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form1";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Form1";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form1_FormClosed);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.Shown += new System.EventHandler(this.Form1_Shown);
            this.tabDriverSettings.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPrintEnd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPrintStart)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numEraseStartX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numEraseEndX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numEraseStart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numEraseEnd)).EndInit();
            this.tabMain.ResumeLayout(false);
            this.tabService.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.TabPage tabDriverSettings;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NumericUpDown numEraseStart;
        private System.Windows.Forms.NumericUpDown numEraseEnd;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown numPrintEnd;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown numPrintStart;
        private System.Windows.Forms.TabControl tabMain;
        private System.Windows.Forms.Label lblConnection;
        private System.Windows.Forms.TabPage tabService;
        private VELSATO.Controls.EingabeNumberGroupBox numPrintEnergy;
        private System.Windows.Forms.Button btnUpdate;
        private System.Windows.Forms.TextBox txtInfo;
        private System.Windows.Forms.GroupBox groupBox3;
        private VELSATO.Controls.FirmwareLoaderView frmLoader;
        private System.Windows.Forms.Timer timUpdate;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown numEraseStartX;
        private System.Windows.Forms.NumericUpDown numEraseEndX;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button btnSaveErase;
        private System.Windows.Forms.CheckBox chkPartialErase;
        private System.Windows.Forms.Label lblVersion;
        private VELSATO.Controls.EingabeComboGroupBox grpTrwMaterialType;
    }
}
