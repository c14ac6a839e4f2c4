using System.Reflection;

namespace SimpleServiceProvider;

/// <summary>
/// The program's own small service container. Services are created lazily, once per provider; the
/// last registration for a service type wins. A registered implementation type gets the
/// constructor whose parameters the provider can all supply; optional parameters it cannot supply
/// keep their defaults.
/// </summary>
internal class ServiceProvider
{
    private readonly Dictionary<Type, Func<ServiceProvider, object>> _factories = new();
    private readonly Dictionary<Type, object> _instances = new();

    public void Add<TService, TImplementation>() where TImplementation : TService
    {
        Register(typeof(TService), provider => provider.Create(typeof(TImplementation)));
    }

    public void Add<TService>() where TService : class
    {
        Register(typeof(TService), provider => provider.Create(typeof(TService)));
    }

    public void Add<TService>(TService instance) where TService : class
    {
        Register(typeof(TService), _ => instance);
    }

    public void Add<TService>(Func<ServiceProvider, TService> factory) where TService : class
    {
        Register(typeof(TService), provider => factory(provider));
    }

    public T Get<T>()
    {
        return (T)Get(typeof(T));
    }

    private void Register(Type service, Func<ServiceProvider, object> factory)
    {
        _factories[service] = factory;
        _instances.Remove(service);
    }

    private object Get(Type service)
    {
        if (_instances.TryGetValue(service, out var instance))
            return instance;
        if (!_factories.TryGetValue(service, out var factory))
            throw new InvalidOperationException($"No service is registered for {service.FullName}.");
        instance = factory(this);
        _instances[service] = instance;
        return instance;
    }

    private object Create(Type implementation)
    {
        // The constructor with the most parameters that can all be supplied is used.
        var constructor = implementation
            .GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
            .Where(c => c.GetParameters().All(p => _factories.ContainsKey(p.ParameterType) || p.IsOptional))
            .OrderByDescending(c => c.GetParameters().Length)
            .FirstOrDefault()
            ?? throw new InvalidOperationException($"No constructor of {implementation.FullName} can be supplied.");
        var arguments = constructor.GetParameters()
            .Select(p => _factories.ContainsKey(p.ParameterType) ? Get(p.ParameterType) : p.DefaultValue)
            .ToArray();
        return constructor.Invoke(arguments);
    }
}
