using System;

namespace MireVo
{
    public partial class CoordSystem
    {
        public CoordSystem(CoordSystemCode code)
        {
            CreateIntObj();
            m_wgs84 = null;
            throw new NotImplementedException();
        }

        private void CreateIntObj()
        {
        }

        public static CoordSystem WGS1984
        {
            get { throw new NotImplementedException(); }
        }

        public Shape TransformShape(CoordSystem fromCoordSystem, object shape)
        {
            throw new NotImplementedException();
        }

        public Point FromWgs84(double x, double y)
        {
            throw new NotImplementedException();
        }

        /// <summary>The coordinate system that a shapefile's .prj file names, or null when there is none.</summary>
        internal static CoordSystem FromPrjFile(string prjPath)
        {
            return null;
        }
    }
}
