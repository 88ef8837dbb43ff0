/*
 * Unit tests for the helper types: conversions between a long and its 64 bits as text or as a bool
 * array, which parts of Pair and StrictPair can change, IndexedSortedSet keeping each indexed
 * property value unique, and ListXS gating access by Permissions and raising its events. The event
 * tests do not assert right after raising. They wait on a CountdownEvent or a BlockingCollection
 * with a timeout, so they pass whether the handlers run on the calling thread or on another one.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using RENVEVIK;
using Tools;
using Xunit;

namespace RENVEVIK.Tests
{
    public class CollectionsTests
    {
        [Fact]
        public void BinaryConvertsBothWaysMostSignificantBitFirst()
        {
            // 5 is 101 in binary, and the text is always 64 characters long, so 61 zeros come
            // first; FromBinaryString also takes the unpadded "101".
            Assert.Equal(new string('0', 61) + "101", Binary.ToBinaryString(5));
            Assert.Equal(5, Binary.FromBinaryString("101"));

            // Index 0 holds the most significant bit, so 5 sets indices 61 and 63 and leaves 62
            // and 0 clear.
            bool[] bits = Binary.ToBoolArray(5);
            Assert.Equal(64, bits.Length);
            Assert.True(bits[61] && bits[63] && !bits[62] && !bits[0]);
            Assert.Equal(5, Binary.FromBoolArray(bits));
            // A negative value round-trips, so the sign bit at index 0 is kept.
            Assert.Equal(-12345, Binary.FromBoolArray(Binary.ToBoolArray(-12345)));
        }

        [Fact]
        public void PairChangesBothButStrictPairOnlyItsValue()
        {
            var pair = new Pair<string, int>("a", 1) { Key = "b", Value = 2 };
            var strict = new StrictPair<string, int>("a", 1) { Value = 2 };

            Assert.Equal(("b", 2), (pair.Key, pair.Value));
            Assert.Equal(("a", 2), (strict.Key, strict.Value));
            // Reflection is used because assigning to a property without a setter would not
            // compile.
            Assert.False(typeof(StrictPair<string, int>).GetProperty("Key").CanWrite);
        }

        public class Item
        {
            public int Id { get; set; }
            public string Name { get; set; }
        }

        [Fact]
        public void IndexedSortedSetAddsRemovesAndRefusesATakenIndexValue()
        {
            // The set indexes items by both Id and Name, and a value already taken in either one
            // refuses the item.
            var set = new IndexedSortedSet<Item>(new[] { "Id", "Name" });
            var first = new Item { Id = 1, Name = "one" };
            set.Add(first);
            set.Add(new Item { Id = 2, Name = "two" });
            Assert.Equal(2, set.Count);

            set.Remove(first);
            Assert.Equal(1, set.Count);

            // Id 3 is free but Name "two" is taken, so Add throws and Count stays at 1.
            Assert.Throws<ArgumentException>(() => set.Add(new Item { Id = 3, Name = "two" }));
            set.Add(new Item { Id = 3, Name = "three" });
            Assert.Equal(2, set.Count);
        }

        [Fact]
        public void ListXSGatesItsIndexerAndCountByPermissions()
        {
            // A new list grants no View permission, so even reading Count throws.
            var list = new ListXS<int> { 1 };
            Assert.Throws<InvalidOperationException>(() => list[0]);
            Assert.Throws<InvalidOperationException>(() => list.Count);

            list.Permissions = PermissionsEnum.View;
            Assert.Equal(1, list[0]);
            Assert.Equal(1, list.Count);
            Assert.Throws<InvalidOperationException>(() => list[0] = 2);

            // Replace allows writing but not reading, so the permissions do not include one
            // another.
            list.Permissions = PermissionsEnum.Replace;
            list[0] = 2;
            Assert.Throws<InvalidOperationException>(() => list[0]);

            list.Permissions = PermissionsEnum.View;
            Assert.Equal(2, list[0]);
        }

        [Fact]
        public void ListXSRaisesElementAddedWithTheElement()
        {
            var list = new ListXS<string>();
            object received = null;
            // The count of 2 makes Wait succeed only after both handlers have run.
            var raised = new CountdownEvent(2);
            list.ElementAdded += (sender, e) =>
            {
                received = ((EventArgs_Object)e).Value;
                raised.Signal();
            };
            list.ElementAdded += (sender, e) => raised.Signal();

            list.OnElementAdded("x");

            Assert.True(raised.Wait(TimeSpan.FromSeconds(10)));
            Assert.Equal("x", received);
        }

        [Fact]
        public void ListXSHandsTheGivenSenderToItsChangeHandlers()
        {
            var list = new ListXS<int>();
            var source = new ListXS<int>();
            var senders = new BlockingCollection<object>();
            list.BeforeChange += (sender, e) => senders.Add(sender);
            list.AfterChange += (sender, e) => senders.Add(sender);

            // A sender other than the list itself is passed, to show it reaches the handlers
            // unchanged.
            list.OnBeforeChange(source, 1, 2);
            list.OnAfterChange(source, 1, 2);

            for (int i = 0; i < 2; i++)
            {
                Assert.True(senders.TryTake(out object sender, 10000));
                Assert.Same(source, sender);
            }
        }
    }
}
