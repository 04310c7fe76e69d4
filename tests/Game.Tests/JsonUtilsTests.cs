/*
 * Checks that JsonUtils.ToJsonString writes a nested dictionary as an object but a number, a
 * boolean and null as quoted strings (null as empty), and writes an empty dictionary as braces
 * with two spaces.
 */
using System.Collections.Generic;
using Xunit;

public class JsonUtilsTests {
    [Fact]
    public void NestsDictionariesAndQuotesOtherValues() {
        var parameters = new Dictionary<string, object> {
            { "level", 3 },
            { "result", new Dictionary<string, object> { { "won", true } } },
            { "skin", null }
        };
        Assert.Equal("{ \"level\": \"3\", \"result\": { \"won\": \"True\" }, \"skin\": \"\" }",
            JsonUtils.ToJsonString(parameters));
        Assert.Equal("{  }", JsonUtils.ToJsonString(new Dictionary<string, object>()));
    }
}
