/*
 * Each tick, this turns a speaker dock in an office into a switch for the game radio. A player on
 * foot within 1 m of the dock presses the context control to flip between a rock station and off.
 * The result is stored in an INI file (section ATOFFICETVRADIO, key radiostate), read fresh every
 * tick. While on, the radio wheel works only beside the dock. It is blocked elsewhere within 14 m
 * of the room centre, and beyond 30 m the radio is switched off and the file reset.
 */
using System;
using GTA;
using GTA.Native;
using GTA.Math;

namespace RADIO
{
    public class Radio05 : Script
    {
        int rendertargetid;
        float x, y, z;
        readonly IniRadio ini = new IniRadio(@"scripts\TVRADIONEW\ExecutiveBusiness\ATOfficeTVRadio.ini");
        public Radio05()
        {
            Tick += OnTick;
        }
        /// <summary>
        /// Help text from this call covers one frame, so it is repeated every tick the player
        /// stands at the dock.
        /// </summary>
        private void DisplayHelpTextThisFrame(string text)
        {
            Function.Call(Hash._SET_TEXT_COMPONENT_FORMAT, "STRING");
            Function.Call(Hash._ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, text);
            Function.Call(Hash._DISPLAY_HELP_TEXT_FROM_STRING_LABEL, 0, 0, 1, 50);
        }
        private void OnTick(object sender, EventArgs e)
        {
            string radiostate = ini.IniReadValue("ATOFFICETVRADIO", "radiostate");
            Prop[] nearbyRadio = World.GetNearbyProps(new Vector3(-127.9414f, -638.5378f, 168.8247f), 5f, "v_res_fh_speakerdock");
            // Nothing inside runs unless at least one speaker dock lies within 5 m of the point.
            // The body repeats for each dock found, all seeing the same radiostate.
            for (int i = 0; i < nearbyRadio.Length; i++)
            {
                if (nearbyRadio.Length == 0) { }
                else
                {
                    if (Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(-127.9414f, -638.5378f, 168.8247f), 1.0f) && Game.IsControlJustPressed(2, GTA.Control.Context))
                    {
                        // radiostate was read before this press, so anything but exactly "off" is
                        // treated as on and switched off.
                        if (radiostate == "off")
                        {
                            ini.IniWriteValue("ATOFFICETVRADIO", "radiostate", "on");
                            Function.Call(Hash.SET_MOBILE_RADIO_ENABLED_DURING_GAMEPLAY, true);
                            Function.Call(Hash.SET_RADIO_TO_STATION_NAME, "RADIO_01_CLASS_ROCK");
                        }
                        else
                        {
                            ini.IniWriteValue("ATOFFICETVRADIO", "radiostate", "off");
                            Function.Call(Hash.SET_MOBILE_RADIO_ENABLED_DURING_GAMEPLAY, false);
                            Function.Call(Hash.SET_RADIO_TO_STATION_NAME, "OFF");
                            // Turning off hands the radio wheel back to the player, undoing any
                            // block set below.
                            Function.Call(Hash.SET_USER_RADIO_CONTROL_ENABLED, 1);
                        }
                    }
                    if (Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(-127.9414f, -638.5378f, 168.8247f), 1.0f) && radiostate == "off")
                    {
                        DisplayHelpTextThisFrame("Press ~INPUT_CONTEXT~ to turn on the radio.");
                    }
                    if (Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(-127.9414f, -638.5378f, 168.8247f), 1.0f) && radiostate == "on")
                    {
                        DisplayHelpTextThisFrame("Press ~INPUT_CONTEXT~ to turn off the radio.~n~Press ~INPUT_VEH_RADIO_WHEEL~ to change the channel.");
                    }
                    // Near the dock the wheel is enabled. The next check disables it when more
                    // than 1 m away but still within 14 m of the centre. Between 14 m and 30 m
                    // neither runs, and the previous setting remains.
                    if (Game.Player.Character.IsInRangeOf(new Vector3(-138.479f, -640.187f, 168.82f), 14f) && Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(-127.9414f, -638.5378f, 168.8247f), 1.0f) && radiostate == "on")
                    {
                        Function.Call(Hash.SET_USER_RADIO_CONTROL_ENABLED, 1);
                    }
                    if (Game.Player.Character.IsInRangeOf(new Vector3(-138.479f, -640.187f, 168.82f), 14f) && Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(-127.9414f, -638.5378f, 168.8247f), 1.0f) == false && radiostate == "on")
                    {
                        Function.Call(Hash.SET_USER_RADIO_CONTROL_ENABLED, 0);
                    }
                }
            }
            // This runs whether or not a dock was found, so walking more than 30 m from the centre
            // with state "on" resets the file and restores normal radio control.
            if (Game.Player.Character.IsInRangeOf(new Vector3(-138.479f, -640.187f, 168.82f), 30f) == false && radiostate == "on")
            {
                ini.IniWriteValue("ATOFFICETVRADIO", "radiostate", "off");
                Function.Call(Hash.SET_MOBILE_RADIO_ENABLED_DURING_GAMEPLAY, false);
                Function.Call(Hash.SET_RADIO_TO_STATION_NAME, "OFF");
                Function.Call(Hash.SET_USER_RADIO_CONTROL_ENABLED, 1);
            }
        }
    }
}
