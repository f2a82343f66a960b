/*
 * A reflection-based container maps service types to an implementation and lifetime, and builds
 * implementations through public constructors, recursing into parameter types. Singletons are
 * built once under a lock; transients are built per request. IEnumerable<T> yields zero or one
 * item, unregistered concrete classes are built on demand, and a per-request set of types detects
 * cycles.
 */
using System.Collections.Concurrent;
using System.Reflection;

namespace dalnefen.Toolkit14;

public enum LifetimeType
{
    Transient,
    Singleton,
}

public interface IIoCContainer
{
    void Register(Type serviceType, Type implementationType, LifetimeType lifetime);
    void Register(Type type, LifetimeType lifetime);
    void RegisterInstance(Type serviceType, object instance);
    bool IsRegistered(Type serviceType);
    T GetInstance<T>();
    object GetInstance(Type serviceType);
}

/// <summary>
/// Small IoC container: builds implementations by constructor injection from the registrations;
/// singletons are created once and cached.
/// </summary>
public class IoCContainer : IIoCContainer
{
    public static IoCContainer Instancce { get; } = new IoCContainer();

    sealed class Registration
    {
        public Type ImplementationType;
        public LifetimeType Lifetime;
        public object Instance;
    }

    readonly ConcurrentDictionary<Type, Registration> _registrations = new();
    readonly object _singletonLock = new();

    public void Register(Type serviceType, Type implementationType, LifetimeType lifetime)
    {
        // Registering a type again replaces the earlier registration, including any singleton
        // already built.
        _registrations[serviceType] = new Registration { ImplementationType = implementationType, Lifetime = lifetime };
    }

    public void Register(Type type, LifetimeType lifetime) => Register(type, type, lifetime);

    public void RegisterInstance(Type serviceType, object instance)
    {
        _registrations[serviceType] = new Registration { ImplementationType = instance.GetType(), Lifetime = LifetimeType.Singleton, Instance = instance };
    }

    public bool IsRegistered(Type serviceType) => _registrations.ContainsKey(serviceType);

    public T GetInstance<T>() => (T)GetInstance(typeof(T));

    /// <summary>
    /// Each top-level request starts an empty cycle set that is shared down one resolution chain.
    /// </summary>
    public object GetInstance(Type serviceType) => Resolve(serviceType, new HashSet<Type>());

    object Resolve(Type serviceType, HashSet<Type> resolving)
    {
        if (_registrations.TryGetValue(serviceType, out var registration))
        {
            if (registration.Lifetime == LifetimeType.Transient)
            {
                return Create(registration.ImplementationType, resolving);
            }
            if (registration.Instance == null)
            {
                // The unlocked check skips the lock once the singleton is built, and the ??= makes
                // only the first thread create it. Dependencies are built while the lock is held.
                lock (_singletonLock)
                {
                    registration.Instance ??= Create(registration.ImplementationType, resolving);
                }
            }
            return registration.Instance;
        }
        if (serviceType.IsGenericType && serviceType.GetGenericTypeDefinition() == typeof(IEnumerable<>))
        {
            var itemType = serviceType.GetGenericArguments()[0];
            // One registration per type gives a length of 1 or 0; for example, IEnumerable<IFoo>
            // with IFoo registered yields a one-element IFoo[].
            var items = Array.CreateInstance(itemType, IsRegistered(itemType) ? 1 : 0);
            if (items.Length == 1) items.SetValue(Resolve(itemType, resolving), 0);
            return items;
        }
        // Concrete types that were not registered (e.g. view models) are built on demand.
        if (!serviceType.IsAbstract && !serviceType.IsInterface && !serviceType.IsPrimitive && serviceType != typeof(string) && !serviceType.IsValueType)
        {
            return Create(serviceType, resolving);
        }
        // Unregistered interfaces, abstract types, strings and value types resolve to null instead
        // of throwing.
        return null;
    }

    object Create(Type implementationType, HashSet<Type> resolving)
    {
        // For example, A needs B and B needs A: A is added, then B, and B's parameter A fails the
        // Add and throws.
        if (!resolving.Add(implementationType))
        {
            throw new InvalidOperationException($"Circular dependency while creating {implementationType.FullName}.");
        }
        try
        {
            var constructors = implementationType.GetConstructors(BindingFlags.Public | BindingFlags.Instance)
                .OrderByDescending(c => c.GetParameters().Length)
                .ToArray();
            if (constructors.Length == 0)
            {
                return Activator.CreateInstance(implementationType, true);
            }
            // The first constructor, from most parameters down, whose parameters all pass
            // CanResolve wins; otherwise the one with the fewest parameters is used.
            var constructor = constructors.FirstOrDefault(c => c.GetParameters().All(CanResolve)) ?? constructors.Last();
            var arguments = constructor.GetParameters().Select(p =>
            {
                // A parameter with a default is resolved only when its type is registered;
                // otherwise the default is passed. Unresolvable parameters get null.
                if (CanResolve(p) && !(p.HasDefaultValue && !IsRegistered(p.ParameterType)))
                {
                    return Resolve(p.ParameterType, resolving);
                }
                return p.HasDefaultValue ? p.DefaultValue : null;
            }).ToArray();
            return constructor.Invoke(arguments);
        }
        finally
        {
            // Removal in finally lets sibling parameters of one type each be built, so only types
            // on the current chain count as a cycle.
            resolving.Remove(implementationType);
        }
    }

    bool CanResolve(ParameterInfo parameter)
    {
        var type = parameter.ParameterType;
        return IsRegistered(type)
            || parameter.HasDefaultValue
            || (!type.IsAbstract && !type.IsInterface && !type.IsValueType && type != typeof(string) && !type.IsPrimitive);
    }
}
