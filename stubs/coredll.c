/* Stand-in for coredll, the Windows CE system library: FindWindow, ShowWindow, PlaySound.
   There is no task bar here, so FindWindow finds nothing; PlaySound prints the sound's file name.
   Built as libcoredll.so and libCoreDll.so (the program imports both names). */
#include <stdio.h>

void *FindWindow(const char *className, const char *windowName)
{
    (void)className;
    (void)windowName;
    return NULL;
}

int ShowWindow(void *hWnd, int nCmdShow)
{
    (void)nCmdShow;
    return hWnd != NULL;
}

int PlaySound(const char *sound, void *hModule, int flags)
{
    (void)hModule;
    (void)flags;
    fprintf(stderr, "PlaySound: %s\n", sound != NULL ? sound : "");
    return 1;
}
