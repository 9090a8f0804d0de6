// Stand-in for the game state that the natives change: what the game would show, for the example and the tests to read.
using System.Collections.Generic;

namespace GTA.Native
{
    public static class NativeState
    {
        internal static string PendingHelpText;
        internal static int LastRenderId;
        internal static readonly HashSet<object> LinkedModels = new HashSet<object>();

        public static readonly Dictionary<string, int> RenderTargets = new Dictionary<string, int>();

        // The help text shown this frame, or null.
        public static string HelpText { get; internal set; }

        // -1 before any channel is set.
        public static int TvChannel { get; internal set; }

        public static Entity TvAudioEntity { get; internal set; }

        // Whether a TV channel was drawn this frame.
        public static bool TvDrawn { get; internal set; }

        public static string RadioStation { get; internal set; }

        public static bool MobileRadio { get; internal set; }

        // The radio wheel.
        public static bool UserRadioControl { get; internal set; }

        internal static void Reset()
        {
            PendingHelpText = null;
            LastRenderId = 0;
            LinkedModels.Clear();
            RenderTargets.Clear();
            HelpText = null;
            TvChannel = -1;
            TvAudioEntity = null;
            TvDrawn = false;
            RadioStation = null;
            MobileRadio = false;
            UserRadioControl = true;
        }
    }
}
