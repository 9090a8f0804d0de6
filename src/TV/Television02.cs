/*
 * Runs a TV in a second room on every tick, with the same INI-driven on/off flow as the first room
 * but its own file and section. Unlike the first room, it spawns no props and works only with a
 * "prop_tv_flat_02" already present within 5 units of its search point. The warm-up teleport
 * target lies about five units from the centre used for the range checks. Values written to the
 * file take effect on the next tick, when the keys are read again.
 */
using System;
using GTA;
using GTA.Native;
using GTA.Math;

namespace TV
{
    public class Television02 : Script
    {
        /// <summary>
        /// Shares no state with the other room except the render target named "tvscreen", which
        /// both rooms register, link and release.
        /// </summary>
        IniTV ini = new IniTV("scripts\\TVRADIONEW\\Clubhouse02Television.ini");
        int rendertargetid;
        /// <summary>
        /// Player position saved before the warm-up teleport.
        /// </summary>
        float x, y, z;
        
        public Television02()
        {
            Tick += OnTick;
        }

        /// <summary>
        /// Must be called on every tick that the help text should stay visible.
        /// </summary>
        void DisplayHelpTextThisFrame(string text)
        {
            Function.Call(Hash.BEGIN_TEXT_COMMAND_DISPLAY_HELP, "STRING");
            Function.Call(Hash._ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, text);
            Function.Call(Hash.END_TEXT_COMMAND_DISPLAY_HELP, 0, 0, 1, -1);
        }

