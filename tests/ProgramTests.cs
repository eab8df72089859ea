/*
 * Runs the program end to end on a four-tag field and a two-line scans file. Each test writes
 * those files and the settings, opens FormSearch, acts through Operator and Answers, and checks
 * labels, tables, the reader and the saved XML. Encoding is driven by calling UpdateTable_Tick
 * directly instead of waiting for the form's timer. The tests run one at a time, through the
 * attribute in Operator. They share Program.formSearch, the static ClassAT_UHF.rfid and the
 * process environment variables. All but the exit test end with Operator.Stop.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Windows.Forms;
using System.Xml;
using MILENO;
using NRfidApi;
using Xunit;

namespace Tests
{
    public class ProgramTests
    {
        const string GLN = "4600000000005";
        const string GTIN = "4607012345678";
        /// <summary>
        /// Each line is an EPC, a space and a TID. The third TID is only 16 hex digits long. The
        /// fourth TID's prefix, E2C011A2, is one the chip dictionary does not hold, so that tag is
        /// never encoded.
        /// </summary>
        static readonly string[] Tags = {
            "000000000000000000000001 E2801105200074C1F0B20A51",
            "000000000000000000000002 E28068102000000A1B2C3D4E",
            "000000000000000000000003 E2003411B8021234",
            "000000000000000000000004 E2C011A20000000000A0B0C0" };

        /// <summary>
        /// Every test starts from the same field and two scans: first the GTIN, then 12345, which
        /// is too short to be taken.
        /// </summary>
        static FormSearch Start(string gln = GLN, string shortList = "1", string commonMode = "1", string lockTag = "0", string onTrigger = "0", string power = "0")
        {
            Operator.Field(Tags);
            Operator.Scans(GTIN, "12345");
            Operator.Settings(gln, shortList, commonMode, lockTag, onTrigger, power);
            return Operator.Start();
        }

        static string Label(Form form, string name)
        {
            return Operator.Get<Label>(form, name).Text;
        }

        /// <summary>
        /// Casting a digit char to Keys gives its key: '4' is 52, which is Keys.D4.
        /// </summary>
        static void Type(FormSearch form, string digits)
        {
            foreach (char c in digits)
                Operator.Keyboard(form, (Keys)c);
        }

        // SGTIN-96: header 0x30, filter 1, partition 3, company 30 bits, indicator+item 14 bits, serial 38 bits
        static string Sgtin96(long company, long item, long serial)
        {
            // Each field is shifted to its bit position in the 96 bits: header at 88, filter at
            // 85, partition at 82, company prefix at 52, item at 38, and the serial in the low 38
            // bits.
            BigInteger epc = (new BigInteger(0x30) << 88) | (new BigInteger(1) << 85) | (new BigInteger(3) << 82)
                | (new BigInteger(company) << 52) | (new BigInteger(item) << 38) | serial;
            // Only the last 24 digits are kept, which drops any extra leading digit added by the
            // BigInteger formatting.
            string hex = epc.ToString("X24");
            return hex.Substring(hex.Length - 24);
        }

        static string Binary(string hex)
        {
            // Writes four binary digits for each hex digit: 3A gives 00111010.
            return string.Concat(hex.Select(c => Convert.ToString(Convert.ToInt32(c.ToString(), 16), 2).PadLeft(4, '0')));
        }

        /// <summary>
        /// Types the GTIN, presses key 240 to start, then runs the given number of ticks. The tests
        /// expect two ticks to give two tags, and four or more ticks to give all three known chips.
        /// </summary>
        static void Encode(FormSearch form, int ticks)
        {
            Type(form, GTIN);
            Operator.KeyDown(form, 240);
            for (int i = 0; i < ticks; i++)
                form.UpdateTable_Tick(null, EventArgs.Empty);
        }

        /// <summary>
        /// Program.Main runs its own message loop, so a timer polling every 200 ms reads the
        /// splash's serial while the splash shows. Once the main form is visible, the timer records
        /// its state and closes both forms, so Main returns. The splash must last at least three
        /// seconds. The main form must open with power MAX, no tags, no GTIN, a gray panel and the
        /// reader open.
        /// </summary>
        [Fact]
        public void Start_ShowsSplashWithSerialThenMainWindowWithReaderOpen()
        {
            Operator.Field(Tags);
            Operator.Settings(GLN);
            string splashSerial = null;
            string[] main = null;
            Timer look = new Timer();
            look.Interval = 200;
            look.Tick += delegate
            {
                FormSplash splash = Application.OpenForms.OfType<FormSplash>().FirstOrDefault();
                if (splash != null && splashSerial == null)
                    splashSerial = Label(splash, "labelSerial");
                if (Program.formSearch.Visible)
                {
                    look.Stop();
                    main = new[] { Label(Program.formSearch, "labelPWR"), Program.formSearch.labelCount.Text, Label(Program.formSearch, "labelTask"),
                        Operator.Get<Panel>(Program.formSearch, "panelState").BackColor.Name, ClassAT_UHF.rfid.IsOpen().ToString() };
                    Operator.Stop(Program.formSearch);
                    splash.Close();
                }
            };
            look.Start();
            DateTime started = DateTime.Now;
            Program.Main();
            Assert.True(DateTime.Now - started >= TimeSpan.FromSeconds(3));
            Assert.Equal("Считыватель №: " + Environment.MachineName.ToUpper(), splashSerial);
            Assert.Equal(new[] { "MAX", "0", "", "Gray", "True" }, main);
        }

        /// <summary>
        /// Clicking panelState opens the settings dialog modally, so Click returns only when the
        /// dialog closes. The first step's GLN 123 is refused with a message box and the dialog
        /// stays open for the second step. Opening the form again then shows that the good GLN and
        /// the long list were saved.
        /// </summary>
        [Fact]
        public void Settings_RefuseBadGlnThenSaveAndSwitchTheList()
        {
            FormSearch form = Start(gln: "");
            using (Answers answers = new Answers(DialogResult.OK))
            {
                answers.Steps.Enqueue(about => { Operator.Get<TextBox>(about, "GLN").Text = "123"; Operator.Click(about, "buttonClose"); });
                answers.Steps.Enqueue(about =>
                {
                    Operator.Get<TextBox>(about, "GLN").Text = GLN;
                    Operator.Get<CheckBox>(about, "IsShortList").Checked = false;
                    Operator.Click(about, "buttonClose");
                });
                Operator.Click(form, "panelState");
                Assert.Equal(new[] { "Ошибка формата GLN: 123" }, answers.Texts);
            }
            Assert.Equal("CURRENT", Operator.Get<DataGrid>(form, "ViewTable").TableStyles[0].MappingName);
            Operator.Stop(form);

            form = Operator.Start();
            Assert.Equal(GLN, Convert.ToString(form.dtSetting.Rows[0]["GLN"]));
            Assert.Equal("0", Convert.ToString(form.dtSetting.Rows[0]["ShowShortList"]));
            Operator.Stop(form);
        }

        /// <summary>
        /// Digits arrive through ProcessCmdKey, and Backspace works both there and as a key down,
        /// while letters are ignored. Five Backspaces on four digits end at an empty task with no
        /// error.
        /// </summary>
        [Fact]
        public void GtinByKeys_DigitsAppendAndBackspaceTakesOff()
        {
            FormSearch form = Start();
            Type(form, "46070");
            Operator.Keyboard(form, Keys.Back);
            Operator.KeyDown(form, (int)Keys.A);
            Assert.Equal("4607", Label(form, "labelTask"));
            for (int i = 0; i < 5; i++)
                Operator.KeyDown(form, (int)Keys.Back);
            Assert.Equal("", Label(form, "labelTask"));
            Operator.Stop(form);
        }

        /// <summary>
        /// Holding key 239 scans the next line: the 13-digit GTIN fills the task, and releasing the
        /// key stops scanning. The second scan, 12345, leaves the task empty rather than keeping
        /// the earlier GTIN.
        /// </summary>
        [Fact]
        public void GtinByBarcode_ScanFillsAThirteenDigitCodeOnly()
        {
            FormSearch form = Start();
            Operator.KeyDown(form, 239);
            Assert.Equal(GTIN, Label(form, "labelTask"));
            Operator.KeyUp(form, 239);
            Assert.False(form.BreadBarcode);
            Assert.Equal(Color.Gray, Operator.Get<Panel>(form, "panelState").BackColor);
            Operator.KeyDown(form, 239);
            Assert.Equal("", Label(form, "labelTask"));
            Operator.KeyUp(form, 239);
            Operator.Stop(form);
        }

        /// <summary>
        /// Down moves the stored power from 27 to 28, shown as MIN, and a further Down stays at 28.
        /// Up, once as a key down and once through ProcessCmdKey, takes it to 26. That value is
        /// shown as 7%, stored in the settings and sent to the reader.
        /// </summary>
        [Fact]
        public void Power_StepsBetweenMaxAndMinAndReachesTheReader()
        {
            FormSearch form = Start(power: "27");
            Operator.Keyboard(form, Keys.Down);
            Assert.Equal("MIN", Label(form, "labelPWR"));
            Assert.Equal(28u, ClassAT_UHF.rfid.PowerLevel);
            Operator.KeyDown(form, (int)Keys.Down);
            Assert.Equal(28u, ClassAT_UHF.rfid.PowerLevel);
            Operator.KeyDown(form, (int)Keys.Up);
            Operator.Keyboard(form, Keys.Up);
            Assert.Equal("7%", Label(form, "labelPWR"));
            Assert.Equal("26", Convert.ToString(form.dtSetting.Rows[0]["Power"]));
            Assert.Equal(26u, ClassAT_UHF.rfid.PowerLevel);
            Operator.Stop(form);
        }

        /// <summary>
        /// With locking on, eight ticks encode the three known chips, and the short list shows one
        /// row. The 16-digit TID's serial is its last ten hex digits, 0x11B8021234. The long TID
        /// ending C1F0B20A51 gives 0x01F0B20A51, because only the low 38 bits are kept.
        /// </summary>
        [Fact]
        public void EncodeTags_WritesEachKnownChipOnceAndLocksIt()
        {
            FormSearch form = Start(lockTag: "1");
            Encode(form, 8);
            Assert.True(form.BreadTags);
            Assert.Equal(Color.Green, Operator.Get<Panel>(form, "panelState").BackColor);
            Assert.Equal("3", form.labelCount.Text);
            Assert.Equal(1, Operator.Get<DataGrid>(form, "ViewTable").VisibleRowCount);
            DataRow row = form.TaskCurrent.Select("TID = 'E2003411B8021234'")[0];
            long serial = 0x11B8021234L;
            // GTIN 4607012345678 splits into company prefix 460701234, item 567 and check digit 8.
            // Putting indicator 0 before the item gives 0567.
            Assert.Equal("1.460701234.0567." + serial, row["SGTIN"]);
            Assert.Equal(Sgtin96(460701234, 567, serial), row["EPC"]);
            Assert.Equal(Sgtin96(460701234, 567, 0x01F0B20A51L), form.TaskCurrent.Select("TID = 'E2801105200074C1F0B20A51'")[0]["EPC"]);

            string epc = new string('\0', 64);
            RFIDMASKPARAMS mask = new RFIDMASKPARAMS();
            mask.MaskPattern = "000000000000000000000004";
            mask.MemBank = MEM_BANK.RFID_EPC_BANK;
            mask.nOffSet = 8;
            // The fourth tag still answers to its old EPC. Reading 6 words from word 2 takes its
            // 96 bits.
            Assert.Equal(RFID_RESULT.RFID_RESULT_OK, ClassAT_UHF.rfid.ReadMemBank(true, MEM_BANK.RFID_EPC_BANK, 2, 6, false, null, ref mask, epc));
            mask.MaskPattern = (string)row["EPC"];
            // Writing to an encoded tag, found by its new EPC, must fail once the tag is locked.
            Assert.NotEqual(RFID_RESULT.RFID_RESULT_OK, ClassAT_UHF.rfid.WriteMemBank(true, MEM_BANK.RFID_EPC_BANK, 2, "000000000000000000000003", false, null, ref mask));

            Operator.KeyDown(form, 240);
            Assert.False(form.BreadTags);
            Assert.Equal(Color.Gray, Operator.Get<Panel>(form, "panelState").BackColor);

            // a write or a lock that throws after a good read (here the module is closed) is no success
            ClassAT_UHF uhf = Operator.Get<ClassAT_UHF>(form, "myAtidUHF");
            const string E4 = "000000000000000000000004";
            Assert.NotEqual("", uhf.GetTID(E4));
            ClassAT_UHF.rfid.Close();
            Assert.Equal("", uhf.WriteEPC((string)row["EPC"], E4));
            ClassAT_UHF.rfid.Open();
            Assert.NotEqual("", uhf.GetTID(E4));
            ClassAT_UHF.rfid.Close();
            Assert.Equal("", uhf.LockEPC(E4));
            Operator.Stop(form);
        }

        [Fact]
        public void EncodeTags_TriggerChecksGtinAndGlnAndMayStopOnRelease()
        {
            FormSearch form = Start(gln: "46000", onTrigger: "1");
            using (Answers answers = new Answers(DialogResult.OK))
            {
                // Key 240 with no GTIN gives the GTIN error. With the GTIN typed, key 210 runs the
                // same checks and gives the GLN error for the five-digit 46000.
                Operator.KeyDown(form, 240);
                Type(form, GTIN);
                Operator.KeyDown(form, 210);
                Assert.Equal(new[] { "Ошибка формата GTIN: ", "Ошибка формата GLN: 46000" }, answers.Texts);
            }
            Assert.False(form.BreadTags);
            form.dtSetting.Rows[0]["GLN"] = GLN;
            Operator.KeyDown(form, 240);
            Assert.True(form.BreadTags);
            // With OnTrigger on, releasing key 240 stops encoding.
            Operator.KeyUp(form, 240);
            Assert.False(form.BreadTags);
            Operator.Stop(form);
        }

        /// <summary>
        /// The saved file's name is taken from the last message box. The file is then loaded from
        /// My Documents/Results, under the root of the file system.
        /// </summary>
        static XmlDocument Save(FormSearch form, Answers answers)
        {
            Operator.Click(form, "SaveButton");
            string file = answers.Texts.Last().Replace("Данные сохранены в файл: ", "");
            XmlDocument result = new XmlDocument();
            result.Load(Path.Combine(Path.DirectorySeparatorChar + "My Documents", "Results", file));
            return result;
        }

        [Fact]
        public void Save_WritesTheResultFromTheChosenTemplate()
        {
            FormSearch form = Start();
            using (Answers answers = new Answers(DialogResult.OK))
            {
                Operator.Click(form, "SaveButton");
                Assert.Empty(answers.Texts);
                Encode(form, 4);
                Operator.KeyDown(form, 240);
                XmlDocument result = Save(form, answers);
                Assert.Equal(GLN, result.SelectSingleNode("//unify_common_signs/sender_gln").InnerText);
                Assert.StartsWith(DateTime.Now.ToString("yyyy-MM-dd"), result.SelectSingleNode("//unify_date").InnerText);
                Assert.Equal(GTIN, result.SelectSingleNode("//by_gtin/sign_gtin").InnerText);
                XmlNodeList sgtins = result.SelectNodes("//union/gs1_sgtin");
                Assert.Equal(3, sgtins.Count);
                DataRow row = form.TaskCurrent.Rows[0];
                XmlNode union = result.SelectSingleNode("//union[TID='" + row["TID"] + "']");
                // The SGTIN string is the node just before gs1_sgtin, which holds the EPC as
                // binary digits, while the EPC element holds it as hex.
                Assert.Equal(row["SGTIN"], union.SelectSingleNode("gs1_sgtin").PreviousSibling.Value);
                Assert.Equal(Binary((string)row["EPC"]), union.SelectSingleNode("gs1_sgtin").InnerText);
                Assert.Equal(row["EPC"], union.SelectSingleNode("EPC").InnerText);

                // With common mode off, the next save uses the template with unify_self_signs.
                form.dtSetting.Rows[0]["OutFileCommonMode"] = "0";
                Assert.NotNull(Save(form, answers).SelectSingleNode("//unify_self_signs/sender_gln"));
            }
            Operator.Stop(form);
        }

        [Fact]
        public void Clear_AsksThenEmptiesTheList()
        {
            FormSearch form = Start();
            Encode(form, 2);
            Operator.KeyDown(form, 240);
            using (Answers answers = new Answers(DialogResult.No))
            {
                // The first answer, No, leaves both tags. The second click, answered Yes, clears
                // the list, the result table, the count and the task.
                Operator.Click(form, "ClearTableButon");
                Assert.Equal("2", form.labelCount.Text);
                answers.Answer = DialogResult.Yes;
                Operator.Click(form, "ClearTableButon");
                Assert.Equal(new[] { "Очистить список КиЗ?", "Очистить список КиЗ?" }, answers.Texts);
            }
            Assert.Equal(0, form.TaskCurrent.Rows.Count);
            Assert.Equal(0, form.dtResult.Rows.Count);
            Assert.Equal("0", form.labelCount.Text);
            Assert.Equal("", Label(form, "labelTask"));
            Operator.Stop(form);
        }

        [Fact]
        public void Exit_SavesWhenToldAndStopsTheReader()
        {
            FormSearch form = Start();
            Encode(form, 2);
            Operator.KeyDown(form, 240);
            // One second is taken off the start, so a file stamped by a coarser clock still counts
            // as new.
            DateTime started = DateTime.Now.AddSeconds(-1);
            using (Answers answers = new Answers(DialogResult.Yes))
            {
                Operator.Click(form, "buttonExit");
                Assert.Equal(new[] { "Вы хотите сохранить данные перед закрытием программы?" }, answers.Texts);
            }
            // DoEvents processes pending messages before the form and the reader are checked. The
            // Yes answer must have saved a results file on the way out.
            Application.DoEvents();
            Assert.True(form.IsDisposed);
            Assert.Null(ClassAT_UHF.rfid);
            Assert.Contains(Directory.GetFiles(Path.Combine(Path.DirectorySeparatorChar + "My Documents", "Results")), f => File.GetLastWriteTime(f) >= started);
        }

        [Fact]
        public void Rules_GtinChecksAndSgtinPartitions()
        {
            FormSearch form = Start();
            Assert.True(form.CheckGTIN(GTIN));
            Assert.False(form.CheckGTIN("460701234567"));
            Assert.False(form.CheckGTIN("460701234567X"));
            Assert.Equal("4607012340567", form.FormGTINByIndicatorDigit(GTIN));
            Assert.Equal(3, form.TranslateCompanyIndicator(9, 4));
            Assert.Equal(6, form.TranslateCompanyIndicator(6, 7));
            Assert.Equal(0, form.TranslateCompanyIndicator(5, 8));
            Assert.Equal(0, form.TranslateCompanyIndicator(9, 3));
            // A partition gives the bit widths of company prefix and item, and both shown
            // partitions sum to 44. Partition 7 has no split and gives zeros.
            Assert.Equal(new[] { 30, 14 }, form.TranslatePartition(3));
            Assert.Equal(new[] { 20, 24 }, form.TranslatePartition(6));
            Assert.Equal(new[] { 0, 0 }, form.TranslatePartition(7));
            // 274877906943 is 2^38 − 1, the largest 38-bit serial, so the serial field is exactly
            // full.
            Assert.Equal(Binary(Sgtin96(460701234, 567, 274877906943)), form.SGTINtoBINARY("1.460701234.0567.274877906943"));
            Operator.Stop(form);
        }

        [Fact]
        public void Rules_ChipSerialsTheShortTidFallbackAndTheTidOfAGivenEpc()
        {
            FormSearch form = Start();
            ClassAT_UHF uhf = Operator.Get<ClassAT_UHF>(form, "myAtidUHF");
            Assert.Equal("", uhf.ccChipDictionary.EPCbyTIDChip("E2C011A20000000000A0B0C0"));
            // Only the first 8 hex digits are looked up, so a changed middle still matches.
            // 0xC1F0B20A51 keeps its low 38 bits, 0x01F0B20A51, which is 8333167185.
            Assert.Equal("8333167185", uhf.ccChipDictionary.EPCbyTIDChip("E28011052000FFC1F0B20A51"));
            Assert.NotEqual(uhf.ccChipDictionary.EPCbyTIDChip("E28011052000FFC1F0B20A52"), uhf.ccChipDictionary.EPCbyTIDChip("E28011052000FFC1F0B20A51"));
            Assert.Equal("E2003411B8021234", uhf.GetTID("000000000000000000000003"));
            Assert.Equal("E28068102000000A1B2C3D4E", uhf.GetTID("000000000000000000000002"));
            uhf.GetEPC("000000000000000000000002");
            Assert.Equal("E28068102000000A1B2C3D4E", form.dtReadData.Select("EPC = '000000000000000000000002'")[0]["TID"]);
            Operator.Stop(form);

            // A 16-digit TID with the prefix E2C011A2 gives an empty TID from GetTID, unlike the
            // known chip's 16-digit TID above, which comes back whole.
            Operator.Field("000000000000000000000009 E2C011A2B8021234");
            form = Operator.Start();
            Assert.Equal("", Operator.Get<ClassAT_UHF>(form, "myAtidUHF").GetTID("000000000000000000000009"));
            Operator.Stop(form);
        }
    }
}
