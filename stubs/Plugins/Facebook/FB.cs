// Stands in for the Facebook SDK for Unity (Facebook.Unity.FB): initialisation and app activation,
// each printed as "[facebook] ...".
using System;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            Console.Error.WriteLine("[facebook] initialized");
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            if (!IsInitialized)
            {
                throw new InvalidOperationException("FB.Init must be called before FB.ActivateApp");
            }
            Console.Error.WriteLine("[facebook] app activated");
        }
    }
}
