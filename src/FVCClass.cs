/*
 * Holds 31 double values as one mutable record, each reachable through a get/set property named
 * like its field without the m_ prefix. A caller either passes every value to the long constructor
 * in order, or creates an empty instance and assigns properties one by one. Both paths write the
 * same fields. No value is computed or checked, so the object carries whatever numbers it is
 * given, including negatives or NaN.
 */
using System.Runtime.InteropServices;	
  
namespace RenbeTor.IWS.CPWS.Serialization
{
	/// <summary>
	/// ComVisible(false) keeps this public class out of the type library exported to COM clients,
	/// so only .NET code can use it.
	/// </summary>
	[ComVisible(false)]
	public class FVCClass
	{
		/// <summary>
		/// Every field starts at 0, so a value that is never assigned reads back as 0 and cannot be
		/// told apart from a measured zero.
		/// </summary>
		private double m_FVC			= 0;
		private double m_FEV1		    = 0;
		/// <summary>
		/// FEV1p is stored on its own, and nothing here keeps it in step with FEV1 or FVC, so
		/// changing one leaves the other as it was.
		/// </summary>
		private double m_FEV1p			= 0;
		private double m_FEV0_5			= 0;
		private double m_FEV2			= 0;
		private double m_FEV3			= 0;
		private double m_FEV5			= 0;
		private double m_FEV6			= 0;
		private double m_FEV0_5p		= 0;
		private double m_FEV2p			= 0;
		private double m_FEV3p			= 0;
		private double m_FEV5p			= 0;
		private double m_FEV6p			= 0;
		private double m_PEF			= 0;
		private double m_FEF25		    = 0;
		private double m_FEF50			= 0;
		private double m_FEF75			= 0;
		private double m_MEF25			= 0;
		private double m_MEF50			= 0;
		private double m_MEF75			= 0;
		private double m_FEF25_75	    = 0;
		private double m_FEF75_85		= 0;
		private double m_FEF2_12		= 0;
		private double m_FET			= 0;
		private double m_FIVC		    = 0;
		private double m_FIV1		    = 0;
		private double m_FIV1p		    = 0;
		private double m_FIV0_5			= 0;
		private double m_PIF			= 0;
		private double m_FIF50			= 0;
		/// <summary>
		/// FEF50_FIF50 is a stored value, not a quotient. Setting FEF50 to 4 and FIF50 to 2 leaves
		/// it at its previous value, 0 on a new instance, until it is assigned itself.
		/// </summary>
		private double m_FEF50_FIF50	= 0;

		/// <summary>
		/// Leaves all 31 fields at 0 so the object can be filled through its setters, the pattern
		/// that property-based serializers such as XmlSerializer rely on.
		/// </summary>
		public FVCClass() { }
		/// <summary>
		/// Arguments are assigned strictly by position. Because all 31 are double, swapping two of
		/// them in a call still compiles and silently stores each value in the other's field; named
		/// arguments avoid this.
		/// </summary>
		public FVCClass(double fvc, double fev1, double fev1p, double fev0_5, double fev2, double fev3, double fev5, double fev6, double fev0_5p,
			double fev2p, double fev3p, double fev5p, double fev6p, double pef, double fef25, double fef50, double fef75, double mef25, double mef50,
			double mef75, double fef25_75, double fef75_85, double fef2_12, double fet, double fivc, double fiv1, double fiv1p, double fiv0_5, double pif,
			double fif50, double fef50_fif50)
		{
			m_FVC		     = fvc;
			m_FEV1           = fev1;
			m_FEV1p          = fev1p;
			m_FEV0_5         = fev0_5;
			m_FEV2           = fev2;
			m_FEV3           = fev3;
			m_FEV5           = fev5;
			m_FEV6           = fev6;
			m_FEV0_5p        = fev0_5p;
			m_FEV2p          = fev2p;
			m_FEV3p          = fev3p;
			m_FEV5p          = fev5p;
			m_FEV6p          = fev6p;
			m_PEF            = pef;
			m_FEF25          = fef25;
			m_FEF50          = fef50;
			m_FEF75          = fef75;
			m_MEF25          = mef25;
			m_MEF50          = mef50;
			m_MEF75          = mef75;
			m_FEF25_75       = fef25_75;
			m_FEF75_85       = fef75_85;
			m_FEF2_12        = fef2_12;
			m_FET            = fet;
			m_FIVC           = fivc;
			m_FIV1           = fiv1;
			m_FIV1p          = fiv1p;
			m_FIV0_5         = fiv0_5;
			m_PIF            = pif;
			m_FIF50          = fif50;
			m_FEF50_FIF50    = fef50_fif50;
		}
				
		/// <summary>
		/// This property and every one below only read or write their own field, with no
		/// validation, rounding or change notification.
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
   }// class FVCClass

}// namespace RenbeTor.IWS.CPWS.Serialization
