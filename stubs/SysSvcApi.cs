// Stand-in for NSysSvcApi, the AT570's system service: the device id and the fitted hardware options.
// This machine plays a device with a UHF module fitted; its id is made from the machine's name.
using System;

namespace NSysSvcApi
{
    public enum HW_TYPE_UHF { HW_TYPE_NONE = 0, HW_TYPE_UHF_FITTED };

    public class HW_OPTIONS
    {
        public HW_TYPE_UHF UHF = HW_TYPE_UHF.HW_TYPE_UHF_FITTED;
    }

    public class SysSvcApi : IDisposable
    {
        public string DeviceID
        {
            get { return "AT570" + Environment.MachineName.ToUpper(); }
        }

        public void Dispose()
        {
        }
    }
}
