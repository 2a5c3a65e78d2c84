using System.IO;
using System.Runtime.InteropServices;

namespace MireVo
{
    public partial class MapShapes : DynamicLayer
    {
        /// <summary>
        /// Opacity and Visible live only in these managed fields and are saved after the base layer
        /// data.
        /// </summary>
        private double m_opacity;
        private bool m_visible;
        Map m_map;

        internal MapShapes()
        {
        }
        
        public double Opacity
        {
            get
            {
                return m_opacity;
            }
            set
            {
                m_opacity = value;
            }
        }
        public bool Visible
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_visible;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_visible = value;
            }
        }
        
        public MapShape Identify(Point point, int distance)
        {
            int id = IdentifyIndex(point, distance);
            // A negative index means nothing was found within the distance. A hit is mapped
            // through GetID before the MapShape is built.
            if (id >= 0)
                return new MapShape(this, GetID(id));
            else
                return null;
        }
               
        internal override void Read(BinaryReader reader, int ver)
        {
 	        // The order must match Write: base data, then opacity as a double, then visibility as
 	        // a bool.
 	        base.Read(reader, ver);
            m_opacity = reader.ReadDouble();
            m_visible = reader.ReadBoolean();
        }
        
        internal override void Write(BinaryWriter writer)
        {
            base.Write(writer);
            writer.Write(m_opacity);
            writer.Write(m_visible);
        }
    }
}
