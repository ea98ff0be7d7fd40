/*
 * Serves three actions. Index sets the address that the self-ping fetches. Runtime shows the
 * shared table of last execution times as an HTML list. Add registers a further URL to be fetched
 * on a timer.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace AutoTask.Controllers
{
  public class HomeController : Controller
  {
    public ActionResult Index()
    {
      // The HomeUrl environment variable overrides the host-derived address. SelfHeart returns
      // early while Task.HomeUrl is empty, so this assignment is what turns the self-ping on.
      string THomeUrl = Environment.GetEnvironmentVariable("HomeUrl");
      if (string.IsNullOrEmpty(THomeUrl))
      {
        Task.HomeUrl = System.Runtime.Web.ThisDns;
      }
      else
      {
        Task.HomeUrl = THomeUrl;
      }
      return Content("AutoTask");
    }

    public ActionResult Runtime()
    {
       string TRet = "<h1>Last exec time</h1>";
       // Locks the same dictionary that SetLastTime writes under, so a task updating it cannot
       // break this enumeration.
       lock (Task.LastExec)
       {
         foreach (KeyValuePair<string, DateTime> kvp  in Task.LastExec)
         {
           string Key = kvp.Key;
           // SelfHeart records its runs under "Default", so that row is labelled with the home URL
           // once one is set.
           if (Key == "Default" && !string.IsNullOrEmpty(Task.HomeUrl))
           {
             Key = Task.HomeUrl;
           }
           // Keys are mostly URLs passed in by callers, so they are HTML-encoded before being
           // inserted.
           TRet = TRet + "<li>" + kvp.Value.ToString("yyyy-MM-dd HH:mm:ss") + "&nbsp;&nbsp;" + HttpUtility.HtmlEncode(Key) + "</li>";
         }
       }
       return Content(TRet);
    }

    public ActionResult Add()
    {
      string Url = Request.QueryString["url"];
      int Time = cvt.ToInt(Request.QueryString["time"]);
      if (string.IsNullOrEmpty(Url))
      {
        return Content("No param url");
      }
      // A time below 1, such as 0 or a negative value, falls back to 30, the same interval used
      // for URLs loaded from task.txt.
      if (Time < 1)
      {
        Time = 30;
      }
      Url = strUtil.UrlDecode(Url);
      Job.Add(Time, Task.UrlTask, Url);
      return Content("add success,ticker time:" + Time + "s");
                                   
    
    }
  }
}
