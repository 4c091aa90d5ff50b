// Stand-in for UnityEngine.Time (Unity is not here): the clock that Engine.Tick advances.
namespace UnityEngine
{
    public static class Time
    {
        private static double clock;

        public static float time => (float)clock;
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            deltaTime = dt;
            clock += dt;
        }

        internal static void Reset()
        {
            clock = deltaTime = 0;
            frameCount = 0;
        }
    }
}
