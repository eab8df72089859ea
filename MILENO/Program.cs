/*
 * Holds the application entry point and the shared pieces around it. Main builds the FormSearch,
 * then runs FormSplash, whose timer shows that search form after three seconds. ProcessNewTag
 * forwards each tag read by ClassAT_UHF to the search form. ClassAtidSettings is a single shared
 * settings object that can also append messages to a log file. Resources gives typed access to
 * embedded icons and a string.
 */
using System;
using System.Windows.Forms;
using System . Data . OleDb;
using System . Data;
using System.Text;
using System . Xml;
using System . Xml . XPath;
using System . IO;
using System . Xml . Serialization;
using System.Threading;
using NRfidApi;
namespace MILENO
{
    /// <summary>
    /// Reader settings shared through Instance; the protected constructor leaves the nested
    /// creator's static field as the only instance created here.
    /// </summary>
    public class ClassAtidSettings
    {

        public string serial = "";
        public string _filter = "";
        public int _power;
        public short _session;
        public bool logActive = false;
        /// <summary>
        /// Four flags, all true by default.
        /// </summary>
        public bool[] _freq = { true, true, true, true };
        public bool useAT570UHF;

        protected ClassAtidSettings() { }
        public static ClassAtidSettings Instance
        {
            get { return SingletonCreator.Instance; }
        }
        sealed class SingletonCreator
        {
            public static ClassAtidSettings Instance
            {
                get { return instance; }
            }

            static readonly ClassAtidSettings instance = new ClassAtidSettings();
        }
        /// <summary>
        /// Appends message only when logging is on and the message is not "". The file is opened
        /// outside the try, so a failure to open it propagates to the caller.
        /// </summary>
        public void WriteToLog(string message)
        {
            if (logActive && message != "")
            {
                StreamWriter log = new StreamWriter(@"\RST-MOBSERV-RW.txt", true);
                try
                {
                    log.WriteLine(message);
                }
                catch { }
                log.Close();
            }
        }

    }


    /// <summary>
    /// Carries one tag's identifiers; GetTagData fills szEPC and szTID.
    /// </summary>
    class TagData
    {
        public string szEPC;
        public string szTID;
        public string szSGTIN;

    }

    /// <summary>
    /// Splash screen that hides the task bar on load and shows the search form when its timer
    /// fires.
    /// </summary>
    public class FormSplash : System.Windows.Forms.Form
    {
        [System.Runtime.InteropServices.DllImport("CoreDll")]
        public static extern IntPtr FindWindow(string strClassName, string strWindowName);
        [System.Runtime.InteropServices.DllImport("CoreDll")]
        public static extern bool ShowWindow(IntPtr handleWnd, int numericCmdShow);

        [System.Runtime.InteropServices.DllImport("Device-Id.dll")]
        public static extern bool GetKeyValid();

