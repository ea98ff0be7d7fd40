using System.Web;

namespace System.Runtime
{
  static class Web
  {
    // The address at which the current request reached the site: scheme, host and port.
    public static string ThisDns
    {
      get { return HttpContext.Current.Request.Url.GetLeftPart(UriPartial.Authority); }
    }
  }
}

namespace AutoTask
{
  static class XCoreException
  {
    // Answers with the request's error, HTML-encoded, and its HTTP status, in place of the host's error page.
    public static void Show(HttpContext Context)
    {
      var Error = Context.Server.GetLastError();
      var Http = Error as HttpException;
      Context.Server.ClearError();
      Context.Response.Clear();
      Context.Response.StatusCode = Http == null ? 500 : Http.GetHttpCode();
      Context.Response.Write(HttpUtility.HtmlEncode(Error.Message));
    }
  }
}
