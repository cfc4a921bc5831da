/*
 * Shared helpers for the tests. Export plays the workstation: it builds a CPWSSerializer,
 * serializes it with XmlSerializer, and parses the text with LINQ to XML. At, Text and All then
 * find elements by local name alone. Settings changes registry values for the length of one test
 * and undoes every change in reverse order when it is disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using CcBase;
using Microsoft.Win32;
using RenbeTor.IWS.CPWS.Serialization;

namespace RenbeTor.IWS.CPWS.Serialization.Tests
{
    /// <summary>Does the workstation's part: hands stand-ins to the library and writes the document.</summary>
    internal static class Export
    {
        public static string Write(CPWSSerializer document)
        {
            StringWriter writer = new StringWriter();
            // Serializes into a string and not a file, so a test can parse the result or read it
            // back with Read.
            new XmlSerializer(typeof(CPWSSerializer)).Serialize(writer, document);
            return writer.ToString();
        }

        public static CPWSSerializer Read(string xml)
        {
            return (CPWSSerializer)new XmlSerializer(typeof(CPWSSerializer)).Deserialize(new StringReader(xml));
        }

        /// <summary>The written document of a patient and a test, handed in as the workstation does.</summary>
        public static XElement Of(PatientClass patient, TestStandIn test)
        {
            // A null test is passed on as null without going through Workstation.Hand. The using
            // statement disposes the document once the text has been written.
            using (CPWSSerializer document = new CPWSSerializer(patient, test == null ? null : Workstation.Hand(test), "image.png"))
                return XDocument.Parse(Write(document)).Root;
        }

        /// <summary>The element reached by these local names, whatever their namespace.</summary>
        public static XElement At(this XElement e, params string[] names)
        {
            // The walk takes the first child whose local name matches at each level. Once a level
            // is missing, e stays null through the remaining names, so the result is null and no
            // exception is thrown.
            foreach (string name in names)
                e = e == null ? null : e.Elements().FirstOrDefault(x => x.Name.LocalName == name);
            return e;
        }

        public static string Text(this XElement e, params string[] names)
        {
            XElement at = e.At(names);
            return at == null ? null : at.Value;
        }

        public static List<XElement> All(this XElement e, params string[] names)
        {
            // Gives the child elements of the element reached, in document order; the tests index
            // this list by position.
            return e.At(names).Elements().ToList();
        }
    }

    /// <summary>Sets registry values for one test and puts back what was there when disposed.</summary>
    internal sealed class Settings : IDisposable
    {
        public const string Base = @"Software\CalreVan\MDW";
        public const string Cardio = Base + @"\Modules\Cardio Perfect";
        public const string ST = Base + @"\Modules\Cardio Perfect ST";
        public const string Spiro = Base + @"\Modules\Spiro Perfect";
        private readonly List<Action> m_Restore = new List<Action>();

        /// <summary>Sets a value under the current user; null removes it.</summary>
        public Settings Set(string path, string name, object value)
        {
            return Set(Registry.CurrentUser, path, name, value);
        }

        /// <summary>Sets a value under HKEY_USERS\.DEFAULT; null removes it.</summary>
        public Settings SetDefault(string path, string name, object value)
        {
            return Set(Registry.Users, @".DEFAULT\" + path, name, value);
        }

        private Settings Set(RegistryKey hive, string path, string name, object value)
        {
            string created = null;
            string[] parts = path.Split('\\');
            // Finds the shortest prefix of path that does not exist yet. For "A\B\C" where only
            // "A" exists, created becomes "A\B". Restoring then deletes that whole subtree and
            // leaves no empty keys behind.
            for (int n = 1; n <= parts.Length && created == null; n++)
            {
                string part = string.Join("\\", parts, 0, n);
                using (RegistryKey found = hive.OpenSubKey(part))
                    if (found == null)
                        created = part;
            }
            using (RegistryKey key = hive.CreateSubKey(path))
            {
                object old = key.GetValue(name);
                // Both the old value and its kind are kept, so a restored value gets back its
                // registry type and not a type inferred from the object.
                RegistryValueKind kind = old == null ? RegistryValueKind.Unknown : key.GetValueKind(name);
                // The restore reopens the key with CreateSubKey, so it still works if the key was
                // removed in the meantime. It puts the value back first and deletes a subtree it
                // created only after that.
                m_Restore.Add(() =>
                {
                    using (RegistryKey k = hive.CreateSubKey(path))
                    {
                        if (old == null)
                            k.DeleteValue(name, false);
                        else
                            k.SetValue(name, old, kind);
                    }
                    if (created != null)
                        hive.DeleteSubKeyTree(created, false);
                });
                if (value == null)
                    key.DeleteValue(name, false);
                else
                    key.SetValue(name, value);
            }
            return this;
        }

        public void Dispose()
        {
            // Runs the restores newest first. When the same value is set twice, as LeadOrder is in
            // RECGTests, the second restore brings back the first new value. The first restore
            // then brings back the true original, or deletes the keys it created.
            for (int i = m_Restore.Count - 1; i >= 0; i--)
                m_Restore[i]();
        }
    }
}
