using System;

namespace CommBrake
{
  /// <summary>
  /// A "normal" C#/C++ List&lt;byte&gt; is not visible in a COM/VBA/VBScript/JScript environment, 
  /// this interface provides functions to serialize and deserialize the ByteList class to 
  /// be used in environments which do not support the C# List&lt;byte&gt; class.
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(true), 
   System.Runtime.InteropServices.Guid("11C9C90E-99B7-11E1-9F58-DC976188709B")]
  public interface IByteList
  {
    /// <summary>
    /// Writes all elements of this list to a string in hexadecimal format
    /// linewidth sensitive output, spaces and newlines are inserted
    /// </summary>
    /// <returns>A string containing the hex-output of this list.</returns>
    [System.Runtime.InteropServices.DispId(1)]
    string ToHex();

    /// <summary>
    /// Gets all elements of this byte list in the form of an array containing the elements.
    /// </summary>
    [System.Runtime.InteropServices.DispId(3)]
    System.Byte[] ToArray();

    /// <summary>
    /// Number of elements inside the list.
    /// </summary>
    [System.Runtime.InteropServices.DispId(2)]
    int Count
    {
      // Read only; COM callers get the contents through ToHex or ToArray.
      get;
    }
  }
}
