// Stands in for SRDebugger's service layer: SRF.Service.SRServiceManager (a type -> instance registry
// that, as SRF does, creates a missing service from its implementation on first request),
// SRDebugger.Services (IDebugService, IConsoleService), the console service that keeps the log lines
// (SRDebugger.Services.Implementation.StandardConsoleService), the debug service (SRDebugger.Internal)
// and the in-game console panel that shows those lines (SRDebugger.UI.ConsoleView).
using System;
using System.Collections.Generic;
using System.Linq;

namespace SRF.Service
{
    public static class SRServiceManager
    {
        private static readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public static T GetService<T>() where T : class
        {
            object service;
            if (!services.TryGetValue(typeof(T), out service))
            {
                Type implementation = typeof(T).Assembly.GetTypes()
                    .FirstOrDefault(t => !t.IsAbstract && !t.IsInterface && typeof(T).IsAssignableFrom(t));
                if (implementation == null)
                {
                    return null;
                }
                service = Activator.CreateInstance(implementation, true);
                services[typeof(T)] = service;
            }
            return (T)service;
        }

        public static bool HasService<T>() where T : class
        {
            return services.ContainsKey(typeof(T));
        }

        public static void RegisterService<T>(object service) where T : class
        {
            services[typeof(T)] = service;
        }
    }
}

namespace SRDebugger.Services
{
    public interface IDebugService
    {
        IConsoleService Console { get; }
    }

    public interface IConsoleService
    {
        IReadOnlyList<string> Entries { get; }
    }
}

namespace SRDebugger.Services.Implementation
{
    using SRF.Service;
    using UnityEngine;

    public class StandardConsoleService : IConsoleService
    {
        private const int MaximumEntries = 1500;
        private readonly List<string> entries = new List<string>();

        public StandardConsoleService()
        {
            Application.logMessageReceived += OnLogMessage;
            SRServiceManager.RegisterService<IConsoleService>(this);
        }

        public IReadOnlyList<string> Entries
        {
            get { return entries; }
        }

        private void OnLogMessage(string condition, string stackTrace, LogType type)
        {
            if (entries.Count == MaximumEntries)
            {
                entries.RemoveAt(0);
            }
            entries.Add("[" + type + "] " + condition);
        }
    }
}

namespace SRDebugger.Internal
{
    using SRDebugger.Services;
    using SRF.Service;

    // The debug panel's service; it opens on the console service that SRDebug.Init registered.
    internal sealed class DebugService : IDebugService
    {
        public IConsoleService Console
        {
            get { return SRServiceManager.GetService<IConsoleService>(); }
        }
    }
}

namespace SRDebugger.UI
{
    using System.Collections.Generic;
    using System.Linq;
    using SRDebugger.Services;
    using SRF.Service;
    using UnityEngine;
    using UnityEngine.UI;

    // SRDebugger's in-game console panel: its Text shows the newest lines that the console service keeps.
    public class ConsoleView : MonoBehaviour
    {
        private const int Lines = 3;

        private void Update()
        {
            IReadOnlyList<string> entries = SRServiceManager.GetService<IConsoleService>().Entries;
            GetComponent<Text>().text = string.Join("\n", entries.Skip(entries.Count - Lines));
        }
    }
}
