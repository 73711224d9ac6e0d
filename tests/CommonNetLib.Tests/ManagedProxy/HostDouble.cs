using System;
using System.Collections.Generic;
using System.Linq;
using Castle.DynamicProxy;
using CommonNetLib.InteropFramework.Interfaces;

namespace CommonNetLib.Tests.ManagedProxy
{
    /// <summary>
    /// The native host's part: one object that implements any callback interface. It logs each
    /// call as "Name(arg,...)", answers from the functions set with On (which may write ref and out
    /// arguments into the array), and otherwise returns true or the type's default.
    /// </summary>
    public class HostDouble : IInterceptor
    {
        private static readonly ProxyGenerator Generator = new ProxyGenerator();
        private readonly Dictionary<string, Func<object[], object>> _answers = new Dictionary<string, Func<object[], object>>();

        public List<string> Calls { get; } = new List<string>();

        public IInteropCallback Of<T>() =>
            (IInteropCallback)Generator.CreateInterfaceProxyWithoutTarget(typeof(IInteropCallback), new[] { typeof(T) }, this);

        public HostDouble On(string method, Func<object[], object> answer)
        {
            _answers[method] = answer;
            return this;
        }

        public void Intercept(IInvocation invocation)
        {
            var method = invocation.Method;
            Calls.Add(method.Name + "(" + string.Join(",", invocation.Arguments) + ")");
            var args = invocation.Arguments.ToArray();
            var returnType = method.ReturnType;
            invocation.ReturnValue = _answers.TryGetValue(method.Name, out var answer) ? answer(args)
                : returnType == typeof(bool) ? true
                : returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
            var parameters = method.GetParameters();
            for (var i = 0; i < parameters.Length; i++)
                if (parameters[i].ParameterType.IsByRef)
                    invocation.SetArgumentValue(i, args[i]);
        }
    }
}
