using System;

namespace _Native
{
    public class Utils
    {
        // SND_ASYNC | SND_FILENAME, как в FormSearch.PlaySuccess
        public static void PlaySound(string szFile)
        {
            try
            {
                MILENO.FormSearch.PlaySound(szFile, IntPtr.Zero, 0x00020001);
            }
            catch (Exception play_error)
            {}
        }
    }
}
