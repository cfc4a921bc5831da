/*
 * Holds ten double values as a mutable record with a plain get/set property for each field. The
 * same ten names sit in FinalResultsClass between the FVCClass and MVVClass blocks. Nothing is
 * computed or checked.
 */
using System.Runtime.InteropServices;	
  
namespace RenbeTor.IWS.CPWS.Serialization
{
	[ComVisible(false)]
	public class SVCClass
	{
		private double m_SVC			= 0;
		private double m_VTsvc	        = 0;
		private double m_BFsvc			= 0;
		private double m_MVsvc			= 0;
		private double m_IC			    = 0;
		private double m_ERV			= 0;
		private double m_IRV		    = 0;
		private double m_Tin		    = 0;
		private double m_Tex		    = 0;
		/// <summary>
		/// Tin_Tex is kept apart from Tin and Tex, so assigning those two leaves it unchanged, 0 on
		/// a new instance.
		/// </summary>
		private double m_Tin_Tex		= 0;

		public SVCClass() { }
		/// <summary>
		/// Stores ten double arguments strictly by position. A swapped pair such as ic and erv
		/// compiles and lands in the wrong fields.
		/// </summary>
		public SVCClass(double svc, double vtsvc, double bfsvc, double mvsvc, double ic, double erv, double irv, double tin, double tex, double tin_tex)
		{
			m_SVC			= svc;
			m_VTsvc         = vtsvc;
			m_BFsvc         = bfsvc;
			m_MVsvc         = mvsvc;
			m_IC            = ic;
			m_ERV           = erv;	
			m_IRV           = irv;		
			m_Tin           = tin;		
			m_Tex		    = tex;
			m_Tin_Tex	    = tin_tex;
		}
	
		public double SVC 
		{
			get {return m_SVC;}
			set {m_SVC = value;}
		}

		public double VTsvc 
		{
			get {return m_VTsvc;}
			set {m_VTsvc = value;}
		}

		public double BFsvc 
		{
			get {return m_BFsvc;}
			set {m_BFsvc = value;}
		}

		public double MVsvc 
		{
			get {return m_MVsvc;}
			set {m_MVsvc = value;}
		}

		public double IC 
		{
			get {return m_IC;}
			set {m_IC = value;}
		}

		public double ERV 
		{
			get {return m_ERV;}
			set {m_ERV = value;}
		}

		public double IRV 
		{
			get {return m_IRV;}
			set {m_IRV = value;}
		}

		public double Tin 
		{
			get {return m_Tin;}
			set {m_Tin = value;}
		}

		public double Tex 
		{
			get {return m_Tex;}
			set {m_Tex = value;}
		}

		public double Tin_Tex 
		{
			get {return m_Tin_Tex;}
			set {m_Tin_Tex = value;}
		}
	}// class SVCClass
}// namespace RenbeTor.IWS.CPWS.Serialization
