using System;
using GTA;
using GTA.Math;
using GTA.Native;

namespace RADIO
{
    public class Radio09 : Script
    {
        Prop obj524;
        public Radio09()
        {
            Tick += OnTick;
        }
        IniRadio ini = new IniRadio(@"scripts\TVRADIONEW\HangarRadio.ini");
        private void DisplayHelpTextThisFrame(string text)
        {
            Function.Call(Hash._SET_TEXT_COMPONENT_FORMAT, "STRING");
            Function.Call(Hash._ADD_TEXT_COMPONENT_STRING, text);
            Function.Call(Hash._0x238FFE5C7B0498A6, 0, 0, 1, 50);
        }
        void OnTick(object sender, EventArgs e)
        {

            string array524 = ini.IniReadValue("HANGAR", "radiostate");

            var Radio09 = World.GetNearbyProps(new Vector3(-1237.315f, -3008.546f, -42.451f), 5.0f, "sm_Prop_Smug_Wall_Radio_01");
            if (!Function.Call<bool>(Hash.DOES_ENTITY_EXIST, obj524))
            {
                obj524 = World.CreateProp("sm_Prop_Smug_Wall_Radio_01", new Vector3(-1237.315f, -3008.546f, -42.451f), new Vector3(0.0f, 0.0f, -92.98f), false, false);
                Function.Call(Hash.FREEZE_ENTITY_POSITION, obj524, true);
            }

            for (int i = 0; i < Radio09.Length; i++)
            {
                if (Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(-1237.571f, -3008.748f, -42.868f), 1.0f) && Game.IsControlJustPressed(2, GTA.Control.Context))
                {
                    if (array524 == "off")
                    {
                        ini.IniWriteValue("HANGAR", "radiostate", "on");
                        Function.Call(Hash._SET_MOBILE_RADIO_ENABLED_DURING_GAMEPLAY, true);
                        Function.Call(Hash.SET_RADIO_TO_STATION_NAME, "RADIO_01_CLASS_ROCK");
                    }
                    else
                    {
                        ini.IniWriteValue("HANGAR", "radiostate", "off");
                        Function.Call(Hash._SET_MOBILE_RADIO_ENABLED_DURING_GAMEPLAY, false);
                        Function.Call(Hash.SET_RADIO_TO_STATION_NAME, "OFF");
                        Function.Call(Hash.SET_USER_RADIO_CONTROL_ENABLED, 1);
                    }
                }

                if (Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(-1237.571f, -3008.748f, -42.868f), 1.0f) && array524 == "off")
                {
                    DisplayHelpTextThisFrame("Press ~INPUT_CONTEXT~ to turn on the radio.");
                }

                if (Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(-1237.571f, -3008.748f, -42.868f), 1.0f) && array524 == "on")
                {
                    DisplayHelpTextThisFrame("Press ~INPUT_CONTEXT~ to turn off the radio.~n~Press ~INPUT_VEH_RADIO_WHEEL~ to change the channel.");
                }

                if (Game.Player.Character.IsInRangeOf(new Vector3(-1235.593f, -3010.824f, -42.868f), 14.0f) && Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(-1237.571f, -3008.748f, -42.868f), 1.0f) && array524 == "on")
                {
                    Function.Call(Hash.SET_USER_RADIO_CONTROL_ENABLED, 1);
                }

                if (Game.Player.Character.IsInRangeOf(new Vector3(-1235.593f, -3010.824f, -42.868f), 14.0f) && Game.Player.Character.IsOnFoot && !Game.Player.Character.IsInRangeOf(new Vector3(-1237.571f, -3008.748f, -42.868f), 1.0f) && array524 == "on")
                {
                    Function.Call(Hash.SET_USER_RADIO_CONTROL_ENABLED, 0);
                }
            }
			if (!Game.Player.Character.IsInRangeOf(new Vector3(-1235.593f, -3010.824f, -42.868f), 30.0f) && array524 == "on")
			{
				 ini.IniWriteValue("HANGAR", "radiostate", "off");
                 Function.Call(Hash._SET_MOBILE_RADIO_ENABLED_DURING_GAMEPLAY, false);
                 Function.Call(Hash.SET_RADIO_TO_STATION_NAME, "OFF");
                 Function.Call(Hash.SET_USER_RADIO_CONTROL_ENABLED, 1);
			}
        }
    }
}