        void OnTick(object sender, EventArgs e)
        {
            // A missing key reads as an empty string and matches no branch.
            string televisionLoaded = ini.IniReadValue("CLUBHOUSE02TV", "tvloaded");
            string televisionStage = ini.IniReadValue("CLUBHOUSE02TV", "tvstage");
            string televisionStage2 = ini.IniReadValue("CLUBHOUSE02TV", "tvstage2");

			// One-time warm-up, repeated on each tick until "yes" is written.
			if (televisionLoaded == "no")
            {
                x = Game.Player.Character.Position.X;
                y = Game.Player.Character.Position.Y;
                z = Game.Player.Character.Position.Z;

                Game.Player.Character.Position = new Vector3(1005.009f, -3163.361f, -34.077f);
                Script.Wait(2500);

                if (!Function.Call<bool>(Hash.IS_NAMED_RENDERTARGET_REGISTERED, "tvscreen"))
                {
                    Function.Call(Hash.REGISTER_NAMED_RENDERTARGET, "tvscreen", false);
                }

                if (!Function.Call<bool>(Hash.IS_NAMED_RENDERTARGET_LINKED, "tvscreen"))
                {
                    Function.Call(Hash.LINK_NAMED_RENDERTARGET, (uint)0x4FECBC89);
                    rendertargetid = Function.Call<int>(Hash.GET_NAMED_RENDERTARGET_RENDER_ID, "tvscreen");
                }

                Function.Call(Hash.SET_TV_CHANNEL, 0);
                Function.Call(Hash.SET_TEXT_RENDER_ID, rendertargetid);
                Function.Call(Hash.DRAW_TV_CHANNEL, 0.5, 0.5, 1d, 1d, 0d, 255, 255, 255, 255);
                Function.Call(Hash.RELEASE_NAMED_RENDERTARGET, "tvscreen");
                // The teleport spot is about 5.1 units from this centre (5 along X, 1 along Y), so
                // a player who stays put passes the 14-unit check.
                if (Game.Player.Character.IsInRangeOf(new Vector3(1010.009f, -3164.361f, -34.077f), 14f))
                {
                    ini.IniWriteValue("CLUBHOUSE02TV", "tvloaded", "yes");
                }
                // Returns the player to the saved spot one unit lower.
                Game.Player.Character.Position = new Vector3(x, y, z - 1f);
            }
            // Beyond 30 units, switching off only happens if the 15-unit scan finds at least one
            // entity. Each scanned entity is deleted only when the scan returns more than 500.
            if (!Game.Player.Character.IsInRangeOf(new Vector3(1010.009f, -3164.361f, -34.077f), 30f))
            {
                Entity[] entities = World.GetNearbyEntities(new Vector3(1010.009f, -3164.361f, -34.077f), 15f);
                for (int i = 0; i < entities.Length; i++)
                {
                    if (televisionStage == "on")
                    {
                        ini.IniWriteValue("CLUBHOUSE02TV", "tvstage", "off");
                        ini.IniWriteValue("CLUBHOUSE02TV", "tvstage2", "off");
                        Function.Call(Hash.RELEASE_NAMED_RENDERTARGET, "tvscreen");
                        Function.Call(Hash.SET_TV_CHANNEL, -1);
                    }
                    if (entities.Length > 500)
                        entities[i].Delete();
                }
            }
            // The search point differs from the range-check centre, and all input and drawing
            // below runs once per prop found.
            Prop[] nearbyTV = World.GetNearbyProps(new Vector3(1010.6983f, -3163.823f, -34.2113f), 5f, "prop_tv_flat_02");
            for (int i = 0; i < nearbyTV.Length; ++i)
            {
                {
                    // Toggles "tvstage". Any value other than "off" becomes "off".
                    if (Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(1010.009f, -3164.361f, -34.077f), 1f))
                    {
                        if (Game.IsControlJustPressed(2, GTA.Control.Context))
                        {
                            if (televisionStage == "off")
                                ini.IniWriteValue("CLUBHOUSE02TV", "tvstage", "on");
                            else
                                ini.IniWriteValue("CLUBHOUSE02TV", "tvstage", "off");
                        }
                    }
                    if (Game.Player.Character.IsInRangeOf(new Vector3(1010.009f, -3164.361f, -34.077f), 14f))
                    {
                        // First tick after "on" was requested. This sets up the channel, target
                        // and audio, then marks "tvstage2" so the setup is not repeated.
                        if (televisionStage == "on" && televisionStage2 == "off")
                        {
                            Function.Call(Hash.SET_TV_CHANNEL, 0);
                            Script.Wait(500);
                            if (!Function.Call<bool>(Hash.IS_NAMED_RENDERTARGET_REGISTERED, "tvscreen"))
                            {
                                Function.Call(Hash.REGISTER_NAMED_RENDERTARGET, "tvscreen", false);
                            }
                            if (!Function.Call<bool>(Hash.IS_NAMED_RENDERTARGET_LINKED, "tvscreen"))
                            {
                                // The id is only read right after linking. If the target was
                                // already linked, the previous value is kept.
                                Function.Call(Hash.LINK_NAMED_RENDERTARGET, (uint)0x4FECBC89);
                                rendertargetid = Function.Call<int>(Hash.GET_NAMED_RENDERTARGET_RENDER_ID, "tvscreen");
                            }
                            Function.Call(Hash.ATTACH_TV_AUDIO_TO_ENTITY, nearbyTV[i]);
                            ini.IniWriteValue("CLUBHOUSE02TV", "tvstage2", "on");

                        }
                        // Tears down after "off" was requested, and clears "tvstage2" so this runs
                        // once.
                        if (televisionStage == "off" && televisionStage2 == "on")
                        {
                            Script.Wait(500);
                            Function.Call(Hash.RELEASE_NAMED_RENDERTARGET, "tvscreen");
                            Function.Call(Hash.SET_TV_CHANNEL, -1);
                            ini.IniWriteValue("CLUBHOUSE02TV", "tvstage2", "off");
                        }
                        if (televisionStage == "off" && Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(1010.009f, -3164.361f, -34.077f), 1f))
                        {
                            DisplayHelpTextThisFrame("Press ~INPUT_CONTEXT~ to turn on the TV.");
                        }
                        if (televisionStage == "on" && televisionStage2 == "on")
                        {
                            // Re-read before each draw, because the link branch above may have
                            // been skipped.
                            rendertargetid = Function.Call<int>(Hash.GET_NAMED_RENDERTARGET_RENDER_ID, "tvscreen");
                            Function.Call(Hash.SET_TEXT_RENDER_ID, rendertargetid);
                            Function.Call(Hash.DRAW_TV_CHANNEL, 0.5, 0.5, 1d, 1d, 0d, 255, 255, 255, 255);
                            Function.Call(Hash.ENABLE_MOVIE_SUBTITLES, false);
                        }
                        if (televisionStage == "on" && televisionStage2 == "on" && Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(1010.009f, -3164.361f, -34.077f), 1f))
                        {
                            DisplayHelpTextThisFrame("Press ~INPUT_CONTEXT~ to turn off the TV.~n~Press ~INPUT_VEH_RADIO_WHEEL~ to change the channel.");
                            if (Game.IsControlJustPressed(2, GTA.Control.VehicleRadioWheel))
                            {
                                // Only channels 0 and 1 are cycled. Any channel other than 0 goes
                                // to 0.
                                int tvchannel = Function.Call<int>(Hash.GET_TV_CHANNEL);
                                if (tvchannel == 0)
                                {
                                    Function.Call(Hash.SET_TV_CHANNEL, 1);
                                }
                                else
                                {
                                    Function.Call(Hash.SET_TV_CHANNEL, 0);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
