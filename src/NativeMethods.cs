/*
 * Interop helpers shared by the wrapper classes. The ConvertTo...AndFree methods copy a native
 * BSTR or VARIANT into a managed value, then release the native memory in a finally block, so
 * calling them hands over ownership. DataTables cross the boundary as GCHandle values kept in
 * DataTableHandle: GetDataTable reads them and FreeDataTable releases them. GetIDispatch unwraps
 * the native pointer of four wrapper types, and _LatLongToDouble turns angle text into decimal
 * degrees.
 */
using System;
using System.Runtime.InteropServices;

internal partial class NativeMethods
{
	public static unsafe void FreeBlock(void* block)
	{
		Marshal.FreeHGlobal(new IntPtr(block));
	}

	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	[System.Security.SuppressUnmanagedCodeSecurityAttribute()]
	public static unsafe extern void* _CreateInterface(char* progId, _GUID* iid);

	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	[System.Security.SuppressUnmanagedCodeSecurityAttribute()]
	public static extern int _IsDllLoaded();

	/// <summary>
	/// Reads an angle from ANSI text: degrees, minutes and seconds with a hemisphere letter (N, E,
	/// S, W; S and W negative) or a leading sign. Any other character parts the numbers, so a
	/// degree sign that arrives as '?' or as the byte 0xB0 does too. Text that is no angle throws
	/// FormatException.
	/// </summary>
	public static unsafe double _LatLongToDouble(sbyte* value)
	{
		System.Text.StringBuilder text = new System.Text.StringBuilder();
		// Each byte becomes one char unchanged, and reading stops at the first zero byte. A null
		// pointer gives empty text, which then fails the count check below.
		for (byte* p = (byte*)value; p != null && *p != 0; p++)
		{
			text.Append((char)*p);
		}
		string s = text.ToString().Trim();
		bool negative = s.StartsWith("-");
		char hemisphere = '\0';
		System.Collections.Generic.List<double> parts = new System.Collections.Generic.List<double>();
		int i = negative || s.StartsWith("+") ? 1 : 0;
		while (i < s.Length)
		{
			char c = char.ToUpperInvariant(s[i]);
			if (char.IsDigit(c) || c == '.')
			{
				int start = i;
				// Takes a run of digits and dots as one number, so text such as "12.5.3" reaches
				// double.Parse with two dots and throws FormatException.
				while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.'))
				{
					i++;
				}
				parts.Add(double.Parse(s.Substring(start, i - start), System.Globalization.CultureInfo.InvariantCulture));
				continue;
			}
			if (c < 128 && char.IsLetter(c))
			{
				if (hemisphere != '\0' || "NSEW".IndexOf(c) < 0)
				{
					throw new FormatException("'" + s + "' is no angle.");
				}
				hemisphere = c;
			}
			i++;
		}
		// Degrees have no upper bound here, but minutes and seconds must stay below 60, and at
		// most three numbers may appear.
		if (parts.Count == 0 || parts.Count > 3 || (parts.Count > 1 && parts[1] >= 60) || (parts.Count > 2 && parts[2] >= 60))
		{
			throw new FormatException("'" + s + "' is no angle.");
		}
		// Example: "12 30 36 S" gives 12 + 30/60 + 36/3600 = 12.51, and S then makes it -12.51. A
		// leading '-' together with S or W still yields one negation, not two.
		double result = parts[0] + (parts.Count > 1 ? parts[1] / 60 : 0) + (parts.Count > 2 ? parts[2] / 3600 : 0);
		return negative || hemisphere == 'S' || hemisphere == 'W' ? -result : result;
	}

