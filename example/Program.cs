using System;
using System.Xml.Serialization;
using CcBase;
using CcEcg;
using RenbeTor.IWS.CPWS.Serialization;

namespace Example
{
    /// <summary>
    /// Does the workstation's part: makes a patient and a resting ECG test with the stand-in of
    /// the workstation (stubs/), hands them to the library, and writes the document to standard
    /// output.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            PatientClass patient = new PatientClass();
            patient.Number = "P-1001";
            patient.Last = "Doe";
            patient.First = "Jane";
            patient.Birthdate = new DateTime(1961, 4, 12);
            patient.Gender = Gender.Female;
            patient.Height = new Length(168, HeightUnit.Centimeter);
            patient.Weight = new Mass(64.5, WeightUnit.Kilogram);
            patient.City = "Springfield, IL";

            ECGStandIn ecg = new ECGStandIn();
            ecg.Id = "ECG-42";
            ecg.Recorded = new DateTime(2026, 12, 1, 9, 30, 0);
            ecg.Texts.Add("Sinus rhythm");
            ecg.Rate = 72;
            ecg.P_ms = 96000;
            ecg.PQ_ms = 160000;
            ecg.QRS_ms = 88000;
            ecg.QT_ms = 380000;
            // Only Bazett is set, so QTcDuration(Fridericia) returns -999.
            ecg.QTc[QTcMethod.Bazett] = 402000;
            // Stores -999 under the key "0/Q". QTdDuration(0, Q) would return the same value if
            // this key were never set.
            ecg.QTd[ECGStandIn.QTdKey(0, QTdReferencePoint.Q)] = -999;
            ecg.PAxis = 45;
            ecg.QRSAxis = 30;
            ecg.TAxis = 40;
            // Leads are looked up by their enum name, so a lookup of "V1" finds its lead while
            // "III" gives null.
            foreach (LeadID id in new[] { LeadID.I, LeadID.II, LeadID.V1, LeadID.V5 })
            {
                LeadMeasurementClass lead = new LeadMeasurementClass(id);
                lead.QrsType = "qRs";
                lead.R.Amplitude = 1200;
                lead.R.Duration = 40000;
                // get_Level returns 0 for every ST point not set here.
                lead.ST.Levels[STPoint.J] = 50;
                ecg.Leads.Add(lead);
            }

            using (CPWSSerializer document = new CPWSSerializer(patient, Workstation.Hand(ecg), "ecg-42.png"))
                new XmlSerializer(typeof(CPWSSerializer)).Serialize(Console.Out, document);
            Console.WriteLine();
        }
    }
}
