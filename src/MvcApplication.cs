/*
 * Starts the job runner when the application starts. It schedules the self-ping with interval 2,
 * and interval 30 for each URL listed in task.txt. It also maps single-segment routes to
 * HomeController. Task holds the shared state: the home URL and a lock-guarded map from URL, or
 * "Default" for the self-ping, to the last execution time.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Net;

namespace AutoTask
{
  public class MvcApplication : HttpApplication
  {
    public static void RegisterRoutes(RouteCollection routes)
    {
      routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

      // The URL is just the action name, so /Add?url=... reaches HomeController.Add and / reaches
      // Index.
      routes.MapRoute(
          "Default",                                              // 路由名称
          "{action}",                           // 带有参数的 URL
          new { controller = "Home", action = "Index" }  // 参数默认值
      );

    }

    protected void Application_Start()
    {
      Job.Start();
      Job.Add(2, Task.SelfHeart);
      // Splitting on both CR and LF and removing empty entries means CRLF line endings and blank
      // lines produce no empty URLs.
      var lUrlList = FileEx.Read(PathHelper.Map("task.txt")).Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
      foreach(var Url in lUrlList)
      {
        Job.Add(30, Task.UrlTask, Url);
      }
      AreaRegistration.RegisterAllAreas();

      RegisterRoutes(RouteTable.Routes);
    }
    protected void Application_Error(object sender, EventArgs e)
    {
      XCoreException.Show(Context);
    }
  }

  static class Task
  {
    public static Dictionary<string, DateTime> LastExec = new Dictionary<string, DateTime>();
    public static string HomeUrl = "";
    /// <summary>
    /// An empty key is stored as "Default", the entry SelfHeart writes and Runtime relabels.
    /// </summary>
    public static void SetLastTime(string key = "")
    {
      if (string.IsNullOrEmpty(key))
      {
        key = "Default";
      }


      lock (LastExec)
      {
        // An existing key is overwritten rather than added again, so each key keeps only its
        // latest time.
        if (LastExec.ContainsKey(key))
        {
          LastExec[key] = DateTools.GetNow(8);
        }
        else
        {
          LastExec.Add(key, DateTools.GetNow(8));
        }
      }
    
    }

    public static DateTime GetLastTime(string key = "")
    {
        if (string.IsNullOrEmpty(key))
      {
        key = "Default";
      }


      lock (LastExec)
      {
        if (LastExec.ContainsKey(key))
        {
          return LastExec[key];
        }
      }
      // An unknown key yields the current time, not a sentinel value.
      return DateTools.GetNow(8);
    }
    public static void SelfHeart()
    {
      try
      {
        if (string.IsNullOrEmpty(HomeUrl)) 
        {
          return;
        }
        // The time is recorded before the request, so a failed download still counts as an
        // execution.
        SetLastTime("");
        using (WebClient MyWebClient = new WebClient())
        {
          MyWebClient.DownloadString(HomeUrl);
        }
      }
      catch { 


      }

    }
    public static void UrlTask(object Url)
    {
      // Any exception, including one from a null Url, is swallowed. The time is recorded only if
      // SetLastTime was reached first.
      try
      {
        string SUrl = Url.ToString();
        SetLastTime(SUrl);

        using (WebClient MyWebClient = new WebClient())
        {
          MyWebClient.DownloadString(SUrl);
        }
      }
      catch { }
    }
  }
}
