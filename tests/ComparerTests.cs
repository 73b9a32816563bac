/*
 * Checks ListViewItemComparer by sorting ListViewItems with Array.Sort. Setting the same column
 * twice flips the direction. Integer and DateTime column modes compare parsed values rather than
 * text. SortOrder.None reports every pair as equal.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using Mode = SimpleReNamer.ListViewItemComparer.ComparerMode;

namespace SimpleReNamer.Tests
{
    public class ComparerTests
    {
        static string Sorted(ListViewItemComparer comparer, params string[] texts)
        {
            // Each item gets the text as both its label and its sub-item 1, so sorting on column 1
            // orders the labels that are joined for the assertion.
            ListViewItem[] items = texts.Select(t => new ListViewItem(new[] { t, t })).ToArray();
            Array.Sort(items, comparer);
            return string.Join(",", items.Select(i => i.Text));
        }

        [Fact]
        public void SameColumnAgainReversesTheOrder()
        {
            ListViewItemComparer comparer = new ListViewItemComparer();
            comparer.Column = 1;
            Assert.Equal("a,b,c", Sorted(comparer, "b", "c", "a"));
            // Assigning the column it already holds reverses the order, which the next assertion
            // checks on the same input.
            comparer.Column = 1;
            Assert.Equal("c,b,a", Sorted(comparer, "b", "c", "a"));
        }

        [Fact]
        public void IntegerAndDateTimeColumnsCompareAsValues()
        {
            ListViewItemComparer comparer = new ListViewItemComparer(1, SortOrder.Ascending, Mode.String);
            comparer.ColumnModes = new[] { Mode.String, Mode.Integer };
            Assert.Equal("9,10,100", Sorted(comparer, "100", "9", "10"));
            comparer.ColumnModes = new[] { Mode.String, Mode.DateTime };
            Assert.Equal("2024/9/1,2024/10/1", Sorted(comparer, "2024/10/1", "2024/9/1"));
        }

        [Fact]
        public void NoneTakesEveryPairAsEqual()
        {
            ListViewItemComparer comparer = new ListViewItemComparer(0, SortOrder.None, Mode.String);
            Assert.Equal(0, comparer.Compare(new ListViewItem("a"), new ListViewItem("b")));
        }
    }
}
