// Stands in for Jigbox.Delegatable.DelegatableObject: one event handler, either a delegate or a method of a
// MonoBehaviour named with its default arguments, executed with the arguments of the event.
using System;
using System.Reflection;
using UnityEngine;

namespace Jigbox.Delegatable
{
    public class DelegatableObject
    {
        public delegate void Callback();

        private readonly Delegate method;
        private readonly MonoBehaviour target;
        private readonly string methodName;
        private readonly object[] arguments;

        public DelegatableObject(Callback callback)
        {
            this.method = callback;
        }

        internal DelegatableObject(Delegate method)
        {
            this.method = method;
        }

        internal DelegatableObject(MonoBehaviour target, string methodName, object[] arguments)
        {
            this.target = target;
            this.methodName = methodName;
            this.arguments = arguments ?? new object[0];
        }

        public void Execute(params object[] args)
        {
            if (this.method != null)
            {
                Invoke(this.method.Method, this.method.Target, args, null);
                return;
            }
            if (this.target == null)
            {
                return;
            }
            MethodInfo info = null;
            for (Type t = this.target.GetType(); t != null && info == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == this.methodName)
                    {
                        info = m;
                        break;
                    }
                }
            }
            if (info == null)
            {
                Debug.LogError("DelegatableObject: " + this.target.GetType().Name + " has no method " + this.methodName);
                return;
            }
            Invoke(info, this.target, args, this.arguments);
        }

        private static void Invoke(MethodInfo info, object instance, object[] args, object[] defaults)
        {
            ParameterInfo[] parameters = info.GetParameters();
            object[] values = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                object value = null;
                if (args != null && i < args.Length)
                {
                    value = args[i];
                }
                else if (defaults != null && i < defaults.Length)
                {
                    value = defaults[i];
                }
                if (value == null && parameters[i].ParameterType.IsValueType)
                {
                    value = Activator.CreateInstance(parameters[i].ParameterType);
                }
                values[i] = value;
            }
            try
            {
                info.Invoke(instance, values);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
            }
        }
    }
}
