/*
 * Names linear and angular measurement units by fixed numeric codes, with lengths from 9001 to
 * 9094 and angles from 9101 to 9114. Every code is explicit and the ranges have gaps, so each
 * value must stay exactly as written.
 */
namespace MireVo
{
	public enum MeasureUnit
	{
		Mil6400 = 9114,
		SecondCentesimal = 9113,
		MinuteCentesimal = 9112,
		Microradian = 9109,
		Gon = 9106,
		Grad = 9105,
		ArcSecond = 9104,
		ArcMinute = 9103,
		Degree = 9102,
		Radian = 9101,
		FootGoldCoast = 9094,
		Mile = 9093,
		YardIndian1975 = 9087,
		YardIndian1962 = 9086,
		YardIndian1937 = 9085,
		FootIndian1975 = 9083,
		FootIndian1962 = 9082,
		FootIndian1937 = 9081,
		Foot1865 = 9070,
		FootBenoit1895B = 9061,
		YardBenoit1895B = 9060,
		LinkBenoit1895A = 9053,
		ChainBenoit1895A = 9052,
		FootBenoit1895A = 9051,
		YardBenoit1895A = 9050,
		ChainClarke = 9038,
		YardClarke = 9037,
		Kilometer = 9036,
		MileUS = 9035,
		LinkUS = 9034,
		ChainUS = 9033,
		SearsFoot = 9032,
		GermanMeter = 9031,
		NauticalMile = 9030,
		Fathom = 9014,
		IndianYard = 9013,
		SearsYard = 9012,
		SearsChain = 9011,
		BenoitChain = 9010,
		SearsLink = 9009,
		BenoitLink = 9008,
		IndianFoot = 9006,
		ClarkeFoot = 9005,
		AmericanFoot = 9004,
		SurveyFoot = 9003,
		Foot = 9002,
		Meter = 9001,
		/// <summary>
		/// Link is declared last but carries 9007, so it falls between BenoitLink and IndianFoot in
		/// numeric order.
		/// </summary>
		Link = 9007		
	}	
}
