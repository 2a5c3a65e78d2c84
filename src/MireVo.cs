/*
 * Declares four enumerations and no behaviour: a text-encoding selector whose numbers are fixed by
 * hand, plus three small enums (chart kind, command kind, compass point) whose members take
 * implicit values counting up from zero.
 */
namespace MireVo
{
	/// <summary>
	/// Values are explicit and not contiguous, so members can be reordered freely, but a cast from
	/// any other int still compiles and simply yields an unnamed value; use Enum.IsDefined when the
	/// number comes from outside.
	/// </summary>
	public enum CharSet
	{
		/// <summary>
		/// The only negative member, outside the range of every code page number listed below.
		/// </summary>
		Neutral = -1,
		/// <summary>
		/// Values 0 to 3 follow the Windows special identifiers for the system ANSI, OEM and Mac
		/// code pages and the current thread's ANSI page; from 437 on, each value is itself a
		/// Windows code page number.
		/// </summary>
		ANSI = 0,
		OEM = 1,
		MAC = 2,
		ThreadANSI = 3,
		OEM_US = 437,
		ASMO708 = 708,
		ASMO449 = 709,
		TransparentArabic = 710,
		TransparentASMO = 720,
		OEM_Greek = 737,
		OEM_Baltic = 775,
		OEM_LatinI = 850,
		OEM_LatinII = 852,
		OEM_Cyrillic = 855,
		OEM_Turkish = 857,
		OEM_MultlingualLatinI = 858,
		OEM_Portuguese = 860,
		OEM_Icelandic = 861,
		OEM_Hebrew = 862,
		OEM_CanadianFrench = 863,
		OEM_Arabic = 864,
		OEM_Nordic = 865,
		OEM_Russian = 866,
		OEM_ModernGreek = 869,
		ANSIOEM_Thai = 874,
		ANSIOEM_JapaneseShiftJIS = 932,
		ANSIOEM_SimplifiedChinese = 936,
		ANSIOEM_Korean = 949,
		ANSIOEM_TraditionalChinese = 950,
		Unicode_UCS2LittleEndian = 1200,
		Unicode_UCS2BigEndian = 1201,
		ANSI_CentralEuropean = 1250,
		ANSI_Cyrillic = 1251,
		ANSI_LatinI = 1252,
		ANSI_Greek = 1253,
		ANSI_Turkish = 1254,
		ANSI_Hebrew = 1255,
		ANSI_Arabic = 1256,
		ANSI_Baltic = 1257,
		ANSIOEM_Vietnamese = 1258,
		Korean = 1361,
		MAC_Roman = 10000,
		MAC_Japanese = 10001,
		MAC_TraditionalChinese = 10002,
		MAC_Korean = 10003,
		MAC_Arabic = 10004,
		MAC_Hebrew = 10005,
		MAC_GreekI = 10006,
		MAC_Cyrillic = 10007,
		MACSimplifiedChinese = 10008,
		MAC_Romania = 10010,
		MAC_Ukraine = 10017,
		MAC_Thai = 10021,
		MAC_LatinII = 10029,
		MAC_Icelandic = 10079,
		MAC_Turkish = 10081,
		MAC_Croatia = 10082,
		Unicode_UCS4LittleEndian = 12000,
		Unicode_UCS4BigEndian = 12001,
		CNS_Taiwan = 20000,
		TCA_Taiwan = 20001,
		Eten_Taiwan = 20002,
		TeleText_Taiwan = 20004,
		Wang_Taiwan = 20005,
		IA5_IRVInternationalAlphabet5 = 20105,
		IA5_German = 20106,
		IA5_Swedish = 20107,
		IA5_Norwegian = 20108,
		ASCII = 20127,
		KOI8R = 20866,
		SimplifiedChinese = 20936,
		KOI8U = 21866,
		ISO88591_LatinI = 28591,
		ISO88592_CentralEurope = 28592,
		ISO88593_Latin3 = 28593,
		ISO88594_Baltic = 28594,
		ISO88595_Cyrillic = 28595,
		ISO88596_Arabic = 28596,
		ISO88597_Greek = 28597,
		ISO88598_Hebrew = 28598,
		ISO88599_Latin5 = 28599,
		ISO885915_Latin9 = 28605,
		Europa3 = 29001,
		ISO2022_JapaneseWNHK = 50220,
		ISO2022_JapaneseWHK = 50221,
		ISO2022_JapaneseJISX02011989 = 50222,
		ISO2022_Korean = 50225,
		ISO2022_SimplifiedChinese = 50227,
		ISO2022_TraditionalChinese = 50229,
		EBCDIC_JapaneseExtended = 50930,
		EBCDIC_USCanadaJapanese = 50931,
		EBCDIC_KoreanExtended = 50933,
		EBCDIC_SimplifiedChineseExtended = 50935,
		EBCDIC_SimplifiedChinese = 50936,
		EBCDIC_USCanadaTraditionalChinese = 50937,
		EBCDIC_JapaneseExtendedJapanese = 50939,
		EUC_Japanese = 51932,
		EUC_SimplifiedChinese = 51936,
		EUC_Korean = 51949,
		EUC_TraditionalChinese = 51950,
		HZGB2312_SimplifiedChinese = 52936,
		ISCII_Devanagari = 57002,
		ISCII_Bengali = 57003,
		ISCII_Tamil = 57004,
		ISCII_Telugu = 57005,
		ISCII_Assamese = 57006,
		ISCII_Oriya = 57007,
		ISCII_Kannada = 57008,
		ISCII_Malayalam = 57009,
		ISCII_Gujarati = 57010,
		ISCII_Punjabi = 57011,
		UTF7 = 65000,
		UTF8 = 65001
	}

	/// <summary>
	/// Implicit values: Bar is 0, Pie is 1; inserting a member shifts every later number.
	/// </summary>
	public enum ChartType
	{
		Bar,
		Pie
	}

	/// <summary>
	/// Implicit values 0 to 2 in the order written.
	/// </summary>
	public enum CommandType
	{
		Text,
		StoredProcedure,
		TableDirect
	}

	/// <summary>
	/// Members run clockwise in 45-degree steps from North = 0, so value times 45 gives the
	/// bearing: East is 2, giving 90, and Northwest is 7, giving 315.
	/// </summary>
	public enum CompassDirection
	{
		North,
		Northeast,
		East,
		Southeast,
		South,
		Southwest,
		West,
		Northwest
	}
}
