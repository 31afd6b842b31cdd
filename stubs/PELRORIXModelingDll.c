/* Plain stand-in for the AGM modeling engine PELRORIXModelingDll.dll, a CAD kernel that can't be had here.
   It builds and exports nothing: it counts the lines of the script it is handed and logs that count. */
#include <stdio.h>

int PELRORIXModelingCmd(const char *FileName, const char *MsmJsPath, const char *LogFile)
{
    FILE *js = fopen(MsmJsPath, "r");
    FILE *log;
    int c, last = '\n';
    long lines = 0;
    (void)FileName;
    if (js == NULL) { return 1; }
    while ((c = fgetc(js)) != EOF)
    {
        if (c == '\n') { lines++; }
        last = c;
    }
    if (last != '\n') { lines++; }
    fclose(js);
    log = fopen(LogFile, "a");
    if (log != NULL)
    {
        fprintf(log, "Script %s : %ld lines\n", MsmJsPath, lines);
        fclose(log);
    }
    return 0;
}
