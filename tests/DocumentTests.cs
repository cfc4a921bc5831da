/*
 * Checks the common part of the document: the CPW root, the patient block and the test header,
 * which the test writes for a BP test with no section of its own.
 */
using System;
using System.Xml.Linq;
using CcBase;
using Xunit;

namespace RenbeTor.IWS.CPWS.Serialization.Tests
{
    public class DocumentTests
    {
        [Fact]
        public void PatientAndBPTestHeaderAreWrittenAsOneCPWDocument()
        {
            PatientClass patient = new PatientClass { Number = "P-7", Last = "Doe", First = "Jane" };
            TestStandIn test = new TestStandIn { Id = "T-1", Kind = TestType.ttBP, Recorded = new DateTime(2026, 3, 4, 5, 6, 7), Note = "seated" };

            XElement cpw = Export.Of(patient, test);

            Assert.Equal("CPW", cpw.Name.LocalName);
            Assert.Equal("P-7", cpw.Text("Patient", "Number"));
            Assert.Equal("Doe", cpw.Text("Patient", "LastName"));
            // The image file name reaches the document only through the third argument of the
            // CPWSSerializer constructor inside Export.Of.
            Assert.Equal("image.png", cpw.At("Test").Attribute("ImageFile").Value);
            Assert.Equal("T-1", cpw.Text("Test", "TestID"));
            Assert.Equal("BP", cpw.Text("Test", "TestType"));
            Assert.Equal("2026-03-04T05:06:07", cpw.Text("Test", "Recorded"));
            Assert.Equal("seated", cpw.Text("Test", "Comment"));
            // A BP test writes only the header, with no resting ECG section.
            Assert.Null(cpw.At("Test", "RECG"));
        }
    }
}
