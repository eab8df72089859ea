/*
 * Wraps a native RFID reader interface in an instance class: most public members pass their
 * arguments to a static ApiCall entry point and return its result unchanged. Tag operations come
 * in three shapes: a plain RFIDMASKPARAMS form, an Ex form taking RFIDMASKPARAMS_EX, and a form
 * taking an RFIDSELMASKPARAMS_EX array that first goes through SetSelectMask. Asynchronous results
 * arrive as WM_COPYDATA messages on a hidden message window built in the constructor. Open
 * registers that window's handle with the native layer only after the native open succeeds, and
 * each response is routed to the delegate stored by SetCallback. Properties wrap paired native
 * get/set calls, and some clamp their input or turn non-OK results into exceptions.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.WindowsCE.Forms;


namespace NRfidApi
{

	/// <summary>
	/// Instance facade over ApiCall; the only per-instance state is the application callback and
	/// the message window that receives native responses.
	/// </summary>
	public class RfidApi 
	{
		/// <summary>
		/// Character length of the text buffers built for FirmwareVersion and ProtocolVersion; the
		/// returned text is cut at the first NUL in that buffer.
		/// </summary>
		internal const int MAX_LEN = 512;
    
		public const int MAX_MASK_BYTES = 32;

		/// <summary>
		/// Public module codes returned by ModuleType; they are not the raw values from
		/// RfidGetModuleType, which ModuleType maps onto these.
		/// </summary>
		public const UInt32 MODULE_TYPE_NONE	=	0x30;
		public const UInt32 MODULE_TYPE_H1000	=	0x31;
		public const UInt32 MODULE_TYPE_I2000	=	0x32;
		public const UInt32 MODULE_TYPE_I900 =		0x33;

		public const UInt32 EURO_MODE_HOP	=		1;
		public const UInt32 EURO_MODE_FIX	=       2;

		#region RFID Callback Function

		internal delegate void Callback(IntPtr CallbackData);
		/// <summary>
		/// Application delegate set by SetCallback and read by the message window each time a
		/// response arrives, so it can be set or replaced before or after Open; when it is null,
		/// responses go back through ApiCall.RfidGetResult instead.
		/// </summary>
		internal RfidCallbackProc CallbackInApp = null;

		private void RFIDCallbakProc(IntPtr CallbackData)
		{
			RFIDCALLBACKDATA CallbackRed = (RFIDCALLBACKDATA)Marshal.PtrToStructure(CallbackData, 
			                                                                        typeof(RFIDCALLBACKDATA));
			
			if (CallbackInApp != null)
				CallbackInApp(CallbackRed);
		}
		

		internal const Int32 WM_COPYDATA = 0x004A;
		internal const Int32 WM_USER = 0x0400;
		/// <summary>
		/// Private message code carried in COPYDATA.msgData, not a window message of its own:
		/// 0x0400 + 0x70C = 0x0B0C.
		/// </summary>
		internal const Int32 WM_RFID_RESPONSE = (WM_USER + 0x70C);

		// Class to receive the Message from RfidDll and call the callback funtion
		internal class RFIDMsgWnd : MessageWindow
		{
			
			/// <summary>
			/// Back reference used only to read CallbackInApp at message time.
			/// </summary>
			private RfidApi RfidApi;
			
			/// <summary>
			/// Holds the most recent response unmarshalled in WndProc; each new response overwrites
			/// it.
			/// </summary>
			private RFIDCALLBACKDATA rfidData;

			/// <summary>
			/// Managed copy of the Win32 COPYDATASTRUCT passed in the LParam of WM_COPYDATA: an
			/// application-defined value, a byte count and a pointer to the payload.
			/// </summary>
			[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
			private struct COPYDATA
			{
				public UInt32 msgData;
				public UInt32 uData;
				public IntPtr pData;
			}

			/// <summary>
			/// Creating the MessageWindow gives it a window handle (Hwnd) that Open passes to the
			/// native layer; messages are delivered on the thread that created it, which must pump
			/// messages for callbacks to fire.
			/// </summary>
			public RFIDMsgWnd(RfidApi _RfidApi)
				: base()
			{
				RfidApi = _RfidApi;
				rfidData = new RFIDCALLBACKDATA();	
			}			

			/// <summary>
			/// Only WM_COPYDATA messages whose msgData equals WM_RFID_RESPONSE are treated as
			/// reader responses; every message, handled or not, still reaches base.WndProc at the
			/// end.
			/// </summary>
			protected override void WndProc(ref Message m)
			{
				if (m.Msg == WM_COPYDATA)
				{
					// LParam points to the sender's COPYDATASTRUCT, which is only valid for the
					// duration of this message, so the payload is read right away rather than kept
					// as a pointer.
					COPYDATA copyData = (COPYDATA)Marshal.PtrToStructure(m.LParam, 
					                                                     typeof(COPYDATA));
					
					// msgData tags the kind of payload; any other value is ignored here.
					switch (copyData.msgData)
					{				
						case WM_RFID_RESPONSE:

							// The payload at pData is read as one RFIDCALLBACKDATA. With an
							// application callback it receives the data; without one, the callback
							// type and the wParam/lParam pair are handed back to the native layer
							// through RfidGetResult with a null result string.
							rfidData = (RFIDCALLBACKDATA)Marshal.PtrToStructure(
								copyData.pData, typeof(RFIDCALLBACKDATA));
							
							// Callback
							if (RfidApi.CallbackInApp != null)
								RfidApi.CallbackInApp(rfidData);
							else
								ApiCall.RfidGetResult(null, rfidData.CallbackType, 
								                          rfidData.wParam, rfidData.lParam);
							break;
						default:
							break;
					}
				}
				// Calling the base handler keeps default processing for all messages, including
				// those handled above.
				base.WndProc(ref m);
			}
		}
		
		/// <summary>
		/// Created in the constructor and kept for the lifetime of the instance so its handle stays
		/// valid after Open has registered it.
		/// </summary>
		internal RFIDMsgWnd rfidMsgWnd;

		#endregion

		#region RFID Dll Interface
		/// <summary>
		/// The message window must exist before Open, because Open sends its Hwnd to the native
		/// layer.
		/// </summary>
		public RfidApi()
		{
			rfidMsgWnd = new RFIDMsgWnd(this);
		}
		
		~RfidApi()
		{
			rfidMsgWnd = null;
		}

		public RFID_RESULT PowerOn()
		{
			return ApiCall.RfidPowerOn();
		}
		
		public void PowerOff()
		{
			ApiCall.RfidPowerOff();
		}

		/// <summary>
		/// Starts from FAILURE and replaces it with the native open result; the window handle is
		/// registered only when that result is RFID_RESULT_OK, so a failed open leaves no callback
		/// route registered.
		/// </summary>
		public RFID_RESULT Open()
		{
			RFID_RESULT nResult = RFID_RESULT.RFID_RESULT_FAILURE; 
	
			// Intialize the RFID module 
			
			nResult = ApiCall.RfidOpen();
			
			// Registering the handle after a successful open is what lets asynchronous results
			// reach RFIDMsgWnd; skipping it leaves responses undelivered to CallbackInApp.
			if (nResult == RFID_RESULT.RFID_RESULT_OK)
			{
				// Send the Window Handle to the RfidDll
				ApiCall.RfidSetHwnd(rfidMsgWnd.Hwnd);
			}
			return nResult;
		}

		public void Close()
		{
			ApiCall.RfidClose();
		}

		public bool IsOpen()
		{
			return ApiCall.RfidIsOpen();
		}

		/// <summary>
		/// Only stores the delegate and always returns RFID_RESULT_OK; nothing is sent to the
		/// native layer, and passing null switches responses back to RfidGetResult handling.
		/// </summary>
		public RFID_RESULT SetCallback(RfidCallbackProc CallbackProc)
		{
			CallbackInApp = CallbackProc;
			return RFID_RESULT.RFID_RESULT_OK;
		}

		public RFID_RESULT Stop()
		{
			return ApiCall.RfidStop();
		}

		/// <summary>
		/// Overload routed to RfidStopEx with the Block flag, while the parameterless Stop uses
		/// RfidStop.
		/// </summary>
		public RFID_RESULT Stop(bool Block)
		{
			return ApiCall.RfidStopEx(Block);
		}

		public bool IsRunning()
		{
			return ApiCall.RfidIsRunning();
		}

		/// <summary>
		/// Direct access to the native result call that RFIDMsgWnd also uses when no application
		/// callback is set; arguments are passed as given.
		/// </summary>
		public RFID_RESULT GetResult(string Result, 
		                             RFID_CALLBACK_TYPE CallbackType,
		                             IntPtr wParam, 
		                             IntPtr lParam)
		{
			return ApiCall.RfidGetResult(Result, CallbackType, wParam, lParam);
		}

        /// <summary>
        /// Builds the mask array handed to the Ex2 native calls; the native count argument at each
        /// call site is the length of the array returned here. A null Masks yields one
        /// default-valued mask; otherwise masks are copied in order until the first one whose bank
        /// is not EPC, USER, TID or RESERVED. Example: banks EPC, USER, other, TID give a
        /// two-element result, and the TID mask after the break is dropped.
        /// </summary>
        private RFIDSELMASKPARAMS_EX[] SetSelectMask(RFIDSELMASKPARAMS_EX[] Masks, 
                                                     UInt32 NumberOfMasks)
        {
            RFIDSELMASKPARAMS_EX[] TempMasks = null;
            RFIDSELMASKPARAMS_EX[] RetrunSelMask = null;
            UInt32 nMaskCount = 0;

            // A null input still produces a one-element array, so the native call always receives
            // at least one (default-valued) entry on this path.
            if (Masks == null)
            {
                TempMasks = new RFIDSELMASKPARAMS_EX[1];
                nMaskCount = 1;
            }
            else
            {
                try
                {
                    // Sized to the input length, so nMaskCount can never exceed it and the copy
                    // below stays in range.
                    TempMasks = new RFIDSELMASKPARAMS_EX[Masks.Length];
					foreach (RFIDSELMASKPARAMS_EX Mask in Masks)
                    {
                        MEM_BANK MemBank = Mask.MaskMembank;

                        // Accepts only the four named memory banks; any other MaskMembank value
                        // ends the scan.
                        if (MemBank == MEM_BANK.RFID_EPC_BANK || 
                            MemBank == MEM_BANK.RFID_USER_BANK ||
                            MemBank == MEM_BANK.RFID_TID_BANK || 
                            MemBank == MEM_BANK.RFID_RESERVED_BANK)
                        {
                            TempMasks[nMaskCount++] = Mask;
                        }
                        else
                        {
                            // Stops at the first unsupported bank instead of skipping it, so only
                            // the leading run of valid masks is kept.
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception during the scan resets the count to zero, which makes the
                    // returned array empty rather than partly filled.
                    nMaskCount = 0;
                }
            }


            // The result is trimmed to exactly nMaskCount entries; with an empty Masks array the
            // count is 0 and an empty array is returned.
            RetrunSelMask = new RFIDSELMASKPARAMS_EX[nMaskCount];
            Array.Copy(TempMasks, RetrunSelMask, nMaskCount);

            return RetrunSelMask;
        }


		#endregion

		#region ReadEpc

		/// <summary>
		/// Overloads without a mask pass a freshly constructed, default-valued RFIDMASKPARAMS by
		/// reference so the same native entry serves both forms.
		/// </summary>
		public RFID_RESULT ReadEpc(bool bSyncMode, RFID_READ_TYPE ReadType, string EpcData)
		{
			RFIDMASKPARAMS Dummy = new RFIDMASKPARAMS();
			return ApiCall.RfidReadEPC(bSyncMode, ReadType, ref Dummy, EpcData);			
		}

		/// <summary>
		/// The caller's mask goes by reference, so any change the native call makes to it is
		/// visible to the caller after return.
		/// </summary>
		public RFID_RESULT ReadEpc(bool bSyncMode, RFID_READ_TYPE ReadType, ref RFIDMASKPARAMS Mask, string EpcData)
		{
			return ApiCall.RfidReadEPC(bSyncMode, ReadType, ref Mask, EpcData);			
		}

		/// <summary>
		/// Ex variant of the no-mask read, using a default-valued RFIDMASKPARAMS_EX in place of the
		/// caller's mask.
		/// </summary>
		public RFID_RESULT ReadEpcEx(bool bSyncMode, RFID_READ_TYPE ReadType, string EpcData)
		{
			RFIDMASKPARAMS_EX Dummy = new RFIDMASKPARAMS_EX();
			return ApiCall.RfidReadEPCEx(bSyncMode, ReadType, ref Dummy, EpcData);			
		}

		public RFID_RESULT ReadEpcEx(bool bSyncMode, RFID_READ_TYPE ReadType, 
                                     ref RFIDMASKPARAMS_EX Mask, string EpcData)
		{
			return ApiCall.RfidReadEPCEx(bSyncMode, ReadType, ref Mask, EpcData);			
		}

        /// <summary>
        /// Array-mask variant: the masks are first filtered by SetSelectMask, and the native count
        /// is taken from the filtered array's length.
        /// </summary>
        public RFID_RESULT ReadEpcEx(bool bSyncMode, RFID_READ_TYPE ReadType, 
                                     RFIDSELMASKPARAMS_EX[] Masks, 
                                     UInt32 NumberOfMasks, string EpcData)
        {
            RFID_RESULT nResult = RFID_RESULT.RFID_RESULT_FAILURE;

            RFIDSELMASKPARAMS_EX[] SelMask = null; 

            // Filtering happens before the native call, so the native layer only ever sees masks
            // on the four accepted banks.
            SelMask = SetSelectMask(Masks, NumberOfMasks);

            nResult = ApiCall.RfidReadEPCEx2(bSyncMode, ReadType, SelMask, 
                                             (UInt32)SelMask.Length, EpcData);	
            return nResult;
        }

		#endregion

		#region Read Memory Bank

		/// <summary>
		/// Same pattern as ReadEpc: a default-valued mask stands in for the caller's mask, and the
		/// word pointer, word count, continuous flag and password are forwarded untouched.
		/// </summary>
		public RFID_RESULT ReadMemBank(bool bSyncMode, MEM_BANK MemBank, UInt32 nWordPtr, UInt32 nWordCount, 
			                           bool bContinuous, string AccessPassword, string MemBankData)
		{
			RFIDMASKPARAMS Dummy = new RFIDMASKPARAMS();

			return ApiCall.RfidReadMemBank(bSyncMode, MemBank, nWordPtr, nWordCount, 
			                               bContinuous, AccessPassword, ref Dummy, MemBankData);
		}

		public RFID_RESULT ReadMemBank(bool bSyncMode, MEM_BANK MemBank, UInt32 nWordPtr, UInt32 nWordCount, 
			                           bool bContinuous, string AccessPassword, 
			                           ref RFIDMASKPARAMS Mask, string MemBankData)
		{
			RFID_RESULT nResult = 
                ApiCall.RfidReadMemBank(bSyncMode, MemBank, nWordPtr, nWordCount, 
                                     bContinuous, AccessPassword, 
                                     ref Mask, MemBankData);
			return nResult;		
		}

		/// <summary>
		/// Ex form of the unmasked bank read, with a default-valued RFIDMASKPARAMS_EX.
		/// </summary>
		public RFID_RESULT ReadMemBankEx(bool bSyncMode, MEM_BANK MemBank, UInt32 nWordPtr, UInt32 nWordCount, 
			                             bool bContinuous, string AccessPassword, string MemBankData)
		{
			RFIDMASKPARAMS_EX Dummy = new RFIDMASKPARAMS_EX();

			return ApiCall.RfidReadMemBankEx(bSyncMode, MemBank, nWordPtr, nWordCount, 
			                                 bContinuous, AccessPassword, ref Dummy, MemBankData);
		}

		public RFID_RESULT ReadMemBankEx(bool bSyncMode, MEM_BANK MemBank, UInt32 nWordPtr, UInt32 nWordCount, 
			                             bool bContinuous, string AccessPassword, 
			                             ref RFIDMASKPARAMS_EX Mask, string MemBankData)
		{
			RFID_RESULT nResult = 
                ApiCall.RfidReadMemBankEx(bSyncMode, MemBank, nWordPtr, nWordCount, 
                                       bContinuous, AccessPassword, 
                                       ref Mask, MemBankData);
			return nResult;		
		}

        /// <summary>
        /// Filters the masks through SetSelectMask and then calls RfidReadMemBankEx2 with the
        /// filtered array and its length.
        /// </summary>
        public RFID_RESULT ReadMemBankEx(bool bSyncMode, MEM_BANK MemBank, UInt32 nWordPtr, UInt32 nWordCount,
                                         bool bContinuous, string AccessPassword, 
                                         RFIDSELMASKPARAMS_EX[] Masks,
                                         UInt32 NumberOfMasks,  string MemBankData)
        {
            RFID_RESULT nResult = RFID_RESULT.RFID_RESULT_FAILURE;
            RFIDSELMASKPARAMS_EX[] SelMask = null;

            SelMask = SetSelectMask(Masks, NumberOfMasks);

            nResult = ApiCall.RfidReadMemBankEx2(bSyncMode, MemBank, nWordPtr, nWordCount,
                                                 bContinuous, AccessPassword, 
                                                 SelMask, (UInt32)SelMask.Length, 
                                                 MemBankData);
            return nResult;
        }

		#endregion

		#region Write Memory Bank

		/// <summary>
		/// Default-valued mask form of the bank write; Data, the word pointer and the password go
		/// to the native call as given.
		/// </summary>
		public RFID_RESULT WriteMemBank(bool bSyncMode, MEM_BANK MemBank, UInt32 nWordPtr, string Data, 
			                            bool bContinuous, string AccessPassword)
		{
			RFIDMASKPARAMS Dummy = new RFIDMASKPARAMS();
            return ApiCall.RfidWriteMemBank(bSyncMode, MemBank, nWordPtr, Data, 
                                         bContinuous, AccessPassword, ref Dummy);
		}

		public RFID_RESULT WriteMemBank(bool bSyncMode, MEM_BANK MemBank, UInt32 nWordPtr, string Data, 
			                            bool bContinuous, string AccessPassword, ref RFIDMASKPARAMS Mask)
		{
			return ApiCall.RfidWriteMemBank(bSyncMode, MemBank, nWordPtr, Data, 
			                                bContinuous, AccessPassword, ref Mask);
		}

		/// <summary>
		/// Ex form of the unmasked write, with a default-valued RFIDMASKPARAMS_EX.
		/// </summary>
		public RFID_RESULT WriteMemBankEx(bool bSyncMode, MEM_BANK MemBank, UInt32 nWordPtr, string Data, 
			                              bool bContinuous, string AccessPassword)
		{
			RFIDMASKPARAMS_EX Dummy = new RFIDMASKPARAMS_EX();

			return ApiCall.RfidWriteMemBankEx(bSyncMode, MemBank, nWordPtr, Data, 
			                                  bContinuous, AccessPassword, ref Dummy);
		}

		public RFID_RESULT WriteMemBankEx(bool bSyncMode, MEM_BANK MemBank, UInt32 nWordPtr, string Data, 
			                              bool bContinuous, string AccessPassword, 
			                              ref RFIDMASKPARAMS_EX Mask)
		{
			RFID_RESULT nResult = ApiCall.RfidWriteMemBankEx(bSyncMode, MemBank, nWordPtr, Data, 
			                                                 bContinuous, AccessPassword, 
			                                                 ref Mask);
			return nResult;		
		}

        /// <summary>
        /// Array-mask write: SetSelectMask output and its length are what reach
        /// RfidWriteMemBankEx2.
        /// </summary>
        public RFID_RESULT WriteMemBankEx(bool bSyncMode, MEM_BANK MemBank, UInt32 nWordPtr, string Data,
                                          bool bContinuous, string AccessPassword,
                                          RFIDSELMASKPARAMS_EX[] Masks, UInt32 NumberOfMasks)
        {
            RFID_RESULT nResult = RFID_RESULT.RFID_RESULT_FAILURE;
            RFIDSELMASKPARAMS_EX[] SelMask = null;

            SelMask = SetSelectMask(Masks, NumberOfMasks);

            nResult = ApiCall.RfidWriteMemBankEx2(bSyncMode, MemBank, nWordPtr, Data,
                                                  bContinuous, AccessPassword, 
                                                  SelMask, (UInt32)SelMask.Length);
            return nResult;
        }

		#endregion

		#region Lock Field

		/// <summary>
		/// LockField is passed by reference in every overload, so the native call may update the
		/// caller's LOCKUNLOCKFIELD; the unmasked form supplies a default-valued mask.
		/// </summary>
		public RFID_RESULT LockField(bool bSyncMode, ref LOCKUNLOCKFIELD LockField, 
		                             bool bContinuous, string AccessPassword)
		{
			RFIDMASKPARAMS Dummy = new RFIDMASKPARAMS();

			return ApiCall.RfidLockField(bSyncMode, ref LockField, 
		                                 bContinuous, AccessPassword, ref Dummy);
		}

		public RFID_RESULT LockField(bool bSyncMode, ref LOCKUNLOCKFIELD LockField, 
		                             bool bContinuous, string AccessPassword, ref RFIDMASKPARAMS Mask)
		{
			return ApiCall.RfidLockField(bSyncMode, ref LockField, 
			                             bContinuous, AccessPassword, ref Mask);
		}

		/// <summary>
		/// Ex form of the unmasked lock, with a default-valued RFIDMASKPARAMS_EX.
		/// </summary>
		public RFID_RESULT LockFieldEx(bool bSyncMode, ref LOCKUNLOCKFIELD LockField, 
		                               bool bContinuous, string AccessPassword)
		{
			RFIDMASKPARAMS_EX Dummy = new RFIDMASKPARAMS_EX();

			return ApiCall.RfidLockFieldEx(bSyncMode, ref LockField, 
			                               bContinuous, AccessPassword, ref Dummy);
		}


		public RFID_RESULT LockFieldEx(bool bSyncMode, ref LOCKUNLOCKFIELD LockField, 
		                               bool bContinuous, string AccessPassword, ref RFIDMASKPARAMS_EX Mask)
		{
			return ApiCall.RfidLockFieldEx(bSyncMode, ref LockField, 
			                               bContinuous, AccessPassword, ref Mask);
		}

        /// <summary>
        /// Array-mask lock: masks are filtered by SetSelectMask before RfidLockFieldEx2.
        /// </summary>
        public RFID_RESULT LockFieldEx(bool bSyncMode, ref LOCKUNLOCKFIELD LockField, bool bContinuous,
                                       string AccessPassword,
                                       RFIDSELMASKPARAMS_EX[] Masks, UInt32 NumberOfMasks)
        {
            RFID_RESULT nResult = RFID_RESULT.RFID_RESULT_FAILURE;
            RFIDSELMASKPARAMS_EX[] SelMask = null;

            SelMask = SetSelectMask(Masks, NumberOfMasks);

            nResult = ApiCall.RfidLockFieldEx2(bSyncMode, ref LockField, bContinuous,
                                               AccessPassword, SelMask, 
                                               (UInt32)SelMask.Length);
            return nResult;
        }

		#endregion

		#region UnLock Field

		/// <summary>
		/// Mirrors LockField, forwarding to the native unlock calls with the caller's
		/// LOCKUNLOCKFIELD by reference and a default-valued mask.
		/// </summary>
		public RFID_RESULT UnLockField(bool bSyncMode, ref LOCKUNLOCKFIELD UnLockField, 
		                               bool bContinuous, string AccessPassword)
		{
			RFIDMASKPARAMS Dummy = new RFIDMASKPARAMS();

			return ApiCall.RfidUnLockField(bSyncMode, ref UnLockField, 
		                                   bContinuous, AccessPassword, ref Dummy);
		}

		public RFID_RESULT UnLockField(bool bSyncMode, ref LOCKUNLOCKFIELD UnLockField, 
		                               bool bContinuous, string AccessPassword, 
		                               ref RFIDMASKPARAMS Mask)
		{
			return ApiCall.RfidUnLockField(bSyncMode, ref UnLockField, 
			                               bContinuous, AccessPassword, ref Mask);
		}

		public RFID_RESULT UnLockFieldEx(bool bSyncMode, ref LOCKUNLOCKFIELD UnLockField, 
		                                 bool bContinuous, string AccessPassword)
		{
			RFIDMASKPARAMS_EX Dummy = new RFIDMASKPARAMS_EX();

			return ApiCall.RfidUnLockFieldEx(bSyncMode, ref UnLockField, 
			                                 bContinuous, AccessPassword, ref Dummy);
		}

		public RFID_RESULT UnLockFieldEx(bool bSyncMode, ref LOCKUNLOCKFIELD UnLockField, 
		                                 bool bContinuous, string AccessPassword, 
		                                 ref RFIDMASKPARAMS_EX Mask)
		{
			return ApiCall.RfidUnLockFieldEx(bSyncMode, ref UnLockField, 
			                                 bContinuous, AccessPassword, ref Mask);
		}

        /// <summary>
        /// Array-mask unlock: masks are filtered by SetSelectMask before RfidUnLockFieldEx2.
        /// </summary>
        public RFID_RESULT UnLockFieldEx(bool bSyncMode, ref LOCKUNLOCKFIELD UnLockField, 
                                         bool bContinuous, string AccessPassword,
                                         RFIDSELMASKPARAMS_EX[] Masks, UInt32 NumberOfMasks)
        {
            RFID_RESULT nResult = RFID_RESULT.RFID_RESULT_FAILURE;
            RFIDSELMASKPARAMS_EX[] SelMask = null;

            SelMask = SetSelectMask(Masks, NumberOfMasks);

            nResult = ApiCall.RfidUnLockFieldEx2(bSyncMode, ref UnLockField, bContinuous,
                                                 AccessPassword, SelMask, 
                                                 (UInt32)SelMask.Length);
            return nResult;
        }

		#endregion

		#region Permalock

		/// <summary>
		/// Default-valued mask form; the field selector and bSecured flag are forwarded as given.
		/// </summary>
		public RFID_RESULT Permalock(bool bSyncMode, PERMALOCK_FIELD PermalockField, 
		                             bool bSecured, bool bContinuous, string AccessPassword)
		{
			RFIDMASKPARAMS Dummy = new RFIDMASKPARAMS();

			return ApiCall.RfidPermalock(bSyncMode, PermalockField, 
		                                 bSecured, bContinuous, AccessPassword, ref Dummy);
		}

		public RFID_RESULT Permalock(bool bSyncMode, PERMALOCK_FIELD PermalockField, 
		                             bool bSecured, bool bContinuous, string AccessPassword, 
		                             ref RFIDMASKPARAMS Mask)
		{
			return ApiCall.RfidPermalock(bSyncMode, PermalockField, 
			                             bSecured, bContinuous, AccessPassword, ref Mask);
		}

		public RFID_RESULT PermalockEx(bool bSyncMode, PERMALOCK_FIELD PermalockField, 
		                               bool bSecured, bool bContinuous, string AccessPassword)
		{
			RFIDMASKPARAMS_EX Dummy = new RFIDMASKPARAMS_EX();

			return ApiCall.RfidPermalockEx(bSyncMode, PermalockField, 
			                               bSecured, bContinuous, AccessPassword, ref Dummy);
		}

		public RFID_RESULT PermalockEx(bool bSyncMode, PERMALOCK_FIELD PermalockField, 
                                      bool bSecured, bool bContinuous, string AccessPassword, 
		                              ref RFIDMASKPARAMS_EX Mask)
		{
			return ApiCall.RfidPermalockEx(bSyncMode, PermalockField, 
			                               bSecured, bContinuous, AccessPassword, ref Mask);
		}

        /// <summary>
        /// Array-mask permalock: filtered masks and their count go to RfidPermalockEx2.
        /// </summary>
        public RFID_RESULT PermalockEx(bool bSyncMode, PERMALOCK_FIELD PermalockField,
                                       bool bSecured, bool bContinuous, string AccessPassword,
                                       RFIDSELMASKPARAMS_EX[] Masks, UInt32 NumberOfMasks)
        {
            RFID_RESULT nResult = RFID_RESULT.RFID_RESULT_FAILURE;
            RFIDSELMASKPARAMS_EX[] SelMask = null;

            SelMask = SetSelectMask(Masks, NumberOfMasks);

            nResult = ApiCall.RfidPermalockEx2(bSyncMode, PermalockField, 
                bSecured, bContinuous, AccessPassword, SelMask, (UInt32)SelMask.Length);
            return nResult;
        }

		#endregion

		#region Kill tag

		/// <summary>
		/// Unmasked kill passes a default-valued RFIDMASKPARAMS along with the kill password and
		/// continuous flag.
		/// </summary>
		public RFID_RESULT KillTag(bool bSyncMode, string KillPassword, bool bContinuous)
		{
			RFIDMASKPARAMS Dummy = new RFIDMASKPARAMS();

			return ApiCall.RfidKillTag(bSyncMode, KillPassword, bContinuous, ref Dummy);
		}

		public RFID_RESULT KillTag(bool bSyncMode, string KillPassword, bool bContinuous, 
		                           ref RFIDMASKPARAMS Mask)
		{
			return ApiCall.RfidKillTag(bSyncMode, KillPassword, bContinuous, ref Mask);
		}

		public RFID_RESULT KillTagEx(bool bSyncMode, string KillPassword, bool bContinuous)
		{
			RFIDMASKPARAMS_EX Dummy = new RFIDMASKPARAMS_EX();

			return ApiCall.RfidKillTagEx(bSyncMode, KillPassword, bContinuous, ref Dummy);
		}

        public RFID_RESULT KillTagEx(bool bSyncMode, string KillPassword, bool bContinuous, 
                                     ref RFIDMASKPARAMS_EX Mask)
        {
            return ApiCall.RfidKillTagEx(bSyncMode, KillPassword, bContinuous, ref Mask);
        }

        /// <summary>
        /// Array-mask kill: masks are filtered by SetSelectMask before RfidKillTagEx2.
        /// </summary>
        public RFID_RESULT KillTagEx(bool bSyncMode, string KillPassword, bool bContinuous, 
                                     RFIDSELMASKPARAMS_EX[] Masks, UInt32 NumberOfMasks)
        {
            RFID_RESULT nResult = RFID_RESULT.RFID_RESULT_FAILURE;
            RFIDSELMASKPARAMS_EX[] SelMask = null;

            SelMask = SetSelectMask(Masks, NumberOfMasks);

            nResult = ApiCall.RfidKillTagEx2(bSyncMode, KillPassword, bContinuous,
                                             SelMask, (UInt32)SelMask.Length);
            return nResult;
        }

		#endregion

		#region IRfidInterface

		public RFID_RESULT SetDefault()
		{
			return ApiCall.RfidSetDefault();
		}

		public RFID_RESULT EnableExtendedInformation(bool bEnable)
		{
			return ApiCall.RfidSetExtInfoEnable(bEnable);
		}

		/// <summary>
		/// Unlike its neighbours, this method catches every exception from the native call and
		/// returns RFID_RESULT_FAILURE instead of throwing.
		/// </summary>
		public RFID_RESULT EnableExtendedInformationEx(EXTENDED_INFORMATION nInfo, bool bEnable)
		{
			RFID_RESULT nResult = RFID_RESULT.RFID_RESULT_FAILURE;

			try
			{
				// The enum is narrowed to a single byte for the native call, so only its low eight
				// bits are passed.
				nResult = ApiCall.RfidSetExtInfoEnableEx((Byte)nInfo, bEnable);
			}
			catch (Exception ex)
			{
			}
			return nResult;
		}

		/// <summary>
		/// The native call receives a MAX_LEN-character string of NUL characters, and the text
		/// before the first NUL is returned; if no NUL remains, IndexOf gives -1 and Substring
		/// throws ArgumentOutOfRangeException.
		/// </summary>
		public string FirmwareVersion
		{
			get
			{
				// A string made from a zeroed char array is MAX_LEN NUL characters long.
				string szDesc = new string(new char[MAX_LEN]);
				
				ApiCall.RfidGetFirmwareVersion(szDesc);
				
				return szDesc.Substring(0, (szDesc.IndexOf("\0")));
			}
		}

		/// <summary>
		/// Same buffer-and-trim scheme as FirmwareVersion, with the same exception when no NUL
		/// remains.
		/// </summary>
		public string ProtocolVersion
		{
			get
			{
				string szDesc = new string(new char[MAX_LEN]);
				
				ApiCall.RfidGetProtocolVersion(szDesc);
				
				return szDesc.Substring(0, (szDesc.IndexOf("\0")));;
			}
		}

		/// <summary>
		/// Register access returns the native boolean directly; Value is filled through the
		/// reference only as far as the native call does.
		/// </summary>
		public bool GetR1000MacReg(UInt16 Reg, ref UInt32 Value)
		{
			return ApiCall.RfidGetR1000MacReg(Reg, ref Value);
		}

		public bool SetR1000MacReg(UInt16 Reg, UInt32 Value)
		{
			 return ApiCall.RfidSetR1000MacReg(Reg, Value);
		}

        public bool GetR1000Reg(Int32 Bank, UInt16 Reg, ref UInt32 Value)
        {
            return ApiCall.RfidGetR1000Reg(Bank, Reg, ref Value);
        }

        public bool SetR1000Reg(Int32 Bank, UInt16 Reg, UInt32 Value)
        {
            return ApiCall.RfidSetR1000Reg(Bank, Reg, Value);
        }

        public bool GetR2000Reg(Int32 Bank, UInt16 Reg, ref UInt32 Value)
        {
            return ApiCall.RfidGetR2000Reg(Bank, Reg, ref Value);
        }

        public bool SetR2000Reg(Int32 Bank, UInt16 Reg, UInt32 Value)
        {
            return ApiCall.RfidSetR2000Reg(Bank, Reg, Value);
        }

		/// <summary>
		/// The native result is not checked, so the property returns HOPPING_MODE.ANONYMOUS
		/// whenever the native call leaves Mode untouched.
		/// </summary>
		public HOPPING_MODE HoppingMode
		{
			get
			{
				HOPPING_MODE Mode = HOPPING_MODE.ANONYMOUS;

				ApiCall.RfidGetHoppingMode(ref Mode);

				return Mode;
			}
		}

        /// <summary>
        /// Value is the method's own copy of the struct, so anything the native call writes through
        /// the reference does not reach the caller's variable.
        /// </summary>
        public RFID_RESULT SetAirDura(AIRDURAPARAMS Value)
        {
            return ApiCall.RfidSetAirDura(ref Value);
        }
        
        /// <summary>
        /// Like the methods that follow, any exception from the native call is rethrown as a plain
        /// Exception that keeps only the message, so callers see Exception rather than the original
        /// type.
        /// </summary>
        public RFID_RESULT AlienBlockReadLock(bool bSyncMode, MEM_BANK MemBank,
                                              Byte LockMask, bool bContinuous,
                                              string AccessPassword,  ref RFIDMASKPARAMS Mask)
        {
            RFID_RESULT nResult = RFID_RESULT.RFID_RESULT_FAILURE;

            try
            {
                nResult = ApiCall.RfidAlienBlockReadLock(bSyncMode, MemBank, LockMask, 
                                                         bContinuous, AccessPassword,
                                                         ref Mask);
                return nResult;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }	
        }

        public RFID_RESULT AlienBlockReadLockEx(bool bSyncMode, MEM_BANK MemBank, 
                                                Byte LockMask, bool bContinuous,
                                                string AccessPassword, ref RFIDMASKPARAMS_EX Mask)
        {
            RFID_RESULT nResult = RFID_RESULT.RFID_RESULT_FAILURE;

            try
            {
                nResult = ApiCall.RfidAlienBlockReadLockEx(bSyncMode, MemBank, LockMask, 
                                                           bContinuous, AccessPassword,
                                                           ref Mask);
                return nResult;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }	
        }
       
        /// <summary>
        /// SetSelectMask runs inside the try, so an exception raised while building the masks is
        /// also rethrown as a plain Exception.
        /// </summary>
        public RFID_RESULT AlienBlockReadLockEx(bool bSyncMode, MEM_BANK MemBank,
                                                Byte LockMask, bool bContinuous,
                                                string AccessPassword, RFIDSELMASKPARAMS_EX[] Masks,
                                                UInt32 NumberOfMasks)
        {
            RFID_RESULT nResult = RFID_RESULT.RFID_RESULT_FAILURE;
            RFIDSELMASKPARAMS_EX[] SelMask = null;

            try
            {
                SelMask = SetSelectMask(Masks, NumberOfMasks);

                nResult = ApiCall.RfidAlienBlockReadLockEx2(bSyncMode, MemBank, LockMask, 
                                                            bContinuous, AccessPassword,
                                                            SelMask, (UInt32)SelMask.Length);
                return nResult;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }	
        }

        public RFID_RESULT BlockPermalock(bool bSyncMode, UInt32 ReadLock, MEM_BANK MemBank,
                                          UInt32 BlockPtr, UInt16 BlockMask, bool bContinuous,
                                          string AccessPassword, ref RFIDMASKPARAMS Mask)
        {
            RFID_RESULT nResult = RFID_RESULT.RFID_RESULT_FAILURE;

            try
            {
                nResult = ApiCall.RfidBlockPermalock(bSyncMode, ReadLock, MemBank,
                                                  BlockPtr, BlockMask, bContinuous,
                                                  AccessPassword, ref Mask);
                return nResult;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }	
        }

        /// <summary>
        /// Overload with a BlockRange and an array of 16-bit block masks, routed to
        /// RfidBlockPermalockEx3 rather than RfidBlockPermalock.
        /// </summary>
        public RFID_RESULT BlockPermalock(bool bSyncMode, UInt32 ReadLock, MEM_BANK MemBank,
                                          UInt32 BlockPtr, Byte BlockRange, UInt16[] BlockMask, 
                                          bool bContinuous, string AccessPassword, 
                                          ref RFIDMASKPARAMS Mask)
        {
            RFID_RESULT nResult = RFID_RESULT.RFID_RESULT_FAILURE;

            try
            {
                nResult = ApiCall.RfidBlockPermalockEx3(bSyncMode, ReadLock, MemBank,
                                                  BlockPtr, BlockRange, BlockMask, bContinuous,
                                                  AccessPassword, ref Mask);
                return nResult;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }	
        }


        public RFID_RESULT BlockPermalockEx(bool bSyncMode, UInt32 ReadLock, MEM_BANK MemBank,
                                            UInt32 BlockPtr, UInt16 BlockMask, bool bContinuous,
                                            string AccessPassword, ref RFIDMASKPARAMS_EX Mask)
        {
            RFID_RESULT nResult = RFID_RESULT.RFID_RESULT_FAILURE;

            try
            {
                nResult = ApiCall.RfidBlockPermalockEx(bSyncMode, ReadLock, MemBank,
                                                  BlockPtr, BlockMask, bContinuous,
                                                  AccessPassword, ref Mask);
                return nResult;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }	
        }


        /// <summary>
        /// Ranged Ex overload routed to RfidBlockPermalockEx4.
        /// </summary>
        public RFID_RESULT BlockPermalockEx(bool bSyncMode, UInt32 ReadLock, MEM_BANK MemBank,
                                            UInt32 BlockPtr, Byte BlockRange, UInt16[] BlockMask, 
                                            bool bContinuous, string AccessPassword, 
                                            ref RFIDMASKPARAMS_EX Mask)
        {
            RFID_RESULT nResult = RFID_RESULT.RFID_RESULT_FAILURE;

            try
            {
                nResult = ApiCall.RfidBlockPermalockEx4(bSyncMode, ReadLock, MemBank,
                                                  BlockPtr, BlockRange, BlockMask, bContinuous,
                                                  AccessPassword, ref Mask);
                return nResult;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }	
        }
        
		/// <summary>
		/// Single 16-bit block mask with filtered selection masks, routed to RfidBlockPermalockEx2.
		/// </summary>
		public RFID_RESULT BlockPermalockEx(bool bSyncMode, UInt32 ReadLock, MEM_BANK MemBank,
		                                    UInt32 BlockPtr, UInt16 BlockMask, bool bContinuous,
		                                    string AccessPassword,
		                                    RFIDSELMASKPARAMS_EX[] Masks, UInt32 NumberOfMasks)
		{
			RFID_RESULT nResult = RFID_RESULT.RFID_RESULT_FAILURE;
			RFIDSELMASKPARAMS_EX[] SelMask = null;
			
			try
			{
				SelMask = SetSelectMask(Masks, NumberOfMasks);
				
				nResult = ApiCall.RfidBlockPermalockEx2(bSyncMode, ReadLock, MemBank,
				                                        BlockPtr, BlockMask, bContinuous,
				                                        AccessPassword, SelMask, (UInt32)SelMask.Length);
				return nResult;
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}	
		}

        /// <summary>
        /// Ranged form with filtered selection masks, routed to RfidBlockPermalockEx5.
        /// </summary>
        public RFID_RESULT BlockPermalockEx(bool bSyncMode, UInt32 ReadLock, MEM_BANK MemBank,
                                            UInt32 BlockPtr, Byte BlockRange, UInt16[] BlockMask, 
                                            bool bContinuous, string AccessPassword,
                                            RFIDSELMASKPARAMS_EX[] Masks, UInt32 NumberOfMasks)
        {
            RFID_RESULT nResult = RFID_RESULT.RFID_RESULT_FAILURE;
            RFIDSELMASKPARAMS_EX[] SelMask = null;

            try
            {
                SelMask = SetSelectMask(Masks, NumberOfMasks);

                nResult = ApiCall.RfidBlockPermalockEx5(bSyncMode, ReadLock, MemBank,
                                                        BlockPtr, BlockRange, BlockMask, bContinuous,
                                                        AccessPassword, SelMask, (UInt32)SelMask.Length);
                return nResult;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }	
        }

        /// <summary>
        /// Forwards the enable flag to RfidCWEnable; failures surface as a non-OK result or as a
        /// rethrown plain Exception.
        /// </summary>
        public RFID_RESULT CWEanble(bool Enable)
        {
            RFID_RESULT nResult = RFID_RESULT.RFID_RESULT_FAILURE;
            
            try
            {
                nResult = ApiCall.RfidCWEnable(Enable);
                return nResult;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }	
        }
               
        
        /// <summary>
        /// mode is filled through the reference by the native call; the returned boolean is the
        /// native call's own result.
        /// </summary>
        public bool GetEuroMode(ref UInt32 mode)
        {
            bool nResult = false;

            try
            {
                nResult = ApiCall.RfidGetEuroMode(ref mode);
                return nResult;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }	
        }

        public bool SetEuroMode(UInt32 mode)
        {
            bool nResult = false;

            try
            {
                nResult = ApiCall.RfidSetEuroMode(mode);

                return nResult;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }	
        }
        
        /// <summary>
        /// EPC is passed to the native call as given, and the native result is returned.
        /// </summary>
        public RFID_RESULT GetAccessedEPC(string EPC)
        {
            try
            {
                RFID_RESULT nResult = ApiCall.RfidGetAccessedEPC(EPC);
                return nResult;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }	
        }
		#endregion

		#region HighLevel Interface

		/// <summary>
		/// The getter ignores the native result and returns 0 if the native call leaves nQValue
		/// untouched.
		/// </summary>
		public UInt32 QValue
		{
			get
			{			
				UInt32 nQValue = 0;
				
				ApiCall.RfidGetQValue(ref nQValue);

				return nQValue;
			}
			set
			{
				RFID_RESULT nResult = RFID_RESULT.RFID_RESULT_FAILURE;

				nResult = ApiCall.RfidSetQValue(value);
				// Any non-OK result from the native setter raises an Exception whose message names
				// the range 0 ~ 15, whatever the actual cause; the value itself is not
				// range-checked here.
				if (nResult != RFID_RESULT.RFID_RESULT_OK)
					throw new Exception("Q Value: 0 ~ 15");
			}
		}

		/// <summary>
		/// Getter returns 0 when the native call leaves the value untouched; any non-OK set raises
		/// an Exception with the text 0 ~ 60.
		/// </summary>
		public UInt32 OperationTime
		{
			get
			{			
				UInt32 nOpertaionTime = 0;
				
				ApiCall.RfidGetOperationTime(ref nOpertaionTime);

				return nOpertaionTime;
			}
			set
			{
				RFID_RESULT nResult = RFID_RESULT.RFID_RESULT_FAILURE;

				nResult = ApiCall.RfidSetOperationTime(value);
				if (nResult != RFID_RESULT.RFID_RESULT_OK)
					throw new Exception("OperationTime: 0 ~ 60");
			}
		}

		/// <summary>
		/// Getter returns 0 when the native call leaves the value untouched; any non-OK set raises
		/// an Exception with the text 0 ~ 30.
		/// </summary>
		public UInt32 PowerLevel
		{
			get
			{			
				UInt32 nPowerLevel = 0;
				
				ApiCall.RfidGetPowerLevel(ref nPowerLevel);

				return nPowerLevel;
			}
			set
			{
				RFID_RESULT nResult = RFID_RESULT.RFID_RESULT_FAILURE;

				nResult = ApiCall.RfidSetPowerLevel(value);
				if (nResult != RFID_RESULT.RFID_RESULT_OK)
					throw new Exception("PowerLevel: 0 ~ 30");
			}
		}

		/// <summary>
		/// Neither accessor checks the native result, so a failed set goes unnoticed and a failed
		/// get returns SESSION_0.
		/// </summary>
		public SESSION_TYPE Session
		{
			get
			{
				SESSION_TYPE nSession = SESSION_TYPE.SESSION_0;
				
				ApiCall.RfidGetSession(ref nSession);

				return nSession;
			}
			set
			{
				ApiCall.RfidSetSession(value);
			}
		}

		/// <summary>
		/// The target is read through unmanaged memory rather than a ref parameter, and only its
		/// first byte is used before casting it to SESSION_TARGET.
		/// </summary>
		public SESSION_TARGET InventoryTarget
		{
			get
			{
				Byte nInventoryState = 0xFF;

				IntPtr pInventoryState=new IntPtr();

				// The block is sized from an IntPtr, so it is at least one byte, which is all that
				// is read back below.
				pInventoryState = Marshal.AllocHGlobal(Marshal.SizeOf(pInventoryState));
				
				ApiCall.RfidGetInventoryTarget(pInventoryState);
				
				// Reads one byte from the block the native call filled; the memory must stay
				// allocated until this read, which is why it is freed only afterwards.
				nInventoryState = (Byte)Marshal.PtrToStructure(pInventoryState, typeof(Byte));
			
				Marshal.FreeHGlobal(pInventoryState);

				return (SESSION_TARGET)nInventoryState;
			}
			set
			{
				ApiCall.RfidSetInventoryTarget((Byte)value);
			}
		}

		/// <summary>
		/// Plain get/set pass-through; results are not checked and the getter returns 0 if the
		/// native call leaves nState untouched.
		/// </summary>
		public UInt32 LBTChannelState
		{
			get
			{
				UInt32 nState = 0;

				ApiCall.RfidGetLbtChState(ref nState);

				return nState;
			}
			set
			{
				 ApiCall.RfidSetLbtChState(value);
			}
		}

		/// <summary>
		/// Same pass-through pattern as LBTChannelState, backed by the channel-state native calls.
		/// </summary>
		public UInt32 ChannelState
		{
			get
			{
				UInt32 nState = 0;

				ApiCall.RfidGetChannelState(ref nState);

				return nState;
			}
			set
			{
				ApiCall.RfidSetChannelState(value);
			}
		}

        public UInt32 LBTTime
        {
            get
            {
                UInt32 nLBTTime = 0;

                ApiCall.RfidGetLbtTime(ref nLBTTime);

                return nLBTTime;
            }
            set
            {
                // Values above 4000 are clamped before the call, so 5000 becomes 4000, while
                // values from 0 to 4000 pass unchanged.
                if (value < 0)          value = 0;
                else if (value > 4000)	value = 4000;

                // Non-OK results become exceptions: RFID_COMMUNICATION_ERROR_SALEN maps to "Not
                // Supported" and any other failure to "Command Error".
                RFID_RESULT Result = ApiCall.RfidSetLbtTime(value);
                if (Result == RFID_RESULT.RFID_RESULT_OK) return;
                if (Result == RFID_RESULT.RFID_COMMUNICATION_ERROR_SALEN)
                    throw new Exception("Not Supported");
                else
                    throw new Exception("Command Error");
            }
        }


		/// <summary>
		/// Getter returns the native value directly; any non-OK set raises an Exception with the
		/// text 0 ~ 255.
		/// </summary>
		public Int32 Selects
		{
			get
			{
				return ApiCall.RfidGetSelects();
			}
			set
			{
				RFID_RESULT nResult = RFID_RESULT.RFID_RESULT_FAILURE;

				nResult = ApiCall.RfidSetSelects(value);
				if (nResult != RFID_RESULT.RFID_RESULT_OK)
					throw new Exception("Selects: 0 ~ 255");
			}
		}

		/// <summary>
		/// Write-only property that clamps the duty to 10..100 before the unsigned cast, so 5
		/// becomes 10, 150 becomes 100, and a negative value becomes 10 rather than wrapping to a
		/// large uint.
		/// </summary>
		public int AirDuty
		{
			set
			{
				int nDuty = value;

				if (nDuty > 100)
					nDuty = 100;

				if (nDuty < 10)
					nDuty = 10;

				ApiCall.RfidSetAirDuty((uint)nDuty);
			}	
		}

        /// <summary>
        /// Read-only; returns 0 if the native call leaves MaxPwr untouched, since its result is not
        /// checked.
        /// </summary>
        public uint MaxPwr
        {
            get
            {
                uint MaxPwr = 0;

                ApiCall.RfidGetXcvrMaxPwr(ref MaxPwr);

                return MaxPwr;
            }
        }

		/// <summary>
		/// Any non-OK result from the status query is reported as false, so "disabled" and "query
		/// failed" look the same to callers.
		/// </summary>
		public bool EnableTagFocus
		{
			get
			{
				bool bEnable = false;

				RFID_RESULT Result = ApiCall.RfidGetTagFocusStatus(ref bEnable);
				if (Result == RFID_RESULT.RFID_RESULT_OK) 
				{
					return bEnable;
				} 
				else 
				{
					bEnable = false;
					return bEnable;
				}
			}
			// Setter uses the same result mapping as LBTTime: SALEN becomes "Not Supported" and
			// every other failure becomes "Command Error".
			set
			{
				RFID_RESULT Result = ApiCall.RfidSetTagFocus(value);
                if (Result == RFID_RESULT.RFID_RESULT_OK) return;
                if (Result == RFID_RESULT.RFID_COMMUNICATION_ERROR_SALEN)
                    throw new Exception("Not Supported");
                else
                    throw new Exception("Command Error");
			}
		}
		
		public uint ModuleType
		{
			get
			{
				uint ModuleType = 0;

                ModuleType = ApiCall.RfidGetModuleType();
                // Maps raw native codes to the public constants: 1 gives H1000 (0x31), 4 gives
                // I900 (0x33), 5 gives I2000 (0x32), and 0, 2, 3 or any other value give
                // MODULE_TYPE_NONE (0x30).
                switch (ModuleType)
                {
                    case 0: 
                    case 2:
                    case 3:  ModuleType = MODULE_TYPE_NONE; break;
                    case 1:	 ModuleType = MODULE_TYPE_H1000; break;
                    case 4:  ModuleType = MODULE_TYPE_I900; break;
                    case 5:	 ModuleType = MODULE_TYPE_I2000; break;
                    default: ModuleType = MODULE_TYPE_NONE; break;
                }

				return ModuleType;
			}
		}
      
		/// <summary>
		/// Uses a 128-character NUL buffer; on a non-OK result it returns string.Empty, otherwise
		/// the text before the first NUL.
		/// </summary>
		public string OemID
		{
			get
			{
				string OemID = new string(new char[128]);
				string Result = string.Empty;


                // Trimming happens only on success, so a failed query never reaches Substring.
                if (ApiCall.RfidGetOemId(OemID) == RFID_RESULT.RFID_RESULT_OK)
                {
                    Result = OemID.Substring(0, (OemID.IndexOf('\0')));
                }

                return Result;
			}
		}

		#endregion
	}
}
