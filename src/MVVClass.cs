/*
 * Holds six double values as a mutable record with a plain get/set property for each field. The
 * same six names close FinalResultsClass, and nothing here computes or validates them.
 */
using System.Runtime.InteropServices;	
  
namespace RenbeTor.IWS.CPWS.Serialization
{
	///<summary>Stores MVV values.</summary>
	[ComVisible(false)]
	public class MVVClass
	{
		private double m_MVV			= 0;
		private double m_VTmvv	        = 0;
		private double m_BFmvv			= 0;
		private double m_MVmvv			= 0;
		private double m_DRFC			= 0;
		private double m_Time			= 0;

		public MVVClass() { }
		/// <summary>
		/// Assigns by position. Since all six arguments are double, a swapped pair compiles
		/// unnoticed. Values not passed through this constructor stay 0.
		/// </summary>
		public MVVClass(double mvv, double vtmvv, double bfmvv, double mvmvv, double drfc, double time)
		{
			m_MVV			= mvv;
			m_VTmvv         = vtmvv;
			m_BFmvv         = bfmvv;
			m_MVmvv         = mvmvv;
			m_DRFC          = drfc;
			m_Time          = time;		
		}
	
		public double MVV 
		{
			get {return m_MVV;}
			set {m_MVV = value;}
		}

		public double VTmvv 
		{
			get {return m_VTmvv;}
			set {m_VTmvv = value;}
		}

		public double BFmvv 
		{
			get {return m_BFmvv;}
			set {m_BFmvv = value;}
		}

		public double MVmvv 
		{
			get {return m_MVmvv;}
			set {m_MVmvv = value;}
		}

		public double DRFC 
		{
			get {return m_DRFC;}
			set {m_DRFC = value;}
		}
		
		public double Time 
		{
			get {return m_Time;}
			set {m_Time = value;}
		}
	}// class MVVClass
}// namespace RenbeTor.IWS.CPWS.Serialization
