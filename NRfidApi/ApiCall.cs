using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

[module: DefaultCharSet(CharSet.Unicode)]

namespace NRfidApi
{
    /// <summary>
    ///   <para>Generators error codes.</para>
    /// </summary>
    public enum RFID_RESULT
    {
        ///<summary>The operation was completed successfully.</summary>
        RFID_RESULT_OK = 0,
        ///<summary>No tag response.</summary>
        RFID_RESULT_NO_TAG_RESPONSE,
        ///<summary>The Tag did not respond to 'Kill Tag' or 'LockField' command.</summary>
        RFID_RESULT_ACCESS_ERROR,
        ///<summary>The data length that tags can accommodate is shorter than length specified by indicator.</summary>
        RFID_RESULT_TAG_DATA_LENGTH_NO_RESPONSE,
        ///<summary>The tag did not respond to the 'KillTag' or 'LockField' command.</summary>
        RFID_RESULT_TAG_ACCESS_ERROR,
        ///<summary>Because of the weak electric field, reader cannot decode tag response.</summary>
        RFID_RESULT_WEAK_SIGNAL_ERROR,
        ///<summary>Reader failed to reset Q value.</summary>
        RFID_RESULT_Q_SET_ERROR,
        ///<summary>The output power is limited to adapt to operational regulation of the specified frequency band.</summary>
        RFID_RESULT_OUTPUT_POWER_LIMITED,
        ///<summary>Reader does not support specified frequency band.</summary>
        RFID_RESULT_UNSUPPORTED_BAND,
        ///<summary>Reader does not support FHSS.</summary>
        RFID_RESULT_FHSS_NOT_SUPPORTED,
        ///<summary>Reader does not support LBT.</summary>
        RFID_RESULT_LBT_NOT_SUPPORTED,
        ///<summary>The time reader searches for an FHSS channel may be too short.</summary>
        RFID_RESULT_FHSS_CH_SETTLE_TIME_TOO_SHORT,
        ///<summary>The time reader waits for the specified frequency band to clear may be too short.</summary>
        RFID_RESULT_LBT_CH_SETTLE_TIME_TOO_SHORT,
        ///<summary>The time reader identifies back scatter modulation channel may be too short.</summary>
        RFID_RESULT_MODULATION_CH_SETTLE_TIME_TOO_SHORT,
        ///<summary>The time reader waits for the tag responding after sending query command may be too short.</summary>
        RFID_RESULT_QUERY_TIME_TOO_SHORT,
        ///<summary>The time reader waits for the tag responding after sending other commands may be too short.</summary>
        RFID_RESULT_OTHER_TIME_TOO_SHORT,
        ///<summary>The time reader sends CW after sending query command may be too short.</summary>
        RFID_RESULT_CW_TIME_TOO_SHORT,
        ///<summary>Reader has no MAC.</summary>
        RFID_RESULT_NO_MAC,
        ///<summary>Exceeds the limit of the MAC board.</summary>
        RFID_RESULT_MAC_LIMITED,
        ///<summary>Received a corrupted frame due to lightweight interference.</summary>
        RFID_RESULT_FRAME_ERROR,
        ///<summary>Pc+Epc+Crc+handle length over flowed.</summary>
        RFID_RESULT_FRAME_RESPONSE_DATA_OVERFLOW,
        ///<summary>CRC check or HCRC5 failed.</summary>
        RFID_RESULT_CRC_ERROR,
        ///<summary>Immediately abort the read, write or kill operation.</summary>
        RFID_RESULT_ABORT,
        ///<summary>The operation you specified cannot be run because the tag status is failure.</summary>
        RFID_RESULT_TAG_NOT_SSC_KEY_FLAG_SET,
        ///<summary>Failure to read from or write to the tag.</summary>
        RFID_RESULT_TAG_STATUS_BAD,
        ///<summary>The tag type you specified cannot be run.</summary>
        RFID_RESULT_TAG_TYPE_NOT_SUPPORTED,
        ///<summary>More than one tag responded backscatter modulation channel may have interfered each other.</summary>
        RFID_RESULT_MULTI_TAGS,
        ///<summary>The tag did not respond to “Query” command.</summary>
        RFID_TAG_NO_RESPONSE_TO_QUERY,
        ///<summary>Receive a tag RN16, but not receive an Ack.</summary>
        RFID_TAG_NO_ACK_RESPONSE,
        ///<summary>The tag did not respond to “Req_Handle” command, reader cannot get a handle.</summary>
        RFID_TAG_NO_RESPONSE_TO_REQHANDLE,
        ///<summary>The tag responded to “Req_Handle” command, but the handle is wrong.</summary>
        RFID_TAG_RESPONSE_HANDLE_ERROR,
        ///<summary>Overlap the enabled transponders.</summary>
        RFID_TAG_RESPONSE_OVERLAP,
        ///<summary>Overlap the disabled transponders.</summary>
        RFID_TAG_RESPONSE_OVERLAP_DISABLED,
        ///<summary>The antenna dwells too long searching for tags.</summary>
        RFID_LIST_EMPTY,
        ///<summary>The antenna dwells too long searching for tags.</summary>
        RFID_TIMEOUT,
        
        /// <summary>
        /// These values are the codes the native library returns, so they must not change. A member
        /// without an explicit value takes the previous value plus one. For example,
        /// RFID_RESULT_NO_TAG_RESPONSE is 1, RFID_COMMUNICATION_ERROR_CLOSE is 1025 and
        /// RFID_API_STATUS_LOCKED_ERROR is 1553. Inserting or reordering an implicit member shifts
        /// every code after it.
        /// </summary>
        RFID_INVALID_INTERNAL_PARAM_RET=512,
        /// <summary>
        /// Codes in this block are sparse. A returned value with no member, such as 513, still
        /// converts to RFID_RESULT and prints as its number.
        /// </summary>
        RFID_UNAUTHORISED_INVENTORY_FLAG_TARGET=514,
        RFID_UNAUTHORISED_POINTER_OVERFLOW = 530,
        RFID_UNAUTHORISED_QUERY_RESPONSE_LESS_THAT16BITS=532,

