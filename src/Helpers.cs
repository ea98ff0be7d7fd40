/*
 * Thin wrappers over the framework that parse text to an int, URL-decode text, resolve a name
 * under the web app's root folder, read a whole file, and give UTC time shifted by a number of
 * hours.
 */
using System;
using System.IO;
using System.Web;

namespace AutoTask
{
  static class cvt
  {
    public static int ToInt(string Text)
    {
      int Ret;
      // When parsing fails, including on null, Ret is left at 0, so "abc" gives 0.
      int.TryParse(Text, out Ret);
      return Ret;
    }
  }

  static class strUtil
  {
    public static string UrlDecode(string Text)
    {
      return HttpUtility.UrlDecode(Text);
    }
  }

  static class PathHelper
  {
    public static string Map(string Name)
    {
      return Path.Combine(HttpRuntime.AppDomainAppPath, Name);
    }
  }

  static class FileEx
  {
    public static string Read(string FilePath)
    {
      return File.ReadAllText(FilePath);
    }
  }

  static class DateTools
  {
    public static DateTime GetNow(int Hours)
    {
      return DateTime.UtcNow.AddHours(Hours);
    }
  }
}
