// Stands in for Oracle's ADO.NET provider (registered in the test config under the invariant name
// "Oracle.DataAccess.Client", which the caller passes to OracleLayer). It turns the statements
// OracleLayer sends (t.GEOM.SDO_GTYPE, t.GEOM.SDO_SRID, t.GEOM.Get_WKB(), ROWNUM, the "t" alias,
// ':' parameters) into PostGIS SQL and runs them on the local PostgreSQL. Its connection string
// is Npgsql's.
using System.Text.RegularExpressions;

namespace MireVo.Stubs
{
    /// <summary>The Oracle stand-in's factory.</summary>
    public sealed class OracleFactory : PostGisFactory
    {
        public static readonly OracleFactory Instance = new OracleFactory();

        protected override string Translate(string sql)
        {
            // SDO_GTYPE is 1000 x dimensions + the type: 1 point, 2 line, 3 polygon, 4 collection,
            // 5 multipoint, 6 multiline, 7 multipolygon.
            sql = Regex.Replace(sql, @"(\w+\.\w+)\.SDO_GTYPE\b", "(ST_CoordDim($1) * 1000 + array_position(ARRAY['POINT','LINESTRING','POLYGON','GEOMETRYCOLLECTION','MULTIPOINT','MULTILINESTRING','MULTIPOLYGON'], GeometryType($1)))");
            sql = Regex.Replace(sql, @"(\w+\.\w+)\.SDO_SRID\b", "ST_SRID($1)");
            sql = Regex.Replace(sql, @"(\w+\.\w+)\.Get_WKB\(\)", "ST_AsBinary($1)", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"(?<![:\w]):(\w+)", "@$1");
            return Regex.Replace(sql, @"\s+WHERE ROWNUM <= (\d+)$", " LIMIT $1");
        }
    }
}
