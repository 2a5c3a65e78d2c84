/*
 * Names the data types a field can hold, numbered one to five.
 */
using System;

namespace MireVo
{
	public enum FieldType
	{
		Boolean = 4,
		Double = 3,
		Integer = 2,
		Char = 1,
		Date = 5		
	}
}
