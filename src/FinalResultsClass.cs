/*
 * Holds 47 double values as one mutable record. It has the same 31 names, in the same order, as
 * FVCClass, followed by the 10 of SVCClass and the 6 of MVVClass. No code here converts between
 * this record and those classes, so filling it from them means copying each property one at a
 * time. Like the smaller classes, it computes and checks nothing and only stores what it is given.
 */
using System.Runtime.InteropServices;	
  
namespace RenbeTor.IWS.CPWS.Serialization
{	
	/// <summary>
	/// ComVisible(false) hides this public class from COM clients, so only .NET code can reach it.
	/// </summary>
	[ComVisible(false)]
	public class FinalResultsClass
	{
		/// <summary>
		/// All fields default to 0, so any value a caller skips reads back as 0 rather than as a
		/// missing value.
		/// </summary>
		private double m_FVC			= 0;
		private double m_FEV1       = 0;
		private double m_FEV1p			= 0;
		private double m_FEV0_5			= 0;
		private double m_FEV2			= 0;
		private double m_FEV3			= 0;
		private double m_FEV5			= 0;
		private double m_FEV6			= 0;
		private double m_FEV0_5p			= 0;
		private double m_FEV2p			= 0;
		private double m_FEV3p			= 0;
		private double m_FEV5p			= 0;
		private double m_FEV6p			= 0;
		private double m_PEF				= 0;
		private double m_FEF25				= 0;
		private double m_FEF50			= 0;
		private double m_FEF75			= 0;
		private double m_MEF25				= 0;
		private double m_MEF50			= 0;
		private double m_MEF75				= 0;
		private double m_FEF25_75		= 0;
		private double m_FEF75_85			= 0;
		private double m_FEF2_12			= 0;
		private double m_FET				= 0;
		private double m_FIVC			= 0;
		private double m_FIV1			= 0;
		private double m_FIV1p			= 0;
		private double m_FIV0_5			= 0;
		private double m_PIF				= 0;
		private double m_FIF50			= 0;
		private double m_FEF50_FIF50		= 0;
		/// <summary>
		/// From here the fields repeat SVCClass one for one. Nothing ties the two declarations
		/// together, so a field added or renamed there has to be changed here by hand to keep the
		/// names matching.
		/// </summary>
		private double m_SVC			= 0;
		private double m_VTsvc		    = 0;
		private double m_BFsvc			= 0;
		private double m_MVsvc			= 0;
		private double m_IC			    = 0;
		private double m_ERV			= 0;
		private double m_IRV		    = 0;
		private double m_Tin		    = 0;
		private double m_Tex		    = 0;
		/// <summary>
		/// Tin_Tex is stored, not derived. Setting Tin to 1.5 and Tex to 3 on a fresh instance
		/// leaves Tin_Tex at 0 until it is assigned.
		/// </summary>
		private double m_Tin_Tex		= 0;
		/// <summary>
		/// From here the fields repeat MVVClass one for one, again with no shared declaration.
		/// </summary>
		private double m_MVV			= 0;
		private double m_VTmvv	        = 0;
		private double m_BFmvv			= 0;
		private double m_MVmvv			= 0;
		private double m_DRFC			= 0;
		/// <summary>
		/// Time is the last field and the last constructor parameter, so it is the last value in a
		/// positional call.
		/// </summary>
		private double m_Time			= 0;

		/// <summary>
		/// Creates an all-zero record meant to be filled through its setters, for example by a
		/// property-based serializer.
		/// </summary>
		public FinalResultsClass() { }
		/// <summary>
		/// Takes 47 positional double arguments in the same three blocks as the fields. A misplaced
		/// argument still compiles: passing svc and vtsvc in swapped order stores each in the
		/// other's field without any error.
		/// </summary>
		public FinalResultsClass(double fvc, double fev1, double fev1p, double fev0_5, double fev2, double fev3, double fev5, double fev6, double fev0_5p, double fev2p, double fev3p, double fev5p, double fev6p,
					double pef, double fef25, double fef50, double fef75, double mef25, double mef50, double mef75, double fef25_75, double fef75_85,
					double fef2_12, double fet, double fivc, double fiv1, double fiv1p, double fiv0_5, double pif, double fif50, double fef50_fif50,
					double svc, double vtsvc, double bfsvc, double mvsvc, double ic, double erv, double irv, double tin, double tex, double tin_tex,
					double mvv, double vtmvv, double bfmvv, double mvmvv, double drfc, double time)
		{
			m_FVC			= fvc;
			m_FEV1      = fev1;
			m_FEV1p         = fev1p;
			m_FEV0_5        = fev0_5;
			m_FEV2          = fev2;
			m_FEV3          = fev3;
			m_FEV5          = fev5;
			m_FEV6          = fev6;
			m_FEV0_5p       = fev0_5p;
			m_FEV2p         = fev2p;
			m_FEV3p         = fev3p;
			m_FEV5p         = fev5p;
			m_FEV6p         = fev6p;
			m_PEF           = pef;
			m_FEF25         = fef25;
			m_FEF50         = fef50;
			m_FEF75         = fef75;
			m_MEF25         = mef25;
			m_MEF50         = mef50;
			m_MEF75         = mef75;
			m_FEF25_75      = fef25_75;
			m_FEF75_85      = fef75_85;
			m_FEF2_12       = fef2_12;
			m_FET           = fet;
			m_FIVC          = fivc;
			m_FIV1          = fiv1;
			m_FIV1p         = fiv1p;
			m_FIV0_5        = fiv0_5;
			m_PIF           = pif;
			m_FIF50         = fif50;
			m_FEF50_FIF50   = fef50_fif50;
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
			m_MVV			= mvv;
			m_VTmvv         = vtmvv;
			m_BFmvv         = bfmvv;
			m_MVmvv         = mvmvv;
			m_DRFC          = drfc;
			m_Time          = time;
	
		}
		/// <summary>
		/// Like every property below, this only gets or sets its field; no range, sign or NaN check
		/// is made.
		/// </summary>
		public double FVC 
		{
			get {return m_FVC;}
			set {m_FVC = value;}
		}

