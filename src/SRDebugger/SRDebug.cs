/*
 * Static entry point to the debugger: Init registers a standard console service if none exists and
 * then requests the debug service, which Instance fetches from the service manager.
 */
using System;
using SRDebugger.Services;
using SRDebugger.Services.Implementation;
using SRF.Service;
using UnityEngine;

namespace SRDebugger
{
    using SRDebugger.Internal;

    public static class SRDebug
    {
        public const string Version = "1.6.0";

        public static IDebugService Instance
        {
            get { return SRServiceManager.GetService<IDebugService>(); }
        }

        public static void Init()
        {
            if (!SRServiceManager.HasService<IConsoleService>())
            {
                new StandardConsoleService();
            }

            SRServiceManager.GetService<IDebugService>();
        }
    }
}
