using System;
using System.Data;
using MireVo.Data;

namespace MireVo
{
    internal partial class Map
    {
        /// <summary>A point layer over a DataTable in memory whose X and Y columns give the points.</summary>
        public Layer AddPointDataLayer(DataTable dataTable, string xField, string yField)
        {
            DataTableLayer dbLayer = NewDataTableLayer(dataTable, SpatialDataFormat.WKB);
            int xIndex = dbLayer.CheckSpatialDataField(dataTable, xField), yIndex = dbLayer.CheckSpatialDataField(dataTable, yField);
            dbLayer.SetHeaderColumns(dataTable, xIndex, yIndex, -1, EShapeFieldType.XY);
            return AddLayer(dbLayer, null);
        }

        /// <summary>A layer over a DataTable in memory whose column holds shapefile record bytes.</summary>
        public Layer AddShapeDataLayer(DataTable dataTable, string shapeField)
        {
            return AddSpatialDataLayer(NewDataTableLayer(dataTable, SpatialDataFormat.Shape), shapeField);
        }

        /// <summary>A layer over a DataTable in memory whose column holds WKB.</summary>
        public Layer AddSpatialDataLayer(DataTable dataTable, string geometryField)
        {
            return AddSpatialDataLayer(NewDataTableLayer(dataTable, SpatialDataFormat.WKB), geometryField);
        }

        private static DataTableLayer NewDataTableLayer(DataTable dataTable, SpatialDataFormat format)
        {
            DataTableLayer dbLayer = new DataTableLayer();
            dbLayer.m_dataTable = dataTable;
            dbLayer.m_spatialDataFormat = format;
            dbLayer.m_tableName = dataTable.TableName;
            return dbLayer;
        }

        /// <summary>Adds the layer with the shape type of the first shape in its spatial column.</summary>
        private Layer AddSpatialDataLayer(DataTableLayer dbLayer, string field)
        {
            int index = dbLayer.CheckSpatialDataField(dbLayer.m_dataTable, field);
            dbLayer.SetHeaderColumns(dbLayer.m_dataTable, -1, -1, index, dbLayer.GetDataType());
            foreach (DataRow row in dbLayer.m_dataTable.Rows)
            {
                if (row.RowState != DataRowState.Deleted && !row.IsNull(index))
                {
                    dbLayer.ShapeType = Layer.ReadShape(row[index], dbLayer.GetDataType()).ShapeType;
                    break;
                }
            }
            return AddLayer(dbLayer, null);
        }
    }
}
