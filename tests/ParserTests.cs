/*
 * Feeds small resource XML strings to the SAX handlers and checks the resulting dictionaries. The
 * first value wins when a string name repeats, empty strings are left out, and a malformed
 * document yields an empty result. Arrays with a repeated name have their items appended in
 * document order.
 */
using System.Collections.Generic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ParserTests
{
    [Fact]
    public void StringsKeepTheFirstValueAndLeaveOutEmptyOnes()
    {
        Dictionary<string, string> d = new StringsSAXHandler(
            "<resources><string name=\"a\">one</string><string name=\"a\">two</string>" +
            "<string name=\"empty\"></string><string name=\"b\">三</string></resources>").getResult();
        Assert.Equal("one", d["a"]);
        Assert.Equal("三", d["b"]);
        Assert.False(d.ContainsKey("empty"));
    }

    [Fact]
    public void StringsSwallowAParseError()
    {
        // The second string element is never closed, and the tests expect no partial entries from
        // the part that did parse.
        Dictionary<string, string> d = new StringsSAXHandler("<resources><string name=\"a\">one</string><string name=\"b\">").getResult();
        Assert.Empty(d);
    }

    [Fact]
    public void ArraysKeepItemsInOrderAndJoinRepeatedNames()
    {
        Dictionary<string, List<string>> d = new ArraysSAXHandler(
            "<resources><string-array name=\"x\"><item>1</item><item>2</item></string-array>" +
            "<string-array name=\"y\"><item>a</item></string-array>" +
            "<string-array name=\"x\"><item>3</item></string-array></resources>").getResult();
        Assert.Equal(new[] { "1", "2", "3" }, d["x"]);
        Assert.Equal(new[] { "a" }, d["y"]);
    }
}