        ///<summary>Not enough place in buffer to pass data.</summary>
        RFID_NO_SPACE_IN_BUFFER=768,
        /// <summary>
        /// 770 and 787 have no member, so those codes fall through a switch over these names to its
        /// default case.
        /// </summary>
        RFID_TAG_ERROR_INCCORECT_DATALEN=769,
        RFID_TAG_ERR_SELECT=771,
        RFID_TAG_PWRCTRL=772,
        RFID_TAG_UNLOCK_FAIL=773,
        RFID_TAG_DISABLE_FAIL=774,
        RFID_TAG_INCORRECT_TAG=775,
        RFID_TAG_INCCORRECT_CON=776,
        RFID_INCORRECT_MEM_ADDR=777,
        RFID_TAG_ERROR_READCUSTUM=778,
        RFID_APP_READ_FAIL=779,
        RFID_APP_LOCK_FAIL=780,
        RFID_APP_KILL_FAIL=781,
        RFID_APP_UNLOCK_FAIL=782,
        RFID_APP_WRITE_FAIL=783,
        RFID_MEM_READER_ACCESS_ERROR=784,
        RFID_INCORRECT_ACCESSPSW=785,
        RFID_TAGS_SEL_OVRFLOW=786,
        RFID_APP_ACCESSED_FAIL			= 788,

        ///<summary>The specified port is not available.</summary>
        RFID_COMMUNICATION_ERROR_UNINIT = 1024,
        ///<summary>Failure to close an open port with 'close' operation.</summary>
        RFID_COMMUNICATION_ERROR_CLOSE,
        ///<summary>Failure to send a command to the reader.</summary>
        RFID_COMMUNICATION_ERROR_SEND,
        ///<summary>Failure to receive a response from the reader.</summary>
        RFID_COMMUNICATION_ERROR_RECEIVE,
        ///<summary>Time-out error. No response returned in the specified time-out limit.</summary>
        RFID_COMMUNICATION_ERROR_TIMEOUT,
        ///<summary>Invalid format of buffer. Some of the mandatory parameter is missing.</summary>
        RFID_COMMUNICATION_ERROR_FORMAT,
        ///<summary>Reserved.</summary>
        RFID_COMMUNICATION_ERROR_UNIMPLEMENTED,
        ///<summary>Unsupported commands.</summary>
        RFID_COMMUNICATION_ERROR_SALEN,
        ///<summary>Now the Reader has been in a state a command can be run.</summary>
        RFID_COMMUNICATION_ERROR_CMD_UNDER_RUNNING,

        ///<summary>A critical failure has occurred. The reader will turn off.</summary>
        RFID_OTHER_ERROR = 1280,
        ///<summary>Out of memory to perform a particular operation.</summary>
        RFID_OTHER_ERROR_MEMORY,
        ///<summary>Invalid Parameter.</summary>
        RFID_BAD_PARAMETER,
        ///<summary>Internal error in API.</summary>
        RFID_API_INTERNAL_ERROR = 1552,
        ///<summary>Error in status lock mechanism.</summary>
        RFID_API_STATUS_LOCKED_ERROR,
        ///<summary>You cannot call this command while a command is under running.</summary>
        RFID_API_CMD_ERROR,
        ///<summary>The buffer allocated to save parsed EPC+CRC+PC is overflowed.</summary>
        RFID_API_EPC_BUFFER_OVERFLOW,
        ///<summary>Invalid internal parameter when doing inventory.</summary>
        RFID_API_INVALID_INTERNAL_PARAM,
        ///<summary>The library with that filename was not found, you should install it.</summary>
        RFID_API_LIBRARY_NOT_FOUND,
        ///<summary>You cannot call this command in current engineering test state.</summary>
        RFID_API_CMD_FORBIDDEN,
        ///<summary>Unknown API fault.</summary>
        RFID_API_UNKNOWN_FAULT,

        ///<summary>Invalid frame header.</summary>
        RFID_INVALID_FRAMEHEADER = 2048,
        ///<summary>Invalid frame form.</summary>
        RFID_INVALID_ASSIGN_FORM,
        ///<summary>Invalid frame length.</summary>
        RFID_INVALID_FRAMELEN,
        ///<summary>Invalid command.</summary>
        RFID_INVALID_COMMAND,
        ///<summary>Invalid statement.</summary>
        RFID_INVALID_STATUS,
        ///<summary>Invalid cmd end address.</summary>
        RFID_INVALID_PTR,
        ///<summary>Invalid word count.</summary>
        RFID_INVALID_COUNT,
        ///<summary>Invalid set loop.</summary>
        RFID_INVALID_SET_LOOP,
        ///<summary>Queue is full.</summary>
        RFID_INVALID_BUFFER_FULL,
        ///<summary>Invalid channel type.</summary>
        RFID_INVALID_CHANNEL_TYPE_ERROR,
        ///<summary>Invalid class.</summary>
        RFID_INVALID_TAG_CLASS,
        ///<summary>Invalid Gen2 target command.</summary>
        RFID_INVALID_TAG_TYPE,
        
        ///<summary>Invalid Gen2 session.</summary>
        RFID_INVALID_GEN2_SESSION,
        ///<summary>Invalid Gen2 s0 target.</summary>
        RFID_INVALID_GEN2_S0_TARGET,
        ///<summary>Invalid Gen2 s2 target.</summary>
        RFID_INVALID_GEN2_S2_TARGET,
        ///<summary>Invalid Gen2 s3 target.</summary>
        RFID_INVALID_GEN2_S3_TARGET,
        ///<summary>Invalid gen2 sl target.</summary>
        RFID_INVALID_GEN2_SL_TARGET,
        ///<summary>Invalid ISO MAXSLOT.</summary>
        RFID_INVALID_ISO_MAXSLOT,
        ///<summary>Invalid ISO ANTECOLLISION.</summary>
        RFID_INVALID_ISO_ANTCOLLISION,
        ///<summary>Invalid Q mode.</summary>
        RFID_INVALID_Q_MODE,
        ///<summary>Invalid PIE value.</summary>
        RFID_INVALID_PIE,
        ///<summary>Invalid Tari.</summary>
        RFID_INVALID_TARI,
        ///<summary>Invalid Dr.</summary>
        RFID_INVALID_DR,
        ///<summary>Invalid M.</summary>
        RFID_INVALID_M,
        ///<summary>Invalid TRext.</summary>
        RFID_INVALID_TREXT,
        ///<summary>Invalid T1 MIN.</summary>
        RFID_INVALID_T1_MIN,
        ///<summary>Invalid T1 ADJ.</summary>
        RFID_INVALID_T1_ADJ,
        ///<summary>Invalid T2.</summary>
        RFID_INVALID_T2,
        ///<summary>Invalid target.</summary>
        RFID_INVALID_TARGET,
        ///<summary>Invalid Speed.</summary>
        RFID_INVALID_SPEED,
        ///<summary>Invalid Qmin.</summary>
        RFID_INVALID_QMIN,
        ///<summary>Invalid Qmax.</summary>
        RFID_INVALID_QMAX,
        ///<summary>Invalid C_Value.</summary>
        RFID_INVALID_C_VALUE,
        ///<summary>Invalid readwrite mode.</summary>
        RFID_INVALID_READWRITE_MODE,
        ///<summary>Invalid read start address.</summary>
        RFID_INVALID_READWRITE_START_ADDR,
        ///<summary>Invalid read length.</summary>
        RFID_INVALID_READ_LENGTH,
        ///<summary>Invalid write length.</summary>
        RFID_INVALID_WRITE_LENGTH,

