/*
 * Declares fixed-value enumerations: transportation modes and, in the Data namespace, PostgreSQL
 * and SQL Server spatial column types and a choice of spatial data formats.
 */
#pragma warning disable 1591
namespace MireVo
{
	public enum TransportationMode
	{
		/// <summary>
		/// All is zero, so it is the value of an unassigned TransportationMode.
		/// </summary>
		All                    = 0,
		Car                    = 1,
		Truck                  = 2,
		Bus                    = 3
	}

        namespace Data
        {
                public enum PostgreSqlDataType
                {
                        Geography       = 0,
                        Geometry        = 1
                }

                public enum SpatialDataFormat
                {
                        WKB     = 0,
                        Shape   = 1
                }

                public enum SqlServerDataType
                {
                        Geography       = 0,
                        Geometry        = 1
                }
        }
}
#pragma warning restore 1591