		public double FEV1 
		{
			get {return m_FEV1;}
			set {m_FEV1 = value;}
		}

		public double FEV1p 
		{
			get {return m_FEV1p;}
			set {m_FEV1p = value;}
		}

		public double FEV0_5 
		{
			get {return m_FEV0_5;}
			set {m_FEV0_5 = value;}
		}

		public double FEV2 
		{
			get {return m_FEV2;}
			set {m_FEV2 = value;}
		}

		public double FEV3 
		{
			get {return m_FEV3;}
			set {m_FEV3 = value;}
		}

		public double FEV5 
		{
			get {return m_FEV5;}
			set {m_FEV5 = value;}
		}

		public double FEV6 
		{
			get {return m_FEV6;}
			set {m_FEV6 = value;}
		}

		public double FEV0_5p 
		{
			get {return m_FEV0_5p;}
			set {m_FEV0_5p = value;}
		}

		public double FEV2p 
		{
			get {return m_FEV2p;}
			set {m_FEV2p = value;}
		}

		public double FEV3p 
		{
			get {return m_FEV3p;}
			set {m_FEV3p = value;}
		}

		public double FEV5p 
		{
			get {return m_FEV5p;}
			set {m_FEV5p = value;}
		}

		public double FEV6p 
		{
			get {return m_FEV6p;}
			set {m_FEV6p = value;}
		}

		public double PEF 
		{
			get {return m_PEF;}
			set {m_PEF = value;}
		}

		public double FEF25 
		{
			get {return m_FEF25;}
			set {m_FEF25 = value;}
		}

		public double FEF50 
		{
			get {return m_FEF50;}
			set {m_FEF50 = value;}
		}

		public double FEF75 
		{
			get {return m_FEF75;}
			set {m_FEF75 = value;}
		}

		public double MEF25 
		{
			get {return m_MEF25;}
			set {m_MEF25 = value;}
		}

		public double MEF50 
		{
			get {return m_MEF50;}
			set {m_MEF50 = value;}
		}

		public double MEF75 
		{
			get {return m_MEF75;}
			set {m_MEF75 = value;}
		}

		public double FEF25_75
		{
			get {return m_FEF25_75;}
			set {m_FEF25_75 = value;}
		}

		public double FEF75_85 
		{
			get {return m_FEF75_85;}
			set {m_FEF75_85 = value;}
		}

		public double FEF2_12 
		{
			get {return m_FEF2_12;}
			set {m_FEF2_12 = value;}
		}

		public double FET 
		{
			get {return m_FET;}
			set {m_FET = value;}
		}

		public double FIVC 
		{
			get {return m_FIVC;}
			set {m_FIVC = value;}
		}

		public double FIV1 
		{
			get {return m_FIV1;}
			set {m_FIV1 = value;}
		}

		public double FIV1p 
		{
			get {return m_FIV1p;}
			set {m_FIV1p = value;}
		}

		public double FIV0_5 
		{
			get {return m_FIV0_5;}
			set {m_FIV0_5 = value;}
		}

		public double PIF 
		{
			get {return m_PIF;}
			set {m_PIF = value;}
		}

		public double FIF50
		{
			get {return m_FIF50;}
			set {m_FIF50 = value;}
		}

		public double FEF50_FIF50 
		{
			get {return m_FEF50_FIF50;}
			set {m_FEF50_FIF50 = value;}
		}

		/// <summary>
		/// Begins the ten properties that mirror SVCClass; their names match, so values can be
		/// copied across name by name.
		/// </summary>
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

		/// <summary>
		/// Begins the six properties that mirror MVVClass, ending with Time.
		/// </summary>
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

    } // class FinalResultsClass

}// namespace RenbeTor.IWS.CPWS.Serialization