        ///<summary>Io error.</summary>
        RFID_IO_ERROR = 3072,
        ///<summary>Ret buff over flow.</summary>
        RFID_RET_BUFF_OVERFLOW,
        ///<summary>Bb comm err.</summary>
        RFID_BB_COMM_ERR,
        ///<summary>Pll lock detect err.</summary>
        RFID_PLL_LOCK_DETECT_ERR,
        ///<summary>Rfic err.</summary>
        RFID_RFIC_ERR,
        ///<summary>High temp err.</summary>
        RFID_HIGH_TEMP_ERR ,
        ///<summary>Low temp err.</summary>
        RFID_LOW_TEMP_ERR,
        ///<summary>Ad convert err.</summary>
        RFID_AD_CONVERT_ERR,
        ///<summary>Rom err.</summary>
        RFID_ROM_ERR,
        ///<summary>Working err.</summary>
        RFID_WORKING_ERR,
        ///<summary>Power down err.</summary>
        RFID_POWER_DOWN_ERR,
        //Self defined error messages
        RFID_USED				=8192,

        /// <summary>
        /// These are the only negative codes. A check like result != RFID_RESULT_OK catches them,
        /// but result &gt; RFID_RESULT_OK would treat them as success.
        /// </summary>
        RFID_RESULT_FAILURE = -1,
        NODATA = -2

    }

    /// <summary>
    /// CONTINUOUS_READ is 1 by position. CONTINU_WITH_RETURN is pinned to 2, the value it would get
    /// anyway.
    /// </summary>
    public enum RFID_READ_TYPE { SINGLE_READ = 0, CONTINUOUS_READ,CONTINU_WITH_RETURN = 2 };

    /// <summary>
    ///   <para>Generators notification message for async mode.</para>
    /// </summary>
    internal enum RFID_MESSAGE
    {
        ///<summary>Add tag response.</summary>
        ADD_TAG_RESPONSE = 0x02c0,
        ///<summary>Add version response.</summary>
        ADD_VERSION_RESPONSE = 0x02c3,
        ///<summary>Add Protocol response.</summary>
        ADD_PROTOCOL_RESPONSE = 0x02c4,
        ///<summary>Add hop response.</summary>
        ADD_HOP_RESPONSE = 0x02c5,
        ///<summary>Add Power response.</summary>
        ADD_POWER_RESPONSE = 0x02c6,
        ///<summary>Add Search Flag response.</summary>
        ADD_SEARCH_FLAG_RESPONSE = 0x02c1,
        ///<summary>Add Invenetory finish response.</summary>
        ADD_INVENTORY_FINISH_RESPONSE = 0x02c2,
        ///<summary>Add port response.</summary>
        ADD_PORT_RESPONSE = 0x02c7,
        ///<summary>Add antennas response.</summary>
        ADD_ANTENNAS_RESPONSE = 0x02c8,
        ///<summary>Add session response.</summary>
        ADD_SESSION_RESPONSE = 0x02cb,
        ///<summary>Add speed response.</summary>
        ADD_SPEED_RESPONSE = 0x02cc,
        ///<summary>Add protocol target response.</summary>
        ADD_PROTOCOL_TARGET_RESPONSE = 0x02cd,
        ///<summary>Add q response.</summary>
        ADD_Q_RESPONSE = 0x02ce,
        ///<summary>Add tag type response.</summary>
        ADD_TAG_TYPE_RESPONSE = 0x02cf,
        ///<summary>Add mem bank response.</summary>
        ADD_MEM_BANK_RESPONSE = 0x02d0,
        ///<summary>Add lock response</summary>
        ADD_LOCK_RESPONSE = 0x02d1,
        ///<summary>Add kill response.</summary>
        ADD_KILL_RESPONSE = 0x02d2,
        ///<summary>Add permalock response.</summary>
        ADD_PERMALOCK_RESPONSE = 0x02d3,
        ///<summary>Add unlock response.</summary>
        ADD_UNLOCK_RESPONSE = 0x02d4,
        ///<summary>Add accessed EPC response.</summary>
        ADD_ACCESSED_EPC_RESPONSE = 0x02ee,
        ///<summary>Add UHF region response.</summary>
        ADD_UHF_REGION_RESPONSE = 0x02ef,
        ///<summary>Add LBT DWELL TIME response.</summary>
        ADD_LBT_DWELL_TIME_RESPONSE = 0x02f0,
        ///<summary>Add Channel state response.</summary>
        ADD_CHANNEL_STATE_RESPONSE = 0x02f1,

        ///<summary>Confirmed Add tag response.</summary>
        CONFIRMED_ADD_TAG_RESPONSE = 0x08c0,
        ///<summary>Confirmed Add version response.</summary>
        CONFIRMED_ADD_VERSION_RESPONSE = 0x08c3,
        ///<summary>Confirmed Add Protocol response.</summary>
        CONFIRMED_ADD_PROTOCOL_RESPONSE = 0x08c4,
        ///<summary>Confirmed Add hop response.</summary>
        CONFIRMED_ADD_HOP_RESPONSE = 0x08c5,
        ///<summary>Confirmed Add Power response.</summary>
        CONFIRMED_ADD_POWER_RESPONSE = 0x08c6,
        ///<summary>Confirmed Add Search Flag response.</summary>
        CONFIRMED_ADD_SEARCH_FLAG_RESPONSE = 0x08c1,
        ///<summary>Confirmed Add Invenetory finish response.</summary>
        CONFIRMED_ADD_INVENTORY_FINISH_RESPONSE = 0x08c2,
        ///<summary>Confirmed Add port response.</summary>
        CONFIRMED_ADD_PORT_RESPONSE = 0x08c7,
        ///<summary>Confirmed Add antennas response.</summary>
        CONFIRMED_ADD_ANTENNAS_RESPONSE = 0x08c8,
        ///<summary>Confirmed Add session response.</summary>
        CONFIRMED_ADD_SESSION_RESPONSE = 0x08cb,
        ///<summary>Confirmed Add speed response.</summary>
        CONFIRMED_ADD_SPEED_RESPONSE = 0x08cc,
        ///<summary>Confirmed Add protocol target response.</summary>
        CONFIRMED_ADD_PROTOCOL_TARGET_RESPONSE = 0x08cd,
        ///<summary>Confirmed Add q response.</summary>
        CONFIRMED_ADD_Q_RESPONSE = 0x08ce,
        ///<summary>Confirmed Add tag type response.</summary>
        CONFIRMED_ADD_TAG_TYPE_RESPONSE = 0x08cf,
        ///<summary>Confirmed Add mem bank response.</summary>
        CONFIRMED_ADD_MEM_BANK_RESPONSE = 0x08d0,
        ///<summary>Confirmed Add lock response</summary>
        CONFIRMED_ADD_LOCK_RESPONSE = 0x08d1,
        ///<summary>Confirmed Add kill response.</summary>
        CONFIRMED_ADD_KILL_RESPONSE = 0x08d2,
        ///<summary>Confirmed Add permalock response.</summary>
        CONFIRMED_ADD_PERMALOCK_RESPONSE = 0x08d3,
        ///<summary>Confirmed Add unlock response.</summary>
        CONFIRMED_ADD_UNLOCK_RESPONSE = 0x08d4,
        ///<summary>Confirmed Add accessed EPC response.</summary>
        CONFIRMED_ADD_ACCESSED_EPC_RESPONSE = 0x08ee,
        ///<summary>Confirmed Add UHF region response.</summary>
        CONFIRMED_ADD_UHF_REGION_RESPONSE = 0x08ef,
        ///<summary>Confirmed Add LBT DWELL TIME response.</summary>
        CONFIRMED_ADD_LBT_DWELL_TIME_RESPONSE = 0x08f0,
        ///<summary>Confirmed Add Channel state response.</summary>
        CONFIRMED_ADD_CHANNEL_STATE_RESPONSE = 0x08f1,

