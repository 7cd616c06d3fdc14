/*
 * Pins the string helpers used to build SQL text and to split and join lines, the set comparison
 * DetailsEqual, and the host rule of UrlUtility.IsHostSame.
 */
using System;
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.Common;
using Xunit;

namespace Ralnotro.Punchline.Tests.Common
{
    public class StringAndUrlRulesTests
    {
        [Fact]
        public void SqlTextHelpersBuildWhatTheQueriesExpect()
        {
            // INSERT column list and placeholders, as EntityDataAccess writes them.
            Assert.Equal("[ID],[Name]", new[] { "ID", "Name" }.CommaBracketJoin());
            // Repeat puts the separator only between copies: three copies give ?,?,? and one gives
            // a lone ?.
            Assert.Equal("?,?,?", "?".Repeat(",", 3));
            Assert.Equal("?", "?".Repeat(",", 1));
            Assert.Equal("ababab", "ab".Repeat(3));
            // Quota doubles the inner apostrophe and wraps the text in single quotes, as an SQL
            // literal needs.
            Assert.Equal("('O''Neil')", "O'Neil".Quota().Parentheses());
            Assert.Equal("{x}", "x".Closure());
            Assert.Equal(string.Empty, string.Empty.Quota());
        }

        [Fact]
        public void LinesSplitAndJoinOnTheNewLine()
        {
            var nl = Environment.NewLine;
            // Two adjacent new lines give an empty middle entry; an empty string gives no entries.
            Assert.Equal(new[] { "a", "", "b" }, ("a" + nl + nl + "b").ToListByLine());
            Assert.Empty(string.Empty.ToListByLine());
            Assert.Equal("a" + nl + "b" + nl, new List<string> { "a", "b" }.ToLines());
        }

        [Fact]
        public void DetailsEqualComparesAsSets()
        {
            // Duplicates and order are ignored; two nulls are equal, but empty and null are not.
            Assert.True(new[] { 1, 1, 2 }.DetailsEqual(new[] { 2, 1 }));
            Assert.False(new[] { 1, 2 }.DetailsEqual(new[] { 1, 3 }));
            Assert.False(new[] { 1 }.DetailsEqual(new[] { 1, 2 }));
            Assert.True(((int[])null).DetailsEqual(null));
            Assert.False(new int[0].DetailsEqual(null));
        }

        [Theory]
        [InlineData("x.com", "www.x.com/a.html", true)]
        [InlineData("x.com", "http://a.b.x.com", true)]
        [InlineData("www.x.com", "news.x.com", true)]
        [InlineData("a.x.com", "b.x.com", false)]
        [InlineData("www.x.com", "x.com", false)]
        [InlineData("x.com", "evil.com/x.com", false)]
        [InlineData("", "anything.com", true)]
        public void IsHostSameKeepsUrlsInTheAccountDomain(string accountHost, string url, bool expected)
        {
            Assert.Equal(expected, UrlUtility.IsHostSame(accountHost, url));
        }
    }
}
