/*
 * Runs registered actions again and again on one background thread, which Start creates. Add may
 * be called from any thread, before or after Start. On each pass the due entries are rescheduled
 * and collected under the list lock, then run outside it, and the thread sleeps 200 ms.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace AutoTask
{
  static class Job
  {
    class Entry
    {
      public int Seconds;
      public Action Work;
      public DateTime Next;
    }

    static List<Entry> Entries = new List<Entry>();

    public static void Start()
    {
      new Thread(Run) { IsBackground = true }.Start();
    }

    public static void Add(int Seconds, Action Work)
    {
      lock (Entries)
      {
        // Next is set to now, so a new entry runs on the first pass after it is added.
        Entries.Add(new Entry { Seconds = Seconds, Work = Work, Next = DateTime.UtcNow });
      }
    }

    public static void Add(int Seconds, Action<object> Work, object Arg)
    {
      Add(Seconds, () => Work(Arg));
    }

    // Runs the due tasks one after another on this thread, so that no two write Task.LastExec at once.
    static void Run()
    {
      while (true)
      {
        var Due = new List<Action>();
        lock (Entries)
        {
          foreach (var Item in Entries)
          {
            if (Item.Next <= DateTime.UtcNow)
            {
              // The next run is counted from the check time, not from the old Next, so with
              // Seconds 60 a check 150 ms late moves every later run 150 ms.
              Item.Next = DateTime.UtcNow.AddSeconds(Item.Seconds);
              Due.Add(Item.Work);
            }
          }
        }
        foreach (var Work in Due)
        {
          Work();
        }
        Thread.Sleep(200);
      }
    }
  }
}
