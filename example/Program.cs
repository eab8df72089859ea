// NRfidApi example: each job of the library once, on the tags of the field file named by RFID_FIELD.
//   RFID_FIELD=stubs/field.txt mono example/bin/Debug/net48/NRfidApiExample.exe
using System;
using System.Collections.Generic;
using NRfidApi;

static class Program
{
    /// <summary>
    /// One reader object serves both Main and Callback, so the results fetched in the callback come
    /// from the session Main opened.
    /// </summary>
    static readonly RfidApi rfid = new RfidApi();
    /// <summary>
    /// Only Callback fills this, from add-tag results, in arrival order, so a tag reported twice
    /// appears twice. Main takes the first, second and last entries as the tags to work on.
    /// </summary>
    static readonly List<string> inventory = new List<string>();
    static readonly List<string> results = new List<string>();   // async results, shown after their call

    /// <summary>
    /// 512 NUL characters. Main and Callback read the answer back from this same string after the
    /// call, so Cut is needed to drop the unused tail.
    /// </summary>
    static string Buffer() { return new string('\0', 512); }

    /// <summary>
    /// Gives the text before the first NUL, or the whole string if there is none: E280 followed by
    /// NULs gives E280, and an all-NUL buffer gives an empty string.
    /// </summary>
    static string Cut(string s) { int i = s.IndexOf('\0'); return i < 0 ? s : s.Substring(0, i); }

    /// <summary>
    /// Prints the job padded to 46 columns, then the result, then the buffer text, but only when
    /// that text is non-empty after Cut. It then prints and clears the callback lines gathered
    /// since the last Show. They appear under the call that raised them, or under a later call if
    /// they arrive late.
    /// </summary>
    static void Show(string job, object result, string text = null)
    {
        text = text == null ? "" : Cut(text);
        Console.WriteLine("  {0,-46} {1}{2}", job, result, text.Length > 0 ? "  " + text : "");
        foreach (string line in results) Console.WriteLine(line);
        results.Clear();
    }

    // A mask on the whole EPC: MaskPattern in hex, nOffSet in hex digits (8 = after CRC and PC).
    static RFIDMASKPARAMS Mask(string epc)
    {
        RFIDMASKPARAMS m = new RFIDMASKPARAMS();
        m.MaskPattern = epc;
        m.MemBank = MEM_BANK.RFID_EPC_BANK;
        m.nOffSet = 8;
        return m;
    }

