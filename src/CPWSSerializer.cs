using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using CcBase;
using CcXEcg;
using CcEcg;
using CcProtocol;
using CcAbp;

namespace RenbeTor.IWS.CPWS.Serialization
{
	/// <summary>
	/// CPWS serializer class
	/// </summary>
	[XmlRoot("CPW", Namespace="http://www.cardiology.example/iws/cpw")]
	[ComVisibleAttribute(false)]
	public class CPWSSerializer : IDisposable
	{
		#region Private Members
		/// <summary>
		/// Patient object
		/// </summary>
		private Patient m_Patient;
		///<summary>
		/// Test object
		///</summary>
		private TestClass m_Test;
		/// <summary>
		/// Image File
		/// </summary>
		private string m_ImageFile = "";
		#endregion

		#region Constructor and Destructors
		/// <summary>
		/// Default Constructor used for deserialization
		/// If Serialized with this one, it will always include empty Patient and Test objects
		/// </summary>
		public CPWSSerializer()
		{
		}

		/// <summary>
		/// Constructor wrapping the given patient, test and image file
		/// </summary>
		public CPWSSerializer(PatientClass p, ITest t, string imagefile)
		{
			// A null argument leaves its field null, and Dispose then skips it.
			if (p != null)
				m_Patient = new Patient(p);
			if (t != null)
				m_Test = new TestClass(t, imagefile);
			// The image path is kept even when no test is given. As a private field it is never
			// written by the XmlSerializer, so it does not survive a round trip.
			m_ImageFile = imagefile;
		}

		/// <summary>
		/// IDisposable Interface
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			// No finalizer is declared, so Dispose(false) releases nothing.
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Whatever the properties hold at this point is disposed, including objects
				// assigned through the setters.
				if (m_Patient != null)
					m_Patient.Dispose();
				if (m_Test != null)
					m_Test.Dispose();
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// Patient Property
		/// </summary>
        public Patient Patient
        {
            get
            { 
                return m_Patient; 
            }
            set 
            { 
                m_Patient = value; 
            }
        }
        /// <summary>
        /// Test Property
        /// </summary>
        public TestClass Test
        {
            get 
            { 
                return m_Test; 
            }
            set 
            { 
                m_Test = value; 
            }
        }
		#endregion
	}
}