        /// <summary>
        /// Every value in this enum is explicit, so source order does not affect the numbers. Each
        /// ADD and CONFIRMED_ADD pair shares its low byte, as in 0x02c0 and 0x08c0, and so does
        /// this 0x09c0.
        /// </summary>
        RFAT_ADD_TAG_RESPONSE = 0x09c0,

        ///<summary>TimeChanged message used for Power On/Off and inventory callbacks.</summary>
        TimeChanged = 0x1018,

        ///<summary>TimeChanged message used for Power On/Off and inventory callbacks.</summary>
        TimeChanged2 = 0x100E,

        ///<summary>WM_APP + 2 message used for passing result code.</summary>
        IOCOMPLETE_RESULT = 0x4002

    }

    /// <summary>
    /// This is a public mirror of the response values in RFID_MESSAGE, using a RESULT_ prefix and
    /// the same numbers. It is the CallbackType in RFIDCALLBACKDATA. A value added to one enum
    /// needs the same number in the other. TimeChanged, TimeChanged2 and IOCOMPLETE_RESULT have no
    /// counterpart here.
    /// </summary>
    public enum RFID_CALLBACK_TYPE
    {
        ///<summary>Add tag response.</summary>
        RESULT_ADD_TAG_RESPONSE = 0x02c0,
        ///<summary>Add version response.</summary>
        RESULT_ADD_VERSION_RESPONSE = 0x02c3,
        ///<summary>Add Protocol response.</summary>
        RESULT_ADD_PROTOCOL_RESPONSE = 0x02c4,
        ///<summary>Add hop response.</summary>
        RESULT_ADD_HOP_RESPONSE = 0x02c5,
        ///<summary>Add Power response.</summary>
        RESULT_ADD_POWER_RESPONSE = 0x02c6,
        ///<summary>Add Search Flag response.</summary>
        RESULT_ADD_SEARCH_FLAG_RESPONSE = 0x02c1,
        ///<summary>Add Invenetory finish response.</summary>
        RESULT_ADD_INVENTORY_FINISH_RESPONSE = 0x02c2,
        ///<summary>Add port response.</summary>
        RESULT_ADD_PORT_RESPONSE = 0x02c7,
        ///<summary>Add antennas response.</summary>
        RESULT_ADD_ANTENNAS_RESPONSE = 0x02c8,
        ///<summary>Add session response.</summary>
        RESULT_ADD_SESSION_RESPONSE = 0x02cb,
        ///<summary>Add speed response.</summary>
        RESULT_ADD_SPEED_RESPONSE = 0x02cc,
        ///<summary>Add protocol target response.</summary>
        RESULT_ADD_PROTOCOL_TARGET_RESPONSE = 0x02cd,
        ///<summary>Add q response.</summary>
        RESULT_ADD_Q_RESPONSE = 0x02ce,
        ///<summary>Add tag type response.</summary>
        RESULT_ADD_TAG_TYPE_RESPONSE = 0x02cf,
        ///<summary>Add mem bank response.</summary>
        RESULT_ADD_MEM_BANK_RESPONSE = 0x02d0,
        ///<summary>Add lock response</summary>
        RESULT_ADD_LOCK_RESPONSE = 0x02d1,
        ///<summary>Add kill response.</summary>
        RESULT_ADD_KILL_RESPONSE = 0x02d2,
        ///<summary>Add permalock response.</summary>
        RESULT_ADD_PERMALOCK_RESPONSE = 0x02d3,
        ///<summary>Add unlock response.</summary>
        RESULT_ADD_UNLOCK_RESPONSE = 0x02d4,
        ///<summary>Add accessed EPC response.</summary>
        RESULT_ADD_ACCESSED_EPC_RESPONSE = 0x02ee,
        ///<summary>Add UHF region response.</summary>
        RESULT_ADD_UHF_REGION_RESPONSE = 0x02ef,
        ///<summary>Add LBT DWELL TIME response.</summary>
        RESULT_ADD_LBT_DWELL_TIME_RESPONSE = 0x02f0,
        ///<summary>Add Channel state response.</summary>
        RESULT_ADD_CHANNEL_STATE_RESPONSE = 0x02f1,

