/*
 * Reads command-line options into static fields, then starts Form1. Options are consumed in order
 * through a shared cursor: GetNextParam and PeekNextParam walk ParamArgs, and the typed helpers
 * read the value that follows an option. Numeric values are decimal, or hex after "0x". A missing
 * or unparsable number writes an error and ends the process with exit code 4. After parsing, Main
 * checks the embedded resources for one whose name contains "Plattform2011". If one is found, it
 * replaces the parsed display flags with a fixed hidden display-burn setup.
 */
using System;
using System.Reflection;
using System.Linq;
using System.Windows.Forms;
using System.Resources;
using System.Drawing;
using System.Globalization;

namespace DevelopTest
{
    static class Program
    {
        /// <summary>
        /// Stays -1 unless a "-com" value is given.
        /// </summary>
        internal static int comPort = -1;
        internal static bool hideAll = false;
        internal static bool showDebug = false;
        internal static bool showOptions = false;
        internal static bool showBurn = false;
        internal static bool showBurnDisplay = false;
        internal static bool showBurnBremse = false;
        internal static bool showCalibration = false;
        internal static bool showService = false;
        /// <summary>
        /// A value of (-1, -1) here and in size means the command line set nothing.
        /// </summary>
        internal static Point location = new Point(-1, -1);
        internal static Size size = new Size(-1, -1);
        internal static bool AutoClosePort = false;
        internal static string updateFileDisplay = "";
        internal static string updateFileBremse = "";
        internal static string updateFileCalibration = "";
        internal static string resourceFile = "";

 

        /// <summary>
        /// Cursor state shared by InitParamQueue, GetNextParam and PeekNextParam; it must be
        /// initialised before either reader is used.
        /// </summary>
        static string[] ParamArgs;
        static int ParamIdx;

        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            try
            {
                bool bAutoStart = false;
                // Arguments are parsed first so that the resource-based autostart below can
                // override the flags they set.
                ParseArgs(args);

                try
                {
                    Assembly assembly = Assembly.GetExecutingAssembly();
                    string[] resourceNames = assembly.GetManifestResourceNames();

                    // Array.Find returns the first name that contains the substring, or null if
                    // none does, which leaves autostart off.
                    resourceFile = Array.Find(resourceNames, s => s.Contains("Plattform2011"));
                    Console.WriteLine("Result: " + resourceFile);
                    if(resourceFile != null)
                    {
                        bAutoStart = true;
                    }
                }
                catch (Exception exc)
                {
                    // A failed resource lookup is only logged, and autostart stays off.
                    Console.WriteLine(exc.Message);
                }




                if (bAutoStart)
                {
                    // Autostart forces this exact flag set, whatever the command line chose,
                    // except for comPort, size and location.
                    hideAll = true;
                    AutoClosePort = true;
                    showBurnDisplay = true;
                    // Takes the third dot-separated segment of the resource name; for example,
                    // "A.B.Name.bin" gives "Name". The name needs at least three segments.
                    updateFileDisplay = resourceFile.Split('.')[2];
                    showBurn = true;
                    showDebug = false;
                    showOptions = false;
                    showBurnBremse = false;
                    showCalibration = false;
                    showService = false;
                }

                Application.Run(new Form1());
            }
            catch (Exception exc)                
            {
                throw exc;    
            }
        }

