// Stand-in for NBarcodeApi, the AT570's barcode scanner: each Start scans the next line
// of the text file named by the environment variable BARCODE_SCANS.
using System;
using System.IO;

namespace NBarcodeApi
{
    public enum BARCODE_RESULT { SUCCESS = 0, FAILURE };

    public delegate void BarcodeCallback();

    public class BarcodeApi
    {
        private BarcodeCallback callback;
        private string[] scans = new string[0];
        private int nextScan = 0;
        private string lastScan = "";

        public BARCODE_RESULT Open()
        {
            string path = Environment.GetEnvironmentVariable("BARCODE_SCANS");
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                scans = File.ReadAllLines(path);
            }
            return BARCODE_RESULT.SUCCESS;
        }

        public BARCODE_RESULT SetCallback(BarcodeCallback Callback)
        {
            callback = Callback;
            return BARCODE_RESULT.SUCCESS;
        }

        public BARCODE_RESULT Start()
        {
            if (nextScan >= scans.Length)
            {
                return BARCODE_RESULT.FAILURE;
            }
            lastScan = scans[nextScan++].Trim();
            if (callback != null)
            {
                callback();
            }
            return BARCODE_RESULT.SUCCESS;
        }

        public BARCODE_RESULT Stop()
        {
            return BARCODE_RESULT.SUCCESS;
        }

        public BARCODE_RESULT GetBarcodeData(ref string Barcode, ref string Format, ref string ECI)
        {
            bool isEan13 = lastScan.Length == 13;
            foreach (char c in lastScan)
            {
                isEan13 = isEan13 && char.IsDigit(c);
            }
            Barcode = Fill(Barcode, lastScan);
            Format = Fill(Format, isEan13 ? "EAN-13" : "CODE 128");
            ECI = Fill(ECI, "");
            return BARCODE_RESULT.SUCCESS;
        }

        private static string Fill(string buffer, string text)
        {
            if (text.Length >= buffer.Length)
            {
                text = text.Substring(0, buffer.Length - 1);
            }
            return text.PadRight(buffer.Length, '\0');
        }
    }
}
