/*
 * Runs operations on a caller-supplied limited-concurrency scheduler and keeps a queue of running
 * task and operation pairs so they can be found, counted and cancelled. addOperation starts an
 * operation, registers it with GD and enqueues it. When the task ends, EndOperation removes the
 * entry only if it is at the head of the queue and then calls GD.DecTask. The Cancel methods
 * instead dequeue from the head, call the operation's Cancel, wait for its task and call
 * GD.DecTask. Background cancellation uses a static scheduler created with a limit of 4 and shared
 * by every instance, while CancelWait and CancelWaitAll block the calling thread.
 */
using System.Collections.Concurrent;
using System.Threading.Tasks;
using System;

namespace Days.ClientApplication
{
  public class LrdOperationTask
  {
    private Tools.LimitedConcurrencyLevelTaskScheduler lts = null;

    private TaskFactory operationTF = null;
    private static Tools.LimitedConcurrencyLevelTaskScheduler TSForCancel = new Tools.LimitedConcurrencyLevelTaskScheduler(4);
    private static TaskFactory CancelTF = new TaskFactory(TSForCancel);
    private Days.LrdGlobalDataName.LrdGlobalData GD = Days.LrdGlobalDataName.LrdGlobalData.GetInstance();

    private object lockobj = new object();

    private ConcurrentQueue<Tuple<Task, ILrdOperation>> TaskList = new ConcurrentQueue<Tuple<Task, ILrdOperation>>();

    /// <summary>
    /// Once SetCompleted sets this, addOperation returns before starting anything; nothing resets
    /// it, and entries already queued are unaffected.
    /// </summary>
    private bool bComplete = false;

    public LrdOperationTask(Tools.LimitedConcurrencyLevelTaskScheduler ts)
    {
      this.lts = ts;
      operationTF = new TaskFactory(ts);
    }

    public void SetCompleted()
    {
      bComplete = true;
    }

    /// <summary>
    /// Because this is async void, callers cannot await it or observe its exceptions; every
    /// exception is caught here, and obj is handed to operation.Do as the task state.
    /// </summary>
    public async void addOperation(ILrdOperation operation, object obj = null)
    {
      Task task = null;
      bool Err = false;
      try
      {
        if (bComplete == true) return;

        task = operationTF.StartNew(arg => operation.Do(arg), obj);

        // The task is registered with GD and enqueued before it is awaited, so EndOperation, which
        // runs only after the await, finds the entry unless a Cancel method has already dequeued
        // it.
        GD.AddTask(task, operation.GetType().FullName);

        TaskList.Enqueue(new Tuple<Task, ILrdOperation>(task, operation));

        await task;

        // On success EndOperation runs here; on any exception Err is set and finally runs it
        // instead, so each path past the bComplete check makes exactly one EndOperation call.
        EndOperation(task);
      }
      catch (ILrdCoreException)
      {
      Err = true;
      }
      catch (NullReferenceException)
      {
      Err = true;
      }
      catch (ApplicationException)
      {
      Err = true;
      }
      catch (InvalidOperationException)
      {
      Err = true;
      }
      catch (Exception)
      {
      Err = true;
      }
      finally
      {
        if (Err == true)
          EndOperation(task);
      }
    }

    /// <summary>
    /// Peeks up to 100 times and sleeps 10 ms while the queue is empty, so it gives up after about
    /// 1 s. When the head is this task, it dequeues it with up to 100 further tries of 10 ms and
    /// then calls GD.DecTask. When the head is another task, it stops without removing anything.
    /// </summary>
    private void EndOperation(Task task)
    {
      const int WAITTIME = 10;

      try
      {  // Window を閉じるときに "Collection was modified" が発生してしまうため
        Tuple<Task, ILrdOperation> peek = null;
        for (int i = 0; i < 100; i++)
        {
          if (TaskList.TryPeek(out peek) == true)
          {
            if (peek.Item1.Id == task.Id)
            {
              for (int e = 0; e < 100; e++)
              {
                if (TaskList.TryDequeue(out peek) == true)
                {
                  break;
                }

                System.Threading.Thread.Sleep(WAITTIME);
              }

              GD.DecTask(task);
            }

            break;
          }
          else
          {
            System.Threading.Thread.Sleep(WAITTIME);
          }
        }
      }
      catch (ApplicationException)
      {
      }
    }

    /// <summary>
    /// Returns the oldest queued operation without removing it, or null when the queue is empty.
    /// </summary>
    public ILrdOperation PeekLrdOperation()
    {
      Tuple<Task, ILrdOperation> tp = null;

      TaskList.TryPeek(out tp);

      if (tp == null)
      {
        return null;
      }

      return tp.Item2;
    }

    /// <summary>
    /// Enumerates a moment-in-time snapshot of the queue, so concurrent adds and removes do not
    /// break the loop. Returns the first operation, oldest first, whose GetOperationPath equals
    /// name exactly and which is not cancelled, or null if none matches.
    /// </summary>
    public ILrdOperation FindLrdOperation(string name)
    {
      Tuple<Task, ILrdOperation> tp = null;

      var list = TaskList.GetEnumerator();

      while (list.MoveNext() == true)
      {
        var item = list.Current.Item2;

        string ope = item.GetOperationPath();
        if (ope == name && item.IsCancel() == false)
        {
          tp = list.Current;
          break;
        }
      }

      return tp == null ? null : tp.Item2;
    }

