using System;

namespace InstallerBL.Application.Common.Helpers
{
	/// <summary>
	/// Defines methods for working with the dispatcher.
	/// </summary>
	public interface IDispatcherHelper
	{
		/// <summary>
		/// Executes the specified method in a safe environment.
		/// </summary>
		/// <param name="executeMethod"></param>
		void SafeExecutionSync(Action executeMethod);

        /// <summary>
        /// Executes the specified method in a safe environment.
        /// </summary>
        /// <param name="executeMethod"></param>
        void SafeExecutionSync<T>(Action<T> executeMethod, T argument);

        /// <summary>
        /// Executes the specified func in a safe environment.
        /// </summary>
        /// <typeparam name="T1"></typeparam>
        /// <typeparam name="T2"></typeparam>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="executeMethod"></param>
        /// <param name="argument1"></param>
        /// <param name="argument2"></param>
        /// <returns></returns>
        TResult SafeExecutionSync<T1, T2, TResult>(
			Func<T1, T2, TResult> executeMethod,
			T1 argument1, T2 argument2);

        /// <summary>
        /// Executes the specified func in a safe environment.
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="executeMethod"></param>
        /// <returns></returns>
        TResult SafeExecutionSync<TResult>(Func<TResult> executeMethod, TResult defaultResult);

        /// <summary>
        /// Executes the specified func in a safe environment.
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="executeMethod"></param>
        /// <returns></returns>
        TResult SafeExecutionSync<T, TResult>(Func<T, TResult> executeMethod, T argument, TResult defaultResult);
    }
}
