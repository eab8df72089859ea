/*
 * Drives a handheld RFID encoding session: the user types or scans a 13-digit GTIN, then starts
 * tag reading, and each tag passed to ProcessTag is rewritten with an SGTIN-96 EPC built from that
 * GTIN and a serial derived from the tag's TID. ProcessTag skips EPCs already seen in dtReadData
 * or already recorded in TaskCurrent, writes and verifies the new EPC, optionally locks it, and
 * records the tag in TaskCurrent. UpdateView then rebuilds the per-GTIN counts in dtResult from
 * TaskCurrent. Settings live in a single-row dtSetting table kept in Settings.xml, and the
 * BreadTags and BreadBarcode flags block the buttons, power keys and GTIN entry while a scan runs.
 * Saving merges TaskCurrent into an XML template loaded as a DataSet, writes it to a timestamped
 * file, then rewrites each gs1_sgtin value in binary with the dotted original kept as an XML
 * comment.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using System.Data;
using System.Xml;
using System.IO;
using System.Reflection;

using BigInt;

using NRfidApi;
using NBarcodeApi;
using NSysSvcApi;

namespace MILENO
{
	public partial class FormSearch : System.Windows.Forms.Form
	{
		public static System.Collections.Generic.List<string> UniqueEPC = new System.Collections.Generic.List<string>();
		public static System.Collections.Generic.List<string> UnprocessedEPC = new System.Collections.Generic.List<string>();

        public static RfidApi rfid = null;
		
        const string written = "записано";
        const string notSGTIN = "не sgtin";
        const string fail = "ошибка";
        const string block   = "записано";

        public string szNofFound = "0";
        public string szFound = "0";
        public string szFoundNotInList = "0";
		public string szTask = " ";

        /// <summary>
        /// Rows of EPC, TID and Boolean STATE for tags seen since the current scan started;
        /// ProcessTag uses it so each EPC is handled once per scan, and it is emptied at each scan
        /// start and by the clear button.
        /// </summary>
        public DataTable dtReadData = null;
        public DataTable dtSetting = null;
        public DataTable TaskList = null;
        public DataTable TaskListRead = null;
        /// <summary>
        /// TaskCurrent holds one row per tag written in this session, keyed by TID; it feeds the
        /// detailed grid view, the counts in dtResult and the saved file.
        /// </summary>
        public DataTable TaskCurrent = null;
        public DataTable TaskResult = null;
        public DataTable kCat = null;
        public DataTable kType = null;
        public DataTable stateTable = null;
        /// <summary>
        /// One row per distinct GTIN found in TaskCurrent, with its tag count as text; rebuilt by
        /// UpdateView and shown in the short grid view.
        /// </summary>
        public DataTable dtResult = null;
        /// <summary>
        /// Handle of the window found by class name in FormSearch_Load; hidden there and shown
        /// again in FormSearch_Closing.
        /// </summary>
        private IntPtr taskPanelPtr;

        public RFID_RESULT result = RFID_RESULT.NODATA;


        private string taskID = "";
        private string INN = "";
        private string Company = "";

        /// <summary>
        /// Partition value that SGTINtoBINARY encodes; 3 selects a 30-bit company prefix and a
        /// 14-bit item reference in TranslatePartition, matching the 9-digit prefix and 4-digit
        /// item reference that GetTagData produces.
        /// </summary>
        public int iGTINPartition = 3;
        /// <summary>
        /// Set from labelTask.Text when tag reading starts, through FormGTINByIndicatorDigit; it
        /// holds 13 digits.
        /// </summary>
        public string GTIN14 = "";
        /// <summary>
        /// When true, releasing the read key stops reading; when false, only a second press stops
        /// it. Reloaded from the OnTrigger setting each time settings are loaded or saved.
        /// </summary>
        public bool BOnTrigger = true;

        ClassAT_UHF myAtidUHF = null;

        public int  iState = 0,
		            iFirstRow = 0,
			        iLastRow = 0,
			        iListCount = 0,
			        iCountUpdate = 1;				
		
        /// <summary>
        /// BreadTags is true while a tag scan runs and BreadBarcode while barcode mode is on;
        /// buttons, power keys and digit entry check them and play the error sound instead of
        /// acting. BCloseProgramm suppresses the success message box when saving on exit.
        /// </summary>
        public bool BreadTags = false,
                    BreadBarcode = false,
                    BCloseProgramm = false;

        public bool BCheckRead = true;

		public bool BResultIsSaved = true;


        public SysSvcApi sysService = null;
        public BarcodeApi barcode = null;
		
		
        
        /// <summary>
        /// ProcessTag does nothing unless this is true.
        /// </summary>
        public bool BLisenceLoad = true;

        
        /// <summary>
        /// Connects the RFID module and the barcode reader before the form loads. On an RFID init
        /// failure, or on any exception, it shows a message and closes the form. If the barcode
        /// reader fails to open, its result code is shown and no callback is registered, but the
        /// form stays open.
        /// </summary>
        public FormSearch()
		{  

			//
			// Required for Windows Form Designer support
			//
            InitializeComponent();
				
            try
            {
                myAtidUHF = new ClassAT_UHF();
                if (!myAtidUHF.InitializeAT_UHF())
                {
                    MessageBox.Show("Ошибка подключения к RFID-модулю.\r\n Закройте остальные программы и повторите попытку.");
                    this.Close();
                    return;
                }

                // Copies the reader's serial into the shared settings singleton.
                ClassAtidSettings.Instance.serial = myAtidUHF.GetSerial();

                

                barcode = new BarcodeApi();
                BARCODE_RESULT res = barcode.Open();
                if (res != BARCODE_RESULT.SUCCESS)
                {
                    MessageBox.Show(res.ToString());
                    return;
                }
                // From here barcodeCallbackProc runs for each barcode the reader delivers.
                barcode.SetCallback(barcodeCallbackProc);

            }
            catch (Exception ee)
            {
                MessageBox.Show("Ошибка подключения к RFID-модулю.\r\n Закройте остальные программы и повторите попытку.");
                this.Close();
            }
        }

        private void FormSearch_Load(object sender, EventArgs e)
        {
            // Hides the window whose class name is HHTaskBar (ShowWindow with 0 hides);
            // FormSearch_Closing shows it again with 1.
            taskPanelPtr = FindWindow("HHTaskBar", null);
            ShowWindow(taskPanelPtr, 0);

            try
            {
                // Only touches the Power resource; a failure to load it is ignored.
                object powerImage = MILENO.Properties.Resources.Power;
                powerImage = MILENO.Properties.Resources.Power;
            }
            catch (Exception ee)
            { }
           


            // The task tables differ only in name and in whether they have a STATE column;
            // TaskCurrent is named CURRENT so the detailed grid style in initViewTable maps onto
            // it.
            TaskList = InitTaskTable("liso",false,true);
            TaskListRead = InitTaskTable("liso", false, true);
            TaskCurrent = InitTaskTable("CURRENT", true, true);
            TaskResult = InitTaskTable("liso", true, false);
            // Named ResultView to match the MappingName of the short-list table style.
            dtResult = InitResultTable("ResultView");
            dtReadData =  InitReadTable("ReadData");
            dtSetting = InitSettingTable("Settings");
            // список только для просмотра, без новой строки
            dtResult.DefaultView.AllowNew = false;
            TaskCurrent.DefaultView.AllowNew = false;

            // LoadSetting must run after dtSetting is created and before initViewTable, which
            // reads ShowShortList from dtSetting.Rows[0].
            LoadSetting();
            initViewTable();

            
            // Dictionaries mapping KIZ category and type IDs to short names for RenameKIZ; a
            // missing or unreadable XML file just leaves the table empty.
            kCat           = InitKIZDictionary("CATEGORY");
            kType          = InitKIZDictionary("TYPE");
            

            try                                                                     
            {
                using (FileStream fsReadXml = new FileStream("\\Flash disk\\category.xml", FileMode.Open, FileAccess.Read))
                {
                    kCat.ReadXml(fsReadXml);
                }
            }
            catch (Exception)
            {}
            
            try
            {
                using (FileStream fsReadXml = new FileStream("\\Flash disk\\Type.xml", FileMode.Open, FileAccess.Read))
                {
                    kType.ReadXml(fsReadXml);
                }
            }
            catch (Exception)
            {}

            labelCount.Text = "0";
            szTask = "";
            labelTask.Text = szTask;
            // Starts the 200 ms timer; its ticks only restart the reader while BreadTags is true.
            UpdateTable.Enabled = true;
        }

		#region UpdateTable and Lables
        /// <summary>
        /// Reads Settings.xml and the tag chip dictionary from the DatasetFormat folder beside the
        /// calling assembly, under the dtSetting lock. If either load throws, a default row (power
        /// 0, short list, common output mode, no lock, OnTrigger 0) is added and saved; the rest of
        /// the code reads only Rows[0]. The loaded power is then pushed to the label and reader
        /// through UpdatePowerLevel, which saves the settings again.
        /// </summary>
        private void LoadSetting()
        {
            lock (dtSetting)
		    {
                try
                {
                    string assemblyLocation = System.Reflection.Assembly.GetCallingAssembly().Location;
                    string path = Path.GetDirectoryName(assemblyLocation);
                    dtSetting.ReadXml(path + Path.DirectorySeparatorChar + "DatasetFormat" + Path.DirectorySeparatorChar + "Settings.xml");
                    myAtidUHF.ccChipDictionary.LoadDT(path + Path.DirectorySeparatorChar + "DatasetFormat" + Path.DirectorySeparatorChar + "TagChipDictionary.xml");
                }
                catch (Exception reading_setting_error)
                {
                    //Генерировать настройки при их отсутствии
                    DataRow NewSRow;
                    NewSRow = dtSetting.NewRow();
                    NewSRow["Power"] = Convert.ToString(0);
                    NewSRow["GLN"] = "";
                    NewSRow["ShowShortList"] = "1";
                    NewSRow["OutFileCommonMode"] = "1";
                    NewSRow["LockTag"] = "0";
                    NewSRow["OnTrigger"] = "0";

                    dtSetting.Rows.Add(NewSRow);
                    SaveSettings();
                }
                // "1" turns on hold-to-read; any other value, including an empty one, gives false.
                BOnTrigger = Convert.ToString(dtSetting.Rows[0]["OnTrigger"]) == "1" ? true : false;
                ClassAtidSettings.Instance._power = Convert.ToInt32(dtSetting.Rows[0]["Power"]);
                myAtidUHF.UpdateSettings();
                UpdatePowerLevel(ClassAtidSettings.Instance._power);

                
            }
        }

        /// <summary>
        /// Writes the whole settings table back to Settings.xml beside the calling assembly; write
        /// errors are ignored, so the in-memory values stay in force either way. OnTrigger is
        /// re-read so a change made in the table takes effect at once.
        /// </summary>
        public void SaveSettings()
        {
            lock (dtSetting)
		    {

                try
                {
                    string assemblyLocation = System.Reflection.Assembly.GetCallingAssembly().Location;
                    string path = Path.GetDirectoryName(assemblyLocation);
                    dtSetting.WriteXml(path + Path.DirectorySeparatorChar + "DatasetFormat" + Path.DirectorySeparatorChar + "Settings.xml");
                }
                catch (Exception file_error)
                {}
                BOnTrigger = Convert.ToString(dtSetting.Rows[0]["OnTrigger"]) == "1" ? true : false;
            }
        }

		[DllImport("Device-Id.dll")]
		public static extern bool GetKeyValid();

  
        [DllImport("AT570Lib.dll")]
        public static extern bool AT570_SerialNo_Read(StringBuilder atid570_SerialNo);

        /// <summary>
        /// Plays the success sound file by name and asynchronously, so the call returns at once;
        /// errors are swallowed.
        /// </summary>
        public static void PlaySuccess()
        {
            try
            {
                PlaySound(@"\Windows\Success.wav", System.IntPtr.Zero, (int)(PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME));
            }
            catch (Exception)
            {}
        }

        /// <summary>
        /// Same as PlaySuccess, with the failure sound.
        /// </summary>
        public static void PlayError()
        {
            try
            {
                PlaySound(@"\Windows\Fail.wav", System.IntPtr.Zero, (int)(PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME));

            }
            catch (Exception)
            {} 
        }

        /// <summary>
        /// Flags for PlaySound, combined with a bitwise OR as in PlaySuccess.
        /// </summary>
        internal enum PlaySoundFlags : int
        {
            SND_SYNC = 0x0000,  // play synchronously (default)
            SND_ASYNC = 0x0001,  // play asynchronously
            SND_NODEFAULT = 0x0002,  // silence (!default) if sound not found
            SND_MEMORY = 0x0004,  // pszSound points to a memory file
            SND_LOOP = 0x0008,  // loop the sound until next sndPlaySound
            SND_NOSTOP = 0x0010,  // don't stop any currently playing sound
            SND_NOWAIT = 0x00002000, // don't wait if the driver is busy
            SND_ALIAS = 0x00010000, // name is a registry alias
            SND_ALIAS_ID = 0x00110000, // alias is a predefined ID
            SND_FILENAME = 0x00020000, // name is file name
            SND_RESOURCE = 0x00040004, // name is resource name or atom
        }
        [DllImport("coredll.dll")]
        public extern static int PlaySound(string soundFile, IntPtr handleModule, int flags);

        /// <summary>
        /// The native call fills pre-sized strings of NUL characters by reference, and each is cut
        /// at its first NUL to get the actual text. labelTask is cleared first, so only a barcode
        /// passing CheckGTIN (13 digits) remains as the current GTIN, with a success sound. After
        /// each read the state panel turns gray and BreadBarcode is cleared, ending the barcode
        /// mode that key value 239 starts.
        /// </summary>
        public void barcodeCallbackProc()
        {
            string szBarcode = new string('\0', 4096);
            string szFormat = new string('\0', 128);
            string szECI = new string('\0', 10);

            if (barcode == null)
                return;

            labelTask.Text = "";
            BARCODE_RESULT result = barcode.GetBarcodeData(ref szBarcode, ref szFormat, ref szECI);
            szBarcode = szBarcode.Substring(0, szBarcode.IndexOf('\0'));
            szFormat = szFormat.Substring(0, szFormat.IndexOf('\0'));
            szECI = szECI.Substring(0, szECI.IndexOf('\0'));
            if (CheckGTIN(szBarcode))
            {
                _Native.Utils.PlaySound(@"\Windows\Success.wav");
                labelTask.Text = szBarcode;
            }
            panelState.BackColor = System.Drawing.Color.Gray;
            BreadBarcode = false;
        }
        [DllImport("coredll.dll")]
        public static extern IntPtr FindWindow(string strClassName, string strWindowName);

	    [DllImport("coredll.dll", SetLastError=true)]
	    public static extern bool ShowWindow(IntPtr handleWnd, int numCmdShow);

		/// <summary>
		/// Rebuilds the grid's table style from ShowShortList. With "1" it shows dtResult with GTIN
		/// and quantity columns (175 + 45 = 220 pixels inside the 224-pixel grid). Any other value
		/// shows TaskCurrent with SGTIN, TID and EPC at 160 pixels each. A DataGridTableStyle
		/// applies only to the table whose name equals its MappingName, hence ResultView and
		/// CURRENT.
		/// </summary>
		public void initViewTable()		
		{
			
			ViewTable.TableStyles.Clear();

			if (Convert.ToString(dtSetting.Rows[0]["ShowShortList"]) == "1")
			{
				 DataGridColumnStyle csGTIN = new DataGridTextBoxColumn();
				 csGTIN.MappingName ="GTIN";
				 csGTIN.HeaderText = "GTIN";
				 csGTIN.Width = 175;
				 
				 DataGridColumnStyle csQuantity = new DataGridTextBoxColumn();
				 csQuantity.MappingName ="QUANTITY";
				 csQuantity.HeaderText = "Кол-во";
				 csQuantity.Width = 45;
				 
				 DataGridTableStyle ts = new DataGridTableStyle();
				 ts.MappingName = "ResultView";        
				 ts.GridColumnStyles.Add(csGTIN);
				 ts.GridColumnStyles.Add(csQuantity);
				 ViewTable.TableStyles.Add(ts);
				 ViewTable.DataSource = dtResult; 
				
			}
			else
			{
				 DataGridColumnStyle csSerial = new DataGridTextBoxColumn();
				 csSerial.MappingName ="SGTIN";
				 csSerial.HeaderText = "SGTIN";
				 csSerial.Width = 160;

                 DataGridColumnStyle csTID = new DataGridTextBoxColumn();
                 csTID.MappingName = "TID";
                 csTID.HeaderText = "TID";
                 csTID.Width = 160;

                 DataGridColumnStyle csEPC = new DataGridTextBoxColumn();
                 csEPC.MappingName = "EPC";
                 csEPC.HeaderText = "EPC";
                 csEPC.Width = 160;

				 
				 DataGridTableStyle ts = new DataGridTableStyle();         
				 ts.MappingName = "CURRENT";        
				 ts.GridColumnStyles.Add(csSerial);
                 ts.GridColumnStyles.Add(csTID);
                 ts.GridColumnStyles.Add(csEPC);
                 ViewTable.TableStyles.Add(ts);
				 ViewTable.DataSource= TaskCurrent;       


			}
            ViewTable.RowHeadersVisible = false;
			
		}



        /// <summary>
        /// Builds the settings schema; every value, Power included, is kept as a string and
        /// converted where it is read.
        /// </summary>
        public DataTable InitSettingTable(string NameTable)
        {
            DataTable myTable = new DataTable(NameTable);
            
            // Create new DataColumn, set DataType,             ColumnName and add to DataTable.
            DataColumn column1 = new DataColumn();
            column1.Caption  = "Power";
            column1.ColumnName = "Power";
            column1.DataType = System.Type.GetType("System.String");
            myTable.Columns.Add(column1);
            DataColumn column2 = new DataColumn();
            column2.Caption  = "GLN";
            column2.ColumnName = "GLN";
            column2.DataType = System.Type.GetType("System.String");
            myTable.Columns.Add(column2);
            DataColumn column3 = new DataColumn();
            column3.Caption = "ShowShortList";
            column3.ColumnName = "ShowShortList";
            column3.DataType = System.Type.GetType("System.String");
            myTable.Columns.Add(column3);

            DataColumn column4 = new DataColumn();
            column4.Caption = "OutFileCommonMode";
            column4.ColumnName = "OutFileCommonMode";
            column4.DataType = System.Type.GetType("System.String");
            myTable.Columns.Add(column4);

            DataColumn column5 = new DataColumn();
            column5.Caption = "LockTag";
            column5.ColumnName = "LockTag";
            column5.DataType = System.Type.GetType("System.String");
            myTable.Columns.Add(column5);

            DataColumn column6 = new DataColumn();
            column6.Caption = "OnTrigger";
            column6.ColumnName = "OnTrigger";
            column6.DataType = System.Type.GetType("System.String");
            myTable.Columns.Add(column6);

            
            return myTable;
        }

        /// <summary>
        /// Schema for tags seen during the current scan; STATE is Boolean here, unlike the string
        /// STATE column of the task tables.
        /// </summary>
        public DataTable InitReadTable(string NameTable)
        {
            DataTable myTable = new DataTable(NameTable);

            // Create new DataColumn, set DataType,             ColumnName and add to DataTable.
            DataColumn column1 = new DataColumn();
            column1.Caption = "epc";
            column1.ColumnName = "EPC";
            column1.DataType = System.Type.GetType("System.String");
            myTable.Columns.Add(column1);

            DataColumn column2 = new DataColumn();
            column2.Caption = "tid";
            column2.ColumnName = "TID";
            column2.DataType = System.Type.GetType("System.String");
            myTable.Columns.Add(column2);
            DataColumn column5 = new DataColumn();
            column5.Caption = "state";
            column5.ColumnName = "STATE";
            column5.DataType = System.Type.GetType("System.Boolean");
            myTable.Columns.Add(column5);

            
            return myTable;
        }

        /// <summary>
        /// Per-GTIN count table; QUANTITY holds the count as text, as GetGTIN_Q returns it.
        /// </summary>
        public DataTable InitResultTable(string NameTable)
        {
            DataTable myTable = new DataTable(NameTable);
  
            DataColumn column0 = new DataColumn();
            column0.ColumnName = "GTIN";
            column0.Caption = "GTIN";
            column0.DataType = System.Type.GetType("System.String");
            myTable.Columns.Add(column0);

            DataColumn column1 = new DataColumn();
            column1.ColumnName = "QUANTITY";
            column1.Caption = "Кол-во";
            column1.DataType = System.Type.GetType("System.String");
            myTable.Columns.Add(column1);

            return myTable;
        }

        /// <summary>
        /// Columns GTIN, SGTIN, EPC and TID, plus a string STATE column when stateFillIn is true.
        /// </summary>
        public DataTable InitTaskTable(string NameTable, bool tidFillIn, bool stateFillIn)
        {
            DataTable myTable = new DataTable(NameTable);

            DataColumn column0 = new DataColumn();
            column0.ColumnName = "GTIN";
            column0.Caption = "GTIN";
            column0.DataType = System.Type.GetType("System.String");
            myTable.Columns.Add(column0);

            DataColumn column1 = new DataColumn();
            column1.ColumnName = "SGTIN";
            column1.Caption = "SGTIN";
            column1.DataType = System.Type.GetType("System.String");
            myTable.Columns.Add(column1);

            DataColumn column2 = new DataColumn();
            column2.ColumnName = "EPC";
            column2.Caption = "EPC";
            column2.DataType = System.Type.GetType("System.String");
            myTable.Columns.Add(column2);

            DataColumn column3 = new DataColumn();
            column3.ColumnName = "TID";
            column3.Caption = "TID";
            column3.DataType = System.Type.GetType("System.String");
            myTable.Columns.Add(column3);

            if (stateFillIn)
            {
                DataColumn column4 = new DataColumn();
                column4.ColumnName = "STATE";
                column4.Caption = "Состояние";
                column4.DataType = System.Type.GetType("System.String");
                myTable.Columns.Add(column4);
            }

                
            return myTable;
        }

        /// <summary>
        /// ID/VALUE/SVALUE schema for the category and type dictionaries read in FormSearch_Load;
        /// RenameKIZ matches on ID and substitutes SVALUE.
        /// </summary>
        public DataTable InitKIZDictionary(string NameTable)
        {
            DataTable myTable = new DataTable(NameTable);
            
            DataColumn column1 = new DataColumn();
            column1.ColumnName = "ID";
            column1.Caption = "id";
            column1.DataType = System.Type.GetType("System.String");
            myTable.Columns.Add(column1);

            DataColumn column2 = new DataColumn();
            column2.ColumnName = "VALUE";
            column2.Caption = "value";
            column2.DataType = System.Type.GetType("System.String");
            myTable.Columns.Add(column2);

            DataColumn column3 = new DataColumn();
            column3.ColumnName = "SVALUE";
            column3.Caption = "shortvalue";
            column3.DataType = System.Type.GetType("System.String");
            myTable.Columns.Add(column3);

                        
            return myTable;
        }

		
		/// <summary>
		/// Builds a two-column name/value table with three fixed counters, each starting at "0".
		/// </summary>
		public DataTable InitState(string NameTable)
		{
			DataTable myTable = new DataTable(NameTable);

			DataColumn column1 = new DataColumn();
			column1.ColumnName = "Variables";
			column1.Caption = "Variables";
			column1.DataType = System.Type.GetType("System.String");
			myTable.Columns.Add(column1);

			DataColumn column2 = new DataColumn();
			column2.ColumnName = "Values";
			column2.Caption = "values";
			column2.DataType = System.Type.GetType("System.String");
			myTable.Columns.Add(column2);

			string [] stateValues = new string[]{"Загружено","Записано","Не записано"};
        
			foreach (string value in stateValues)
			{
				DataRow newRow = myTable.NewRow();
				newRow["Variables"] = value;
				newRow["Values"] = "0";
				myTable.Rows.Add(newRow);
			}
			
			return myTable;
		}
		
		
        /// <summary>
        /// Under the TaskCurrent lock, adds a dtResult row for each GTIN not yet listed, then
        /// recounts QUANTITY for every dtResult row with GetGTIN_Q. Because a new row is added
        /// inside the loop, later rows with the same GTIN find it and no duplicate appears; three
        /// tags of GTIN A and one of B give rows A=3 and B=1. A GTIN that no longer occurs in
        /// TaskCurrent keeps its row with a count of 0.
        /// </summary>
        public void UpdateView()
        {
			lock (TaskCurrent)
			{
				foreach (DataRow newRow in TaskCurrent.Rows)
				{
					int found = 0;
					foreach (DataRow drResult in dtResult.Rows)
					{
						if (Convert.ToString(newRow["GTIN"]) == Convert.ToString(drResult["GTIN"]) )
						{
							found++;
						}
					}

					if (found == 0)
					{
						DataRow NewResMRow;
						NewResMRow = dtResult.NewRow();
						NewResMRow["GTIN"] = Convert.ToString(newRow["GTIN"]);
						NewResMRow["QUANTITY"] = "1";
						dtResult.Rows.Add(NewResMRow);
					}
				}

				foreach (DataRow drResult in dtResult.Rows)
				{
					drResult["QUANTITY"] = GetGTIN_Q(Convert.ToString(drResult["GTIN"]));
				}
			}
			// первую строку после пустой и изменённые значения таблица сама не показывает
			((CurrencyManager)BindingContext[ViewTable.DataSource]).Refresh();
			// Forces a repaint after the currency manager refresh.
			ViewTable.Invalidate();
         }

        /// <summary>
        /// Accepts exactly 13 characters; the unanchored pattern needs 13 consecutive digits, which
        /// at length 13 means the whole string is digits. "4601234567890" passes, while
        /// "460123456789A" and any 14-digit code fail. Used for both the GTIN and the GLN.
        /// </summary>
        public bool CheckGTIN(string szGTIN)
        {
            if (szGTIN.Length == 13)
            {
                try
                {
                    Match m = Regex.Match(szGTIN, @"[0-9]{" + Convert.ToString(szGTIN.Length) + "}");
                    if (!m.Success)
                    {
                        return false;
                    }
                    return true;
                }
                catch (Exception e_ch_gtin)
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Maps the digit counts of the company prefix and item reference to an SGTIN partition
        /// value: they must add up to 13 with a prefix of 6 to 12 digits, and the result is 12
        /// minus the prefix length, so 9 and 4 give 3. Any other pair gives 0, which
        /// TranslatePartition turns into the 40/4-bit split.
        /// </summary>
        public int TranslateCompanyIndicator(int company, int indicator)
        {
            if ((company + indicator == 13)&&(company>5)&&(company<13))
            {
                return 12 - company;
            }
            return 0;
        }

        /// <summary>
        /// Returns the bit widths of company prefix and item reference for partition values 0 to 6;
        /// each pair sums to 44, the room left in a 96-bit SGTIN after the 8-bit header, 3-bit
        /// filter, 3-bit partition and 38-bit serial. Other values return {0, 0}.
        /// </summary>
        public int[] TranslatePartition(int partitionValue)
        {
            int[] sgtinTemplate = new int[2];
            switch (partitionValue)
            {
                case 0:
                    sgtinTemplate[0] = 40;
                    sgtinTemplate[1] = 4;
                    return sgtinTemplate; 
                case 1:
                    sgtinTemplate[0] = 37;
                    sgtinTemplate[1] = 7;
                    return sgtinTemplate;
                case 2:
                    sgtinTemplate[0] = 34;
                    sgtinTemplate[1] = 10;
                    return sgtinTemplate;
                case 3:
                    sgtinTemplate[0] = 30;
                    sgtinTemplate[1] = 14;
                    return sgtinTemplate;
                case 4:
                    sgtinTemplate[0] = 27;
                    sgtinTemplate[1] = 17;
                    return sgtinTemplate;
                case 5:
                    sgtinTemplate[0] = 24;
                    sgtinTemplate[1] = 20;
                    return sgtinTemplate;
                case 6:
                    sgtinTemplate[0] = 20;
                    sgtinTemplate[1] = 24;
                    return sgtinTemplate;
                default:
                    return sgtinTemplate;
            }
        }

        /// <summary>
        /// Maps a string of two or four bits to one hex digit, two-bit input covering 0 to 3. Any
        /// other input, including the wrong length, gives "0".
        /// </summary>
        private string binToHex(string binString)
        {
            switch (binString)
            {
                case "00":
                    return "0";
                case "01":
                    return "1";
                case "10":
                    return "2";
                case "11":
                    return "3";
                case "0000":
                    return "0";
                case "0001":
                    return "1";
                case "0010":
                    return "2";
                case "0011":
                    return "3";
                case "0100":
                    return "4";
                case "0101":
                    return "5";
                case "0110":
                    return "6";
                case "0111":
                    return "7";
                case "1000":
                    return "8";
                case "1001":
                    return "9";
                case "1010":
                    return "A";
                case "1011":
                    return "B";
                case "1100":
                    return "C";
                case "1101":
                    return "D";
                case "1110":
                    return "E";
                case "1111":
                    return "F";
                default:
                    return "0";

            }
        }
        
        /// <summary>
        /// Writes the low charLength bits of the decimal value, most significant first, so the
        /// result has exactly charLength characters: ("5", 4) gives "0101", and ("18", 4) keeps
        /// only the low bits, "0010". Unlike DecToBinaryValue, higher bits are dropped rather than
        /// widening the string.
        /// </summary>
        public static string ToBinary(string decValue,int charLength)
        {
            char[] R = new char[charLength];
            int V = Convert.ToInt32(decValue);
            for (int i = R.Length - 1; i > -1; i--)
            {
                R[i] = Convert.ToChar((V % 2) + 48);
                V /= 2;
            }
            string binVal = "";
            for (int i = 0; i < R.Length; i++)
            {
                binVal = binVal + R[i];
            }

            return binVal;
        }

        /// <summary>
        /// Expects filter.company.item.serial, and the filter must parse as 0 to 6. The partition
        /// comes from the lengths of the company and item parts, and each field is packed with
        /// ToBinary before four-bit groups are turned into hex behind the "30" header. Rejected
        /// input returns the string "false", so callers must compare against that text rather than
        /// test for null or empty.
        /// </summary>
        private string RawFilterSgtinToHexConverter(string beforeSgtin)
        {
            string[] splitedSGTIN = beforeSgtin.Split('.');

            try
            {
                if ((Convert.ToInt32(splitedSGTIN[0]) < 0) || (Convert.ToInt32(splitedSGTIN[0]) > 6))
                {
                    return "false";
                }
            }
            catch (Exception) { return "false"; }
            
            string binSGTIN = "";

            int company = TranslateCompanyIndicator(splitedSGTIN[1].Length, splitedSGTIN[2].Length);
            int[] partition = TranslatePartition(company);

            if (partition[0] + partition[1] != 44)
            {
                return "false";
            }

            binSGTIN = binSGTIN + ToBinary(splitedSGTIN[0], 3);
            binSGTIN = binSGTIN + ToBinary(Convert.ToString(company), 3);
            binSGTIN = binSGTIN + ToBinary(splitedSGTIN[1], partition[0]);
            if (binSGTIN.Length != (6 + partition[0]))
            {
                return "false";
            }
            binSGTIN = binSGTIN + ToBinary(splitedSGTIN[2], partition[1]);
            if (binSGTIN.Length != (6 + partition[0] + partition[1]))
            {
                return "false";
            }

            if (binSGTIN.Length != (6 + partition[0] + partition[1] + 38))
            {
                return "false";
            }
            
            // 30 hex is the 8-bit SGTIN-96 header; the 22 hex digits that follow carry the
            // remaining 88 bits.
            string hex = "30";

            for (int i = 0; i < 22; i++)
            {
                hex = hex + binToHex(binSGTIN.Substring(i * 4, 4));
            }

           

            return hex;
        }

        /// <summary>
        /// Handles one tag reported with its current EPC and TID. It records the EPC in dtReadData
        /// so the tag is handled once per scan. Unless TaskCurrent already holds this exact EPC/TID
        /// pair, it writes a new SGTIN EPC, reads the TID back and, if it matches, adds the tag to
        /// TaskCurrent, refreshes the grid and count, and plays the success sound. A TID mismatch
        /// or an exception plays the error sound. The dtReadData lock is held through the whole
        /// write.
        /// </summary>
        public void ProcessTag(string epc, string tid)
        {
            if (BLisenceLoad)
            {
                lock (dtReadData)
                {
                    int found = 0;
                    // Single quotes are doubled so an EPC containing one cannot break the Select
                    // filter expression.
                    DataRow[] drEPC = dtReadData.Select("EPC = '" + ("" + epc).Replace("'", "''") + "'");

                    if (drEPC.Length == 0)
                    {
                        // если меток нет в табл. чтения, то добавляет их туда
                        DataRow newRow;
                        newRow = dtReadData.NewRow();
                        newRow["EPC"] = Convert.ToString(epc).ToUpper();
                        newRow["TID"] = Convert.ToString(tid).ToUpper();
                        // A new row starts with STATE false, so the code below treats the tag as
                        // not yet handled.
                        newRow["STATE"] = false;
                        dtReadData.Rows.Add(newRow);
                    }
                    else
                    {
                        // An existing row counts as handled only when STATE is true; otherwise the
                        // tag goes through the encoding steps again on each report.
                        if (Convert.ToBoolean(drEPC[0]["STATE"]))
                        {
                            found = 1;
                        }
                    }

                    if (found == 0)
                    {
                        TagData td = new TagData();
                        td.szEPC = epc;
                        td.szTID = tid;

                        // A tag already written in this session carries the EPC stored in
                        // TaskCurrent, so matching both EPC and TID skips it.
                        if (!CheckEncodedTag(td))
                        {
                            try
                            {
                                TagData encodeData = GetTagData(GTIN14, tid);
                                // WriteEPC addresses the tag by its old EPC; an empty return is
                                // treated as no write, and nothing further happens for this
                                // report, not even a sound.
                                string szWriteResult = myAtidUHF.WriteEPC(encodeData.szEPC,epc);
                                string szReadedTid = "";
                                string szLockResult = "";
                                if (szWriteResult.Length != 0)
                                {
                                    szReadedTid = myAtidUHF.GetTID(encodeData.szEPC);
                                    // Reading the TID through the new EPC confirms that the tag
                                    // now answers to that EPC and is the chip whose TID produced
                                    // the serial.
                                    if ((szReadedTid.Length != 0) && (szReadedTid == encodeData.szTID))
                                    {
                                        bool bResultW = true;
                                        // With LockTag "1", an empty lock result keeps the tag out
                                        // of TaskCurrent and plays no sound.
                                        if (Convert.ToString(dtSetting.Rows[0]["LockTag"]) == "1")
                                        {
                                            szLockResult = myAtidUHF.LockEPC(encodeData.szEPC);
                                            if (szLockResult.Length == 0)
                                            {
                                                bResultW = false;
                                            }
                                        }


                                        if (bResultW)
                                        {
                                            add_tag_to_result_table(encodeData);
                                            UpdateView();
                                            // The count label shows written tags (TaskCurrent
                                            // rows), not distinct GTINs.
                                            labelCount.Text = Convert.ToString(TaskCurrent.Rows.Count);
                                            PlaySuccess();
                                        }
                                    }
                                    else
                                    {
                                        PlayError();
                                    }
                                }

                            }
                            catch (Exception e_process_tag)
                            {
                                PlayError();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True when TaskCurrent has a row with both the same EPC and the same TID as tdRead; the
        /// comparison is exact and case-sensitive.
        /// </summary>
        private bool CheckEncodedTag(TagData tdRead)
        {
            lock (TaskCurrent)
            {
                foreach (DataRow tdOut in TaskCurrent.Rows)
                {
                    if ((Convert.ToString(tdOut["EPC"]) == tdRead.szEPC) &&
                        (Convert.ToString(tdOut["TID"]) == tdRead.szTID))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

		/// <summary>
		/// Upserts by TID: every TaskCurrent row with this TID gets the new EPC, the new SGTIN and
		/// the GTIN currently in labelTask, and a row with STATE "0" is added only if none matched.
		/// Rewriting the same chip under another GTIN therefore replaces its entry rather than
		/// adding a second one.
		/// </summary>
		private void add_tag_to_result_table(TagData tdRead)
		{
			
			lock(TaskCurrent)
			{
                int tagfound = 0;
                foreach (DataRow drWrited in TaskCurrent.Rows)
                {
                    if (Convert.ToString(drWrited["TID"]) == tdRead.szTID)
                    {
                        tagfound++;
                        drWrited["EPC"] = tdRead.szEPC;
                        drWrited["SGTIN"] = tdRead.szSGTIN;
                        drWrited["GTIN"] = labelTask.Text;
                    }
                }

                if (tagfound == 0)
                {
                    DataRow drNewWrited = TaskCurrent.NewRow();
                    drNewWrited["GTIN"] = labelTask.Text;
                    drNewWrited["EPC"] = tdRead.szEPC;
                    drNewWrited["TID"] = tdRead.szTID;
                    drNewWrited["SGTIN"] = tdRead.szSGTIN;
                    drNewWrited["STATE"] = "0";
                    TaskCurrent.Rows.Add(drNewWrited);
                }
            }
		}
		#endregion


            #region Server and Service methods

        public void ShowServiceMessage(string message)
        {

        }

        #endregion

        /// <summary>
        /// Works only while neither a tag scan nor barcode mode is running. With no written tags it
        /// asks whether to close, and No keeps the form open. With written tags it asks whether to
        /// save first: Yes saves and closes, No closes without saving. BCloseProgramm is set before
        /// saving so SaveResultData skips its success message.
        /// </summary>
        private void ButtonExit_Click_1(object sender, System.EventArgs e)
        {
            bool bask_ok_no = false;

            if ((!BreadTags)&&(!BreadBarcode))
            {
                string szMessage = "";

                if (TaskCurrent.Rows.Count == 0)
                {
                    szMessage = "Вы хотите закрыть программу?";
                }
                else
                {
                    szMessage = "Вы хотите сохранить данные перед закрытием программы?";
                    bask_ok_no = true; ;
                }


                if (MessageBox.Show(szMessage, "Завершение работы", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    BCloseProgramm = true;

                    if (TaskCurrent.Rows.Count != 0)
                    {
                        SaveResultData();
                    }

                    this.Close();
                    return;
                }
                else
                {
                    if (bask_ok_no)
                    {
                        this.Close();
                        return;
                    }

                }
            }
            else
            {
                PlayError();
            }
        }

        /// <summary>
        /// Clears the written tags, the seen-EPC table and the counts, each under its own lock, and
        /// resets the count and GTIN labels; during a scan it plays the error sound instead. After
        /// clearing, tags already encoded are no longer recognised by CheckEncodedTag and are
        /// written again if read.
        /// </summary>
        private void ButtonClearTable_Click(object sender, System.EventArgs e)
        {
            if ((!BreadTags)&&(!BreadBarcode))
            {
                if (MessageBox.Show("Очистить список КиЗ?", "Удаление данных", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    lock (TaskCurrent)
                    {
                        TaskCurrent.Clear();
                    }

                    lock (dtReadData)
                    {
                        dtReadData.Clear();
                    }

                    lock (dtResult)
                    {
                        dtResult.Clear();
                    }

			
                    labelCount.Text = "0";
                    labelTask.Text = "";

                    return;
                }
            }
            else
            {
                PlayError();
            }
        }


        /// <summary>
        /// Opens FormAbout modally, passing this form, and afterwards rebuilds the grid styles from
        /// the current settings so a ShowShortList change made meanwhile takes effect.
        /// </summary>
        private void PanelState_Click(object sender, System.EventArgs e)
        {
            if ((!BreadTags)&&(!BreadBarcode))
            {
                FormAbout frmABout = new FormAbout(this);
                frmABout.ShowDialog();
                initViewTable();
            }
            else
            {
                PlayError();
            }
      }


        private void FormSearch_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Detaches itself first, so the close triggered by Application.Exit at the end does
            // not run this handler again.
            this.Closing -= new System.ComponentModel.CancelEventHandler(this.FormSearch_Closing);
            if (panelState.BackColor == System.Drawing.Color.Green)
            {
                panelState.BackColor = System.Drawing.Color.Gray;
                if (!ClassAtidSettings.Instance.useAT570UHF)
                {
                    myAtidUHF.Stop();
                }
            }
                
                this.Refresh();
                ShowWindow(taskPanelPtr, 1);
                // Releases the reader before the whole application exits, not just this form.
                myAtidUHF.CloseReader();
                Application.Exit();
        }

	
        /// <summary>
        /// Chooses the common or self template by OutFileCommonMode, loads it from the
        /// DatasetFormat folder as a DataSet, replaces its data with TaskCurrent through
        /// CopyTaskDataToResult, and writes the result with WriteOutputXmlFile. Any exception,
        /// including a malformed SGTIN, ends in the error message box.
        /// </summary>
        private void SaveResultData()
        {
            string szOutFile = "";
            try
            {
                if (Convert.ToString(dtSetting.Rows[0]["OutFileCommonMode"]) == "1")
                    {
                        szOutFile = "unify_common_signs.xml";
                    }
                    else
                    {
                        szOutFile = "unify_self_signs.xml";
                    }

                DataSet dsOut = new DataSet();
                string szTemplatePath = "";
                String szAssemblyPath = "";

                String assemblyLocation = System.Reflection.Assembly.GetCallingAssembly().Location;
                szAssemblyPath = Path.GetDirectoryName(assemblyLocation);
                szTemplatePath = szAssemblyPath + Path.DirectorySeparatorChar + "DatasetFormat" + Path.DirectorySeparatorChar + szOutFile;
                XmlDocument xmlDoc = new XmlDocument();
                // With a null resolver the template is loaded without fetching external DTDs or
                // entities.
                xmlDoc.XmlResolver = null;



                xmlDoc.Load(szTemplatePath);
                // Passed through a UTF-8 stream so ReadXml can infer tables (document table,
                // unifies, by_gtin, union) and their *_Id link columns from the template's element
                // nesting.
                Byte[] byteArray = Encoding.UTF8.GetBytes(xmlDoc.OuterXml);
                MemoryStream myStream = new System.IO.MemoryStream(byteArray);
                dsOut.ReadXml(myStream, XmlReadMode.InferSchema);
                myStream.Close();

                if (Convert.ToString(dtSetting.Rows[0]["OutFileCommonMode"]) == "1")
                {
                    // The document table name matches the template file chosen above.
                    CopyTaskDataToResult(TaskCurrent, dsOut, "unify_common_signs");
                }
                else
                {
                    CopyTaskDataToResult(TaskCurrent, dsOut, "unify_self_signs");
                }
                // An empty file name means writing failed.
                string szResultFile = WriteOutputXmlFile(dsOut);
                if (szResultFile.Length != 0)
                {
                    if (!BCloseProgramm)
                    {
                        MessageBox.Show("Данные сохранены в файл: " + szResultFile);
                    }
                    
                }
                else
                {
                    MessageBox.Show("Ошибка сохранения данных.");
                }
                BResultIsSaved = true;

            }
            catch (Exception)
            {
                MessageBox.Show("Ошибка сохранения данных.");
            }
        }

        /// <summary>
        /// Reloads a file written by DataSet.WriteXml, adds the xsd and xsi namespace declarations,
        /// sets the declaration to UTF-8 without standalone, and replaces each gs1_sgtin value with
        /// its binary form from SGTINtoBINARY, keeping the dotted value as a comment just before
        /// it.
        /// </summary>
        private XmlDocument ReWriteOutputFile(string szFileName)
        {
            XmlDocument xmlOutDoc = new XmlDocument();
            xmlOutDoc.XmlResolver = null;
            xmlOutDoc.Load(szFileName);

            xmlOutDoc.DocumentElement.SetAttribute("xmlns:xsd", "http://www.w3.org/2001/XMLSchema");
            xmlOutDoc.DocumentElement.SetAttribute("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");

            XmlDeclaration xmldecl;
            xmldecl = xmlOutDoc.FirstChild as XmlDeclaration;
            if (xmldecl != null)
            {
                xmldecl.Encoding = "UTF-8";
                xmldecl.Standalone = null;
            }

            XmlNodeList outRootNodeList = xmlOutDoc.ChildNodes;
            // ChildNodes[1] skips the XML declaration at index 0; the path then takes the third
            // child of the first element as the unifies list, so the template's element order must
            // stay fixed.
            XmlNodeList nodeListInQuery = outRootNodeList[1].ChildNodes;
            XmlNodeList nodeListInUnify = nodeListInQuery[0].ChildNodes;
            XmlNodeList nodeListInUnifies = nodeListInUnify[2].ChildNodes;
            for (int i = 0; i < nodeListInUnifies.Count; i++)
            {
                XmlNodeList nodeListInByGtin = nodeListInUnifies[i].ChildNodes;
                for (int j = 0; j < nodeListInByGtin.Count; j++)
                {
                    XmlNodeList nodeListInUnion = nodeListInByGtin[j].ChildNodes;

                    for (int k = 0; k < nodeListInUnion.Count; k++)
                    {
                        if (nodeListInUnion[k].Name == "gs1_sgtin")
                        {
                            XmlNode sgtinComment = xmlOutDoc.CreateComment(nodeListInUnion[k].InnerText);
                            // The comment is built from the dotted SGTIN before the text is
                            // replaced by its 96-character binary form.
                            nodeListInUnion[k].InnerText = SGTINtoBINARY(nodeListInUnion[k].InnerText);

                            nodeListInByGtin[j].InsertBefore(sgtinComment, nodeListInUnion[k]);
                            // Breaking right after the insert also keeps the loop from continuing
                            // over a child list that has just shifted by one.
                            break; // exit from k 
                        }

                    }

                }
            }

                return xmlOutDoc;
            }

        /// <summary>
        /// Expects filter.company.item.serial, as in the "1."-prefixed SGTIN that GetTagData
        /// stores, and returns 96 '0'/'1' characters, not hex: the 00110000 header, 3-bit filter,
        /// 3-bit iGTINPartition, the company and item widths of that partition, and a 38-bit
        /// serial. The partition comes from iGTINPartition, not from the part lengths.
        /// DecToBinaryValue pads without truncating, so an oversized field lengthens the result.
        /// </summary>
        public string SGTINtoBINARY(string sgtinValue)
        {
            string binSgtin = "00110000";

            string[] sgtinString = sgtinValue.Split('.');

            int[] partition = TranslatePartition(iGTINPartition);
            
            binSgtin += DecToBinaryValue(sgtinString[0], 3);
            binSgtin += DecToBinaryValue("" + iGTINPartition, 3);
            binSgtin += DecToBinaryValue(sgtinString[1], partition[0]);
            binSgtin += DecToBinaryValue(sgtinString[2], partition[1]);
            binSgtin += DecToBinaryValue(sgtinString[3], 38);
            
            return binSgtin;
        }

        /// <summary>
        /// Pads the base-2 form of a 64-bit value to charLength with AddZero; a longer value keeps
        /// all its bits. ("6", 5) gives "00110".
        /// </summary>
        public static string DecToBinaryValue(string decValue, int charLength)
        {
            return AddZero(Convert.ToString(Convert.ToInt64(decValue), 2), charLength);
        }
            

        /// <summary>
        /// Writes to Result_ plus a yyyyMMddHHmmss timestamp and .xml in \My Documents\Results,
        /// creating the folder when it is missing, then reloads and reformats the file with
        /// ReWriteOutputFile. Returns only the file name, or an empty string if any step throws.
        /// </summary>
        public string WriteOutputXmlFile(DataSet dsData)
        {
            string szFilePath = "";
            DateTime curDate = System.DateTime.Now;
            try
            {
                // taskID has these characters replaced by underscores; the file name below is
                // built from the time alone.
                taskID = taskID.Replace('~', '_');
                taskID = taskID.Replace('~', '_');

                taskID = taskID.Replace('!', '_');
                taskID = taskID.Replace('@', '_');
                taskID = taskID.Replace('/', '_');
                taskID = taskID.Replace('\\', '_');
                taskID = taskID.Replace('#', '_');
                taskID = taskID.Replace('$', '_');
                taskID = taskID.Replace('%', '_');
                taskID = taskID.Replace('^', '_');
                taskID = taskID.Replace('&', '_');
                taskID = taskID.Replace('=', '_');
                taskID = taskID.Replace('|', '_');
                taskID = taskID.Replace('`', '_');
                taskID = taskID.Replace('"', '_');
                taskID = taskID.Replace('\'', '_');
                taskID = taskID.Replace('.', '_');
                taskID = taskID.Replace(',', '_');

                string szFileName = "Result_" + curDate.ToString("yyyyMMddHHmmss") + ".xml";
                szFilePath = szFileName;

                // GetDirectoryName on a path ending in a separator returns the folder itself: "\My
                // Documents\" gives "\My Documents".
                String szResFilePath = Path.GetDirectoryName("" + Path.DirectorySeparatorChar + "My Documents" + Path.DirectorySeparatorChar);

                if (!Directory.Exists(szResFilePath + Path.DirectorySeparatorChar + "Results"))
                {
                    Directory.CreateDirectory(szResFilePath + Path.DirectorySeparatorChar + "Results");
                }


                szResFilePath = Path.GetDirectoryName("" + Path.DirectorySeparatorChar + "My Documents" + Path.DirectorySeparatorChar + "Results" + Path.DirectorySeparatorChar);

                string szFullPath = Path.Combine(szResFilePath, szFileName);
                dsData.WriteXml(szFullPath);
                XmlDocument xmlOutDoc = ReWriteOutputFile(szFullPath);
                xmlOutDoc.Save(szFullPath);
            }
            catch (Exception)
            {
                szFilePath = "";
            }

            return szFilePath;
        }
		
		
        /// <summary>
        /// Empties the union, by_gtin, unifies and document tables of the template DataSet and
        /// refills them: one document row, one unifies row, one by_gtin row per distinct GTIN and
        /// one union row per tag in dtFrom.
        /// </summary>
        private void CopyTaskDataToResult(DataTable dtFrom, DataSet dsTo, string szTableName)
        {
            string szAction = "";
            dsTo.Tables["union"].Clear();
            dsTo.Tables["by_gtin"].Clear();
            dsTo.Tables["unifies"].Clear();

            // The loop leaves szAction holding the action_id of the last template row, which is
            // carried into the new document row.
            foreach (DataRow dsToActionIDRow in dsTo.Tables[szTableName].Rows)
            {
                szAction = Convert.ToString(dsToActionIDRow["action_id"]);
            }
            dsTo.Tables[szTableName].Clear();
            dsTo.Tables["union"].Clear();

            DataRow drNewDocumentRow = dsTo.Tables[szTableName].NewRow();
            drNewDocumentRow["sender_gln"] = Convert.ToString(dtSetting.Rows[0]["GLN"]);
            DateTime myDateTime = System.DateTime.Now;
            // "s" gives the sortable yyyy-MM-ddTHH:mm:ss form, and Z is appended.
            String sqlFormattedDate = myDateTime.ToString("s") + "Z";
            drNewDocumentRow["unify_date"] = sqlFormattedDate;
            drNewDocumentRow["action_id"] = szAction;
            drNewDocumentRow["query_Id"] = Convert.ToString(0);
            // The link IDs are 0 because there is one document row and one unifies row.
            drNewDocumentRow[szTableName + "_Id"] = Convert.ToString(0);
            dsTo.Tables[szTableName].Rows.Add(drNewDocumentRow);

            DataRow drNewUnifiesRow = dsTo.Tables["unifies"].NewRow();
            drNewUnifiesRow["unifies_Id"] = Convert.ToString(0);
            drNewUnifiesRow[szTableName + "_Id"] = Convert.ToString(0);
            dsTo.Tables["unifies"].Rows.Add(drNewUnifiesRow);

            // First pass: one by_gtin row per distinct GTIN, its by_gtin_Id being the row count
            // before the add (0, 1, 2, ...). An SGTIN with fewer than three dot-separated parts
            // makes the indexing throw, which SaveResultData reports as a save error.
            foreach (DataRow drFromRow in dtFrom.Rows)
            {
                int found = 0;
                String gInd = Convert.ToString(drFromRow["SGTIN"]);
               
                String[] splitedSgtin2 = gInd.Split('.');
                {
                    String vSgtin = splitedSgtin2[1] + splitedSgtin2[2];
                    String vGTIN = Convert.ToString(drFromRow["GTIN"]);

                    foreach (DataRow dsToRow in dsTo.Tables["by_gtin"].Rows)
                    {
                        if (vGTIN == Convert.ToString(dsToRow["sign_gtin"]))
                        {
                            found++;
                        }
                    }

                    if (found == 0)
                    {
                        DataRow drNewByGtinRow = dsTo.Tables["by_gtin"].NewRow();
                        drNewByGtinRow["sign_gtin"] = vGTIN;
                        drNewByGtinRow["by_gtin_Id"] = Convert.ToString(dsTo.Tables["by_gtin"].Rows.Count);
                        drNewByGtinRow["unifies_Id"] = Convert.ToString(0);
                        dsTo.Tables["by_gtin"].Rows.Add(drNewByGtinRow);
                    }
                }
            }


            // Second pass: one union row per written tag, linked by by_gtin_Id to the by_gtin row
            // of its GTIN.
            foreach (DataRow drFromRow in dtFrom.Rows)
            {
                String gInd = Convert.ToString(drFromRow["SGTIN"]);
                {
                    String[] splitedSgtin2 = gInd.Split('.');
                    String vSgtin = splitedSgtin2[1] + splitedSgtin2[2];
                    String vGTIN = Convert.ToString(drFromRow["GTIN"]);

                    foreach (DataRow dsToRow in dsTo.Tables["by_gtin"].Rows)
                    {
                        if (vGTIN == Convert.ToString(dsToRow["sign_gtin"]))
                        {
                            //create row in union by_gtin
                            DataRow drNewUnionRow = dsTo.Tables["union"].NewRow();
                            drNewUnionRow["gs1_sgtin"] = Convert.ToString(drFromRow["SGTIN"]);
                            drNewUnionRow["TID"] = Convert.ToString(drFromRow["TID"]);
                            drNewUnionRow["EPC"] = Convert.ToString(drFromRow["EPC"]);
                            drNewUnionRow["by_gtin_Id"] = Convert.ToString(dsToRow["by_gtin_Id"]);
                            dsTo.Tables["union"].Rows.Add(drNewUnionRow);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Left-pads with zeros to maxNum characters and never shortens: ("101", 5) gives "00101",
        /// and ("101", 2) stays "101".
        /// </summary>
        public static String AddZero(String str, int maxNum)
        {
            String addZeroOnBeginning = String.Empty;
            for (int i = str.Length; i < maxNum; i++)
            {
                addZeroOnBeginning = "0" + addZeroOnBeginning;
            }

            str = addZeroOnBeginning + str;
            return str;
        }

        /// <summary>
        /// Gets a serial for the TID from the chip dictionary and forms company.item.serial by
        /// splitting the 13-digit GTIN14 into 9 + 4 digits; szSGTIN gets the filter prefix "1.".
        /// GTIN14 "4601234560789" with serial "12345" gives "1.460123456.0789.12345". szEPC is set,
        /// by RawSgtinToHexConverter, only when the serial is non-empty.
        /// </summary>
        private TagData GetTagData(string szGtin, string szTID)
        {
            TagData td = new TagData();

            string szSerial = myAtidUHF.ccChipDictionary.EPCbyTIDChip(szTID);

            string szPartOfSGTIN;

            szPartOfSGTIN = szGtin.Substring(0, 9) + "." + szGtin.Substring(9, 4) + "." + szSerial;

            td.szSGTIN = "1." + szPartOfSGTIN;

            td.szTID = szTID;

            if (szSerial != "")
            {
                td.szEPC = RawSgtinToHexConverter(szPartOfSGTIN);
            }

            return td;

        }

        /// <summary>
        /// Reads 11 hex digits from index 13 of the TID and assembles 38 bits: 4 from the first
        /// digit, the top 2 and bottom 1 bits of the second, 4 each from the third to seventh, the
        /// low 3 of the eighth, and 4 each from the tenth and eleventh; the ninth is skipped. szEPC
        /// gets these bits, and szSGTIN gets the first 2 bits as one hex digit followed by the next
        /// 36 as nine.
        /// </summary>
        private TagData GetSerialFromTID(string szTID)
        {
            TagData td = new TagData();
            string szEPCBin = "";

            string szTIDTail = szTID.Substring(13, 11);

            int nibble = 0;
            BigInteger tidNumber ;

            tidNumber = new BigInteger(szTID.Substring(13, 11), 16);
            string szTidNumber = tidNumber.ToString();

            szEPCBin += ToBinary(Convert.ToInt16(szTIDTail.Substring(0, 1), 16).ToString(), 4);
                
                nibble = Convert.ToInt16(szTIDTail.Substring(1, 1), 16);
                nibble >>= 2;
            szEPCBin += ToBinary(Convert.ToString(nibble), 2);
            szEPCBin += ToBinary(Convert.ToInt16(szTIDTail.Substring(1, 1), 16).ToString(), 1);
            
            szEPCBin += ToBinary(Convert.ToInt16(szTIDTail.Substring(2, 1), 16).ToString(), 4);
            szEPCBin += ToBinary(Convert.ToInt16(szTIDTail.Substring(3, 1), 16).ToString(), 4);
            szEPCBin += ToBinary(Convert.ToInt16(szTIDTail.Substring(4, 1), 16).ToString(), 4);
            szEPCBin += ToBinary(Convert.ToInt16(szTIDTail.Substring(5, 1), 16).ToString(), 4);
            szEPCBin += ToBinary(Convert.ToInt16(szTIDTail.Substring(6, 1), 16).ToString(), 4);
            szEPCBin += ToBinary(Convert.ToInt16(szTIDTail.Substring(7, 1), 16).ToString(), 3);

            szEPCBin += ToBinary(Convert.ToInt16(szTIDTail.Substring(9, 1), 16).ToString(), 4);
            szEPCBin += ToBinary(Convert.ToInt16(szTIDTail.Substring(10, 1), 16).ToString(), 4);

            td.szEPC = szEPCBin;
            td.szSGTIN = binToHex(szEPCBin.Substring(0, 2));

            string binSGTIN = szEPCBin.Substring(2, 36);
            for (int i = 0; i < 9; i++)
            {
                td.szSGTIN = td.szSGTIN + binToHex(binSGTIN.Substring(i * 4, 4));
            }

            return td;
        }

        /// <summary>
        /// Takes company.item.serial, uses filter 1 and the partition given by the part lengths,
        /// and returns 24 hex digits: "30" plus 22 from the 88 packed bits. "460123456.0789.12345"
        /// has lengths 9 and 4, giving partition 3 with 30 and 14 bits. A serial wider than 38 bits
        /// makes the final length check return "false".
        /// </summary>
        private string RawSgtinToHexConverter(string beforeSgtin)
        {
            string[] splitedSGTIN = beforeSgtin.Split('.');
            string binSGTIN = "";

            int company = TranslateCompanyIndicator(splitedSGTIN[0].Length, splitedSGTIN[1].Length);
            int[] partition = TranslatePartition(company);

            binSGTIN = binSGTIN + ToBinary("" + 1, 3);
            binSGTIN = binSGTIN + ToBinary(Convert.ToString(company), 3);
            binSGTIN = binSGTIN + ToBinary(splitedSGTIN[0], partition[0]);

            if (binSGTIN.Length != (6 + partition[0]))
            {
                return "false";
            }

            binSGTIN = binSGTIN + ToBinary(splitedSGTIN[1], partition[1]);
            if (binSGTIN.Length != (6 + partition[0] + partition[1]))
            {
                return "false";
            }
            
            //Converting from decimal to binary
            splitedSGTIN[2] = AddZero(Convert.ToString(Convert.ToInt64(splitedSGTIN[2]), 2), 38);

            binSGTIN = binSGTIN + splitedSGTIN[2];
            
            if (binSGTIN.Length != (6 + partition[0] + partition[1] + 38))
            {
                return "false";
            }

            string hex = "30";

            for (int i = 0; i < 22; i++)
            {
                hex = hex + binToHex(binSGTIN.Substring(i * 4, 4));
            }

            return hex;
        }

		#region renaming and name services functions
		/// <summary>
		/// Replaces kizcategory and kiztype codes in each row with the SVALUE of the dictionary row
		/// whose ID matches; codes with no match stay as they are.
		/// </summary>
		private void RenameKIZ (DataTable dT)
		{
            
			foreach (DataRow dr in dT.Rows)
			{
				foreach(DataRow drRec in kCat.Rows)
				{
					if (Convert.ToString(dr["kizcategory"]) == Convert.ToString(drRec["ID"]))
					{
                        dr["kizcategory"] = Convert.ToString(drRec["SVALUE"]);
						
					}
				}
				
				foreach(DataRow drRec in kType.Rows)
				{
					if (Convert.ToString(dr["kiztype"]) == Convert.ToString(drRec["ID"]))
					{
						dr["kiztype"] = Convert.ToString(drRec["SVALUE"]);
						
					}
				}

			}
		}
		
		/// <summary>
		/// Takes the order number, issuer and client from the first sgtinorder row. Then, for each
		/// liso item whose litem is not yet in dtTo, it adds one row per sgtin element whose
		/// listserial_Id equals the item's liso_Id, copying the item fields and CLIENT. An item
		/// already present is skipped as a whole.
		/// </summary>
		private void CopyTaskDataToDataView(DataSet dsFrom, DataTable dtTo)
		{

		   taskID  = Convert.ToString(dsFrom.Tables["sgtinorder"].Rows[0]["OrderNum"]);
		   INN      = Convert.ToString(dsFrom.Tables["sgtinorder"].Rows[0]["Issuer"]);
		   Company  = Convert.ToString(dsFrom.Tables["sgtinorder"].Rows[0]["Client"]);
			
			
			foreach (DataRow drFrom in dsFrom.Tables["liso"].Rows)
			{
				int found = 0;
				//check Serials for placing by litem
				foreach(DataRow drTo in dtTo.Rows)
				{
					if (Convert.ToString(drTo["litem"])==Convert.ToString(drFrom["litem"]))
					{
						found++;
					}
				}
				
				
				if (found == 0)
				{

					foreach (DataRow drElmSgtin in dsFrom.Tables["sgtin"].Rows)
					{
						if ( Convert.ToString(drFrom["liso_Id"]) == Convert.ToString(drElmSgtin["listserial_Id"]))
						{
							DataRow newRow;
							newRow = dtTo.NewRow();
                            newRow["litem"] = Convert.ToString(drFrom["litem"]);
                            newRow["kiztype"] = Convert.ToString(drFrom["kiztype"]);
                            newRow["kizcategory"] = Convert.ToString(drFrom["kizcategory"]);
                            newRow["descriptkiz"] = Convert.ToString(drFrom["descriptkiz"]);
                            newRow["tnved"] = Convert.ToString(drFrom["tnved"]);
                            newRow["gtin"] = Convert.ToString(drFrom["gtin"]);
                            newRow["descriptgtin"] = Convert.ToString(drFrom["descriptgtin"]);
							newRow["sgtin"] = Convert.ToString(drElmSgtin["sgtin_Text"]);
							newRow["CLIENT"] = Company;
							dtTo.Rows.Add(newRow);
						}

					}
					
				}

			}
        }

        /// <summary>
        /// Inserts "0" after the first 9 digits and drops the last digit: "4601234567890" gives
        /// "4601234560789", which GetTagData later splits as 9 + 4 digits.
        /// </summary>
        public string FormGTINByIndicatorDigit(string gtin13)
        {
            string sgtin14 = ""+gtin13.Substring(0, 9) + "0" + gtin13.Substring(9, 3);
            return sgtin14;
        }
		#endregion 
		#region Keyboard handling
		/// <summary>
		/// Key values 240 and 210 start or stop tag reading, but not while barcode mode is on.
		/// Starting needs a 13-digit GTIN in labelTask and a 13-digit GLN in settings; dtReadData
		/// is then cleared so every tag is processed afresh, and BreadTags lets the timer start the
		/// reader. The arrow keys move power within 0 to 28, key value 239 starts barcode reading,
		/// and digits and Backspace edit the GTIN only while idle.
		/// </summary>
		private void FormSearch_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{

            if ((e.KeyValue == 240) || (e.KeyValue == 210))
			{
                if (!BreadBarcode)
                {
                    if (!BreadTags)
                    {
                        if (!CheckGTIN(labelTask.Text))
                        {
                            MessageBox.Show("Ошибка формата GTIN: " + labelTask.Text);
                            return;
                        }

                        if (!CheckGTIN(Convert.ToString(dtSetting.Rows[0]["GLN"])))
                        {
                            MessageBox.Show("Ошибка формата GLN: " + Convert.ToString(dtSetting.Rows[0]["GLN"]));
                            return;
                        }

                        lock (dtReadData)
                        {

                            dtReadData.Clear();
                        }

                        panelState.BackColor = System.Drawing.Color.Green;
                        BreadTags = true;

                        // Computed after validation, so GTIN14 is always derived from a checked
                        // 13-digit value.
                        GTIN14 = FormGTINByIndicatorDigit(labelTask.Text);
                    }
                    else
                    {
                        panelState.BackColor = System.Drawing.Color.Gray;
                        myAtidUHF.Stop();
                        BreadTags = false;

                    }
                }

			}

			if(e.KeyCode == Keys.Down)
			{
                if (!BreadTags)
                {
                    int power = ClassAtidSettings.Instance._power;

                    // Down raises the internal value toward 28, which UpdatePowerLevel shows as
                    // MIN; Up lowers it toward 0, shown as MAX.
                    if (power != 28)
                    {
                        power++;
                        UpdatePowerLevel(power);
                    }
                    else
                    {
                        PlayError();
                    }
                }
                else
                {
                    PlayError();
                }
			}
			
			if(e.KeyCode == Keys.Up)
			{
                if (!BreadTags)
                {
                    int power = ClassAtidSettings.Instance._power;

                    if (power != 0)
                    {
                        power--;
                        UpdatePowerLevel(power);
                    }
                    else
                    {
                        PlayError();
                    }
                }
                else
                {
                    PlayError();
                }
			}

            if (e.KeyValue == 239)
            {
                if (!BreadTags)
                {
                    BreadBarcode = true;
                    panelState.BackColor = System.Drawing.Color.Green;
                    barcode.Start();
                }
                else
                {
                    PlayError();
                }
            }

            if (!(BreadTags || BreadBarcode))
            {
                if ((e.KeyCode >= Keys.D0) && (e.KeyCode <= Keys.D9))
                {
                    // KeyCode minus D0 is the digit 0 to 9, appended as text.
                    labelTask.Text += (e.KeyCode - Keys.D0);
                }

                if (e.KeyCode == Keys.Back)
                {
                    if (labelTask.Text.Length != 0)
                    {
                        labelTask.Text = labelTask.Text.Substring(0, labelTask.Text.Length - 1);
                    }
                    else
                        PlayError();
                }
            }
		}

        // стрелки Up/Down (мощность), цифры и Backspace (GTIN) до таблицы, которая забирает их себе
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
        {
            // keyData includes modifiers, so only unmodified keys are caught; returning true keeps
            // the key from reaching the focused grid and from raising KeyDown a second time.
            if ((keyData == Keys.Up) || (keyData == Keys.Down) || (keyData == Keys.Back) || ((keyData >= Keys.D0) && (keyData <= Keys.D9)))
            {
                FormSearch_KeyDown(this, new KeyEventArgs(keyData));
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

		/// <summary>
		/// Releasing key value 239 ends barcode mode unless tags are being read. Releasing 240 or
		/// 210 stops tag reading only in hold-to-read mode (BOnTrigger); otherwise reading runs
		/// until the key is pressed again.
		/// </summary>
		private void FormSearch_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
            if ((e.KeyValue == 239)&&(!BreadTags))
            {
                if (barcode != null)
                {
                    barcode.Stop();
                    BreadBarcode = false;
                    panelState.BackColor = System.Drawing.Color.Gray;
                }
            }

            if ((e.KeyValue == 240) || (e.KeyValue == 210))
            {
                if ((BOnTrigger) && (!BreadBarcode) && (BreadTags))
			    {
                    panelState.BackColor = System.Drawing.Color.Gray;
				    myAtidUHF.Stop();
				    BreadTags = false;
                }
			}
			
		}
		#endregion

        /// <summary>
        /// Stores the power in the settings singleton and in dtSetting, saves it, and shows it
        /// inverted as a percentage using integer division: 0 shows MAX, 28 shows MIN, 14 shows 50%
        /// and 1 shows 96%. The reader settings are refreshed last, after the new value is stored.
        /// </summary>
        private void UpdatePowerLevel(int iPower)
	    {
            ClassAtidSettings.Instance._power = iPower;
            lock (dtSetting)
			{
				dtSetting.Rows[0]["Power"] = Convert.ToString(iPower);
			}
			SaveSettings();
            int outPut = ((28 - iPower) * 100 / 28 ); 

            switch (outPut)
            {
                case 0:
                    labelPWR.Text = "MIN";
                    break;
                case 100:
                    labelPWR.Text = "MAX";
                    break;
                default:
                    labelPWR.Text = Convert.ToString(outPut) + "%";
                    break;
            }
                
			myAtidUHF.UpdateSettings();
        }

        /// <summary>
        /// Saves only when idle and at least one tag has been written; otherwise it plays the error
        /// sound.
        /// </summary>
        private void SaveResult_Click(object sender, EventArgs e)
        {
            if ((!BreadTags)&&(!BreadBarcode)&&(TaskCurrent.Rows.Count != 0))
            {
                SaveResultData();
            }
            else
            {
                PlayError();
            }
        }

        private void ViewTable_Resize(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// While BreadTags is true each tick calls Start on the reader; the timer is off during the
        /// call and re-enabled after it, so the 200 ms interval counts from the end of each call.
        /// </summary>
        public void UpdateTable_Tick(object sender, EventArgs e)
        {
            UpdateTable.Enabled = false;
            if (BreadTags)
            {           
                myAtidUHF.Start();
            }
            UpdateTable.Enabled = true;
        }

        /// <summary>
        /// Writes szData to log_ plus a yyyyMMddHHmmss timestamp and .txt in the same Results
        /// folder used for saved results; errors are ignored.
        /// </summary>
        public void WriteLogFile(string szData)
        {
            DateTime curDate = System.DateTime.Now;

            try
            {
                String szResFilePath = Path.GetDirectoryName("" + Path.DirectorySeparatorChar + "My Documents" + Path.DirectorySeparatorChar);

                if (!Directory.Exists(szResFilePath + Path.DirectorySeparatorChar + "Results"))
                {
                    Directory.CreateDirectory(szResFilePath + Path.DirectorySeparatorChar + "Results");
                }

                string szFileName = "log_" + curDate.ToString("yyyyMMddHHmmss") + ".txt";
                szResFilePath = Path.GetDirectoryName("" + Path.DirectorySeparatorChar + "My Documents" + Path.DirectorySeparatorChar + "Results" + Path.DirectorySeparatorChar);

                string szFullPath = Path.Combine(szResFilePath, szFileName);

                StreamWriter sw = new StreamWriter(szFullPath);
                sw.WriteLine(szData);
                sw.Close();
            }
            catch (Exception)
            {}
        }

        /// <summary>
        /// Counts the TaskCurrent rows with this GTIN and returns the count as text; UpdateView
        /// calls it while holding the TaskCurrent lock.
        /// </summary>
        private string GetGTIN_Q(string szGTIN)
        {
            string szRes = "0";
            int counter = 0;
            foreach (DataRow drSGTIN in TaskCurrent.Rows)
            {
                if (Convert.ToString(drSGTIN["GTIN"]) == szGTIN)
                {
                    counter++;
                }
            }
            szRes = Convert.ToString(counter);
            return szRes;
        }

    }
}
