// Stand-in for ScriptHookVDotNet's GTA.Native.Function and InputArgument: each native the scripts call
// acts on the plain state in NativeState, and the getters answer from it.
using System;

namespace GTA.Native
{
    public sealed class InputArgument
    {
        internal readonly object Value;

        InputArgument(object value)
        {
            Value = value;
        }

        public static implicit operator InputArgument(int value) { return new InputArgument(value); }
        public static implicit operator InputArgument(uint value) { return new InputArgument(value); }
        public static implicit operator InputArgument(bool value) { return new InputArgument(value); }
        public static implicit operator InputArgument(double value) { return new InputArgument(value); }
        public static implicit operator InputArgument(string value) { return new InputArgument(value); }
        public static implicit operator InputArgument(Entity value) { return new InputArgument(value); }
    }

    public static class Function
    {
        public static void Call(Hash hash, params InputArgument[] arguments)
        {
            Invoke(hash, arguments);
        }

        public static T Call<T>(Hash hash, params InputArgument[] arguments)
        {
            return (T)Invoke(hash, arguments);
        }

        /// <summary>
        /// Only the first argument is ever read; any later ones, such as flags or durations, are
        /// ignored.
        /// </summary>
        static object Invoke(Hash hash, InputArgument[] arguments)
        {
            object first = arguments.Length > 0 ? arguments[0].Value : null;
            switch (hash)
            {
                // The label argument is ignored, so the help text is just the substrings added
                // before END_TEXT_COMMAND_DISPLAY_HELP, which stores that text instead of drawing
                // a help box.
                case Hash.BEGIN_TEXT_COMMAND_DISPLAY_HELP:
                    NativeState.PendingHelpText = "";
                    return null;
                case Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME:
                case Hash._ADD_TEXT_COMPONENT_SCALEFORM:
                    NativeState.PendingHelpText += (string)first;
                    return null;
                case Hash.END_TEXT_COMMAND_DISPLAY_HELP:
                    NativeState.HelpText = NativeState.PendingHelpText;
                    return null;
                case Hash.SET_TV_CHANNEL:
                    NativeState.TvChannel = (int)first;
                    return null;
                case Hash.GET_TV_CHANNEL:
                    return NativeState.TvChannel;
                case Hash.DRAW_TV_CHANNEL:
                    NativeState.TvDrawn = true;
                    return null;
                case Hash.ATTACH_TV_AUDIO_TO_ENTITY:
                    NativeState.TvAudioEntity = (Entity)first;
                    return null;
                case Hash.REGISTER_NAMED_RENDERTARGET:
                    if (!NativeState.RenderTargets.ContainsKey((string)first))
                    {
                        NativeState.RenderTargets.Add((string)first, ++NativeState.LastRenderId);
                    }
                    return null;
                case Hash.IS_NAMED_RENDERTARGET_REGISTERED:
                    return NativeState.RenderTargets.ContainsKey((string)first);
                case Hash.RELEASE_NAMED_RENDERTARGET:
                    NativeState.RenderTargets.Remove((string)first);
                    return null;
                case Hash.LINK_NAMED_RENDERTARGET:
                    NativeState.LinkedModels.Add(first);
                    return null;
                case Hash.IS_NAMED_RENDERTARGET_LINKED:
                    return NativeState.LinkedModels.Contains(first);
                case Hash.GET_NAMED_RENDERTARGET_RENDER_ID:
                    int id;
                    return NativeState.RenderTargets.TryGetValue((string)first, out id) ? id : 0;
                case Hash.DOES_ENTITY_EXIST:
                    return first != null && World.Entities.Contains((Entity)first);
                case Hash.SET_MOBILE_RADIO_ENABLED_DURING_GAMEPLAY:
                    NativeState.MobileRadio = Convert.ToBoolean(first);
                    return null;
                case Hash.SET_RADIO_TO_STATION_NAME:
                    NativeState.RadioStation = (string)first;
                    return null;
                case Hash.SET_USER_RADIO_CONTROL_ENABLED:
                    NativeState.UserRadioControl = Convert.ToBoolean(first);
                    return null;
                case Hash.SET_TEXT_RENDER_ID:
                case Hash.ENABLE_MOVIE_SUBTITLES:
                case Hash.FREEZE_ENTITY_POSITION:
                    // Drawing targets, subtitles and physics: nothing this stand-in shows.
                    return null;
                default:
                    // Any native not listed here throws NotSupportedException, while the real
                    // Function.Call passes every hash on to the game.
                    throw new NotSupportedException("native " + hash + " is not in the stand-in");
            }
        }
    }
}
