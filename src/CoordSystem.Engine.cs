/*
 * Wraps PROJ through P/Invoke to describe coordinate systems and move coordinates between them.
 * Every PROJ object lives in one static context, and all access goes through the lock on s_crs,
 * which Crs, Transform, FromPrjFile and Unit all take. The lock is reentrant, so these methods can
 * call Crs while holding it. CRS objects are cached by definition text and transformations by
 * source and target, and neither cache is emptied, so each is built at most once per process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace MireVo
{
    /// <summary>
    /// A coordinate system known to PROJ (libproj, mapped for Mono in MireVo.dll.config): an
    /// "EPSG:n" or "ESRI:n" code, or the WKT of a .prj file that PROJ could not name. The PROJ
    /// objects are made once for each definition and kept in one context, used under a lock.
    /// </summary>
    public partial class CoordSystem
    {
        /// <summary>
        /// The numeric code, or Unknown when the system came from WKT that PROJ could not match to
        /// a code.
        /// </summary>
        internal CoordSystemCode m_code;
        /// <summary>
        /// The text handed to PROJ and used as the cache key: "EPSG:n", "ESRI:n" or raw WKT.
        /// </summary>
        internal string m_definition;

        private static readonly IntPtr s_context = CreateContext();
        /// <summary>
        /// Definitions that PROJ rejected are cached as zero as well, so they are not parsed again.
        /// </summary>
        private static readonly Dictionary<string, IntPtr> s_crs = new Dictionary<string, IntPtr>();
        /// <summary>
        /// Keyed by the source and target definitions joined with a newline.
        /// </summary>
        private static readonly Dictionary<string, IntPtr> s_transforms = new Dictionary<string, IntPtr>();
        private static CoordSystem s_wgs1984;

        /// <summary>The system of an EPSG code, or of the ESRI code when EPSG has none; an unknown code throws.</summary>
        public CoordSystem(CoordSystemCode code)
        {
            CreateIntObj();
            m_wgs84 = null;
            m_code = code;
            // EPSG is tried first: code n becomes "EPSG:n", and "ESRI:n" is tried only when PROJ
            // cannot build that. On failure m_definition is left at the ESRI form before the
            // throw.
            foreach (string authority in new[] { "EPSG:", "ESRI:" })
            {
                m_definition = authority + (int)code;
                if (Crs(m_definition) != IntPtr.Zero)
                    return;
            }
            throw new ArgumentException("Unknown coordinate system code " + (int)code + ".", "code");
        }

        private CoordSystem(string definition, CoordSystemCode code)
        {
            m_definition = definition;
            m_code = code;
        }

        private void CreateIntObj()
        {
            m_code = CoordSystemCode.Unknown;
            m_definition = null;
        }

        public static CoordSystem WGS1984
        {
            get { return s_wgs1984 ?? (s_wgs1984 = new CoordSystem(CoordSystemCode.GCS_WGS84)); }
        }

        /// <summary>A new shape (a Shape, Points or Rectangle) from the source system into this one; a box's sides are followed.</summary>
        public Shape TransformShape(CoordSystem fromCoordSystem, object shape)
        {
            Shape source = DynamicLayer.ToShape(shape);
            Shape result = new Shape(source.m_shapeType);
            foreach (Points part in source.m_parts)
            {
                List<NetTopologySuite.Geometries.Coordinate> path = part.m_coords;
                // A box holds only two corners, so its ring is densified to 16 points a side
                // before projecting; otherwise a side that bends in the target system would be
                // drawn straight.
                if (part.m_shapeType == ShapeType.Box)
                    path = Densify(part.Vertices(ShapeType.Polygon), 16);
                double[] x = new double[path.Count], y = new double[path.Count];
                for (int i = 0; i < path.Count; i++)
                {
                    x[i] = path[i].X;
                    y[i] = path[i].Y;
                }
                Transform(fromCoordSystem, x, y);
                Points points = new Points(part.m_shapeType == ShapeType.Box ? ShapeType.Polygon : part.m_shapeType);
                // PROJ marks points it cannot transform with infinite values. These are dropped,
                // so a part may come back with fewer points than it had.
                for (int i = 0; i < x.Length; i++)
                    if (!double.IsInfinity(x[i]) && !double.IsInfinity(y[i]))
                        points.Add(x[i], y[i]);
                result.Add(points);
            }
            return result;
        }

        public Point FromWgs84(double x, double y)
        {
            double[] xs = { x }, ys = { y };
            // WGS1984 is the source and this system the target, so x is longitude and y latitude
            // going in.
            Transform(WGS1984, xs, ys);
            return new Point(xs[0], ys[0]);
        }

        /// <summary>The coordinate system that a shapefile's .prj file names, or null when there is none.</summary>
        internal static CoordSystem FromPrjFile(string prjPath)
        {
            if (!File.Exists(prjPath))
                return null;
            // Trimmed so that whitespace around the WKT does not produce a different cache key for
            // the same definition.
            string wkt = File.ReadAllText(prjPath).Trim();
            lock (s_crs)
            {
                IntPtr crs = Crs(wkt);
                if (crs == IntPtr.Zero)
                    return null;
                foreach (string authority in new[] { "EPSG", "ESRI" })
                {
                    IntPtr confidence;
                    // Asks PROJ which registered systems of the authority match the WKT; the
                    // confidence list runs parallel to the candidate list.
                    IntPtr list = proj_identify(s_context, crs, authority, IntPtr.Zero, out confidence);
                    if (list == IntPtr.Zero)
                        continue;
                    string code = null;
                    // Only the first candidate is taken, and only when its confidence is at least
                    // 70. Otherwise code stays null, TryParse fails and the next authority is
                    // tried.
                    if (proj_list_get_count(list) > 0 && Marshal.ReadInt32(confidence) >= 70)
                    {
                        IntPtr match = proj_list_get(s_context, list, 0);
                        code = Marshal.PtrToStringAnsi(proj_get_id_code(match, 0));
                        proj_destroy(match);
                    }
                    // Both lists are freed on every round that got a list, before any return.
                    proj_int_list_destroy(confidence);
                    proj_list_destroy(list);
                    int n;
                    if (int.TryParse(code, out n))
                        return new CoordSystem(authority + ":" + n, (CoordSystemCode)n);
                }
                // No authority code matched, so the WKT itself becomes the definition and PROJ
                // keeps using it directly.
                return new CoordSystem(wkt, CoordSystemCode.Unknown);
            }
        }

        /// <summary>The unit of the system's first axis, as a MeasureUnit (EPSG unit code); degrees for 9122.</summary>
        internal MeasureUnit Unit
        {
            get
            {
                lock (s_crs)
                {
                    // The coordinate-system object is fetched and freed inside the lock, and only
                    // its first axis is read.
                    IntPtr cs = proj_crs_get_coordinate_system(s_context, Crs(m_definition));
                    IntPtr name, abbreviation, direction, unitName, unitAuthority, unitCode;
                    double factor;
                    proj_cs_get_axis_info(s_context, cs, 0, out name, out abbreviation, out direction, out factor, out unitName, out unitAuthority, out unitCode);
                    int code;
                    // When the unit code is missing or not a number, TryParse leaves code at 0.
                    int.TryParse(Marshal.PtrToStringAnsi(unitCode), out code);
                    proj_destroy(cs);
                    return code == 9122 ? MeasureUnit.Degree : (MeasureUnit)code;
                }
            }
        }

        /// <summary>Transforms the coordinates in place from the source system into this one (x = easting or longitude).</summary>
        private void Transform(CoordSystem from, double[] x, double[] y)
        {
            lock (s_crs)
            {
                // Order matters: A to B and B to A get separate cache entries.
                string key = from.m_definition + "\n" + m_definition;
                IntPtr transform;
                if (!s_transforms.TryGetValue(key, out transform))
                {
                    IntPtr source = Crs(from.m_definition), target = Crs(m_definition);
                    // A definition that PROJ does not know yields zero, which is reported below
                    // with the context's last error message.
                    IntPtr raw = source == IntPtr.Zero || target == IntPtr.Zero ? IntPtr.Zero : proj_create_crs_to_crs_from_pj(s_context, source, target, IntPtr.Zero, IntPtr.Zero);
                    if (raw == IntPtr.Zero)
                        throw new InvalidOperationException("PROJ finds no transformation: " + Marshal.PtrToStringAnsi(proj_context_errno_string(s_context, proj_context_errno(s_context))));
                    // Normalizing puts easting or longitude first, whatever axis order the CRS
                    // declares. The raw operation is freed once the normalized copy exists.
                    transform = proj_normalize_for_visualization(s_context, raw);
                    proj_destroy(raw);
                    s_transforms[key] = transform;
                }
                // Direction 1 is forward. Each array is read with a stride of one double and its
                // own length, and no z or time values are passed.
                proj_trans_generic(transform, 1, x, (IntPtr)sizeof(double), (IntPtr)x.Length, y, (IntPtr)sizeof(double), (IntPtr)y.Length, null, IntPtr.Zero, IntPtr.Zero, null, IntPtr.Zero, IntPtr.Zero);
            }
        }

        /// <summary>The PROJ CRS of a definition, made once; zero when PROJ knows no CRS by it.</summary>
        private static IntPtr Crs(string definition)
        {
            lock (s_crs)
            {
                IntPtr crs;
                // Checked before the dictionary lookup, which would throw on a null key.
                if (definition == null)
                    return IntPtr.Zero;
                if (!s_crs.TryGetValue(definition, out crs))
                {
                    crs = proj_create(s_context, definition);
                    // A definition that parses to something other than a CRS is freed.
                    // proj_destroy returns a null pointer, so the cache stores zero for it.
                    if (crs != IntPtr.Zero && proj_is_crs(crs) == 0)
                        crs = proj_destroy(crs);
                    s_crs[definition] = crs;
                }
                return crs;
            }
        }

        private static List<NetTopologySuite.Geometries.Coordinate> Densify(List<NetTopologySuite.Geometries.Coordinate> ring, int steps)
        {
            List<NetTopologySuite.Geometries.Coordinate> path = new List<NetTopologySuite.Geometries.Coordinate>();
            // Each side contributes its start point and steps minus one evenly spaced points, but
            // not its end. The ring's last point is added once at the end, so a ring of 5 points
            // with steps 16 gives 4 × 16 + 1 = 65 points.
            for (int i = 1; i < ring.Count; i++)
                for (int j = 0; j < steps; j++)
                    path.Add(new NetTopologySuite.Geometries.Coordinate(ring[i - 1].X + (ring[i].X - ring[i - 1].X) * j / steps, ring[i - 1].Y + (ring[i].Y - ring[i - 1].Y) * j / steps));
            path.Add(ring[ring.Count - 1]);
            return path;
        }

        private static IntPtr CreateContext()
        {
            IntPtr context = proj_context_create();
            // Level 0 turns PROJ's logging off; failures are read through the context's error
            // number instead.
            proj_log_level(context, 0);
            return context;
        }

        /// <summary>
        /// String arguments to these imports use the default ANSI marshalling, and returned strings
        /// are read with PtrToStringAnsi.
        /// </summary>
        private const string Proj = "proj";
        [DllImport(Proj)] private static extern IntPtr proj_context_create();
        [DllImport(Proj)] private static extern int proj_log_level(IntPtr ctx, int level);
        [DllImport(Proj)] private static extern IntPtr proj_create(IntPtr ctx, string definition);
        [DllImport(Proj)] private static extern int proj_is_crs(IntPtr pj);
        [DllImport(Proj)] private static extern IntPtr proj_destroy(IntPtr pj);
        [DllImport(Proj)] private static extern IntPtr proj_create_crs_to_crs_from_pj(IntPtr ctx, IntPtr source, IntPtr target, IntPtr area, IntPtr options);
        [DllImport(Proj)] private static extern IntPtr proj_normalize_for_visualization(IntPtr ctx, IntPtr pj);
        [DllImport(Proj)] private static extern IntPtr proj_trans_generic(IntPtr pj, int direction, double[] x, IntPtr sx, IntPtr nx, double[] y, IntPtr sy, IntPtr ny, double[] z, IntPtr sz, IntPtr nz, double[] t, IntPtr st, IntPtr nt);
        [DllImport(Proj)] private static extern int proj_context_errno(IntPtr ctx);
        [DllImport(Proj)] private static extern IntPtr proj_context_errno_string(IntPtr ctx, int err);
        [DllImport(Proj)] private static extern IntPtr proj_identify(IntPtr ctx, IntPtr pj, string authority, IntPtr options, out IntPtr confidence);
        [DllImport(Proj)] private static extern int proj_list_get_count(IntPtr list);
        [DllImport(Proj)] private static extern IntPtr proj_list_get(IntPtr ctx, IntPtr list, int index);
        [DllImport(Proj)] private static extern void proj_list_destroy(IntPtr list);
        [DllImport(Proj)] private static extern void proj_int_list_destroy(IntPtr list);
        [DllImport(Proj)] private static extern IntPtr proj_get_id_code(IntPtr pj, int index);
        [DllImport(Proj)] private static extern IntPtr proj_crs_get_coordinate_system(IntPtr ctx, IntPtr crs);
        [DllImport(Proj)] private static extern int proj_cs_get_axis_info(IntPtr ctx, IntPtr cs, int index, out IntPtr name, out IntPtr abbreviation, out IntPtr direction, out double factor, out IntPtr unitName, out IntPtr unitAuthority, out IntPtr unitCode);
    }
}
