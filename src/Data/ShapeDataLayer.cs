namespace MireVo.Data
{
	/// <summary>
	/// Same as the WKB layer, except that the column holds SHAPE-format data; only GetDataType
	/// differs.
	/// </summary>
	public class ShapeDataLayer : WkbDataLayer
	{
		///<summary>
		///<para lang="en">Constructor</para>
		///<para lang="ko">생성자.</para>
		///</summary>
		///<param name="providerName"><para lang="en">Provider name.</para><para lang="ko">공급자 이름.</para></param>
		///<param name="connectionString"><para lang="en">Connection string.</para><para lang="ko">연결 문자열.</para></param>
		///<param name="tableName"><para lang="en">Table name.</para><para lang="ko">테이블 이름.</para></param>
		///<param name="shapeDataField"><para lang="en">Field which contains Shape data.</para><para lang="ko">Shape 데이타가 들어있는 필드.</para></param>
        public ShapeDataLayer(string providerName, string connectionString, string tableName, string shapeDataField)
			: base(providerName, connectionString, tableName, shapeDataField)
        {
		}

		internal override EShapeFieldType GetDataType()
		{
			return EShapeFieldType.SHAPE;
		}
	}
}