    /// <summary>
    /// Turns each two hex digits into one byte: E280 gives 0xE2, 0x80. An odd length drops the last
    /// digit, and a non-hex character makes Convert.ToByte throw.
    /// </summary>
    static byte[] Bytes(string hex)
    {
        byte[] b = new byte[hex.Length / 2];
        for (int i = 0; i < b.Length; i++) b[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
        return b;
    }

    // Async results arrive here (one call per result); GetResult gives the result's text.
    static void Callback(RFIDCALLBACKDATA data)
    {
        string text = Buffer();
        rfid.GetResult(text, data.CallbackType, data.wParam, data.lParam);
        // Only add-tag responses enter inventory, but every result, of any type, is still queued
        // for Show to print.
        if (data.CallbackType == RFID_CALLBACK_TYPE.RESULT_ADD_TAG_RESPONSE) inventory.Add(Cut(text));
        results.Add("      callback " + data.CallbackType + ": " + Cut(text));
    }

    /// <summary>
    /// Marked unsafe because the select and mask structures take a byte pointer, which is got by
    /// pinning with fixed. Returns 1 when fewer than two tags answer, otherwise 0.
    /// </summary>
    static unsafe int Main()
    {
        string buf;
        Console.WriteLine("reader life (field: {0})", Environment.GetEnvironmentVariable("RFID_FIELD"));
        Show("PowerOn", rfid.PowerOn());
        Show("Open", rfid.Open());
        Show("IsOpen", rfid.IsOpen());
        // The callback is set before the first asynchronous read, because those results come only
        // through it.
        Show("SetCallback", rfid.SetCallback(Callback));

        Console.WriteLine("inventory");
        // buf is assigned inside the argument list, so the string passed to the call is the same
        // one Show prints.
        Show("ReadEpc sync", rfid.ReadEpc(true, RFID_READ_TYPE.SINGLE_READ, buf = Buffer()), buf);
        // The continuous read reports tags through Callback. Stop ends it, and the IsRunning call
        // before Stop and the one after show the state on each side.
        Show("ReadEpc async, continuous", rfid.ReadEpc(false, RFID_READ_TYPE.CONTINUOUS_READ, Buffer()));
        Show("IsRunning", rfid.IsRunning());
        Show("Stop", rfid.Stop());
        Show("IsRunning", rfid.IsRunning());
        // With exactly two tags, last is the same tag as second, so the kill below falls on the
        // tag that was used for locking.
        if (inventory.Count < 2) { Console.WriteLine("The example needs a field of 2 tags or more."); return 1; }
        string first = inventory[0], second = inventory[1], last = inventory[inventory.Count - 1];
        // fixed pins the byte array so the pointer in MaskData stays valid while ReadEpcEx runs.
        fixed (byte* epc = Bytes(last))
        {
            RFIDSELMASKPARAMS_EX[] select = new RFIDSELMASKPARAMS_EX[1];
            select[0].MaskData = epc;
            select[0].MaskBitLength = (uint)last.Length * 4;
            select[0].MaskBitPointer = 32;  // bits: the EPC starts at word 2
            select[0].MaskMembank = MEM_BANK.RFID_EPC_BANK;
            Show("ReadEpcEx select " + last, rfid.ReadEpcEx(true, RFID_READ_TYPE.SINGLE_READ, select, 1, buf = Buffer()), buf);
        }

        Console.WriteLine("read tag memory");
        RFIDMASKPARAMS mask = Mask(first);
        Show("ReadMemBank TID of " + first, rfid.ReadMemBank(true, MEM_BANK.RFID_TID_BANK, 0, 0, false, null, ref mask, buf = Buffer()), buf);
        fixed (byte* epc = Bytes(second))
        {
            RFIDMASKPARAMS_EX ex = new RFIDMASKPARAMS_EX();
            ex.MaskData = epc;
            ex.MaskBitLength = (uint)second.Length * 4;
            ex.MaskBitPointer = 32;
            ex.MaskMembank = MEM_BANK.RFID_EPC_BANK;
            Show("ReadMemBankEx TID of " + second, rfid.ReadMemBankEx(true, MEM_BANK.RFID_TID_BANK, 0, 0, false, null, ref ex, buf = Buffer()), buf);
        }

        Console.WriteLine("write");
        // Keeps the EPC but replaces its first four hex digits: 000000000000000000000001 becomes
        // ABCD00000000000000000001. The new value is written at word 2, where the EPC starts, to
        // the tag chosen by mask.
        string written = "ABCD" + first.Substring(4);
        Show("WriteMemBank EPC " + written, rfid.WriteMemBank(true, MEM_BANK.RFID_EPC_BANK, 2, written, false, null, ref mask));
        RFIDMASKPARAMS newMask = Mask(written);
        Show("ReadEpc " + written, rfid.ReadEpc(true, RFID_READ_TYPE.SINGLE_READ, ref newMask, buf = Buffer()), buf);
        // mask still holds the old EPC, so this read and the one before it show which of the two
        // EPCs the tag now answers to.
        Show("ReadEpc " + first, rfid.ReadEpc(true, RFID_READ_TYPE.SINGLE_READ, ref mask, buf = Buffer()), buf);

        // The sample tags have no user memory: the lock shown is the kill password's (reserved bank, words 0-1).
        Console.WriteLine("lock (tag {0})", second);
        mask = Mask(second);
        LOCKUNLOCKFIELD field = new LOCKUNLOCKFIELD();
        field.LockField = LOCK_FIELD.RFID_KILL_PWD_READ_WRITE_LOCK;
        field.State = LOCK_STATE.RFID_LOCK_STATE;
        Show("LockField kill password", rfid.LockField(true, ref field, false, null, ref mask));
        // Writing the kill password right after a lock or an unlock shows whether that lock took
        // effect.
        Show("  WriteMemBank kill password", rfid.WriteMemBank(true, MEM_BANK.RFID_RESERVED_BANK, 0, "00000000", false, null, ref mask));
        Show("UnLockField kill password", rfid.UnLockField(true, ref field, false, null, ref mask));
        Show("  WriteMemBank kill password", rfid.WriteMemBank(true, MEM_BANK.RFID_RESERVED_BANK, 0, "00000000", false, null, ref mask));
        Show("Permalock EPC", rfid.Permalock(true, PERMALOCK_FIELD.RFID_EPC, true, false, null, ref mask));
        Show("  WriteMemBank EPC", rfid.WriteMemBank(true, MEM_BANK.RFID_EPC_BANK, 2, second, false, null, ref mask));
        Show("BlockPermalock user block 0", rfid.BlockPermalock(true, 1, MEM_BANK.RFID_USER_BANK, 0, 0x8000, false, null, ref mask));
        Show("BlockPermalock report (async)", rfid.BlockPermalock(false, 0, MEM_BANK.RFID_USER_BANK, 0, 0, false, null, ref mask));
        Show("AlienBlockReadLock user 0x01", rfid.AlienBlockReadLock(true, MEM_BANK.RFID_USER_BANK, 0x01, false, null, ref mask));

        Console.WriteLine("kill (tag {0})", last);
        // The last tag is killed, then looked for by its EPC.
        mask = Mask(last);
        Show("KillTag", rfid.KillTag(true, "00000000", false, ref mask));
        Show("ReadEpc " + last, rfid.ReadEpc(true, RFID_READ_TYPE.SINGLE_READ, ref mask, buf = Buffer()), buf);
        // inventory is emptied before a fresh asynchronous read, so the count covers only the tags
        // that still answer.
        inventory.Clear();
        Show("ReadEpc async", rfid.ReadEpc(false, RFID_READ_TYPE.SINGLE_READ, Buffer()));
        Show("tags answering", inventory.Count);

        Console.WriteLine("settings");
        // Each setting is written and read back at once, so the output shows the value the reader
        // kept.
        rfid.PowerLevel = 20; Show("PowerLevel = 20", rfid.PowerLevel);
        rfid.QValue = 6; Show("QValue = 6", rfid.QValue);
        rfid.OperationTime = 500; Show("OperationTime = 500", rfid.OperationTime);
        rfid.Session = SESSION_TYPE.SESSION_1; Show("Session = SESSION_1", rfid.Session);
        rfid.InventoryTarget = SESSION_TARGET.SESSION_TARGET_B; Show("InventoryTarget = B", rfid.InventoryTarget);
        Show("SetEuroMode(EURO_MODE_HOP)", rfid.SetEuroMode(RfidApi.EURO_MODE_HOP));
        rfid.LBTTime = 2000; Show("LBTTime = 2000", rfid.LBTTime);
        rfid.LBTChannelState = 0x0F; Show("LBTChannelState = 0x0F", rfid.LBTChannelState);
        rfid.ChannelState = 0x03; Show("ChannelState = 0x03", rfid.ChannelState);
        rfid.Selects = 2; Show("Selects = 2", rfid.Selects);
        rfid.AirDuty = 50; Show("AirDuty = 50", "(no getter)");
        AIRDURAPARAMS air = new AIRDURAPARAMS();
        air.bEnable = 1;
        air.nTotal = 1000;
        Show("SetAirDura(on, 1000)", rfid.SetAirDura(air));
        rfid.EnableTagFocus = true; Show("EnableTagFocus = true", rfid.EnableTagFocus);
        Show("CWEanble(false)", rfid.CWEanble(false));
        Show("EnableExtendedInformation(true)", rfid.EnableExtendedInformation(true));
        Show("EnableExtendedInformationEx(0)", rfid.EnableExtendedInformationEx((EXTENDED_INFORMATION)0, true));
        // The try prints either outcome for a Q value of 20: kept, or refused with the exception's
        // message.
        try { rfid.QValue = 20; Show("QValue = 20", "accepted"); }
        catch (Exception e) { Show("QValue = 20", "refused: " + e.Message); }
        Show("SetDefault", rfid.SetDefault());
        Show("QValue, PowerLevel", rfid.QValue + ", " + rfid.PowerLevel);

        Console.WriteLine("information");
        Show("FirmwareVersion", rfid.FirmwareVersion);
        Show("ProtocolVersion", rfid.ProtocolVersion);
        Show("ModuleType", "0x" + rfid.ModuleType.ToString("X2") + (rfid.ModuleType == RfidApi.MODULE_TYPE_I2000 ? " (I2000)" : ""));
        Show("OemID", rfid.OemID);
        Show("MaxPwr", rfid.MaxPwr);
        Show("HoppingMode", rfid.HoppingMode);
        Show("GetAccessedEPC", rfid.GetAccessedEPC(buf = Buffer()), buf);
        // GetR2000Reg fills value through ref. Reading back the register just written with 0x1234
        // shows whether the write held.
        uint value = 0;
        Show("SetR2000Reg(0, 0x0700, 0x1234)", rfid.SetR2000Reg(0, 0x0700, 0x1234));
        Show("GetR2000Reg(0, 0x0700)", rfid.GetR2000Reg(0, 0x0700, ref value) + " 0x" + value.ToString("X4"));

        Console.WriteLine("reader life, end");
        rfid.Close();
        Show("Close; IsOpen", rfid.IsOpen());
        rfid.PowerOff();
        Show("PowerOff", "done");
        return 0;
    }
}
