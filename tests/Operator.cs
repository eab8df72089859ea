/*
 * Acts on the program the way its operator and devices would, for the tests. Operator writes the
 * tag field file, the barcode scans file and the settings XML, then opens and closes the main
 * form. It also raises key, keyboard and click handlers through reflection. Answers runs on a
 * Windows Forms timer while a test's call is blocked inside a modal dialog. On each tick it
 * answers one message box, or else runs one queued step on another modal form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using MILENO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // What the operator and the devices do to the program: field and scans files, settings, keys, clicks, answers.
    static class Operator
    {
        /// <summary>
        /// The program's output folder. Settings writes DatasetFormat/Settings.xml under it and
        /// replaces the whole file on each call.
        /// </summary>
        public static string Dir = Path.GetDirectoryName(typeof(FormSearch).Assembly.Location);

        /// <summary>
        /// Writes one tag per line, each an EPC, a space and a TID, to a new temporary file, and
        /// points RFID_FIELD at that file.
        /// </summary>
        public static void Field(params string[] tags)
        {
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, tags);
            Environment.SetEnvironmentVariable("RFID_FIELD", path);
        }

        public static void Scans(params string[] codes)
        {
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, codes);
            Environment.SetEnvironmentVariable("BARCODE_SCANS", path);
        }

        public static void Settings(string gln, string shortList = "1", string commonMode = "1", string lockTag = "0", string onTrigger = "0", string power = "0")
        {
            File.WriteAllText(Path.Combine(Dir, "DatasetFormat", "Settings.xml"),
                "<DocumentElement><Settings><Power>" + power + "</Power><GLN>" + gln + "</GLN><ShowShortList>" + shortList +
                "</ShowShortList><OutFileCommonMode>" + commonMode + "</OutFileCommonMode><LockTag>" + lockTag +
                "</LockTag><OnTrigger>" + onTrigger + "</OnTrigger></Settings></DocumentElement>");
        }

        // as Program.Main and FormSplash's timer start it
        public static FormSearch Start()
        {
            Program.formSearch = new FormSearch();
            Program.formSearch.Show();
            return Program.formSearch;
        }

        public static void Stop(FormSearch form)
        {
            form.Dispose();
            new ClassAT_UHF().CloseReader();
        }

        public static T Get<T>(object owner, string name)
        {
            // Finds a public or non-public instance field by name. A missing name gives null from
            // GetField and so a NullReferenceException, and a wrong T gives an
            // InvalidCastException.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(owner);
        }

        public static void KeyDown(Control form, int key)
        {
            // Calls the protected OnKeyDown directly, so device key codes such as 239 and 240 can
            // be sent as plain numbers, with no real keyboard or focus.
            Raise(form, "OnKeyDown", new KeyEventArgs((Keys)key));
        }

        // the way the keyboard's arrows, digits and Backspace come, before the list takes them
        public static void Keyboard(Form form, Keys key)
        {
            Message msg = new Message();
            // MakeByRefType selects the ProcessCmdKey overload that takes ref Message. Only the
            // key is set; the Message is left blank.
            typeof(Form).GetMethod("ProcessCmdKey", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Message).MakeByRefType(), typeof(Keys) }, null)
                .Invoke(form, new object[] { msg, key });
        }

        public static void KeyUp(Control form, int key)
        {
            Raise(form, "OnKeyUp", new KeyEventArgs((Keys)key));
        }

        public static void Click(object owner, string control)
        {
            Raise(Get<Control>(owner, control), "OnClick", EventArgs.Empty);
        }

        static void Raise(Control control, string method, EventArgs e)
        {
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
        }
    }

    // Answers each message box a job raises (keeping its text) and runs steps on another modal form.
    class Answers : IDisposable
    {
        public List<string> Texts = new List<string>();
        public DialogResult Answer;
        public Queue<Action<Form>> Steps = new Queue<Action<Form>>();
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread, so it keeps ticking inside the modal loop
        /// of a dialog opened by the test's own call.
        /// </summary>
        Timer timer = new Timer();

        public Answers(DialogResult answer)
        {
            Answer = answer;
            timer.Interval = 50;
            timer.Tick += Tick;
            timer.Start();
        }

        void Tick(object sender, EventArgs e)
        {
            // OpenForms is copied first because answering a box can close it while the loop is
            // running.
            foreach (Form form in new ArrayList(Application.OpenForms))
            {
                if (form.GetType().Name == "MessageBoxForm")
                {
                    Texts.Add(Operator.Get<string>(form, "msgbox_text"));
                    form.DialogResult = Answer;
                    // Handles one form per tick, and message boxes come before steps, so a box
                    // raised by a step is answered on a later tick.
                    return;
                }
            }
            foreach (Form form in new ArrayList(Application.OpenForms))
            {
                if (form.Modal && Steps.Count > 0)
                {
                    Action<Form> step = Steps.Dequeue();
                    // BeginInvoke runs the step after this tick returns, so the step may itself
                    // open a message box without blocking the timer.
                    form.BeginInvoke((MethodInvoker)delegate { step(form); });
                    return;
                }
            }
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
