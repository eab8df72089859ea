/*
 * Drives a UHF RFID reader through the NRfidApi and NSysSvcApi wrappers so the app can read,
 * rewrite and lock tags. InitializeAT_UHF powers on and opens the reader and must succeed first,
 * because the read, write and lock methods use the static rfid handle directly. Start finds one
 * tag: GetTagData reads its EPC, GetTID uses that EPC as a mask to read the TID, and the pair goes
 * to Program.ProcessNewTag. WriteEPC and LockEPC address a tag by an EPC mask in the same way.
 * Each reader call stores its status in the shared result field and sets rfid.OperationTime just
 * before, resetting it to 0 after.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System . Data . OleDb;
using System . Data;

using System.Threading;

using System.Collections;
using System . IO;


using NSysSvcApi;
using NRfidApi;


namespace MILENO
{
    /// <summary>
    /// The reader handle, tag queue, tag table and thread flags are static, so every instance of
    /// this class shares one reader.
    /// </summary>
    class ClassAT_UHF
    {
        public SysSvcApi sysService;
        public static RfidApi rfid;
        public static Queue qTags;
        public static System.Collections.Hashtable htTags;

        public AutoResetEvent eventStartDequeue;

        public Thread threadDequeue;
        public static bool exitThread = false; // множественное чтение из разных потоков не требует lock
        public static bool isRunning = false; // множественное чтение из разных потоков не требует lock

        /// <summary>
        /// Status of the latest reader call; each operation overwrites it, and Start returns its
        /// text.
        /// </summary>
        public RFID_RESULT result = RFID_RESULT.RFID_API_UNKNOWN_FAULT;
        public HW_OPTIONS hwOptions;
        
        public bool BIsConnected = false;
        public bool BStartRead;
        /// <summary>
        /// Cleared by GetEPC once a TID has been read.
        /// </summary>
        public bool BReadTID;

        /// <summary>
        /// Guards Tags while Start clears it.
        /// </summary>
        public object locker = new object();
        public ChipClass ccChipDictionary = new ChipClass();

        public struct TagInfo { public int index; public int count; }

        /// <summary>
        /// Returns true without touching the hardware.
        /// </summary>
        public bool Test()
        {
            bool isSuccessed = true;

            return isSuccessed;
        }
        
        /// <summary>
        /// Start clears this list and Stop joins it into one string.
        /// </summary>
        List<string> Tags = new List<string>();
        public string Start()
        {
            // Tags is cleared even when the reader is not open, so Stop never reports tags from an
            // earlier run.
            lock (locker)
            {
                Tags.Clear();
            }
            // Returns "" when InitializeAT_UHF never succeeded or CloseReader has run, since both
            // leave rfid null.
            if (rfid == null)
            {
                return "";
            }
            // Stays true until Stop clears it.
            BStartRead = true;
            try
            {
                TagData TD = GetTagData();
                // The tag is passed on only when a TID was obtained; any exception during the read
                // is discarded and Start still returns the status text.
                if (TD.szTID.Length != 0)
                {
                    Program.ProcessNewTag(TD.szEPC, TD.szTID);
                }
            }
            catch (Exception e) { }
            
            return result.ToString();
        }
        // чтение первого в поле видимости чипа
        private TagData GetTagData()
        {
            ///////чтение EPC
            TagData TD = new TagData();
            // Stays "" unless both the EPC and the TID reads succeed.
            TD.szEPC = "";
            MEM_BANK membank;
            membank = MEM_BANK.RFID_EPC_BANK;
            uint startoffset;
            startoffset = 2;
            uint num;
            num = 6;
            string outEPC = string.Empty;
            string outTID = string.Empty;
            // The reader call gets a buffer of 1024 '\0' characters, and the result is read back
            // from it up to the first '\0'.
            string buffer = new string('\0', 1024);
            bool bSyncMode;
            bSyncMode = true;
            // чтение первых полей видимости. если есть чип
            rfid.OperationTime = 2;
            result = rfid.ReadMemBank(bSyncMode, membank, startoffset, num, false, null, buffer);
            rfid.OperationTime = 0;
            if (result == RFID_RESULT.RFID_RESULT_OK)
            {
                outEPC=buffer.Substring(0, buffer.IndexOf('\0'));
                // The EPC just read becomes the mask for the TID read, so the TID belongs to the
                // same tag.
                outTID = GetTID(outEPC);
                if (outTID.Length != 0)
                {
                    TD.szEPC = outEPC;
                    TD.szTID = outTID;
                }
            }
            return TD;
        }

        /// <summary>
        /// Reads the TID bank of the tag whose EPC bank matches szEPC at mask offset 8, returning
        /// "" if no read succeeds. A full 6-unit read is tried first. On no tag response it reads 2
        /// units, looks up the chip type and retries with a shorter length.
        /// </summary>
        public string GetTID(string szEPC)
        {
            string sT="";
            bool bSyncMode;
            bSyncMode = true;
            MEM_BANK membank;
            membank = MEM_BANK.RFID_TID_BANK;
            string outTID = string.Empty;
            string chbuf = string.Empty;
            string szTID = new string('\0', 1024);
            string mbuffer = new string('\0', 1024);
            RFIDMASKPARAMS MaskParam = new RFIDMASKPARAMS();
            MaskParam.MaskPattern = szEPC;
            MaskParam.MemBank = MEM_BANK.RFID_EPC_BANK;
            MaskParam.nOffSet = 8;

            try
            {
                rfid.OperationTime = 2000;
                result = rfid.ReadMemBank(bSyncMode, membank, 0, 6, false, null,ref MaskParam, szTID);
                rfid.OperationTime = 0;
            }
            catch (Exception e) { 
            }
            // Only a no-tag-response status triggers the shorter retry; any other failure goes
            // straight to the final check and yields "".
            if (result == RFID_RESULT.RFID_RESULT_NO_TAG_RESPONSE)
                {
                    string buffer = new string('\0', 1024);
                    string outMem="";
                    uint mlen = 6;
                    //чтение первых двух блоков, т.е определение начала TID
                    try
                    {
                        rfid.OperationTime = 2000;
                        result = rfid.ReadMemBank(bSyncMode, membank, 0, 2, false, null, ref MaskParam, buffer);
                        rfid.OperationTime = 0;
                    }
                    catch { }
                    if (result == RFID_RESULT.RFID_RESULT_OK)
                    {
                        outMem = buffer.Substring(0, buffer.IndexOf('\0'));
                        // ищем начало TID
                        DataRow[] CDrows = ccChipDictionary.dtChipDictionary.Select("START_TID = '"+outMem+"'");
                        if (CDrows.Length != 0)
                        {
                            // The length becomes LENGTH / 16, capped at 6. For example, LENGTH 64
                            // gives 4, so 4 units are read, while LENGTH 128 gives 8, so 6 is
                            // kept. With no matching row, 6 is used.
                            mlen = ((Convert.ToInt32(CDrows[0]["LENGTH"]) / 16) < mlen ? ((uint)Convert.ToInt32(CDrows[0]["LENGTH"]) / 16) : mlen);
                        }
                        // чтение маски
                        try
                        {
                            rfid.OperationTime = 2000;
                            result = rfid.ReadMemBank(bSyncMode, membank, 0, mlen, false, null, ref MaskParam, szTID);
                            rfid.OperationTime = 0;
                        }
                        catch { }
                    }
              }
            

            // Here result holds the status of whichever TID read ran last.
            if (result == RFID_RESULT.RFID_RESULT_OK)
            {
                chbuf = szTID.Substring(0, szTID.IndexOf('\0'));
                sT=chbuf ;
            }
            return sT;
        }

////////////// запись ЕРС с маской EPCMask
        public string WriteEPC(string szEPC, string szEPCMask)
        {
            string sT = "";
            bool bSyncMode;
            bSyncMode = true;
            string outTID = string.Empty;
            string outPC = string.Empty;
            string szPC = new string('\0', 1024);
            string szTID = new string('\0', 1024);
            RFIDMASKPARAMS MaskParam = new RFIDMASKPARAMS();
            // The mask picks the target tag by its current EPC, compared at offset 8 of the EPC
            // bank.
            MaskParam.MaskPattern = szEPCMask;
            MaskParam.MemBank = MEM_BANK.RFID_EPC_BANK;
            MaskParam.nOffSet = 8;

            MEM_BANK membank;
            membank = MEM_BANK.RFID_EPC_BANK;
            // Reset so that an exception in the write leaves a failure status rather than an
            // earlier OK.
            result = RFID_RESULT.RFID_API_UNKNOWN_FAULT;
            try
            {
                rfid.OperationTime = 2000;
                // Writes szEPC starting at offset 2 of the EPC bank.
                result = rfid.WriteMemBank(bSyncMode, membank, 2, szEPC, false, null, ref MaskParam);
                rfid.OperationTime = 0;
            }
            catch (Exception e) { }

            // Success returns the text of RFID_RESULT_OK; any failure returns "".
            if (result == RFID_RESULT.RFID_RESULT_OK)
            {
                sT = result.ToString() ;
            }
            return sT;
        }

        public string LockEPC(string szEPCMask)
        {
            string sT = "";
            bool bSyncMode;
            bSyncMode = true;
            RFIDMASKPARAMS MaskParam = new RFIDMASKPARAMS();
            MaskParam.MaskPattern = szEPCMask;
            MaskParam.MemBank = MEM_BANK.RFID_EPC_BANK;
            MaskParam.nOffSet = 8;

            // Reset for the same reason as in WriteEPC, so a thrown Permalock cannot report a
            // stale success.
            result = RFID_RESULT.RFID_API_UNKNOWN_FAULT;
            try
            {
                rfid.OperationTime = 2000;
                // Permanently locks the EPC field of the tag that matches the mask. Success
                // returns the status text, anything else "".
                result = rfid.Permalock(bSyncMode, PERMALOCK_FIELD.RFID_EPC, true, false, null, ref MaskParam);
                rfid.OperationTime = 0;
            }
            catch (Exception e) { }

            if (result == RFID_RESULT.RFID_RESULT_OK)
            {
                sT = result.ToString();
            }
            return sT;
        }




        /// <summary>
        /// Stops the reader and shows a message box if that fails. Each tag is followed by ';', so
        /// tags a and b give "a;b;".
        /// </summary>
        public string Stop()
        {
            StopReading();
            string sT = "";
            foreach (string tag in Tags)
            {
                sT =sT+tag+";";
            }
            BStartRead = false;
            return sT;
        }

    ////////////////////////////////////////////////////// закрытие считывателя и системы

        public void CloseReader()
        {
            // Nulling the fields after release lets CloseReader be called again safely.
            if (sysService != null)
            {
                sysService.Dispose();
                sysService = null;
            }

            if (rfid != null)
            {
                // The reader is stopped only if it is running, and only then closed and powered
                // off.
                if (rfid.IsRunning())
                {
                    rfid.Stop();
                }

                rfid.Close();
                rfid.PowerOff();

                // With rfid null, Start returns "" and the callback returns early.
                rfid = null;
            }
        }
        /////////////////////////////// инициализация считывателя и системы
  
    
        
        public bool InitializeAT_UHF()
        {
            bool b = false;
            try
            {

                sysService = new SysSvcApi();
                hwOptions = new HW_OPTIONS();

                // With no UHF module reported, the service is released, a message is shown and
                // false is returned.
                if (hwOptions.UHF == HW_TYPE_UHF.HW_TYPE_NONE)
                {
                    sysService.Dispose();
                    sysService = null;
                    MessageBox.Show("RFID is not found!");
                    return b;
                }                               

                rfid = new RfidApi();

                // A PowerOn failure shows a message, while an Open failure returns false without
                // one.
                result = rfid.PowerOn();
                if (result != RFID_RESULT.RFID_RESULT_OK)
                {
                        MessageBox.Show("PowerOn : " + result.ToString());
                    return b;
                }
                result = rfid.Open();
                if (result != RFID_RESULT.RFID_RESULT_OK )
                {
                    return b;
                }
          
                // The callback and the tag collections are set up only after Open succeeds.
                rfid.SetCallback(rfidCallbackProc);
                htTags = new Hashtable();
                qTags = new Queue();
            }
            catch (Exception e)
            {
                // Any exception during setup makes initialization report false.
                return false;
            }
            b = true;
            return b;
        }

        public void UpdateSettings()
        {
            try
            {
                // The settings power value is cast to uint. Any exception, including a null rfid,
                // is discarded and the level stays unchanged.
                rfid.PowerLevel = (uint)ClassAtidSettings.Instance._power;
            }
            catch (Exception e) { }
        }



        public string GetSerial()
        {
            string st = "";
            

            try
            {
                if (sysService != null)
                {
                    // Drops the first 5 characters of DeviceID; a shorter ID makes Substring
                    // throw, and "" is returned.
                    st = sysService.DeviceID.Substring(5);
                }
            }
            catch (Exception e) { }

            return st;

        }

        private void StopReading()
        {
            result = rfid.Stop();
            if (result != RFID_RESULT.RFID_RESULT_OK)
            {
                MessageBox.Show("Stop : " + result.ToString());
            }
        }


        /// <summary>
        /// Reads the TID of the tag whose EPC bank matches "3000" followed by EPC at mask offset 4.
        /// Only on success is the pair passed to Program.ProcessNewTag; any other outcome returns
        /// silently.
        /// </summary>
        public void GetEPC(string EPC)
        {
            bool bSyncMode;
            bSyncMode = true;
            MEM_BANK membank;
            membank = MEM_BANK.RFID_TID_BANK;
            string outEPC = string.Empty;
            string outTID = string.Empty;
            string szEPC = new string('\0', 1024);
            string szTID = new string('\0', 1024);

            RFIDMASKPARAMS MaskParam = new RFIDMASKPARAMS();
            MaskParam.MaskPattern = "3000" + EPC;
            MaskParam.MemBank = MEM_BANK.RFID_EPC_BANK;
            MaskParam.nOffSet = 4;
            // Reset so that a thrown read cannot leave an earlier OK and trigger ProcessNewTag.
            result = RFID_RESULT.RFID_API_UNKNOWN_FAULT;
            try
            {
                rfid.OperationTime = 2;
                result = rfid.ReadMemBank(bSyncMode, membank, 0, 6, false, null, ref MaskParam, szTID);
                rfid.OperationTime = 0;
            }
            catch (Exception e)
            {

            }

            if (result == RFID_RESULT.RFID_RESULT_OK)
            {
                outEPC = EPC;
                outTID = szTID.Substring(0, szTID.IndexOf('\0'));
                BReadTID = false;
            }
            else
            {
                return;
            }
            result.ToString();
            Program.ProcessNewTag(outEPC, outTID);
        }

        public void GetMemoryData(string MemoryData)
        {

        }

        public void GetReply(string Reply)
        {

        }

     

        /// <summary>
        /// Returns early once CloseReader has set rfid to null, so callbacks after closing touch
        /// nothing.
        /// </summary>
        public void rfidCallbackProc(RFIDCALLBACKDATA cbData)
        {
            string res = new string('\0', 1024);
            string buffer = string.Empty;

            if (rfid == null)
            {
                return;
            }
            // Copies the text for this callback into res.
            rfid.GetResult(res, cbData.CallbackType, cbData.wParam, cbData.lParam);
            res.Substring(0, res.IndexOf('\0'));

            if (cbData.CallbackType == RFID_CALLBACK_TYPE.RESULT_ADD_TAG_RESPONSE)
            {
            }

        }

        /// <summary>
        /// Waits on eventStartDequeue, which must be assigned before this thread starts, then takes
        /// items from qTags while it holds items or isRunning is true. When the queue is empty it
        /// sleeps 1 ms. exitThread is checked only between bursts, before the next wait.
        /// </summary>
        public void threadDequeueProc()
        {
            string res = string.Empty;
            string pcEPC = string.Empty;
            while (false == exitThread)
            {
                eventStartDequeue.WaitOne();
                while (qTags.Count > 0 || isRunning)
                {
                    if (qTags.Count < 1)
                    {
                        Thread.Sleep(1);
                        continue;
                    }

                    
                    res = (string)qTags.Dequeue();

     
                }
            }
        }
    }
}