        /// <summary>
        /// Holds the task bar handle found in FormSplash_Load.
        /// </summary>
        public static IntPtr TaskPanelPtr;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.Label labelHint;
        private System.Windows.Forms.Timer timerSplashDelay;
        private System.Windows.Forms.Label labelLoad;
        private System.Windows.Forms.Label labelSerial;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelName = new System.Windows.Forms.Label();
            this.labelHint = new System.Windows.Forms.Label();
            this.timerSplashDelay = new System.Windows.Forms.Timer();
            this.labelLoad = new System.Windows.Forms.Label();
            this.labelSerial = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelName
            // 
            this.labelName.BackColor = System.Drawing.Color.White;
            this.labelName.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
            this.labelName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(49)))), ((int)(((byte)(67)))));
            this.labelName.Location = new System.Drawing.Point(3, 131);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(232, 23);
            this.labelName.Text = "<НАЗВАНИЕ>";
            this.labelName.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelHint
            // 
            this.labelHint.BackColor = System.Drawing.Color.White;
            this.labelHint.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Italic);
            this.labelHint.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(49)))), ((int)(((byte)(67)))));
            this.labelHint.Location = new System.Drawing.Point(3, 154);
            this.labelHint.Name = "labelHint";
            this.labelHint.Size = new System.Drawing.Size(232, 18);
            this.labelHint.Text = "Краткое описание";
            this.labelHint.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // timerSplashDelay
            // 
            this.timerSplashDelay.Enabled = true;
            this.timerSplashDelay.Interval = 3000;
            this.timerSplashDelay.Tick += new System.EventHandler(this.timerSplashDelay_Tick);
            // 
            // labelLoad
            // 
            this.labelLoad.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(49)))), ((int)(((byte)(67)))));
            this.labelLoad.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Italic);
            this.labelLoad.ForeColor = System.Drawing.Color.White;
            this.labelLoad.Location = new System.Drawing.Point(0, 290);
            this.labelLoad.Name = "labelLoad";
            this.labelLoad.Size = new System.Drawing.Size(240, 14);
            this.labelLoad.Text = "Загрузка...";
            this.labelLoad.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelSerial
            // 
            this.labelSerial.BackColor = System.Drawing.Color.White;
            this.labelSerial.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Italic);
            this.labelSerial.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(49)))), ((int)(((byte)(67)))));
            this.labelSerial.Location = new System.Drawing.Point(3, 172);
            this.labelSerial.Name = "labelSerial";
            this.labelSerial.Size = new System.Drawing.Size(232, 13);
            this.labelSerial.Text = "Считыватель №: ";
            this.labelSerial.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // FormSplash
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(240, 305);
            this.ControlBox = false;
            this.Controls.Add(this.labelSerial);
            this.Controls.Add(this.labelLoad);
            this.Controls.Add(this.labelHint);
            this.Controls.Add(this.labelName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSplash";
            this.Text = "SOLRETOR-Inventory";
            this.Load += new System.EventHandler(this.FormSplash_Load);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The serial is read from settings here, so it must be set before the splash is created.
        /// </summary>
        public FormSplash()
        {
            InitializeComponent();
            labelSerial.Text = "Считыватель №: " + ClassAtidSettings.Instance.serial;
            labelName.Text = "SOLRETOR-Mobindkiz";
            labelHint.Text = "АРМ индивидуализации";
        }

        private string GetSerial()
        {
            // Always returns "", because it returns the text of a new, empty StringBuilder.
            string szGetSerialPort = string.Empty;
            StringBuilder szBU = new StringBuilder(20);
            szGetSerialPort = szBU.ToString();
            return szGetSerialPort;
        }

        private void timerSplashDelay_Tick(object sender, EventArgs e)
        {
            // The timer is disabled first so the search form is shown only once. The splash stays
            // the Application.Run form, so closing it ends the message loop.
            timerSplashDelay.Enabled = false;
            Program.formSearch.Show();
        }

        private void FormSplash_Load(object sender, EventArgs e)
        {
            TaskPanelPtr = FindWindow("HHTaskBar", null);
            // Command 0 is SW_HIDE, which hides the task bar window.
            ShowWindow(TaskPanelPtr, 0);

        }


    } /* class FormSplash */
}

namespace MILENO.Properties {
    using System;


    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "10.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The ResourceManager is created on first use and then reused.
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MILENO.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                // A null culture means lookups use the current UI culture.
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static System.Drawing.Icon Icon1 {
            get {
                object obj = ResourceManager.GetObject("Icon1", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static string Power {
            get {
                return ResourceManager.GetString("Power", resourceCulture);
            }
        }

        internal static System.Drawing.Icon rfid_emblem_SOG_icon {
            get {
                object obj = ResourceManager.GetObject("rfid_emblem_SOG_icon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Icon rfid_emblem_SU3_icon {
            get {
                object obj = ResourceManager.GetObject("rfid_emblem_SU3_icon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Icon rfid_emblem_SU3_icon1 {
            get {
                object obj = ResourceManager.GetObject("rfid_emblem_SU3_icon1", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
    }
}

namespace MILENO
{
    public static class Program
    {
        public static FormSearch formSearch;

        [STAThread]
        public static void Main()
        {
            // The search form is built before the splash, and the splash runs only if that form
            // was not disposed during construction.
            formSearch = new FormSearch();
            if (!formSearch.IsDisposed)
                Application.Run(new FormSplash());
        }

        /// <summary>
        /// Relies on Main having created formSearch; ClassAT_UHF calls this for each tag it reads.
        /// </summary>
        public static void ProcessNewTag(string epc, string tid)
        {
            formSearch.ProcessTag(epc, tid);
        }
    }
}