        ///<summary>Confirmed Add tag response.</summary>
        RESULT_CONFIRMED_ADD_TAG_RESPONSE = 0x08c0,
        ///<summary>Confirmed Add version response.</summary>
        RESULT_CONFIRMED_ADD_VERSION_RESPONSE = 0x08c3,
        ///<summary>Confirmed Add Protocol response.</summary>
        RESULT_CONFIRMED_ADD_PROTOCOL_RESPONSE = 0x08c4,
        ///<summary>Confirmed Add hop response.</summary>
        RESULT_CONFIRMED_ADD_HOP_RESPONSE = 0x08c5,
        ///<summary>Confirmed Add Power response.</summary>
        RESULT_CONFIRMED_ADD_POWER_RESPONSE = 0x08c6,
        ///<summary>Confirmed Add Search Flag response.</summary>
        RESULT_CONFIRMED_ADD_SEARCH_FLAG_RESPONSE = 0x08c1,
        ///<summary>Confirmed Add Invenetory finish response.</summary>
        RESULT_CONFIRMED_ADD_INVENTORY_FINISH_RESPONSE = 0x08c2,
        ///<summary>Confirmed Add port response.</summary>
        RESULT_CONFIRMED_ADD_PORT_RESPONSE = 0x08c7,
        ///<summary>Confirmed Add antennas response.</summary>
        RESULT_CONFIRMED_ADD_ANTENNAS_RESPONSE = 0x08c8,
        ///<summary>Confirmed Add session response.</summary>
        RESULT_CONFIRMED_ADD_SESSION_RESPONSE = 0x08cb,
        ///<summary>Confirmed Add speed response.</summary>
        RESULT_CONFIRMED_ADD_SPEED_RESPONSE = 0x08cc,
        ///<summary>Confirmed Add protocol target response.</summary>
        RESULT_CONFIRMED_ADD_PROTOCOL_TARGET_RESPONSE = 0x08cd,
        ///<summary>Confirmed Add q response.</summary>
        RESULT_CONFIRMED_ADD_Q_RESPONSE = 0x08ce,
        ///<summary>Confirmed Add tag type response.</summary>
        RESULT_CONFIRMED_ADD_TAG_TYPE_RESPONSE = 0x08cf,
        ///<summary>Confirmed Add mem bank response.</summary>
        RESULT_CONFIRMED_ADD_MEM_BANK_RESPONSE = 0x08d0,
        ///<summary>Confirmed Add lock response</summary>
        RESULT_CONFIRMED_ADD_LOCK_RESPONSE = 0x08d1,
        ///<summary>Confirmed Add kill response.</summary>
        RESULT_CONFIRMED_ADD_KILL_RESPONSE = 0x08d2,
        ///<summary>Confirmed Add permalock response.</summary>
        RESULT_CONFIRMED_ADD_PERMALOCK_RESPONSE = 0x08d3,
        ///<summary>Confirmed Add unlock response.</summary>
        RESULT_CONFIRMED_ADD_UNLOCK_RESPONSE = 0x08d4,
        ///<summary>Confirmed Add accessed EPC response.</summary>
        RESULT_CONFIRMED_ADD_ACCESSED_EPC_RESPONSE = 0x08ee,
        ///<summary>Confirmed Add UHF region response.</summary>
        RESULT_CONFIRMED_ADD_UHF_REGION_RESPONSE = 0x08ef,
        ///<summary>Confirmed Add LBT DWELL TIME response.</summary>
        RESULT_CONFIRMED_ADD_LBT_DWELL_TIME_RESPONSE = 0x08f0,
        ///<summary>Confirmed Add Channel state response.</summary>
        RESULT_CONFIRMED_ADD_CHANNEL_STATE_RESPONSE = 0x08f1,

        /// <summary>
        /// Same number as RFID_MESSAGE.RFAT_ADD_TAG_RESPONSE, and the two must stay in step.
        /// </summary>
        RESULT_RFAT_ADD_TAG_RESPONSE = 0x09c0,

    }


    /// <summary>
    ///   <para>Specifies the memory bank to read, write, or lock in tag.</para>
    /// </summary>
    public enum MEM_BANK { RFID_RESERVED_BANK = 0, RFID_EPC_BANK = 1, RFID_TID_BANK = 2, RFID_USER_BANK = 3, RFID_EPC_PC_BANK };
    /// <summary>
    ///   <para>Specifies the field you want to lock or unlock to manage access to the tag's memory bank.</para>
    /// </summary>
    public enum LOCK_FIELD { RFID_USER_PERMALOCK = 0, RFID_USER_PWD_WR_LOCK, RFID_USER_PWD_RW_LOCK, RFID_KILL_PWD_READ_WRITE_LOCK, RFID_KILL_PWD_PERMALOCK };
    /// <summary>
    ///   <para>Specifies the field you want to permalock or unlock to manage access to the tag's memory bank without being able to reset it.</para>
    /// </summary>
    public enum PERMALOCK_FIELD { RFID_USER = 0, RFID_EPC, RFID_ACCESS_PWD, RFID_KILL_PWD };
    /// <summary>
    ///   <para>Specifies the state in which a memory bank is to be locked.</para>
    /// </summary>
    public enum LOCK_STATE { RFID_UNLOCK_STATE = 0, RFID_LOCK_STATE, RFID_PERMALOCK_STATE };
    /// <summary>
    ///   <para>Specifies the state in which a kill bank is to be locked.</para>
    /// </summary>
    internal enum KILL_STATE { RFID_KLOCK_STATE = 0, RFID_KSECURED_STATE };

    /// <summary>
    ///   <para>Specifies the frequency hopping mode.</para>
    /// </summary>
    public enum HOPPING_MODE
    {
        ///<summary>Auto hopping mode.</summary>
        AUTO_HOPPING = 0,
        ///<summary>FCC band.</summary>
        FCC_BAND,
        ///<summary>Europe band.</summary>
        EUROPE_BAND,
        ///<summary>Janpan 8 channel band.</summary>
        JANPAN_8CH_12CH_14CH_BAND,
        ///<summary>Janpan 12 channel band.</summary>
        JAPAN_12CH_14CH_BAND,
        ///<summary>Janpan 16 channel band.</summary>
        JAPAN_16CH_BAND,
        ///<summary>Janpan 22 channel band.</summary>
        JAPAN_22CH_BAND,
        ///<summary>Janpan 40 channel band.</summary>
        JAPAN_40CH_BAND,
        ///<summary>Korea band.</summary>
        KOREA_BAND,
        ///<summary>Manual set band.</summary>
        MANUAL_SET,
        ///<summary>Japan new channel plan.</summary>
        JAPAN_NEW_CHANNEL_PLAN,
        ///<summary>Taiwan 10m 8ch.</summary>
        TAIWAN_10M_8CH,
        /// <summary>
        /// These continue the implicit count after TAIWAN_10M_8CH, which is 11. They are 12, 13 and
        /// 14, USER_CUSTOM is 15 and SPRES_DEREG is 16.
        /// </summary>
        China_1000m_920p635_924p765,
        China_920m_925p400_924p600,
        China_840m_926p025_925p975,
        USER_CUSTOM,

        // India dereg when not in a band list
        SPRES_DEREG,

        // These get auto switched as swept to suit Lord howe island operation
        AUTO_LHI_BAND = 100,
        /// <summary>
        /// LHI_LEFT_BAND is 101 and LHI_RIGHT_BAND is 102. 103 to 105 have no member.
        /// </summary>
        LHI_LEFT_BAND,
        LHI_RIGHT_BAND,
        /// <summary>
        /// The count restarts at 106, which gives 107 and 108 to the two members below.
        /// </summary>
        AUTO_AUS1_BAND = 106,
        AS915AUS1_LOW,
        AS915AUS1_HIGH,

        /// <summary>
        /// This block runs 110, 111 and 112. 109 has no member.
        /// </summary>
        AUTO_AUS2_BAND = 110,
        AS915AUS2_LOW,
        AS915AUS2_HIGH,

