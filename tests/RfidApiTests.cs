/*
 * Runs each test against NRfidApi.RfidApi over a tag field described in a temporary file. With
 * writes the field lines to that file, points RFID_FIELD at it, then powers on, opens and resets
 * the reader, runs the body, and tears everything down afterwards. Helpers build the request data:
 * EPC masks, select masks over raw bytes, and NUL-filled text buffers. Text turns a job's buffer,
 * or its failure code, into one comparable string. Collect installs a callback that gathers
 * asynchronous results into a list. The tests cover lifecycle, inventory, memory reads and writes,
 * locks and kill, settings and their ranges, and the message window that delivers callbacks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.WindowsCE.Forms;
using NRfidApi;
using Xunit;
using static NRfidApi.MEM_BANK;
using static NRfidApi.RFID_CALLBACK_TYPE;
using static NRfidApi.RFID_READ_TYPE;
using static NRfidApi.RFID_RESULT;

namespace Tests
{
    // NRfidApi.RfidApi on the stand-in module: its jobs, then its own rules.
    public unsafe class RfidApiTests
    {
        /// <summary>
        /// Refused is the code the lock test expects from every write or read that a lock forbids.
        /// </summary>
        const RFID_RESULT OK = RFID_RESULT_OK, Refused = RFID_RESULT_TAG_ACCESS_ERROR;
        /// <summary>
        /// Each EPC is 24 hex digits, or 96 bits, which matches the 96-bit select masks; T3 has
        /// only 16 digits while T1 and T2 have 24.
        /// </summary>
        const string E1 = "300000000000000000000001", E2 = "300000000000000000000002", E3 = "300000000000000000000003";
        const string T1 = "E2801105200074C1F0B20A51", T2 = "E28068102000000A1B2C3D4E", T3 = "E2003411B8021234";
        /// <summary>
        /// Each line is one tag: its EPC, a space, then its TID; the lock test appends a third
        /// field with user memory, which it later reads back word by word.
        /// </summary>
        static readonly string[] Field = { E1 + " " + T1, E2 + " " + T2, E3 + " " + T3 };

        // The reader opened on a field of its own, from the module's default settings; closed whatever happens.
        static void With(string[] field, Action<RfidApi> test)
        {
            // Each call writes its own temporary file and sets RFID_FIELD before the RfidApi is
            // created, so writes, kills and locks made by one test start from a fresh field file
            // in the next.
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, field);
            Environment.SetEnvironmentVariable("RFID_FIELD", path);
            RfidApi rfid = new RfidApi();
            try
            {
                Assert.Equal(OK, rfid.PowerOn());
                Assert.Equal(OK, rfid.Open());
                Assert.Equal(OK, rfid.SetDefault());
                test(rfid);
            }
            finally
            {
                // Teardown results are ignored, so this also runs when the test has already closed
                // the reader, as Life_OpenRunStopClose does; SetDefault comes first, while the
                // reader may still be open.
                rfid.SetDefault();
                rfid.Close();
                rfid.PowerOff();
                File.Delete(path);
            }
        }

        /// <summary>
        /// 512 NUL characters form the output buffer a job writes into; Cut keeps the text before
        /// the first NUL, and throws if no NUL remains, since IndexOf then returns -1.
        /// </summary>
        static string Buffer() { return new string('\0', 512); }
        static string Cut(string s) { return s.Substring(0, s.IndexOf('\0')); }

        // MaskPattern on the EPC: nOffSet in hex digits, 8 = after CRC and PC.
        static RFIDMASKPARAMS Mask(string epc) { return new RFIDMASKPARAMS { MaskPattern = epc, MemBank = RFID_EPC_BANK, nOffSet = 8 }; }

        /// <summary>
        /// Two hex digits make one byte, so a 24-digit EPC gives 12 bytes; a trailing odd digit is
        /// dropped.
        /// </summary>
        static byte[] Bytes(string hex) { return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(2 * i, 2), 16)).ToArray(); }

        // A select mask on the whole EPC (it starts at bit 32 of the EPC bank).
        static RFIDSELMASKPARAMS_EX Select(byte* epc, MEM_BANK bank = RFID_EPC_BANK)
        {
            // 96 bits cover the 12 bytes made by Bytes; pointer 32 skips the 16-bit CRC and the
            // 16-bit PC, the same spot Mask reaches with 8 hex digits.
            return new RFIDSELMASKPARAMS_EX { MaskData = epc, MaskBitLength = 96, MaskBitPointer = 32, MaskMembank = bank };
        }

        // The text a job puts in its buffer, or the job's result when it fails.
        static string Text(Func<string, RFID_RESULT> job)
        {
            // On success the result is the buffer cut at its first NUL, otherwise the enum name,
            // for example "RFID_RESULT_NO_TAG_RESPONSE", so one Assert.Equal checks either
            // outcome.
            string buf = Buffer();
            RFID_RESULT r = job(buf);
            return r == OK ? Cut(buf) : r.ToString();
        }

        static string ReadEpc(RfidApi rfid, string epc)
        {
            // A synchronous single read that selects one tag by its EPC, returning that EPC or the
            // failure name.
            RFIDMASKPARAMS m = Mask(epc);
            return Text(b => rfid.ReadEpc(true, SINGLE_READ, ref m, b));
        }

        // Collects the text of each async result handed to the callback.
        static List<string> Collect(RfidApi rfid)
        {
            List<string> texts = new List<string>();
            // Each result is fetched by GetResult with the callback's type, wParam and lParam, and
            // stored as "CallbackType text"; the tests read the list straight after the
            // asynchronous call returns.
            rfid.SetCallback(delegate (RFIDCALLBACKDATA d)
            {
                string text = Buffer();
                Assert.Equal(OK, rfid.GetResult(text, d.CallbackType, d.wParam, d.lParam));
                texts.Add(d.CallbackType + " " + Cut(text));
            });
            return texts;
        }

        [Fact]
        public void Life_OpenRunStopClose() => With(Field, rfid =>
        {
            Assert.True(rfid.IsOpen());
            Assert.False(rfid.IsRunning());
            // A continuous asynchronous read leaves the reader running until Stop.
            Assert.Equal(OK, rfid.ReadEpc(false, CONTINUOUS_READ, Buffer()));
            Assert.True(rfid.IsRunning());
            Assert.Equal(OK, rfid.Stop());
            Assert.False(rfid.IsRunning());
            rfid.Close();
            Assert.False(rfid.IsOpen());
            // Once closed, a job returns RFID_COMMUNICATION_ERROR_UNINIT instead of reading.
            Assert.Equal(RFID_COMMUNICATION_ERROR_UNINIT, rfid.ReadEpc(true, SINGLE_READ, Buffer()));
        });

        [Fact]
        public void Inventory_SyncAsyncAndSelectMasks() => With(Field, rfid =>
        {
            // With no mask, a synchronous single read yields the field's first tag, E1.
            Assert.Equal(E1, Text(b => rfid.ReadEpc(true, SINGLE_READ, b)));
            List<string> texts = Collect(rfid);
            Assert.Equal(OK, rfid.ReadEpc(false, SINGLE_READ, Buffer()));
            string tag = RESULT_ADD_TAG_RESPONSE + " ";
            // The asynchronous single read reports one ADD_TAG_RESPONSE per tag, in field-file
            // order.
            Assert.Equal(new[] { tag + E1, tag + E2, tag + E3 }, texts);
            fixed (byte* e3 = Bytes(E3))
            {
                RFIDSELMASKPARAMS_EX[] masks = { Select(e3) };
                Assert.Equal(E3, Text(b => rfid.ReadEpcEx(true, SINGLE_READ, masks, 1, b)));
            }
        });

        [Fact]
        public void ReadMemBank_TidOfTheMaskedTag() => With(Field, rfid =>
        {
            RFIDMASKPARAMS m = Mask(E2);
            // TID bank from word 0 for 6 words is 24 hex digits, all of T2; the mask picks E2's
            // tag instead of the first one.
            Assert.Equal(T2, Text(b => rfid.ReadMemBank(true, RFID_TID_BANK, 0, 6, false, null, ref m, b)));
            fixed (byte* e3 = Bytes(E3))
            {
                RFIDMASKPARAMS_EX ex = new RFIDMASKPARAMS_EX { MaskData = e3, MaskBitLength = 96, MaskBitPointer = 32, MaskMembank = RFID_EPC_BANK };
                // Word offset 2 and count 2 on T3 cover hex digits 8 to 15, hence Substring(8, 8).
                Assert.Equal(T3.Substring(8, 8), Text(b => rfid.ReadMemBankEx(true, RFID_TID_BANK, 2, 2, false, null, ref ex, b)));
            }
        });

        [Fact]
        public void WriteMemBank_NewEpcOfTheMaskedTagReadsBack() => With(Field, rfid =>
        {
            const string written = "ABCD00000000000000000002";
            RFIDMASKPARAMS m = Mask(E2);
            // Word 2 of the EPC bank is where the EPC starts, after CRC and PC, so this replaces
            // E2's EPC with written.
            Assert.Equal(OK, rfid.WriteMemBank(true, RFID_EPC_BANK, 2, written, false, null, ref m));
            Assert.Equal(written, ReadEpc(rfid, written));
            // The old EPC now selects nothing, while the TID found through the new EPC is still
            // T2, so the same tag was rewritten.
            Assert.Equal("RFID_RESULT_NO_TAG_RESPONSE", ReadEpc(rfid, E2));
            m = Mask(written);
            Assert.Equal(T2, Text(b => rfid.ReadMemBank(true, RFID_TID_BANK, 0, 6, false, null, ref m, b)));
        });

        [Fact]
        public void Locks_RefuseWhatTheyLock() => With(new[] { Field[0] + " 00010002000300040005000600070008", Field[1] }, rfid =>
        {
            RFIDMASKPARAMS m = Mask(E1);
            // writeUser writes the single word "ABCD" at the given word offset of E1's user
            // memory.
            Func<uint, RFID_RESULT> writeUser = word => rfid.WriteMemBank(true, RFID_USER_BANK, word, "ABCD", false, null, ref m);
            LOCKUNLOCKFIELD user = new LOCKUNLOCKFIELD { LockField = LOCK_FIELD.RFID_USER_PWD_WR_LOCK, State = LOCK_STATE.RFID_LOCK_STATE };
            Assert.Equal(OK, rfid.LockField(true, ref user, false, null, ref m));
            Assert.Equal(Refused, writeUser(0));
            Assert.Equal(OK, rfid.UnLockField(true, ref user, false, null, ref m));
            Assert.Equal(OK, writeUser(0));

            // After a permalock on the EPC field, rewriting E1's EPC is refused.
            Assert.Equal(OK, rfid.Permalock(true, PERMALOCK_FIELD.RFID_EPC, true, false, null, ref m));
            Assert.Equal(Refused, rfid.WriteMemBank(true, RFID_EPC_BANK, 2, E3, false, null, ref m));

            // With this block mask, the test expects a write to user word 1 to be refused and a
            // write to word 2 to succeed.
            Assert.Equal(OK, rfid.BlockPermalock(true, 1, RFID_USER_BANK, 0, 0x4000, false, null, ref m));
            Assert.Equal(Refused, writeUser(1));
            Assert.Equal(OK, writeUser(2));

            // After this read lock, user words 0 to 3 are refused while words 4 to 7 still read
            // back as given in the field line.
            Assert.Equal(OK, rfid.AlienBlockReadLock(true, RFID_USER_BANK, 0x01, false, null, ref m));
            Assert.Equal(Refused.ToString(), Text(b => rfid.ReadMemBank(true, RFID_USER_BANK, 0, 4, false, null, ref m, b)));
            Assert.Equal("0005000600070008", Text(b => rfid.ReadMemBank(true, RFID_USER_BANK, 4, 4, false, null, ref m, b)));
        });

        [Fact]
        public void KillTag_WithItsPasswordThenItNoLongerAnswers() => With(new[] { Field[0], Field[1] }, rfid =>
        {
            RFIDMASKPARAMS m = Mask(E1);
            // In EPC Gen2 the kill password is held in words 0 and 1 of the reserved bank, and
            // "12345678" fills both words.
            Assert.Equal(OK, rfid.WriteMemBank(true, RFID_RESERVED_BANK, 0, "12345678", false, null, ref m));
            // A wrong password returns RFID_INCORRECT_ACCESSPSW and leaves the tag answering.
            Assert.Equal(RFID_INCORRECT_ACCESSPSW, rfid.KillTag(true, "00000000", false, ref m));
            Assert.Equal(E1, ReadEpc(rfid, E1));
            Assert.Equal(OK, rfid.KillTag(true, "12345678", false, ref m));
            Assert.Equal("RFID_RESULT_NO_TAG_RESPONSE", ReadEpc(rfid, E1));
            List<string> texts = Collect(rfid);
            // Only E2 remains to answer in this two-tag field once E1 is killed.
            Assert.Equal(OK, rfid.ReadEpc(false, SINGLE_READ, Buffer()));
            Assert.Equal(new[] { RESULT_ADD_TAG_RESPONSE + " " + E2 }, texts);
        });

        [Fact]
        public void Settings_ReadBackAsSetUntilSetDefault() => With(Field, rfid =>
        {
            rfid.PowerLevel = 17;
            rfid.QValue = 9;
            rfid.OperationTime = 2000;
            rfid.Session = SESSION_TYPE.SESSION_1;
            rfid.InventoryTarget = SESSION_TARGET.SESSION_TARGET_BA;
            // Fix mode is set before LBTTime, LBTChannelState and ChannelState; under the plain
            // defaults, the setters test sees LBTTime rejected with "Not Supported".
            Assert.True(rfid.SetEuroMode(RfidApi.EURO_MODE_FIX));
            rfid.LBTTime = 1234;
            rfid.LBTChannelState = 0xF0F0;
            rfid.ChannelState = 0x0707;
            rfid.Selects = 200;
            rfid.EnableTagFocus = true;
            Assert.Equal(OK, rfid.SetAirDura(new AIRDURAPARAMS { bEnable = 1, nTotal = 500 }));
            Assert.Equal(OK, rfid.CWEanble(true));
            Assert.Equal(OK, rfid.EnableExtendedInformation(true));
            Assert.Equal(OK, rfid.EnableExtendedInformationEx((EXTENDED_INFORMATION)1, true));
            // The boxed values must match exactly, so expected uint values carry the u suffix,
            // while Selects compares as int.
            Assert.Equal(new object[] { 17u, 9u, 2000u, SESSION_TYPE.SESSION_1, SESSION_TARGET.SESSION_TARGET_BA, 1234u, 0xF0F0u, 0x0707u, 200, true },
                new object[] { rfid.PowerLevel, rfid.QValue, rfid.OperationTime, rfid.Session, rfid.InventoryTarget, rfid.LBTTime,
                               rfid.LBTChannelState, rfid.ChannelState, rfid.Selects, rfid.EnableTagFocus });
            Assert.Equal(OK, rfid.SetDefault());
            // After SetDefault: power 30, Q 4, session 0, tag focus off.
            Assert.Equal(new object[] { 30u, 4u, SESSION_TYPE.SESSION_0, false },
                new object[] { rfid.PowerLevel, rfid.QValue, rfid.Session, rfid.EnableTagFocus });
        });

        [Fact]
        public void Information_PowerBandAccessedEpcAndRegisters() => With(Field, rfid =>
        {
            // The default maximum power of 30 matches the PowerLevel range "0 ~ 30".
            Assert.Equal(30u, rfid.MaxPwr);
            Assert.Equal(HOPPING_MODE.EUROPE_BAND, rfid.HoppingMode);
            RFIDMASKPARAMS m = Mask(E2);
            Assert.Equal(OK, rfid.ReadMemBank(true, RFID_TID_BANK, 0, 2, false, null, ref m, Buffer()));
            // GetAccessedEPC reports the EPC of the tag reached by the previous masked read.
            Assert.Equal(E2, Text(rfid.GetAccessedEPC));
            uint value = 0;
            Assert.True(rfid.SetR2000Reg(1, 0x0B60, 0xCAFE));
            // A register value written through SetR2000Reg reads back unchanged.
            Assert.True(rfid.GetR2000Reg(1, 0x0B60, ref value));
            Assert.Equal(0xCAFEu, value);
        });

        // SetSelectMask: no masks -> any tag; a mask of unknown bank ends the list; a count beyond or short of the array is no harm.
        [Fact]
        public void SelectMasks_NullUnknownBankEndsListCountBeyondOrShortOfArray() => With(Field, rfid =>
        {
            Assert.Equal(E1, Text(b => rfid.ReadEpcEx(true, SINGLE_READ, null, 0, b)));
            fixed (byte* e2 = Bytes(E2), e3 = Bytes(E3))
            {
                // masks holds E3 first, then a mask with unknown bank 7, then E2; one holds a
                // single E2 mask.
                RFIDSELMASKPARAMS_EX[] masks = { Select(e3), Select(e2, (MEM_BANK)7), Select(e2) }, one = { Select(e2) };
                // With a count of 3, the unknown bank stops the list before the trailing E2 mask,
                // and E3 answers.
                Assert.Equal(E3, Text(b => rfid.ReadEpcEx(true, SINGLE_READ, masks, 3, b)));
                // A count of 0 with a non-null array still yields E3, not the unmasked first tag
                // E1.
                Assert.Equal(E3, Text(b => rfid.ReadEpcEx(true, SINGLE_READ, masks, 0, b)));
                // A count of 5 on a one-mask array reads E2.
                Assert.Equal(E2, Text(b => rfid.ReadEpcEx(true, SINGLE_READ, one, 5, b)));
            }
        });

        [Fact]
        public void ModuleType_Code5IsI2000() => With(Field, rfid => Assert.Equal(RfidApi.MODULE_TYPE_I2000, rfid.ModuleType));

        [Fact]
        public void OemIdAndVersions_CutAtNul_EmptyWhenClosed() => With(Field, rfid =>
        {
            Assert.Equal(new[] { "ATID-STANDIN", "STANDIN 1.0.0", "EPC Class1 Gen2 V1.2.0" },
                new[] { rfid.OemID, rfid.FirmwareVersion, rfid.ProtocolVersion });
            rfid.Close();
            // Once the reader is closed, each of the three string properties returns empty.
            Assert.Equal(new[] { "", "", "" }, new[] { rfid.OemID, rfid.FirmwareVersion, rfid.ProtocolVersion });
        });

        // AirDuty's clamp (10 ~ 100) is not tested: there is no getter to observe it.
        [Fact]
        public void LbtTime_ClampedTo4000() => With(Field, rfid =>
        {
            Assert.True(rfid.SetEuroMode(RfidApi.EURO_MODE_HOP));
            // In hop mode, 5000 exceeds the range and reads back as 4000.
            rfid.LBTTime = 5000;
            Assert.Equal(4000u, rfid.LBTTime);
        });

        [Fact]
        public void Setters_ThrowTheWrapperMessages() => With(Field, rfid =>
        {
            // Each rejected set throws a plain Exception carrying the wrapper's message; the check
            // below shows every rejected set left its default value in place.
            Assert.Equal("Q Value: 0 ~ 15", Assert.Throws<Exception>(() => { rfid.QValue = 16; }).Message);
            Assert.Equal("PowerLevel: 0 ~ 30", Assert.Throws<Exception>(() => { rfid.PowerLevel = 31; }).Message);
            Assert.Equal("Selects: 0 ~ 255", Assert.Throws<Exception>(() => { rfid.Selects = 256; }).Message);
            Assert.Equal("Not Supported", Assert.Throws<Exception>(() => { rfid.LBTTime = 100; }).Message);
            Assert.Equal("Command Error", Assert.Throws<Exception>(() => { rfid.EnableTagFocus = true; }).Message);
            Assert.Equal(new object[] { 4u, 30u, 0, 0u, false },
                new object[] { rfid.QValue, rfid.PowerLevel, rfid.Selects, rfid.LBTTime, rfid.EnableTagFocus });
        });

        /// <summary>
        /// WM_RFID_RESPONSE is WM_USER (0x0400) plus an offset; 0x004A is the Windows WM_COPYDATA
        /// id.
        /// </summary>
        const int WM_COPYDATA = 0x004A, WM_RFID_RESPONSE = 0x0400 + 0x70C;
        delegate IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        // RFIDMsgWnd hands the callback only a WM_COPYDATA carrying WM_RFID_RESPONSE.
        [Fact]
        public void MsgWnd_IgnoresOtherMessages() => With(Field, rfid =>
        {
            // Reads the private rfidMsgWnd field by reflection to reach its window handle.
            IntPtr hwnd = ((MessageWindow)typeof(RfidApi).GetField("rfidMsgWnd", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(rfid)).Hwnd;
            Delegate send = Marshal.GetDelegateForFunctionPointer(hwnd, typeof(SendMessage));   // Mono: the window's own delegate
            List<IntPtr> calls = new List<IntPtr>();
            rfid.SetCallback(d => calls.Add(d.wParam));
            // The 40 bytes are a 16-byte COPYDATA header followed by the 24-byte RFIDCALLBACKDATA.
            // The header holds 4-byte msgData, 4-byte uData and 8-byte pData; uData is set to 24
            // and pData to p + 16.
            IntPtr p = Marshal.AllocHGlobal(40);   // COPYDATA (msgData, uData, pData) at 0, RFIDCALLBACKDATA at 16
            Marshal.StructureToPtr(new RFIDCALLBACKDATA { CallbackType = RESULT_ADD_TAG_RESPONSE, wParam = (IntPtr)42 }, p + 16, false);
            Marshal.WriteInt32(p, 4, 24);
            Marshal.WriteIntPtr(p, 8, p + 16);
            // message rewrites msgData before each send, so one buffer carries the different
            // msgData tags.
            Action<int, int, IntPtr> message = (msg, msgData, lParam) =>
            {
                Marshal.WriteInt32(p, 0, msgData);
                send.DynamicInvoke(hwnd, msg, IntPtr.Zero, lParam);
            };
            try
            {
                // Rejected in turn: the custom id sent directly with no data, WM_USER with the
                // right tag, and WM_COPYDATA with the wrong tag.
                message(WM_RFID_RESPONSE, 0, IntPtr.Zero);
                message(0x0400, WM_RFID_RESPONSE, p);
                message(WM_COPYDATA, WM_RFID_RESPONSE + 1, p);
                Assert.Empty(calls);
                message(WM_COPYDATA, WM_RFID_RESPONSE, p);
                // Only WM_COPYDATA tagged WM_RFID_RESPONSE reaches the callback, which receives
                // wParam 42 once.
                Assert.Equal(new[] { (IntPtr)42 }, calls);
            }
            finally
            {
                // The unmanaged block is freed even when an assertion fails.
                Marshal.FreeHGlobal(p);
            }
        });
    }
}
