/*
 * Runs actions on a WPF dispatcher's thread when called from another thread, and directly
 * otherwise. The constructor stores the dispatcher and logs its unhandled exceptions. Run sets a
 * started flag and then blocks in Dispatcher.Run, and only once that flag is set do the
 * SafeExecutionSync overloads marshal calls with a synchronous Invoke at Normal priority. Each
 * overload catches and logs any exception instead of throwing, and returns default(TResult) or the
 * caller's fallback value. InvokeShutdown sends the shutdown through the same path.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;

namespace InstallerBL.Application.Common.Helpers
{
  public class ApplicationDispatcher
  {
    /// <summary>
    /// dispatcher must not be null, because the creation log message reads its Thread before the
    /// handler is attached. Until Run sets DispatcherStarted, every SafeExecutionSync call runs on
    /// the caller's thread.
    /// </summary>
    public ApplicationDispatcher(IErrorManagerEvents errorManagerEvents, Dispatcher dispatcher)
    {
      ErrorManagerEvents = errorManagerEvents;
      AObjectId = Guid.NewGuid().ToString();
      LogMessageDispatcherCreated(MethodBase.GetCurrentMethod()?.Name, dispatcher);
      DispatcherInstance = dispatcher;
      // Unhandled dispatcher exceptions are only logged here; e.Handled is not set.
      dispatcher.UnhandledException += Dispatcher_UnhandledException;
    }

    private IErrorManagerEvents ErrorManagerEvents { get; }

    private string AObjectId { get; }

    private Dispatcher DispatcherInstance { get; set; }

    /// <summary>
    /// Set only by Run. IsDispatcherReady requires it together with a non-null DispatcherInstance.
    /// </summary>
    public bool DispatcherStarted { get; private set; }

    #region event handlers for the application
    private void Dispatcher_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
    {
      WixLogger.Exception(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name) ?? "", e.Exception);
    }
    #endregion

    /// <summary>
    /// The flag is set before Dispatcher.Run because Run blocks this thread until the dispatcher
    /// shuts down. Dispatcher.Run pumps the calling thread's dispatcher, which is
    /// DispatcherInstance only when this is called on its owning thread.
    /// </summary>
    public void Run()
    {
      DispatcherStarted = true;
      Dispatcher.Run();
    }

    public void InvokeShutdown()
    {
      SafeExecutionSync(Shutdown);
    }

    /// <summary>
    /// Uses Dispatcher.CurrentDispatcher, so it shuts down the dispatcher of whatever thread it
    /// runs on. That is DispatcherInstance's when the call is marshaled, and the caller's own when
    /// the dispatcher is not ready or the caller already has access.
    /// </summary>
    private void Shutdown()
    {
      Dispatcher.CurrentDispatcher.InvokeShutdown();
    }

    #region handling cross tread access to functions
    /// <summary>
    /// All overloads share one decision path. If the dispatcher is not ready, the action runs
    /// inline on the caller's thread. If it is ready and the caller is on another thread, Invoke
    /// blocks until the dispatcher thread finishes the action. If the caller is already on the
    /// dispatcher thread, the action runs inline, which avoids a self-Invoke. Exceptions, including
    /// those rethrown by Invoke, are logged and swallowed.
    /// </summary>
    public void SafeExecutionSync(Action executeMethod)
    {
      try
      {
        if (IsDispatcherReady())
        {
          if (!DispatcherInstance.CheckAccess())
          {
            DispatcherInstance.Invoke(executeMethod, DispatcherPriority.Normal);
          }
          else
          {
            executeMethod();
          }
        }
        else
        {
          executeMethod();
        }
      }
      catch (Exception exception)
      {
        LogCallingObjectAndMethodName(MethodBase.GetCurrentMethod()?.Name, exception);
      }
    }

    public void SafeExecutionSync<T>(Action<T> executeMethod, T argument)
    {
      try
      {
        if (IsDispatcherReady())
        {
          if (!DispatcherInstance.CheckAccess())
          {
            // The argument is wrapped in an object array for the untyped Invoke(Delegate,
            // priority, args) overload.
            DispatcherInstance.Invoke(executeMethod, DispatcherPriority.Normal, new object[] {argument});
          }
          else
          {
            executeMethod(argument);
          }
        }
        else
        {
          executeMethod(argument);
        }
      }
      catch (Exception exception)
      {
        LogCallingObjectAndMethodName(MethodBase.GetCurrentMethod()?.Name, exception);
      }
    }

    /// <summary>
    /// Returns default(TResult) when the call throws, for example 0 for int or null for a reference
    /// type.
    /// </summary>
    public TResult SafeExecutionSync<T1, T2, TResult>(Func<T1, T2, TResult> executeMethod,
      T1 argument1,
      T2 argument2)
    {
      TResult result = default(TResult);
      try
      {
        if (IsDispatcherReady())
        {
          if (!DispatcherInstance.CheckAccess())
          {
            // This Invoke overload returns object, hence the cast back to TResult.
            result = (TResult) DispatcherInstance.Invoke(executeMethod, 
              DispatcherPriority.Normal, 
              argument1, 
              argument2);
          }
          else
          {
            result = executeMethod(argument1, argument2);
          }
        }
        else
        {
          result = executeMethod(argument1, argument2);
        }
      }
      catch (Exception exception)
      {
        LogCallingObjectAndMethodName(MethodBase.GetCurrentMethod()?.Name, exception);
      }
      return result;
    }

    /// <summary>
    /// The caller picks the fallback. For example, SafeExecutionSync(() =&gt; int.Parse(text), -1)
    /// returns -1 if parsing throws, on any of the three thread paths.
    /// </summary>
    public TResult SafeExecutionSync<TResult>(Func<TResult> executeMethod, TResult defaultResult)
    {
      TResult result = defaultResult;
      try
      {
        if (IsDispatcherReady())
        {
          if (!DispatcherInstance.CheckAccess())
          {
            // The generic Invoke<TResult>(Func<TResult>, priority) overload returns TResult
            // directly, so no cast is needed.
            result = DispatcherInstance.Invoke(executeMethod, DispatcherPriority.Normal);
          }
          else
          {
            result = executeMethod();
          }
        }
        else
        {
          result = executeMethod();
        }
      }
      catch (Exception exception)
      {
        LogCallingObjectAndMethodName(MethodBase.GetCurrentMethod()?.Name, exception);
      }
      return result;
    }

    public TResult SafeExecutionSync<T, TResult>(Func<T, TResult> executeMethod, T argument, TResult defaultResult)
    {
      TResult result = defaultResult;
      try
      {
        if (IsDispatcherReady())
        {
          if (!DispatcherInstance.CheckAccess())
          {
            result = (TResult)DispatcherInstance.Invoke(executeMethod, 
              DispatcherPriority.Normal, 
              argument);
          }
          else
          {
            result = executeMethod(argument);
          }
        }
        else
        {
          result = executeMethod(argument);
        }
      }
      catch (Exception exception)
      {
        LogCallingObjectAndMethodName(MethodBase.GetCurrentMethod()?.Name, exception);
      }
      return result;
    }

    #endregion

    #region private functions
    private void LogMessageDispatcherCreated(string methodName, Dispatcher dispatcher)
    {
      WixLogger.Info(GetClassMethodInfo(methodName), 
        $"Dispatcher created in thread {dispatcher.Thread.ManagedThreadId}. " +
        $"Executing thread is #{Thread.CurrentThread.ManagedThreadId} " +
        $"'{Thread.CurrentThread.Name}'");
    }

    /// <summary>
    /// StackFrame(2) skips this method and the SafeExecutionSync overload that called it. The
    /// logged type is therefore the class that called SafeExecutionSync, paired with the method
    /// name passed in.
    /// </summary>
    private static void LogCallingObjectAndMethodName(string methodName, Exception exception)
    {
      string callingTypeName = new StackFrame(2).GetMethod().DeclaringType?.Name;
      WixLogger.Exception($"{callingTypeName}::{methodName}", exception);
    }

    /// <summary>
    /// Logs the thread that owns the dispatcher next to the thread running this call, or notes that
    /// no dispatcher is set.
    /// </summary>
    public void LogThreadInformations(string methodName)
    {
      string infoString = GetClassMethodInfo(methodName);
      if (DispatcherInstance != null)
      {
        WixLogger.Info(infoString,
          $"Dispatcher uses thread #{DispatcherInstance.Thread.ManagedThreadId}. " +
          $" Log Executing thread is #{Thread.CurrentThread.ManagedThreadId} '{Thread.CurrentThread.Name}'");
      }
      else
      {
        WixLogger.Info(infoString,
          $"no dispatcher instantiated. Log Executing thread is #{Thread.CurrentThread.ManagedThreadId} '{Thread.CurrentThread.Name}'");
      }
    }

    /// <summary>
    /// Requires both a dispatcher and the started flag. A dispatcher that exists but was never Run
    /// counts as not ready, so calls run inline instead of waiting on Invoke.
    /// </summary>
    private bool IsDispatcherReady()
    {
      return DispatcherInstance != null && DispatcherStarted;
    }

    private string GetClassMethodInfo(string methodName)
    {
      return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
    }

    #endregion
  }

}
