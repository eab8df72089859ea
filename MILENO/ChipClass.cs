using System;
using System.Data;

namespace MILENO
{
    // Словарь чипов RFID-меток: начало TID (8 hex) и длина TID в битах
    public class ChipClass
    {
        public DataTable dtChipDictionary = new DataTable("CHIP");

        public ChipClass()
        {
            dtChipDictionary.Columns.Add("START_TID", typeof(string));
            dtChipDictionary.Columns.Add("LENGTH", typeof(string));
        }

        public void LoadDT(string szPath)
        {
            dtChipDictionary.Clear();
            dtChipDictionary.ReadXml(szPath);
        }

        // серийный номер SGTIN (38 бит) из последних 38 бит TID; "" для чипа не из словаря
        public string EPCbyTIDChip(string szTID)
        {
            // Length test runs first, so Substring(0, 8) only sees strings of 10 or more
            // characters.
            if ((szTID.Length < 10) || (dtChipDictionary.Select("START_TID = '" + szTID.Substring(0, 8) + "'").Length == 0))
            {
                return "";
            }
            // Ten hex digits are 40 bits; the mask keeps the low 38, so a tail of FFFFFFFFFF gives
            // 274877906943.
            long lSerial = Convert.ToInt64(szTID.Substring(szTID.Length - 10), 16) & 0x3FFFFFFFFF;
            return Convert.ToString(lSerial);
        }
    }
}
