/*
 * Reads the executing assembly's file version once, in the static constructor, and stores its
 * third and fourth dot-separated parts as integers in two public static fields.
 */
using System;
using System.Reflection;

namespace RENBEBEX.Tools
{
    /// <summary>
    /// Static Class for evalutating the AssemblyFileVersion (containing SVN-Information)
    /// </summary>
    /// <remarks>
    /// Syntax for the AssemblyFileVersion: Version,_, Subversion-Revision, _, Subversion-mixed-modified-count
    /// Example: "1.0.1544_0"
    /// </remarks>
    public static class AssemblyFileVersion
    {
        public static int svn_revision;
        public static int svn_mixed_modified;

        static AssemblyFileVersion()
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            object[] attributes = asm.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), true);
            AssemblyFileVersionAttribute fileVersion = ((AssemblyFileVersionAttribute)attributes[0]);

            var version = fileVersion.Version;
            // For "1.0.1544.0" the parts are 1, 0, 1544 and 0, giving revision 1544 and count 0;
            // with fewer than four parts both fields stay 0.
            string[] splitted = version.Split(".".ToCharArray(), 4);
            if(splitted.Length == 4)
            {
                int.TryParse(splitted[2], out svn_revision);
                int.TryParse(splitted[3], out svn_mixed_modified);
            }
        }
    }
}
