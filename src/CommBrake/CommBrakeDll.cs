using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.IO;
using System.Text;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Collections.Generic;

namespace CommBrake
{
	//this attribute is important because without it this dll is not visible from the COM environment
	[ComVisible(true)]
	//this is the GUID that must be used then creating an in stance of this class from a foreign environmnet
    [Guid("17D03F3D-DBCA-4F0F-A195-DEA687AC1A05")]

	public interface IHexLoader
	{
		[DispId(1)]
		bool Load(string filename) ;

		[DispId(2)]
		bool Load(StreamReader streamReader) ;

        [DispId(3)]
		void Init( eFileType fileType , int wordSize, int fillWord) ;

		[DispId(4)]
		string GetLastError();
	}

	public interface IMemoryImage
	{
		IEnumerable<byte> GetRange(int addr32, int size);

		int GetUsedSize(int addr32, int size);
	}

	[ComVisible(true)]
	public enum eFileType
	{
		IntelHex,
		MotorolaS19
	} ;

	/// <summary>	Options of EraseBlock, sent after the area	</summary>
	[ComVisible(true)]
	public enum eErase
	{
		Nothing = 0,
		Calibration = 1
	};

	[ComVisible(true)]
	public enum eEndian
	{
		Big,
		Little
	};

    [ComVisible(true)]
	public enum eNumberStyle
	{
		Decimal,
		Hex
	} ;

	public delegate void delegateString(string errText);
	public delegate void delegateOnError(string errorMsg);
    public delegate void delegateOnStatus(ePacketError errorState);
	public delegate void delegateCommBrakeMsg(CommBrakeMsg brakeMsg);
    /// <summary>
    /// The returned string is the serial number of the controller; crcWrong reports back whether
    /// the CRC check failed.
    /// </summary>
    public delegate string delegateBeforeSend(CommBrakeMsg CommBrakeMsg, out bool crcWrong);
	public delegate void delegateFlashUpdateInfo(FlashUpdateInfo updateInfo);

	/// <summary>	Values that represent Ascii characters for sending and receiving with CommBrake	</summary>
	[ComVisible(true)]
	public enum eAsciiChar
	{
		/// <summary>	Start of text	</summary>
		STX = 0x02,	
		/// <summary>	End of text	</summary>
		ETX = 0x03,
		/// <summary>	Data link escape	</summary>
		DLE = 0x10
	};

	/// <summary>
	/// Values go on the wire as command codes; a request and its reply usually sit on adjacent
	/// codes, such as GetVersions 0x08 and Versions 0x09.
	/// </summary>
	[ComVisible(true)]
    public enum eCommBrakeCmd
    {
        CBC_SetBrakePwr = 0x00,
        CBC_SetFixBrakeRowerStatus = 0x02,
        CBC_StatusErgo = 0x04,
        CBC_SetBrakeLevel = 0x05,
        CBC_StatusRower = 0x06,
        CBC_SetBrakeModeErgo = 0x07,
		CBC_GetVersions = 0x08,
		CBC_Versions = 0x09,
        CBC_GoSleep = 0x11,
		CBC_GetAuxValues = 0x12,
		CBC_AuxValues = 0x13,
        /// <summary>
        /// 0x014 is octal-looking but C# reads it as hex, giving 0x14.
        /// </summary>
        CBC_SetRelais = 0x014,
        CBC_GetInfoValues = 0x16,
        CBC_RespInfoValues = 0x17,
        CBC_WriteSetup = 0x18,
        CBC_ReponseSetup = 0x19,

        CBC_EnableSecretFunctions = 0x28,
        CBC_SecretFunctionsStatus = 0x29,
        CBC_Set_Imax_RegSpeed_DA = 0x30,
        CBC_Imax = 0x31,
        CBC_GetImax = 0x32,
        CBC_SaveImax = 0x33,
        CBC_SetI_ist_KOR = 0x34,
        CBC_I_ist_Korr = 0x35,
        CBC_GetI_ist_Korr = 0x36,
        CBC_SaveI_ist_KOR = 0x37,
        CBC_GetSerialNumber = 0x38,
        CBC_SerialNumber = 0x39,
        /// <summary>
        /// 0x40 follows 0x39 directly, so codes here are not numbered in a dense decimal series.
        /// </summary>
        CBC_SaveSerialNumber = 0x40,
        CBC_Kalibrationstabelle_RW = 0x41,

        CBC_DEBUG = 0xd0,
        CBC_Reset = 0xf0,
        CBC_EraseBlock = 0xf1,
		CBC_WriteDataBlock = 0xf2,
        CBC_StartApp = 0xf3,
		CBC_TransparentModeDisable = 0xfe,
		CBC_TransparentModeEnable = 0xff,
    }

    [ComVisible(true)]
    public enum ePacketError
    {
        /// <summary> no Fehler </summary>
        OK = 0,
        /// <summary> Timeout </summary>
        Timeout = 1,
        /// <summary> not connected </summary>
        NO_CONNECT = 2,
        otherError = 3,
    }

	/// <summary>
	/// Intel HEX record types keep their file values 0 to 5; the S-record types start at 0x20 so
	/// the two ranges never overlap.
	/// </summary>
	public enum eRecordType
	{
		/// <summary>
		/// Comment is -1 so it can never clash with a record type read from a file.
		/// </summary>
		Comment = -1,
		Data = 0,
		EndOfFile = 1,
		ExtendedSegmentAddress = 2,
		StartSegmentAddr = 3,
		ExtendedLinearAddress = 4,
		StartLinearAddr = 5,

		S0_Block_Header = 0x20,
		/// <summary>
		/// S1 to S3 follow S0 implicitly, giving 0x21, 0x22 and 0x23.
		/// </summary>
		S1_Data_Sequence,
		S2_Data_Sequence,
		S3_Data_Sequence,
	};

}
