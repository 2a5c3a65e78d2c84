// The native engine's interface types and interop structs. No native library exists: these are
// declared only so that the pointer fields, constructors and NativeMethods compile. Each class keeps its
// state in managed fields of its own partial class, and its m_pIntObj stays null.
using System.Runtime.InteropServices;

internal struct ICMap { }
internal struct ICLayer { }
internal struct ICShape { }
internal struct IPoint { }
internal struct IPoints { }
internal struct IRectangle { }
internal struct ISymbol { }
internal struct ICFont { }
internal struct IFeature { }
internal struct IFeatureRenderer { }
internal struct ILegend { }
internal struct IDynamicLayer { }
internal struct ICallout { }
internal struct ICallouts { }
internal struct ICoordSystem { }
internal struct IWmsLayer { }
internal struct IStatistics { }
internal struct IMyDataSource { }
internal struct INetworkBuilder { }
internal struct ICTurnRestrictions { }
internal struct IDispatch { }

[StructLayout(LayoutKind.Sequential)]
internal struct _GUID
{
	public uint Data1;
	public ushort Data2;
	public ushort Data3;
	public ulong Data4;
}

/// <summary>A VARIANT as oleaut32 lays it out (16 bytes on 32-bit, 24 on 64-bit).</summary>
[StructLayout(LayoutKind.Sequential)]
internal struct tagVARIANT
{
	public ushort vt;
	public ushort wReserved1;
	public ushort wReserved2;
	public ushort wReserved3;
	public System.IntPtr data1;
	public System.IntPtr data2;
}

/// <summary>A slot that holds a GCHandle of a DataTable (NativeMethods.GetDataTable, FreeDataTable).</summary>
[StructLayout(LayoutKind.Sequential)]
internal struct DataTableHandle
{
	public long handle;
}

/// <summary>How the spatial column of a database layer's rows is stored.</summary>
internal enum EShapeFieldType
{
	Binary,
	WKB,
	SHAPE,
	XY
}

/// <summary>
/// The columns of a database layer's table: the table itself, held through a handle, and the
/// indexes of its X, Y and spatial columns with the spatial column's type.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct DataTableAdapter
{
	public DataTableHandle table;
	public int xIndex;
	public int yIndex;
	public int spatialIndex;
	public EShapeFieldType type;
}

/// <summary>A view's extent handed to a database layer's spatial filter.</summary>
[StructLayout(LayoutKind.Sequential)]
internal struct SExtent
{
	public double left;
	public double top;
	public double right;
	public double bottom;
}