        /// <summary>
        /// Explicit and placed last, so it does not disturb the positive numbering above.
        /// </summary>
        ANONYMOUS = -1,

    }


    /// <summary>
    /// No member has an explicit value, so each code is its position: Taiwan_10m_5ch is 0, ETSI is
    /// 9 and LHI_2ch_923p35_922p45 is 18. This numbering is independent of HOPPING_MODE. Inserting
    /// a member changes the code RfidSetBand sends for every member after it.
    /// </summary>
    internal enum BAND_CODE
    {
        ///<summary>5ch 10m Taiwan band.</summary>
        Taiwan_10m_5ch,
        ///<summary>8ch 10m Taiwan band.</summary>
        Taiwan_10m_8ch,
        ///<summary>Max 16ch 920m 110mW China band.</summary>
        China_920m_110mW,
        ///<summary>Max 16ch 840m 110mW China band.</summary>
        China_840m_110mW,
        /// <summary>
        /// Counting on from China_840m_110mW at 3, these are 4 through 10.
        /// </summary>
        China_920m_1000mW,
        China_840m_1000mW,
        China_920m_2000mW,
        China_840m_2000mW,
        FCC_LBT,
        ETSI,
        User_Specified,

        // India
        SPRES_STD_PREAMBLE,

        /// <summary>
        /// US_BAND follows SPRES_STD_PREAMBLE at 11, so it is 12, and JPN_1ch_920p63 is 17.
        /// </summary>
        US_BAND,
        JPN_4CH_920p63,
        JPN_4CH_920p9_923p1,
        JPN_4CH_916p7_920p5,
        JPN_40CH_916p8_920p4,
        JPN_1ch_920p63,

        // Lord Howe Island (LHI);
        LHI_2ch_923p35_922p45
    } ;




    /// <summary>
    ///   <para>Specify the target that you want to communicate with using Query command.</para>
    /// </summary>
    public enum SESSION_TARGET { SESSION_TARGET_A = 0, SESSION_TARGET_B, SESSION_TARGET_AB, SESSION_TARGET_BA };


    /// <summary>
    ///   <para>Specify the session you want to communicate with using the Query command in the EPCglobalG2 algorithm.</para>
    /// </summary>
    public enum SESSION_TYPE { SESSION_0 = 0, SESSION_1, SESSION_2, SESSION_3 };


    /// <summary>
    ///   <para>Specifies international standards.</para>
    /// </summary>
    class RFID_SPEC_CODE
	{
	    /// <summary>
	    /// Plain int constants rather than an enum, so they go into int parameters without a cast.
	    /// </summary>
	    public const int EPC_GEN2 = 1;
	    public const int ISO18000_6B = 2;
	};




    /// <summary>
    ///   <para>Represents the params of identity information of a tag.</para>
    /// </summary>
    public unsafe struct RFIDMASKPARAMS
    {
	    ///<summary>Data for matching on a tag.</summary>
	    public byte *MaskData;
	    ///<summary>Number of bits to match on a tag.</summary>
	    public UInt32 MaskBitLength;
	    ///<summary>Address to begin matching from.</summary>
	    public UInt32 MaskBitPointer;
        ///<summary>Hex digits for matching on a tag.</summary>
        [MarshalAs(UnmanagedType.LPWStr)]
        public string MaskPattern;
        ///<summary>Memory bank of MaskPattern.</summary>
        public MEM_BANK MemBank;
        ///<summary>Hex digit in MemBank to begin matching from.</summary>
        public int nOffSet;
    };

    /// <summary>
    ///   <para>Represents the extended params of identity information of a tag. This type support select flag and EBV only matching</para>
    /// </summary>
    public unsafe struct RFIDMASKPARAMS_EX
    {
        ///<summary>Data for matching on a tag.</summary>
        public byte* MaskData;
        ///<summary>Number of bits to match on a tag.</summary>
        public UInt32 MaskBitLength;
        ///<summary>Address to begin matching from.</summary>
        public UInt32 MaskBitPointer;
        /// <summary>
        /// C# structs default to sequential layout, so fields marshal in declaration order. They
        /// must keep the order and widths the native side expects. MEM_BANK and each UInt32 take 4
        /// bytes, so in a 32-bit process the whole struct is 24 bytes.
        /// </summary>
        public MEM_BANK MaskMembank;
        public UInt32 EVB;
        public UInt32 Flags;
    };

    /// <summary>
    ///   <para>Represents the extended params of identity information of a tag. This type support select flag and EBV only matching</para>
    /// </summary>
    public unsafe struct RFIDSELMASKPARAMS_EX
    {
        ///<summary>Data for matching on a tag.</summary>
        public byte* MaskData;
        ///<summary>Number of bits to match on a tag.</summary>
        public UInt32 MaskBitLength;
        ///<summary>Address to begin matching from.</summary>
        public UInt32 MaskBitPointer;
        /// <summary>
        /// Same 24-byte shape as RFIDMASKPARAMS_EX in a 32-bit process, with Target and Action in
        /// place of Flags. Arrays of these go to the Ex2 calls. MaskData is a raw pointer that the
        /// marshaler does not copy, so its buffer must stay pinned or unmanaged for the length of
        /// the call.
        /// </summary>
        public MEM_BANK MaskMembank;
        public UInt32 EVB;
        public SESSION_TARGET Target;
        public UInt32 Action;
    };


    /// <summary>
    ///   <para>Represents the region on specified memory bank in the tag to apply action to.</para>
    /// </summary>
    public struct LOCKUNLOCKFIELD
    {
	    ///<summary>Specifies which field you want to apply.</summary>
	    public LOCK_FIELD LockField;
	    ///<summary>Specifies the new state of the specified field bank.</summary>
	    public LOCK_STATE State;
    };

    /// <summary>
    ///   <para>Represents the parameters of enable or disable air duration.</para>
    /// </summary>
    public struct AIRDURAPARAMS
    {
	    ///<summary>Enable air duration.</summary>
	    public byte  bEnable;
	    ///<summary>The totla air duration.</summary>
	    public UInt32 nTotal;
    };

    /// <summary>
    ///   <para>Represents a result sent by the reader in async mode.</para>
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RFIDCALLBACKDATA
    {
        /// <summary>
        /// An enum and two pointer-sized fields in sequential order, 12 bytes in a 32-bit process.
        /// wParam and lParam must stay IntPtr so their width follows the pointer size.
        /// </summary>
        public RFID_CALLBACK_TYPE CallbackType;
        public IntPtr wParam;
        public IntPtr lParam;
    };

    /// <summary>
    /// Receives the struct by value, so changes the handler makes do not reach the caller.
    /// </summary>
    public delegate void RfidCallbackProc(RFIDCALLBACKDATA CallbackData);