    public int Count
    {
      get
      {
        return TaskList.Count;
      }
    }

    public bool CanCancel()
    {
      return TaskList.Count > 0;
    }

    /// <summary>
    /// Returns at once and handles only the head entry on the shared cancel scheduler. Wait
    /// rethrows a cancelled or faulted task as AggregateException, which is swallowed, and
    /// GD.DecTask runs in finally whenever an entry was dequeued.
    /// </summary>
    public void Cancel()
    {
      CancelTF.StartNew(() =>
      {
        if (TaskList.Count > 0)
        {
          Tuple<Task, ILrdOperation> tp = null;
          try
          {
            bool b = TaskList.TryDequeue(out tp);
            if (b == true)
            {
              var operation = tp.Item2;

              operation.Cancel();
              tp.Item1.Wait();
            }
            else
            {
              return;
            }
          }
          catch (OperationCanceledException)
          {
          }
          catch (AggregateException)
          {
          }
          finally
          {
            if (tp != null)
              GD.DecTask(tp.Item1);
          }
        }
      });
    }

    /// <summary>
    /// Same steps as Cancel, but on the calling thread, which blocks until the dequeued task ends.
    /// </summary>
    public void CancelWait()
    {
      if (TaskList.Count > 0)
      {
        Tuple<Task, ILrdOperation> tp = null;
        bool b = TaskList.TryDequeue(out tp);
        try
        {
          if (b == true)
          {
            var operation = tp.Item2;

            operation.Cancel();
            tp.Item1.Wait();
          }
          else
          {
            return;
          }
        }
        catch (OperationCanceledException)
        {
        }
        catch (AggregateException)
        {
        }
        finally
        {
          if (b == true)
            GD.DecTask(tp.Item1);
        }
      }
    }

    /// <summary>
    /// Count is read once before the loop, so entries added during cancelling stay queued. For
    /// example, with 3 entries and one added mid-loop, exactly 3 dequeues are attempted. The whole
    /// pass is handed to GD.TaskStart under a label.
    /// </summary>
    public void CancelAll()
    {
      GD.TaskStart(CancelTF.StartNew(() =>
      {
        if (TaskList.Count > 0)
        {
          int cnt = TaskList.Count;
          Tuple<Task, ILrdOperation> tp = null;
          for (int i = 0; i < cnt; i++)
          {
            try
            {
              bool b = TaskList.TryDequeue(out tp);
              if (b == true)
              {
                var operation = tp.Item2;
  
                operation.Cancel();
                tp.Item1.Wait();
              }
              else
              {
                break;
              }
            }
            catch (OperationCanceledException)
            {
            }
            catch (AggregateException)
            {
            }
            finally
            {
              if (tp != null)
                GD.DecTask(tp.Item1);
            }
          }
        }
      }), "App END (Cancel Task)");
    }


    /// <summary>
    /// Same pass as CancelAll, but it returns the Task&lt;bool&gt; from GD.TaskStart so the caller
    /// can await the cancellation.
    /// </summary>
    public Task<bool> CancelAllreturnTask()
    {
      return GD.TaskStart(CancelTF.StartNew(() =>
      {
        if (TaskList.Count > 0)
        {
          int cnt = TaskList.Count;
          Tuple<Task, ILrdOperation> tp = null;
          for (int i = 0; i < cnt; i++)
          {
            try
            {
              bool b = TaskList.TryDequeue(out tp);
              if (b == true)
              {
                var operation = tp.Item2;

                operation.Cancel();
                tp.Item1.Wait();
              }
              else
              {
                break;
              }
            }
            catch (OperationCanceledException)
            {
            }
            catch (AggregateException)
            {
            }
            finally
            {
              if (tp != null)
                GD.DecTask(tp.Item1);
            }
          }
        }
      }), "App END (Cancel Task)");
    }
    /// <summary>
    /// Blocks the caller. For each dequeued entry it calls Cancel, waits up to 20 ms and calls
    /// DispatcherHelper.DoEvents, repeating this 100 times without stopping early when the task
    /// ends, so each entry can spend up to about 2 s in waits.
    /// </summary>
    public void CancelWaitAll()
    {
      if (TaskList.Count > 0)
      {
        int cnt = TaskList.Count;
        Tuple<Task, ILrdOperation> tp = null;

        for (int i = 0; i < cnt; i++)
        {
          try
          {
            bool b = TaskList.TryDequeue(out tp);
            if (b == true)
            {
              for (int e=0;e<100;e++)
              {
                var operation = tp.Item2;

                operation.Cancel();
                tp.Item1.Wait(20);
                Days.LrdUtility.DispatcherHelper.DoEvents();
              }
            }
            else
            {
              break;
            }
          }
          catch (OperationCanceledException)
          {
          }
          catch (AggregateException)
          {
          }
          finally
          {
            if (tp != null)
              GD.DecTask(tp.Item1);
          }
        }
      }
    }
  }
}
