// Stand-in of the workstation host (namespace CcBase of its type libraries). The workstation owns
// the patients and the recorded tests and hands them to the library as COM objects; it cannot be
// had here, so this file holds the types and members that the library uses, and plain objects that
// hold what the caller sets. See README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace CcBase
{
    public enum TestType { ttNull, ttABP, ttBP, ttECG, ttHolter, ttODG, ttSpiro, ttSpO2, ttXECG }

    public enum Gender { Unknown, Male, Female }

    public enum HeightUnit { Inch, Centimeter }

    public enum WeightUnit { Pound, Kilogram }

    public enum NameOrder { FirstLast, LastFirst }

    public enum TitlePlacement { Before, After }

    /// <summary>
    /// A date that crosses a COM call, held as the OLE automation date (Mono cannot marshal
    /// System.DateTime there).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct OleDate
    {
        public double Value;

        public static implicit operator DateTime(OleDate d) { return DateTime.FromOADate(d.Value); }

        public static implicit operator OleDate(DateTime d) { OleDate o; o.Value = d.ToOADate(); return o; }
    }

    [ComImport, Guid("8bdea8d8-7cf7-463d-a16d-a88f9967642d"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITest
    {
        TestType TestType { get; }
        OleDate DateTime { get; }
        IUser RecordedBy { get; }
        IPhysician Physician { get; }
        ILocation Location { get; }
        string Comment { get; }
        IInterpretations Interpretations { get; }
        bool Confirmed();
    }

    [ComImport, Guid("7d5497dc-6b03-4249-b775-07befb9d7f02"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPersistent2
    {
        string GetIdAsString();
    }

    [ComImport, Guid("b76f8089-a30b-48ee-a79e-7ed9853138ea"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IUser
    {
        string UserName { get; }
    }

    [ComImport, Guid("0c1b0a5e-3f0e-4a57-9d2e-6a0d51c8e101"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPhysician
    {
        string Last { get; }
        string First { get; }
        string Middle { get; }
        string Title { get; }
        string FullName(NameOrder order, TitlePlacement placement);
    }

    [ComImport, Guid("0c1b0a5e-3f0e-4a57-9d2e-6a0d51c8e102"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ILocation
    {
        string Name { get; }
    }

    [ComImport, Guid("0c1b0a5e-3f0e-4a57-9d2e-6a0d51c8e103"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IInterpretations
    {
        int Count { get; }
        object this[int index] { get; }
    }

    public interface IInterpretation
    {
        string Text { get; }
    }

    /// <summary>A plain test as the caller sets it; the detail tests derive from it.</summary>
    public class TestStandIn : ITest, IPersistent2, IUser, ILocation, IInterpretations
    {
        public string Id = "";
        public TestType Kind = TestType.ttNull;
        public DateTime Recorded;
        public string User;
        public PhysicianStandIn Doctor;
        public string LocationName;
        public string Note;
        public List<string> Texts = new List<string>();
        public bool IsConfirmed;

        /// <summary>The COM class type that the workstation hands this test as.</summary>
        public virtual Type ComClass { get { return Type.GetType("System.__ComObject"); } }

        public TestType TestType { get { return Kind; } }
        OleDate ITest.DateTime { get { return Recorded; } }
        public IUser RecordedBy { get { return User == null ? null : this; } }
        public IPhysician Physician { get { return Doctor; } }
        public ILocation Location { get { return LocationName == null ? null : this; } }
        public string Comment { get { return Note; } }
        public IInterpretations Interpretations { get { return this; } }
        public bool Confirmed() { return IsConfirmed; }
        public string GetIdAsString() { return Id; }
        string IUser.UserName { get { return User; } }
        string ILocation.Name { get { return LocationName; } }
        int IInterpretations.Count { get { return Texts.Count; } }
        object IInterpretations.this[int index] { get { return new Interpretation(Texts[index]); } }

        class Interpretation : IInterpretation
        {
            public Interpretation(string text) { Text = text; }
            public string Text { get; private set; }
        }
    }

    public class PhysicianStandIn : IPhysician
    {
        public string Last { get; set; }
        public string First { get; set; }
        public string Middle { get; set; }
        public string Title { get; set; }

        /// <summary>"First Middle Last" or "Last, First Middle", the title before or after it.</summary>
        public string FullName(NameOrder order, TitlePlacement placement)
        {
            string given = string.Join(" ", new[] { First, Middle }).Trim();
            string name = order == NameOrder.FirstLast ? (given + " " + Last).Trim() : Last + (given == "" ? "" : ", " + given);
            if (string.IsNullOrEmpty(Title))
                return name;
            return placement == TitlePlacement.Before ? Title + " " + name : name + ", " + Title;
        }
    }

    /// <summary>The patient record; the library never unwraps it, so it is a plain class.</summary>
    public class PatientClass
    {
        private DateTime? m_Birthdate;

        public string Number { get; set; }
        public string AlternateNumber { get; set; }
        public string InsuranceNumber { get; set; }
        public string Last { get; set; }
        public string First { get; set; }
        public string Middle { get; set; }
        public Gender Gender { get; set; }
        public string Race { get; set; } = "";
        public Length Height { get; set; }
        public Mass Weight { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string ZipCode { get; set; }
        public string Country { get; set; }
        public string Phone1 { get; set; }

        /// <summary>Throws when no birth date was set, as an empty record field does.</summary>
        public DateTime Birthdate
        {
            get
            {
                if (m_Birthdate == null)
                    throw new InvalidOperationException("No birth date");
                return m_Birthdate.Value;
            }
            set { m_Birthdate = value; }
        }
    }

    /// <summary>A height held in one unit, given in either.</summary>
    public class Length
    {
        public Length(double value, HeightUnit unit) { Value = value; Unit = unit; }
        public double Value { get; private set; }
        public HeightUnit Unit { get; private set; }
        public double Inches { get { return Unit == HeightUnit.Inch ? Value : Value / 2.54; } }
        public double Centimeter { get { return Unit == HeightUnit.Centimeter ? Value : Value * 2.54; } }
    }

    /// <summary>A weight held in one unit, given in either.</summary>
    public class Mass
    {
        public Mass(double value, WeightUnit unit) { Value = value; Unit = unit; }
        public double Value { get; private set; }
        public WeightUnit Unit { get; private set; }
        public double Pounds { get { return Unit == WeightUnit.Pound ? Value : Value / 0.45359237; } }
        public double Kilogram { get { return Unit == WeightUnit.Kilogram ? Value : Value * 0.45359237; } }
    }

    /// <summary>
    /// Holds stand-in items in order and yields each as the COM object it was handed as, since the
    /// library unwraps what these collections yield.
    /// </summary>
    public abstract class ComItems<T> : IEnumerable
    {
        public List<T> Items = new List<T>();
        private readonly Dictionary<T, object> m_Com = new Dictionary<T, object>();

        protected void Add(T item, Type itf, Type comClass)
        {
            Items.Add(item);
            m_Com[item] = Workstation.ToCom(item, itf, comClass);
        }

        public IEnumerator GetEnumerator() { return Items.ConvertAll(i => m_Com[i]).GetEnumerator(); }
    }

    /// <summary>Hands stand-in objects to the library as COM objects, as the workstation does.</summary>
    public static class Workstation
    {
        /// <summary>
        /// A COM object of class type comClass over standIn, reached through itf. The CCW's
        /// reference is kept, so the object lives as long as the process.
        /// </summary>
        public static object ToCom(object standIn, Type itf, Type comClass)
        {
            IntPtr unknown = Marshal.GetComInterfaceForObject(standIn, itf);
            return Marshal.GetTypedObjectForIUnknown(unknown, comClass);
        }

        public static ITest Hand(TestStandIn test)
        {
            return (ITest)ToCom(test, typeof(ITest), test.ComClass);
        }
    }
}