        /// <summary>
        /// Option names are matched without regard to case, and unknown options are skipped. An
        /// exception stops parsing and keeps the values set so far.
        /// </summary>
        static void ParseArgs(string[] args)
        {
            string param = "";

            try
            {
                InitParamQueue(args);
                while (GetNextParam(out param))
                {
                    switch (param.ToLower())
                    {
                        case "-com":
                            GetNextIntParam(param, out comPort);
                            break;

                        case "-filedisplay":
                            // If no argument follows, the out value becomes "" rather than null.
                            GetNextParam(out updateFileDisplay);
                            break;

                        case "-filebremse":
                            GetNextParam(out updateFileBremse);
                            break;

                        case "-filecalibration":
                            GetNextParam(out updateFileCalibration);
                            break;

                        // Takes two following integers, as in "-size 800 600", which gives width
                        // 800 and height 600.
                        case "-size":
                            int width, height;
                            GetNextIntParam(param, out width);
                            GetNextIntParam(param, out height);
                            size = new Size(width, height);
                            break;

                        case "-location":
                            int x, y;
                            GetNextIntParam(param, out x);
                            GetNextIntParam(param, out y);
                            location = new Point(x, y);
                            break;

                        case "-hide":
                            hideAll = true;
                            break;

                        case "-autocloseport":
                            AutoClosePort = true;
                            break;

                        // Only the listed values set a flag, and both burn values also set
                        // showBurn. A missing value reads as "" and falls to the default case.
                        case "-show":
                            string val;
                            GetNextParam(out val);
                            switch (val.ToLower())
                            {
                                case "debug":
                                    showDebug = true;
                                    break;
                                case "options":
                                    showOptions = true;
                                    break;
                                case "burndisplay":
                                    showBurnDisplay = true;
                                    showBurn = true;
                                    break;
                                case "burnbremse":
                                    showBurnBremse = true;
                                    showBurn = true;
                                    break;
                                case "calibration":
                                    showCalibration = true;
                                    break;
                                case "service":
                                    showService = true;
                                    break;
                                default:
                                    break;
                            }
                            
                            break;

                        default:
                            break;
                    }
                }
                
            }
            catch
            {
            }
        }

        /// <summary>
        /// Only the first character is checked, so "12ab" returns true while "-1" and "" return
        /// false.
        /// </summary>
        static bool isNumeric(string text)
        {
            if (text.Length < 1) return false;
            char c = text[0];
            return c >= '0' && c <= '9';
        }

        /// <summary>
        /// Leaves result at 0 only on paths that end the process, because ErrorParameterMissing
        /// exits through Error.
        /// </summary>
        static void GetNextIntParam(string param, out int result)
        {
            result = 0;

            string tmpString;
            if (GetNextParam(out tmpString))
                result = StringToNumber(tmpString);
            else
                ErrorParameterMissing(param); 
        }

        /// <summary>
        /// The cast reinterprets negative results, so "0xFFFFFFFF" parses as -1 and becomes
        /// 4294967295.
        /// </summary>
        static void GetNextUint32Param(string param, out uint result)
        {
            result = 0;

            string tmpString;
            if (GetNextParam(out tmpString))
                result = (uint)StringToNumber(tmpString);
            else
                ErrorParameterMissing(param); 
        }

        /// <summary>
        /// A "0x" or "0X" prefix selects hex, so "0x1A" gives 26. Otherwise leading signs are
        /// allowed, so "-5" gives -5. Text that fails to parse ends the process through Error.
        /// </summary>
        static int StringToNumber(string tmpString)
        {
            int result;
            bool bResult;

            if (tmpString.StartsWith("0x", true, CultureInfo.InvariantCulture))
                bResult = int.TryParse(tmpString.Substring(2), NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo, out result);
            else
                bResult = int.TryParse(tmpString, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out result);

            if (!bResult)
                Error(String.Format("at option {0}, parameter wrong", tmpString)); 

            return result;
        }

        static void ErrorParameterMissing(string param)
        {
            Error(String.Format("at option {0}, parameter missing", param)); 
        }

        /// <summary>
        /// True for any non-empty text whose first character is '-'.
        /// </summary>
        static bool isParameter(string tmpString)
        {
            return tmpString.Length > 0 && tmpString[0] == '-';
        }

        /// <summary>
        /// Writes to standard error, then terminates with exit code 4, so code after a call to it
        /// never runs.
        /// </summary>
        static void Error(string errorText)
        {
            Console.Error.WriteLine("ERROR: " + errorText);
            Environment.Exit(4);
        }

        static void Warning(string errorText)
        {
            Console.WriteLine("Warning: " + errorText);
        }

        static void InitParamQueue(string[] args)
        {
            ParamArgs = args;
            ParamIdx = 0;
        }

        /// <summary>
        /// Moves the cursor forward only when an argument was available.
        /// </summary>
        static bool GetNextParam(out string param)
        {
            bool result = PeekNextParam(out param);
            if (result)
                ParamIdx++;
            return result;
        }

        /// <summary>
        /// Reads without moving the cursor; once the arguments run out it returns false with an
        /// empty string.
        /// </summary>
        static bool PeekNextParam(out string param)
        {
            if (ParamArgs.Length <= ParamIdx)
            {
                param = "";
                return false;
            }
            else
            {
                param = ParamArgs[ParamIdx];
                return true;
            }
        }
    }
}