	[System.Runtime.InteropServices.DllImportAttribute("oleaut32.dll", EntryPoint="VariantClear", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurityAttribute()]
	public static unsafe extern int VariantClear(tagVARIANT* variant);

	[System.Runtime.InteropServices.DllImportAttribute("oleaut32.dll", EntryPoint="SysFreeString", SetLastError=true, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurityAttribute()]
	public static unsafe extern void SysFreeString(char* bstr);

	internal static unsafe void DeleteDataTableAdapter(DataTableAdapter* adapter)
	{
		// Null is allowed. The table handle is released before the block because, after FreeBlock,
		// the adapter's memory may not be read.
		if (adapter != null)
		{
			ReleaseAdapterTable(adapter);
			FreeBlock(adapter);
		}
	}

	/// <summary>
	/// Returns the stored pointer of a Point, Rectangle, Points or Shape, reinterpreted as
	/// IDispatch. For null or any other type, including Font and Feature, it returns null.
	/// </summary>
	internal static unsafe IDispatch* GetIDispatch(object mobj)
	{
		IDispatch* dispatch = null;
		if (mobj is MireVo.Point)
		{
			dispatch = (IDispatch*)(mobj as MireVo.Point).m_pIntObj;
		}
		else if (mobj is MireVo.Rectangle)
		{
			dispatch = (IDispatch*)(mobj as MireVo.Rectangle).m_pIntObj;
		}
		else if (mobj is MireVo.Points)
		{
			dispatch = (IDispatch*)(mobj as MireVo.Points).m_pIntObj;
		}
		else if (mobj is MireVo.Shape)
		{
			dispatch = (IDispatch*)(mobj as MireVo.Shape).m_pIntObj;
		}
		return dispatch;
	}

	/// <summary>
	/// Releases what the adapter holds: the handle of its DataTable, when it has one.
	/// </summary>
	internal static unsafe void ReleaseAdapterTable(DataTableAdapter* adapter)
	{
		// Zero marks a table already released or never set. FreeDataTable writes zero back, so
		// calling this twice frees the handle only once.
		if (adapter->table.handle != 0L)
		{
			FreeDataTable(&adapter->table);
		}
	}

	[System.Diagnostics.DebuggerStepThroughAttribute()]
	internal static unsafe void FreeDataTable(DataTableHandle* handle)
	{
		// The 64-bit field holds a GCHandle in its IntPtr form. Freeing it lets the DataTable be
		// collected, and zeroing it lets later checks skip it.
		GCHandle gcHandle = (GCHandle)new IntPtr(handle->handle);
		gcHandle.Free();
		handle->handle = 0L;
	}

	internal static unsafe System.Data.DataTable GetDataTable(DataTableHandle* handle)
	{
		GCHandle gcHandle = (GCHandle)new IntPtr(handle->handle);
		return (System.Data.DataTable)gcHandle.Target;
	}

	internal static unsafe double LatLongToDouble(sbyte* pszValue)
	{
		return _LatLongToDouble(pszValue);
	}

	internal static unsafe string ConvertToStringAndFree(char* bstr)
	{
		string result = null;
		try
		{
			if (bstr == null)
			{
				result = "";
			}
			else
			{
				result = Marshal.PtrToStringBSTR(new IntPtr(bstr));
			}
		}
		finally
		{
			// Runs even if the conversion throws, so the BSTR is released and must not be used
			// after this call.
			SysFreeString(bstr);
		}
		return result;
	}

	internal static unsafe char* ToBSTR(IntPtr bstr)
	{
		return (char*)bstr.ToPointer();
	}

	internal static IntPtr ConvertToBSTR(string value)
	{
		return Marshal.StringToBSTR(value);
	}

	internal static void FreeBSTR(IntPtr bstr)
	{
		if (bstr != IntPtr.Zero)
		{
			Marshal.FreeBSTR(bstr);
		}
	}

	internal static unsafe object ConvertToObjectAndFree(tagVARIANT* var)
	{
		object result = null;
		try
		{
			result = Marshal.GetObjectForNativeVariant(new IntPtr(var));
		}
		finally
		{
			// Clears the VARIANT even when the conversion fails, releasing what it owned.
			VariantClear(var);
		}
		return result;
	}

	internal static unsafe void ConvertToVARIANT(object mobj, tagVARIANT* var)
	{
		Marshal.GetNativeVariantForObject(mobj, new IntPtr(var));
	}

	internal static unsafe void FreeVARIANT(tagVARIANT* var)
	{
		VariantClear(var);
	}
}
