/*
 * Starts a sound file playing without waiting, through FormSearch.PlaySound with SND_ASYNC and
 * SND_FILENAME, and swallows any exception.
 */
using System;

namespace _Native
{
    public class Utils
    {
        // как в FormSearch.PlaySuccess
        public static void PlaySound(string szFile)
        {
            try
            {
                MILENO.FormSearch.PlaySound(szFile, IntPtr.Zero, (int)(MILENO.FormSearch.PlaySoundFlags.SND_ASYNC | MILENO.FormSearch.PlaySoundFlags.SND_FILENAME));
            }
            catch (Exception play_error)
            {}
        }
    }
}