    public enum EXTENDED_INFORMATION { };

    /// <summary>
    /// A thin P/Invoke layer over CRfidApi.dll with no managed checks. The module's DefaultCharSet
    /// sends every string as UTF-16. SetLastError lets Marshal.GetLastWin32Error read the native
    /// error right after a call, before another such call overwrites it. bool parameters and
    /// returns marshal as a 4-byte Win32 BOOL.
    /// </summary>
    class ApiCall
    {
        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidPowerOn();

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static void RfidPowerOff();

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidOpen();

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static bool RfidIsOpen();

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static void RfidClose();

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidStop();

        /// <summary>
        /// Each operation comes in three forms. The base call takes a ref RFIDMASKPARAMS, the Ex
        /// call a ref RFIDMASKPARAMS_EX, and the Ex2 call an array of RFIDSELMASKPARAMS_EX plus its
        /// count. A ref struct is marshaled in and copied back out, so any field written on the
        /// native side is visible after the call.
        /// </summary>
        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidReadEPC(bool bSyncMode, RFID_READ_TYPE ReadType, ref RFIDMASKPARAMS Mask, string EpcData);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidReadEPCEx(bool bSyncMode, RFID_READ_TYPE ReadType, ref RFIDMASKPARAMS_EX Mask, string EpcData);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidSetHwnd(IntPtr hWnd);

        /// <summary>
        /// The function pointer handed to native code is valid only while the managed delegate is
        /// alive. Keep a reference to it for as long as it is registered. Otherwise the garbage
        /// collector may collect it, and a later callback would call into freed code.
        /// </summary>
        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidSetCallback(RfidApi.Callback Callback);

        /// <summary>
        /// CallbackType, wParam and lParam pass straight through from an RFIDCALLBACKDATA.
        /// </summary>
        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidGetResult(string szResult, RFID_CALLBACK_TYPE CallbackType, IntPtr wParam, IntPtr lParam);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidReadMemBank(bool bSyncMode, MEM_BANK MemBank, UInt32 nWordPtr, UInt32 nWordCount, bool bContinuous, string AccessPassword, ref RFIDMASKPARAMS Mask, string MemBankData);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidReadMemBankEx(bool bSyncMode, MEM_BANK MemBank, UInt32 nWordPtr, UInt32 nWordCount, bool bContinuous, string AccessPassword, ref RFIDMASKPARAMS_EX Mask, string MemBankData);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidWriteMemBank(bool bSyncMode, MEM_BANK MemBank, UInt32 nWordPtr, string Data, bool bContinuous, string AccessPassword, ref RFIDMASKPARAMS Mask);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidWriteMemBankEx(bool bSyncMode, MEM_BANK MemBank, UInt32 nWordPtr, string Data, bool bContinuous, string AccessPassword, ref RFIDMASKPARAMS_EX Mask);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidLockField(bool bSyncMode, ref LOCKUNLOCKFIELD LockField, bool bContinuous, string AccessPassword, ref RFIDMASKPARAMS Mask);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidLockFieldEx(bool bSyncMode, ref LOCKUNLOCKFIELD LockField, bool bContinuous, string AccessPassword, ref RFIDMASKPARAMS_EX Mask);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidUnLockField(bool bSyncMode, ref LOCKUNLOCKFIELD LockField, bool bContinuous, string AccessPassword, ref RFIDMASKPARAMS Mask);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidUnLockFieldEx(bool bSyncMode, ref LOCKUNLOCKFIELD LockField, bool bContinuous, string AccessPassword, ref RFIDMASKPARAMS_EX Mask);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidPermalock(bool bSyncMode, PERMALOCK_FIELD PermalockField, bool bSecured, bool bContinuous, string AccessPassword, ref RFIDMASKPARAMS Mask);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidPermalockEx(bool bSyncMode, PERMALOCK_FIELD PermalockField, bool bSecured, bool bContinuous, string AccessPassword, ref RFIDMASKPARAMS_EX Mask);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidKillTag(bool bSyncMode, string KillPassword, bool bContinuous, ref RFIDMASKPARAMS Mask);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidKillTagEx(bool bSyncMode, string KillPassword, bool bContinuous, ref RFIDMASKPARAMS_EX Mask);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidSetDefault();

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidSetExtInfoEnable(bool bEnable);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidSetExtInfoEnableEx(byte nInfo, bool bEnable);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidGetFirmwareVersion(string Version);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidGetProtocolVersion(string Version);

        /// <summary>
        /// Marshaled as a pointer to a 4-byte int. Whatever value comes back is stored in the enum
        /// unchanged, even one with no member, such as 103.
        /// </summary>
        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidGetHoppingMode(ref HOPPING_MODE HoppingMode);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidSetHoppingMode(HOPPING_MODE HoppingMode);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidSetOperationTime(UInt32 nOperationTime);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidGetOperationTime(ref UInt32 nOperationTime);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidGetQValue(ref UInt32 nQValue);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidSetQValue(UInt32 nQValue);

        /// <summary>
        /// The level is unsigned, so a negative int cast to UInt32 wraps: -1 becomes 4294967295.
        /// </summary>
        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidSetPowerLevel(UInt32 nPowerLevel);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidGetPowerLevel(ref UInt32 nPowerLevel);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidGetSession(ref SESSION_TYPE Session);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidSetSession(SESSION_TYPE Session);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static string RfidGetLastError();

        /// <summary>
        /// The getter takes a raw pointer that the caller must supply and keep valid. The setter
        /// takes the state as a single byte.
        /// </summary>
        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidGetInventoryTarget(IntPtr InventoriedState);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidSetInventoryTarget(byte InventoriedState);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidGetLbtChState(ref UInt32 LbtChState);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidSetLbtChState(UInt32 LbtChState);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidGetLbtTime(ref UInt32 LbtTime);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidSetLbtTime(UInt32 LbtTime);

        /// <summary>
        /// Passed by reference. With default sequential layout, nTotal sits at offset 4, after
        /// three padding bytes behind the one-byte bEnable, for 8 bytes in all.
        /// </summary>
        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidSetAirDura(ref AIRDURAPARAMS AirDuraParams);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidSetAirDuty(UInt32 nSpeed);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidSetHoppingEnable(bool bEnable);

        /// <summary>
        /// uint is the same type as the UInt32 used elsewhere.
        /// </summary>
        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidSetChNumber(uint nChNumber);

        /// <summary>
        /// BAND_CODE is internal, so this call can only be reached from inside this assembly. The
        /// code sent is the member's position in BAND_CODE.
        /// </summary>
        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidSetBand(BAND_CODE BandCode);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidGetXcvrMaxPwr(ref UInt32 Pwr);

