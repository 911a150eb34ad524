/*
 * Holds the shared registry path that Form1 and FormActivation pass to cSimpleRegistry, the index
 * words for the service text entries, and SoftwareType, which wraps an integer code and turns it
 * into a display name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Cryptography;
using Microsoft.Win32;

using RENBEBEX.Cryptography;
using RENBEBEX.Tools;
using CommBrake;
using System.Resources;

namespace DevelopTest
{
    public partial class Form1 : Form
    {
        internal static string RegPath = "";
    }


    /// <summary>
    /// Index word of GetInfoValues and RespInfoValues for the text entries.
    /// </summary>
    enum ServiceInfos
    {
        ProductName = 1,
        ElnerioName = 2
    }

    class SoftwareType
    {
        static Dictionary<int, string> SWDict = new Dictionary<int, string>()
        {
        {0, "Ergo"},
        {1, "Racer"},
        {2, "Cross"},
        {3, "Rower"}
        };

        public int softwareType = -1;      

        public SoftwareType(int softwareType)
        {
            this.softwareType = softwareType;
        }

        public override string ToString()
        {
            // Codes 0 to 3 map through the static table; any other code, including the default -1,
            // prints as "Unknown" and the number, e.g. 7 gives "Unknown 7".
            string name;
            if(SWDict.ContainsKey(softwareType))
            {
                name = SWDict[softwareType];
            }
            else
            {
                name = String.Format("Unknown {0}", softwareType);
            }
            return name;
        }

        }
}
