// Stand-in for Nice Vibrations (MoreMountains.NiceVibrations): the phone's vibration. It records the
// last haptic asked for instead of vibrating.
using UnityEngine;

namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes { Selection, Success, Warning, Failure, LightImpact, MediumImpact, HeavyImpact, None }

    public static class MMVibrationManager
    {
        public static HapticTypes LastHaptic { get; private set; } = HapticTypes.None;
        public static int HapticCount { get; private set; }
        static MMVibrationManager() { EngineLoop.ResetHooks += () => { LastHaptic = HapticTypes.None; HapticCount = 0; }; }

        /// <summary>
        /// Nothing vibrates here: only the type and count are recorded, and the other arguments are
        /// ignored.
        /// </summary>
        public static void Haptic(HapticTypes type, bool defaultToRegularVibrate = false, bool alsoRumble = false, MonoBehaviour coroutineSupport = null, int controllerID = -1)
        {
            LastHaptic = type;
            HapticCount++;
        }
        public static void AndroidVibrate(long milliseconds, int amplitude) { HapticCount++; }
        public static void AndroidCancelVibrations() { }
    }
}
