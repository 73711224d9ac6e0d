using System;
using System.Collections.Generic;
using Castle.DynamicProxy;
using CommonNetLib.InteropFramework.Interfaces;

namespace Example
{
    /// <summary>
    /// The native host's part for one proxy, with its values kept in memory. Castle DynamicProxy
    /// implements the proxy's callback interface on it: each argument a call passes in is kept
    /// under its parameter name and type, each ref or out argument is answered from what is kept
    /// under its name and type, and the call returns what is kept under the method's name, else
    /// true (or the return type's default). Reacting runs after that, as the device's answer.
    /// </summary>
    public class MemoryHost : IInterceptor
    {
        private static readonly ProxyGenerator Generator = new ProxyGenerator();
        private readonly Dictionary<(string, Type), object> _memory = new Dictionary<(string, Type), object>();
        private readonly string _name;

        public MemoryHost(string name)
        {
            _name = name;
        }

        public event Action<string, object[]> Reacting;

        public IInteropCallback Of<T>() =>
            (IInteropCallback)Generator.CreateInterfaceProxyWithoutTarget(typeof(IInteropCallback), new[] { typeof(T) }, this);

        public MemoryHost Keep(string name, object value)
        {
            _memory[(name, value.GetType())] = value;
            return this;
        }

        public T Recall<T>(string name) => _memory.TryGetValue((name, typeof(T)), out var value) ? (T)value : default(T);

        public void Intercept(IInvocation invocation)
        {
            var method = invocation.Method;
            var parameters = method.GetParameters();
            for (var i = 0; i < parameters.Length; i++)
            {
                var type = parameters[i].ParameterType;
                if (!type.IsByRef)
                    _memory[(parameters[i].Name, type)] = invocation.Arguments[i];
                else if (_memory.TryGetValue((parameters[i].Name, type.GetElementType()), out var value))
                    invocation.SetArgumentValue(i, value);
            }
            var returnType = method.ReturnType;
            invocation.ReturnValue = _memory.TryGetValue((method.Name, returnType), out var answer) ? answer
                : returnType == typeof(bool) ? true
                : returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
            Console.WriteLine($"    {_name}: {method.Name}({string.Join(", ", invocation.Arguments)}) -> {invocation.ReturnValue}");
            Reacting?.Invoke(method.Name, invocation.Arguments);
        }
    }
}
