/*
 * Turns command-line options into a call of the native modeling library. It reads the CSV path and
 * options, packs the requested export formats into a bit mask, asks MsmParaParse.Process to write
 * the JavaScript for the chosen row, logs the parse time, and passes the CSV path, script path and
 * log path to PELRORIXModelingCmd. The native result is returned; 1 is returned when no -file is
 * given or Process returns an empty part name or script path.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace WelriTra
{
    public class ModelingCmd
    {
        [DllImport("PELRORIXModelingDll.dll")]
        private static extern int PELRORIXModelingCmd(string FileName, string MsmJsPath, string LogFile);
        public static int CreateModel(string[] args)
        {
            int ireturn = 1;
            // init args
            int argsnum = args.Length;
            MsmLogger msmLogger = new MsmLogger();

            string FileName = "";
            string TimerLog = "";
            string UnitName = "millimeter";
            string DrawingName = "";
            int iLineNum = 0;
            int iFormats = 0;
            int iPart = 1;
            int iView = 111;

            // Each option takes the following argument; when an option comes last, the index moves
            // past the end, the loop stops and the default stays. Unknown arguments are ignored,
            // and -r, -part and -drawingview throw FormatException on non-numeric text.
            for (int argsi = 0; argsi < argsnum; argsi++)
            {
                if (args[argsi] == "-file")
                {
                    if ((++argsi) < argsnum) { FileName = args[argsi]; }
                }
                else if (args[argsi] == "-r")
                {
                    if ((++argsi) < argsnum) { iLineNum = Int32.Parse(args[argsi]); }
                }
                else if (args[argsi] == "-format")
                {
                    if ((++argsi) < argsnum)
                    {
                        // Formats are '|'-separated and case-insensitive; each known name ORs in
                        // its own bit, and unknown names add nothing.
                        string[] format = args[argsi].Split('|');
                        foreach (string s in format)
                        {
                            string ss = s.ToLower();
                            if (ss == "sat") { iFormats = iFormats | 0x0001; } // SAT
                            else if (ss == "step") { iFormats = iFormats | 0x0010; }
                            else if (ss == "iges") { iFormats = iFormats | 0x0100; }
                            else if (ss == "dwg") { iFormats = iFormats | 0x1000; }
                            else if (ss == "dxf") { iFormats = iFormats | 0x10000; }
                            else if (ss == "x_t") { iFormats = iFormats | 0x100000; }
                        }
                    }
                }
                else if (args[argsi] == "-part")
                {
                    if ((++argsi) < argsnum) { iPart = Int32.Parse(args[argsi]); }
                }
                else if (args[argsi] == "-unit")
                {
                    if ((++argsi) < argsnum) { UnitName = args[argsi]; }
                }
                else if (args[argsi] == "-drawingname")
                {
                    if ((++argsi) < argsnum) { DrawingName = args[argsi]; }
                }
                else if (args[argsi] == "-drawingview")
                {
                    if ((++argsi) < argsnum) { iView = Int32.Parse(args[argsi]); }
                }
            }

            // SAT output is added whenever iPart is below 1, or whenever dwg, dxf or x_t is
            // requested. Example: -format "DXF|step" with -part 1 gives 0x10010, which then
            // becomes 0x10011.
            if (iPart < 1)
            {
                iFormats = iFormats | 0x0001;
            }
            else
            {
                if ((iFormats & 0x1000)> 0 || (iFormats & 0x10000) > 0 || (iFormats & 0x100000) > 0)
                {
                    iFormats = iFormats | 0x0001;
                }
            }

            if (FileName != "")
            {
                // Only Process is timed, not the native call.
                System.Diagnostics.Stopwatch timer1 = new System.Diagnostics.Stopwatch();
                timer1.Start();
                string[] ret = MsmParaParse.Process(FileName, iLineNum, iFormats, UnitName, iPart, DrawingName, iView);

                timer1.Stop();
                TimeSpan ts = timer1.Elapsed;
                if (ret[0] != "" && ret[1] != "")
                {
                    string partnumber = ret[0];
                    string shellFile = ret[1];
                    FileInfo fileInfo = new FileInfo(FileName);

                    // The log sits under AGM-output/TEMP in the CSV folder's parent and is named
                    // after the part; the first logging call on msmLogger truncates it, and the
                    // second appends.
                    TimerLog = Path.Combine(fileInfo.DirectoryName, "..", "AGM-output", "TEMP", partnumber + "_timer.log");
                    if (TimerLog != "")
                    {
                        msmLogger.logging(TimerLog, "Part Name : " + partnumber);
                        msmLogger.logging(TimerLog, "Parse Parameter : " + ts.TotalMilliseconds.ToString() + "ms");
                    }
                    ireturn = PELRORIXModelingCmd(FileName, shellFile, TimerLog);
                }
            }

            return ireturn;
        }
    }
}
