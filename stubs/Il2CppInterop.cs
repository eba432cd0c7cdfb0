// Stand-in for Il2CppInterop and the Il2CppSystem types it exposes: type registration, TryCast, Func and List.
using System.Collections.Generic;

namespace Il2CppInterop.Runtime.Injection
{
    public static class ClassInjector
    {
        public static readonly HashSet<System.Type> RegisteredTypes = new();

        /// <summary>
        /// Only records the type in a set, which GameObject.AddComponent checks; Il2CppInterop
        /// instead creates a matching class in the IL2CPP runtime.
        /// </summary>
        public static void RegisterTypeInIl2Cpp<T>() where T : class => RegisteredTypes.Add(typeof(T));
    }
}

namespace Il2CppInterop.Runtime.InteropTypes
{
    public class Il2CppObjectBase
    {
        public T TryCast<T>() where T : Il2CppObjectBase => this as T;
    }
}

namespace Il2CppSystem
{
    public class Func<TResult>
    {
        private readonly global::System.Func<TResult> method;

        private Func(global::System.Func<TResult> method) => this.method = method;

        public static explicit operator Func<TResult>(global::System.Func<TResult> method) => new(method);

        public static Func<TResult> operator +(Func<TResult> a, Func<TResult> b) =>
            new((global::System.Func<TResult>)global::System.Delegate.Combine(a?.method, b?.method));

        public static Func<TResult> operator -(Func<TResult> a, Func<TResult> b) =>
            new((global::System.Func<TResult>)global::System.Delegate.Remove(a?.method, b?.method));

        public TResult Invoke() => method();
    }
}

namespace Il2CppSystem.Collections.Generic
{
    public class List<T> : global::System.Collections.Generic.List<T> { }
}
