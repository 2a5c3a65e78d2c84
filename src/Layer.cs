/*
 * Wraps a native ICLayer pointer and adds convenience overloads over its full search methods. An
 * omitted filter becomes an empty expression, and an omitted search method becomes Intersect. The
 * SearchNearest forms differ from SearchByDistance only by passing true as the final sort flag.
 * Open loads a layer from a file using a temporary Map and returns null on any failure.
 */
using System;
using System.Runtime;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Xml;

namespace MireVo
{
    public partial class Layer
    {
        internal unsafe ICLayer *m_pIntObj;
        internal unsafe Layer(ICLayer *pIntObj)
        {
            m_pIntObj = pIntObj;
        }
        public Layer()
        {
            CreateIntObj();
        }
    private void Init()
        {
        }

        
        public Recordset SearchShape(object shape, SearchMethod searchMethod)
        {
            // With no filter, the full search is called with an empty expression.
            return SearchShape(shape, searchMethod, "");
        }

        [Obsolete("This method has been deprecated, use the SearchNearest method instead.")]
        internal Recordset SearchByDistance(Point center, double distance, String expr, bool sort)
        {
            // This obsolete internal overload keeps its sort argument and forwards with Intersect
            // as the method.
            return SearchByDistance(center, distance, SearchMethod.Intersect, expr, sort);



        }
        
        public Recordset SearchByDistance(Point center, double distance, SearchMethod searchMethod, String expr)
        {
            // The sort flag is false for every SearchByDistance overload that takes no sort
            // argument.
            return SearchByDistance(center, distance, searchMethod, expr, false);
        }

        public Recordset SearchByDistance(Point center, double distance, SearchMethod searchMethod)
        {
            return SearchByDistance(center, distance, searchMethod, "", false);
        }
    
        public Recordset SearchByDistance(Point center, double distance, String expr)
        {
            return SearchByDistance(center, distance, SearchMethod.Intersect, expr, false);
        }

        public Recordset SearchByDistance(Point center, double distance)
        {
            return SearchByDistance(center, distance, SearchMethod.Intersect, "", false);
        }
        
        public Recordset SearchNearest(Point center, double distance, String expr)
        {
            // Same as SearchByDistance with Intersect, except that the final sort flag is true.
            return SearchByDistance(center, distance, SearchMethod.Intersect, expr, true);
        }

        public Recordset SearchNearest(Point center, double distance)
        {
            return SearchByDistance(center, distance, SearchMethod.Intersect, "", true);
        }


        public Recordset SearchBuffer(object shape, double distance, SearchMethod searchMethod)
        {
            return SearchBuffer(shape, distance, searchMethod, "");
        }

        public Recordset SearchBuffer(object shape, double distance, String expr)
        {
            // With no method given, the buffer search uses Intersect; with no expression given, it
            // uses an empty string.
            return SearchBuffer(shape, distance, SearchMethod.Intersect, expr);
        }
        public Recordset SearchBuffer(object shape, double distance)
        {
            return SearchBuffer(shape, distance, SearchMethod.Intersect, "");
        }
        
        /// <summary>
        /// Any exception while creating the map or adding the layer is caught and discarded, so a
        /// failure returns null instead of throwing.
        /// </summary>
        public static Layer Open(String fileName)
        {
            Map map = null;
            Layer layer = null;
            try
            {
                map = new Map();
                layer = map.AddLayer(fileName);
            }
            catch (Exception ex)
            {
            }
            if (layer != null)
            {
                // On success, the layers are removed from the temporary map before it is disposed.
                map.RemoveAllLayers();
            }
            // The map is null here only when the Map constructor itself threw.
            if (map != null)
                map.Dispose();
            return layer;
        }
        
        internal void Read(System.Xml.XmlReader reader)
        {
            
        }
    }
    
    

}
