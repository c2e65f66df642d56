/*
 * Unit checks of request building and MD5 token signing, with no server involved: the builder must
 * reject each missing or empty part, and a token must verify only against the exact URL and body
 * it was built from.
 */
using DRAVETIA.API;
using DRAVETIA.API.Authorizer;
using Xunit;

namespace DRAVETIA.Tests;

public class ApiTests
{
    [Fact]
    public void BuilderRefusesAnEmptyHostPathMethodOrTimeout()
    {
        Assert.Throws<ArgumentException>(() => APIRequest.Builder().SetHost(""));
        Assert.Throws<ArgumentException>(() => APIRequest.Builder().SetPath(null));
        Assert.Throws<ArgumentException>(() => APIRequest.Builder().SetPath("init").SetTimeout(5).Build());
        // Host, path and timeout are set but no method, so a method is required too.
        Assert.Throws<ArgumentException>(() => APIRequest.Builder().SetHost("http://h").SetPath("init").SetTimeout(5).Build());
        Assert.Throws<ArgumentException>(() => APIRequest.Builder().SetHost("http://h").SetMethod(APIMethod.GET).Build());
        // Assert.Throws matches the exact type, so an empty header value must raise
        // ArgumentNullException itself.
        Assert.Throws<ArgumentNullException>(() => APIRequest.Builder().AddHeader("x", ""));

        var request = APIRequest.Builder().SetHost("http://h").SetPath("/init").SetMethod(APIMethod.PUT).SetTimeout(5).Build();
        Assert.Equal(("init", APIMethod.PUT), (request.Path, request.Method));
    }

    [Fact]
    public void MD5AuthorizerAcceptsItsTokenAndRefusesAChangedBody()
    {
        var authorizer = new MD5Authorizer();
        string token = authorizer.BuildToken("http://h/events", "{\"a\":1}");

        Assert.Equal("3703f8e3cf55757c7a38d94dc3c2d02e", token);
        Assert.True(authorizer.Verify("http://h/events", "{\"a\":1}", token));
        Assert.False(authorizer.Verify("http://h/events", "{\"a\":2}", token));
        Assert.False(authorizer.Verify("http://h/init", "{\"a\":1}", token));
    }
}
