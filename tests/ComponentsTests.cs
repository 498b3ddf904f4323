/*
 * Tests the components library. ObservableCollectionJoiner flattens several observable lists into
 * one list of boxes, each giving the item, its list's index Y and its place X, and keeps that list
 * in step with edits to the sources and to the list of sources. The read-only joiner builds its
 * boxes through a delegate. XmlDictionary round-trips through XmlSerializer, and
 * ObjectFileSerializer saves, loads and reports broken files through LastError. The tests also
 * cover the string-to-enum converter and a MEF composer given a library that is not there.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Lobster.Components;
using Lobster.Components.Collections.Joiner;
using Lobster.Components.XmlSerialization;
using Xunit;

namespace Lobster.Tests
{
    public class JoinerTests
    {
        /// <summary>
        /// Renders each box as item@Y:X, so one string comparison checks every item, list number
        /// and place at once.
        /// </summary>
        static string Layout(ObservableCollectionJoiner<string> joiner)
        {
            return string.Join(" ", joiner.JoinedCollection.Select(b => b.Item + "@" + b.Y + ":" + b.X));
        }

        [Fact]
        public void ObservableCollectionJoinerKeepsOneFlatListNumberedByListAndPlace()
        {
            var joiner = new ObservableCollectionJoiner<string>();
            var row0 = new ObservableCollection<string> { "a", "b" };
            var row1 = new ObservableCollection<string> { "c" };
            joiner.Collections.Add(row0);
            joiner.Collections.Add(row1);
            // a and b sit at places 0 and 1 of list 0; c sits at place 0 of list 1.
            Assert.Equal("a@0:0 b@0:1 c@1:0", Layout(joiner));

            // Inserting at place 1 moves b from X 1 to X 2; appending to row1 gives d X 1.
            row0.Insert(1, "a2");
            row1.Add("d");
            Assert.Equal("a@0:0 a2@0:1 b@0:2 c@1:0 d@1:1", Layout(joiner));

            var middle = new ObservableCollection<string> { "m" };
            // Inserting a list at index 1 pushes row1's items from Y 1 to Y 2.
            joiner.Collections.Insert(1, middle);
            Assert.Equal("a@0:0 a2@0:1 b@0:2 m@1:0 c@2:0 d@2:1", Layout(joiner));

            row0.RemoveAt(0);
            joiner.Collections.Remove(middle);
            // With a gone, a2 and b move down to X 0 and 1; with middle gone, row1 is back at Y 1.
            Assert.Equal("a2@0:0 b@0:1 c@1:0 d@1:1", Layout(joiner));

            // An emptied row keeps its number, so the rows after it keep theirs.
            row0.RemoveAt(0);
            row0.RemoveAt(0);
            Assert.Equal("c@1:0 d@1:1", Layout(joiner));
        }

        [Fact]
        public void ClearingASourceListOrTheJoinerLeavesNoStaleItems()
        {
            var joiner = new ObservableCollectionJoiner<string>();
            var row0 = new ObservableCollection<string> { "a", "b" };
            var row1 = new ObservableCollection<string> { "c" };
            joiner.Collections.Add(row0);
            joiner.Collections.Add(row1);

            // ObservableCollection.Clear raises a Reset notification rather than one removal per
            // item, and the joiner must still drop every box of row0.
            row0.Clear();
            Assert.Equal("c@1:0", Layout(joiner));
            row0.Add("a");
            // The re-added item is counted from an empty list, so it gets X 0.
            Assert.Equal("a@0:0 c@1:0", Layout(joiner));

            // Clearing the list of sources also raises Reset, which must empty the joined list.
            joiner.Collections.Clear();
            Assert.Equal("", Layout(joiner));

            // Lists dropped by the Clear no longer reach the joined list.
            var fresh = new ObservableCollection<string> { "x" };
            joiner.Collections.Add(fresh);
            row0.Add("stale");
            Assert.Equal("x@0:0", Layout(joiner));
        }

        [Fact]
        public void ReadOnlyJoinerBoxesItemsThroughCreateItemBox()
        {
            var joiner = new ReadOnlyObservableCollectionJoiner<string, ItemBox<string>>();
            // The delegate upper-cases each item, so the assertions can tell boxed values from the
            // source strings.
            joiner.CreateItemBox = s => new ItemBox<string> { Item = s.ToUpper() };
            var source = new ObservableCollection<string> { "x" };
            // Items added to source reach the joiner through the read-only wrapper's change
            // notifications.
            joiner.Collections.Add(new ReadOnlyObservableCollection<string>(source));

            source.Add("y");

            Assert.Equal(new[] { "X", "Y" }, joiner.JoinedCollection.Select(b => b.Item));
            // The boxes of the one list are numbered 0 and 1 by place.
            Assert.Equal(new[] { 0, 1 }, joiner.JoinedCollection.Select(b => b.X));
        }
    }

    public class XmlSerializationTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test and disposes it afterwards, so every test gets
        /// its own directory, which is deleted with its contents.
        /// </summary>
        readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "lobster-xml-" + Guid.NewGuid())).FullName;

        public void Dispose() { Directory.Delete(dir, true); }

        /// <summary>
        /// Public type with public read-write properties and a parameterless constructor, as
        /// XmlSerializer needs.
        /// </summary>
        public class Holder
        {
            public string Name { get; set; }
            /// <summary>
            /// XmlSerializer cannot serialize a property typed as a plain IDictionary, so this test
            /// depends on XmlDictionary's own XML form.
            /// </summary>
            public XmlDictionary<string, int> Values { get; set; }
        }

        [Fact]
        public void XmlDictionaryRoundTripsThroughXmlSerializer()
        {
            var holder = new Holder { Name = "h", Values = new XmlDictionary<string, int> { { "one", 1 }, { "two", 2 } } };
            var serializer = new XmlSerializer(typeof(Holder));
            var writer = new StringWriter();
            serializer.Serialize(writer, holder);

            // Reads back from the text written above, so both entries must survive the round trip.
            var read = (Holder)serializer.Deserialize(new StringReader(writer.ToString()));

            Assert.Equal("h", read.Name);
            Assert.Equal(2, read.Values.Count);
            Assert.Equal(2, read.Values["two"]);
        }

        [Fact]
        public void ObjectFileSerializerSavesAndLoadsAndReportsBrokenFiles()
        {
            var serializer = new ObjectFileSerializer();
            var path = Path.Combine(dir, "holder.xml");

            Assert.True(serializer.Save(typeof(Holder), new Holder { Name = "saved" }, path));
            Assert.Equal("saved", ((Holder)serializer.Load(typeof(Holder), path)).Name);

            // A missing file gives null but leaves LastError null, so a missing file is not
            // reported as an error.
            Assert.Null(serializer.Load(typeof(Holder), Path.Combine(dir, "missing.xml")));
            Assert.Null(serializer.LastError);

            // Truncated XML makes Load return null and sets LastError.
            File.WriteAllText(path, "<Holder><Name>broken");
            Assert.Null(serializer.Load(typeof(Holder), path));
            Assert.NotNull(serializer.LastError);
        }
    }

    public class ComponentsTests
    {
        enum Mode { First, Second }

        [Fact]
        public void StringToEnumConverterIgnoresCaseWhenAskedAndFallsBackToTheDefault()
        {
            // The second argument is false here, which ignores case: "sEcOnD" gives Second.
            // "third" names no member, so the default First comes back.
            var caseless = new TStringToEnumConverter<Mode>(Mode.First, false);
            Assert.Equal(Mode.Second, caseless["sEcOnD"]);
            Assert.Equal(Mode.First, caseless["third"]);

            // With true, case must match, so "second" falls back to First.
            var exact = new TStringToEnumConverter<Mode>(Mode.First, true);
            Assert.Equal(Mode.Second, exact["Second"]);
            Assert.Equal(Mode.First, exact["second"]);
        }

        [Fact]
        public void ComposerIsNotValidForAMissingLibrary()
        {
            // The library path does not exist. The composer reports itself invalid and leaves
            // Prototypes null instead of throwing.
            var composer = new MefComposer<ICloneable>("No.Such.Library.dll");

            Assert.False(composer.IsValid);
            Assert.Null(composer.Prototypes);
        }
    }
}