        /// <summary>
        /// Returns a plain int rather than an RFID_RESULT, so its result is not one of the
        /// RFID_RESULT codes.
        /// </summary>
        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static int  RfidGetSelects();

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidSetSelects(int nNumberOfSelect);

        /// <summary>
        /// The array is passed as a pointer to its first element, and nNumberOfMasks travels
        /// separately. The count must therefore not exceed Masks.Length. The same pairing holds for
        /// every Ex2 call below.
        /// </summary>
        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidReadEPCEx2(bool bSyncMode, RFID_READ_TYPE ReadType, RFIDSELMASKPARAMS_EX[] Masks, UInt32 nNumberOfMasks, string EpcData);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidReadMemBankEx2(bool bSyncMode, MEM_BANK MemBank, UInt32 nWordPtr, UInt32 nWordCount, bool bContinuous, string AccessPassword, RFIDSELMASKPARAMS_EX[] Masks, UInt32 nNumberOfMasks, string MemBankData);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidWriteMemBankEx2(bool bSyncMode, MEM_BANK MemBank, UInt32 nWordPtr, string Data, bool bContinuous, string AccessPassword, RFIDSELMASKPARAMS_EX[] Masks, UInt32 nNumberOfMasks);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidLockFieldEx2(bool bSyncMode, ref LOCKUNLOCKFIELD LockField, bool bContinuous, string AccessPassword, RFIDSELMASKPARAMS_EX[] Masks, UInt32 nNumberOfMasks);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidUnLockFieldEx2(bool bSyncMode, ref LOCKUNLOCKFIELD LockField, bool bContinuous, string AccessPassword, RFIDSELMASKPARAMS_EX[] Masks, UInt32 nNumberOfMasks);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidPermalockEx2(bool bSyncMode, PERMALOCK_FIELD PermalockField, bool bSecured, bool bContinuous, string AccessPassword, RFIDSELMASKPARAMS_EX[] Masks, UInt32 nNumberOfMasks);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidKillTagEx2(bool bSyncMode, string KillPassword, bool bContinuous, RFIDSELMASKPARAMS_EX[] Masks, UInt32 nNumberOfMasks);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static bool RfidIsRunning();

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidStopEx(bool block);

        /// <summary>
        /// Returns a raw UInt32 rather than an RFID_RESULT.
        /// </summary>
        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static UInt32 RfidGetModuleType();

        /// <summary>
        /// The register calls report only true or false. After a false return,
        /// Marshal.GetLastWin32Error is the only further detail.
        /// </summary>
        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static bool RfidGetR1000MacReg(UInt16 Reg, ref UInt32 Value);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static bool RfidSetR1000MacReg(UInt16 Reg, UInt32 Value);

        /// <summary>
        /// ref bool marshals as a pointer to a 4-byte BOOL, so all four bytes are read back.
        /// </summary>
        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidSetTagFocus(bool bEnable);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidGetTagFocusStatus(ref bool pbEnable);

        /// <summary>
        /// Register numbers are UInt16, so only 0 to 65535 can be addressed. The value comes back
        /// through the ref.
        /// </summary>
        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static bool RfidGetR1000Reg(int bank, UInt16 Reg, ref UInt32 Value);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static bool RfidSetR1000Reg(int bank, UInt16 Reg, UInt32 Value);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidAlienBlockReadLock(bool bSyncMode, MEM_BANK MemBank, byte LockMask, bool bContinuous, string AccessPassword, ref RFIDMASKPARAMS Mask);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidAlienBlockReadLockEx(bool bSyncMode, MEM_BANK MemBank, byte LockMask, bool bContinuous, string AccessPassword, ref RFIDMASKPARAMS_EX Mask);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidAlienBlockReadLockEx2(bool bSyncMode, MEM_BANK MemBank, byte LockMask, bool bContinuous, string AccessPassword, RFIDSELMASKPARAMS_EX[] Masks, UInt32 nNumberOfMasks);

        /// <summary>
        /// This form takes a single UInt16 BlockMask. The Ex3 to Ex5 forms below take an array plus
        /// BlockRange, and because BlockRange is a byte it can be at most 255.
        /// </summary>
        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidBlockPermalock(bool bSyncMode,UInt32 ReadLock, MEM_BANK MemBank, UInt32 BlockPtr, UInt16 BlockMask, bool bContinuous, string AccessPassword, ref RFIDMASKPARAMS Mask);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidBlockPermalockEx(bool bSyncMode, UInt32 ReadLock, MEM_BANK MemBank, UInt32 BlockPtr, UInt16 BlockMask, bool bContinuous, string AccessPassword, ref RFIDMASKPARAMS_EX Mask);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidBlockPermalockEx2(bool bSyncMode, UInt32 ReadLock, MEM_BANK MemBank, UInt32 BlockPtr, UInt16 BlockMask, bool bContinuous, string AccessPassword, RFIDSELMASKPARAMS_EX[] Masks, UInt32 nNumberOfMasks);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidCWEnable(bool bEnable);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidBlockPermalockEx3(bool bSyncMode, UInt32 ReadLock, MEM_BANK MemBank, UInt32 BlockPtr, byte BlockRange, UInt16[] BlockMask, bool bContinuous, string AccessPassword, ref RFIDMASKPARAMS Mask);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidBlockPermalockEx4(bool bSyncMode, UInt32 ReadLock, MEM_BANK MemBank, UInt32 BlockPtr, byte BlockRange, UInt16[] BlockMask, bool bContinuous, string AccessPassword, ref RFIDMASKPARAMS_EX Mask);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidBlockPermalockEx5(bool bSyncMode, UInt32 ReadLock, MEM_BANK MemBank, UInt32 BlockPtr, byte BlockRange, UInt16[] BlockMask, bool bContinuous, string AccessPassword, RFIDSELMASKPARAMS_EX[] Masks, UInt32 nNumberOfMasks);

        /// <summary>
        /// Returns bool rather than RFID_RESULT, and mode comes back through the ref.
        /// </summary>
        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static bool RfidGetEuroMode(ref UInt32 mode);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static bool RfidSetEuroMode(UInt32 mode);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidGetOemId(string szID);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidGetChannelState(ref UInt32 ChState);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidSetChannelState(UInt32 ChState);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static RFID_RESULT RfidGetAccessedEPC(string accessedEPC);

        /// <summary>
        /// Same signature as the R1000 register calls above, with the same register range of 0 to
        /// 65535.
        /// </summary>
        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static bool RfidGetR2000Reg(int bank, UInt16 Reg, ref UInt32 Value);

        [DllImport("CRfidApi.dll", SetLastError = true)]
        internal extern static bool RfidSetR2000Reg(int bank, UInt16 Reg, UInt32 Value);


    }

}
