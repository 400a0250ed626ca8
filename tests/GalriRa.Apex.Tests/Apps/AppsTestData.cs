using Autofac;
using GalriRa.AnalysisEngine.Presenter;
using GalriRa.Apex.Tests.AnalysisEngine;
using GalriRa.Apex.Tests.UIAbstraction;
using GalriRa.Apps.Modules;
using GalriRa.Apps.Persistence;
using GalriRa.DataAccess.Media;
using GalriRa.Drawing;
using GalriRa.UI;
using Qualefen.Services;
using Qualefen.Threading;

namespace GalriRa.Apex.Tests.Apps;

/// <summary>
/// The Apps modules in a scope of the analysis engine container, with the presenter, drawing,
/// media and UI modules the program registers beside them, a dispatcher that runs work at once,
/// and the settings store (MAUI Preferences in the program) kept in memory.
/// </summary>
internal sealed class AppsTestData : IAsyncDisposable
{
    public AppsTestData(MemorySettingsStorage settings = null)
    {
        Settings = settings ?? new MemorySettingsStorage();
        // the program's app data folder always exists
        System.IO.Directory.CreateDirectory(System.IO.Path.Combine(Data.Root, "data"));
        Scope = Data.Container.BeginLifetimeScope(builder =>
        {
            builder.RegisterModule<AnalysisEnginePresenterModule>();
            builder.RegisterModule<DrawingModule>();
            builder.RegisterModule<GalriRaDataAccessMediaModule>();
            builder.RegisterModule<UIModule>();
            builder.RegisterModule<AppsDocumentsModule>();
            builder.RegisterModule<AppsTracksModule>();
            builder.RegisterModule<AppsInternationalisationModule>();
            builder.RegisterModule<AppsAnalysisModule>();
            builder.RegisterModule<AppsSettingsModule>();
            builder.RegisterType<ImmediateDispatcher>().As<IDispatcher>();
            builder.Register(c => c.Resolve<IProxyingLifecycleService>()).As<ILifecycleService>().SingleInstance();
            builder.RegisterInstance(Settings).As<ISettingsStorage>();
        });
    }

    public AnalysisTestData Data { get; } = new();

    public ILifetimeScope Scope { get; }

    public MemorySettingsStorage Settings { get; }

    public T Resolve<T>() => Scope.Resolve<T>();

    public async ValueTask DisposeAsync()
    {
        await Scope.DisposeAsync();
        Data.Dispose();
    }
}

/// <summary>The program's settings store (GalriRa.Apex.Core, over MAUI Preferences), kept in a dictionary.</summary>
internal sealed class MemorySettingsStorage : ISettingsStorage
{
    public Dictionary<string, object> Values { get; } = new();

    public void AddOrUpdateValue(string key, bool value) => Values[key] = value;
    public void AddOrUpdateValue(string key, int value) => Values[key] = value;
    public void AddOrUpdateValue(string key, double value) => Values[key] = value;
    public void AddOrUpdateValue(string key, string value) => Values[key] = value;
    public bool GetValueOrDefault(string key, bool defaultValue) => Values.TryGetValue(key, out var v) ? (bool)v : defaultValue;
    public int GetValueOrDefault(string key, int defaultValue) => Values.TryGetValue(key, out var v) ? (int)v : defaultValue;
    public double GetValueOrDefault(string key, double defaultValue) => Values.TryGetValue(key, out var v) ? (double)v : defaultValue;
    public string GetValueOrDefault(string key, string defaultValue) => Values.TryGetValue(key, out var v) ? (string)v : defaultValue;
    public void Remove(string key) => Values.Remove(key);
}
