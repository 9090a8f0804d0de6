/*
 * Runs a TV in one room on every script tick, keeping its state in an INI file so the state
 * survives between ticks and reloads. Each tick it reads three keys, re-creates the frozen TV and
 * cabinet props if they are gone, and runs a one-time warm-up while "tvloaded" is "no". "tvstage"
 * holds the on/off choice the player toggles with the context control. "tvstage2" records whether
 * the render target and audio have been set up. Because the keys are read at the top of the tick,
 * a value written during a tick is only acted on in the next one.
 */
using System;
using GTA;
using GTA.Native;
using GTA.Math;

namespace TV
{
    public class Television01 : Script
    {
        /// <summary>
        /// Spawned by this script and recreated whenever the game reports they no longer exist.
        /// </summary>
        Prop clubhousetv01, clubhousetvcabinet01;
        /// <summary>
        /// State store for this room, with keys "tvloaded", "tvstage" and "tvstage2". This class
        /// only ever writes "yes" to "tvloaded", so the "no" that starts the warm-up has to come
        /// from the file itself.
        /// </summary>
        IniTV ini = new IniTV("scripts\\TVRADIONEW\\Clubhouse01Television.ini");
        /// <summary>
        /// Set when the render target is linked, and re-fetched on every tick while the TV is on.
        /// </summary>
        int rendertargetid;
        /// <summary>
        /// Player position saved before the warm-up teleport, so the player can be put back
        /// afterwards.
        /// </summary>
        float x, y, z;
        
        public Television01()
        {
            Tick += OnTick;
        }

        /// <summary>
        /// Help text shows only for the frame it is requested in, so the callers below repeat this
        /// call on every tick while the condition holds.
        /// </summary>
        void DisplayHelpTextThisFrame(string text)
        {
            Function.Call(Hash.BEGIN_TEXT_COMMAND_DISPLAY_HELP, "STRING");
            Function.Call(Hash._ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, text);
            Function.Call(Hash.END_TEXT_COMMAND_DISPLAY_HELP, 0, 0, 1, -1);
        }

        void OnTick(object sender, EventArgs e)
        {
            // Read from disk on every tick. A missing key gives an empty string, which matches
            // none of the "on", "off", "yes" or "no" checks below.
            string televisionLoaded = ini.IniReadValue("CLUBHOUSE01TV", "tvloaded");
            string televisionStage = ini.IniReadValue("CLUBHOUSE01TV", "tvstage");
            string televisionStage2 = ini.IniReadValue("CLUBHOUSE01TV", "tvstage2");

            if (!Function.Call<bool>(Hash.DOES_ENTITY_EXIST, clubhousetv01))
            {
                clubhousetv01 = World.CreateProp("prop_tv_flat_02", new Vector3(1123.919f, -3148.243f, -37.1823f), new Vector3(0f, 0f, 179.1916f), false, false);
                Function.Call(Hash.FREEZE_ENTITY_POSITION, clubhousetv01, true);
            }
            if (!Function.Call<bool>(Hash.DOES_ENTITY_EXIST, clubhousetvcabinet01))
            {
                clubhousetvcabinet01 = World.CreateProp("prop_tv_cabinet_04", new Vector3(1123.903f, -3148.335f, -38.0627f), new Vector3(0f, 0f, -179.3005f), false, false);
                Function.Call(Hash.FREEZE_ENTITY_POSITION, clubhousetvcabinet01, true);
            }

            // Warm-up: moves the player to the TV, waits, sets up the render target, draws one
            // frame, releases the target, then returns the player to the saved spot one unit
            // lower. "yes" is written only if the player is still within 14 units of the TV.
            // Otherwise "tvloaded" stays "no" and the whole warm-up repeats on the next tick.
            if (televisionLoaded == "no")
            {
                x = Game.Player.Character.Position.X;
                y = Game.Player.Character.Position.Y;
                z = Game.Player.Character.Position.Z;

                Game.Player.Character.Position = new Vector3(1123.8163f, -3147.47f, -37.0639f);
                // Pauses this script for 2500 ms while the player stands at the TV, before any
                // render target calls.
                Script.Wait(2500);

                if (!Function.Call<bool>(Hash.IS_NAMED_RENDERTARGET_REGISTERED, "tvscreen"))
                {
                    Function.Call(Hash.REGISTER_NAMED_RENDERTARGET, "tvscreen", false);
                }

                if (!Function.Call<bool>(Hash.IS_NAMED_RENDERTARGET_LINKED, "tvscreen"))
                {
                    // The argument is a model hash given as a number. The render id is only read
                    // right after linking, so if "tvscreen" was already linked, rendertargetid
                    // keeps its previous value, which is zero before any link.
                    Function.Call(Hash.LINK_NAMED_RENDERTARGET, (uint)0x4FECBC89);
                    rendertargetid = Function.Call<int>(Hash.GET_NAMED_RENDERTARGET_RENDER_ID, "tvscreen");
                }

                Function.Call(Hash.SET_TV_CHANNEL, 0);
                Function.Call(Hash.SET_TEXT_RENDER_ID, rendertargetid);
                // Centre 0.5, 0.5 with size 1 by 1 fills the whole target, with rotation 0 and
                // opaque white colour.
                Function.Call(Hash.DRAW_TV_CHANNEL, 0.5, 0.5, 1d, 1d, 0d, 255, 255, 255, 255);
                Function.Call(Hash.RELEASE_NAMED_RENDERTARGET, "tvscreen");
                if (Game.Player.Character.IsInRangeOf(new Vector3(1123.8163f, -3147.47f, -37.0639f), 14f))
                {
                    ini.IniWriteValue("CLUBHOUSE01TV", "tvloaded", "yes");
                }
                // Puts the player back at the saved spot, one unit below where they stood.
                Game.Player.Character.Position = new Vector3(x, y, z - 1f);
            }
            // Beyond 30 units, the TV is switched off through its entities in a 15-unit scan. The
            // body runs once per found entity, so with no entities found nothing is switched off.
            // Each scanned entity is deleted only when the scan returns more than 500.
            if (!Game.Player.Character.IsInRangeOf(new Vector3(1123.8163f, -3147.47f, -37.0639f), 30f))
            {
                Entity[] entities = World.GetNearbyEntities(new Vector3(1123.8163f, -3147.47f, -37.0639f), 15f);
                for (int i = 0; i < entities.Length; i++)
                {
                    if (televisionStage == "on")
                    {
                        ini.IniWriteValue("CLUBHOUSE01TV", "tvstage", "off");
                        ini.IniWriteValue("CLUBHOUSE01TV", "tvstage2", "off");
                        Function.Call(Hash.RELEASE_NAMED_RENDERTARGET, "tvscreen");
                        Function.Call(Hash.SET_TV_CHANNEL, -1);
                    }
                    if (entities.Length > 500)
                        entities[i].Delete();
                }
            }
            // The input and drawing steps run once for each TV prop within 5 units of the spawn
            // spot. If none is found, none of them run.
            Prop[] nearbyTV = World.GetNearbyProps(new Vector3(1123.919f, -3148.243f, -37.1823f), 5f, "prop_tv_flat_02");
            for (int i = 0; i < nearbyTV.Length; ++i)
            {
                {
                    // Within 1 unit and on foot, the context control toggles "tvstage". Any value
                    // other than "off", an empty one included, is replaced with "off".
                    if (Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(1123.8163f, -3147.47f, -37.0639f), 1f))
                    {
                        if (Game.IsControlJustPressed(2, GTA.Control.Context))
                        {
                            if (televisionStage == "off")
                                ini.IniWriteValue("CLUBHOUSE01TV", "tvstage", "on");
                            else
                                ini.IniWriteValue("CLUBHOUSE01TV", "tvstage", "off");
                        }
                    }
                    if (Game.Player.Character.IsInRangeOf(new Vector3(1123.8163f, -3147.47f, -37.0639f), 14f))
                    {
                        // On was requested but nothing is set up yet. This selects channel 0,
                        // waits 500 ms, makes sure "tvscreen" is registered and linked, attaches
                        // the audio to this prop and records the setup. Example: pressing Context
                        // writes "on" in one tick, this branch runs in the next, and drawing
                        // starts in the tick after that.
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
                                Function.Call(Hash.LINK_NAMED_RENDERTARGET, (uint)0x4FECBC89);
                                rendertargetid = Function.Call<int>(Hash.GET_NAMED_RENDERTARGET_RENDER_ID, "tvscreen");
                            }
                            Function.Call(Hash.ATTACH_TV_AUDIO_TO_ENTITY, nearbyTV[i]);
                            ini.IniWriteValue("CLUBHOUSE01TV", "tvstage2", "on");

                        }
                        // Off was requested while still set up, so this releases the target,
                        // clears the channel with -1 and records the teardown.
                        if (televisionStage == "off" && televisionStage2 == "on")
                        {
                            Script.Wait(500);
                            Function.Call(Hash.RELEASE_NAMED_RENDERTARGET, "tvscreen");
                            Function.Call(Hash.SET_TV_CHANNEL, -1);
                            ini.IniWriteValue("CLUBHOUSE01TV", "tvstage2", "off");
                        }
                        if (televisionStage == "off" && Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(1123.8163f, -3147.47f, -37.0639f), 1f))
                        {
                            DisplayHelpTextThisFrame("Press ~INPUT_CONTEXT~ to turn on the TV.");
                        }
                        if (televisionStage == "on" && televisionStage2 == "on")
                        {
                            // The id is re-read before each draw, because the link branch that
                            // sets it can be skipped.
                            rendertargetid = Function.Call<int>(Hash.GET_NAMED_RENDERTARGET_RENDER_ID, "tvscreen");
                            Function.Call(Hash.SET_TEXT_RENDER_ID, rendertargetid);
                            Function.Call(Hash.DRAW_TV_CHANNEL, 0.5, 0.5, 1d, 1d, 0d, 255, 255, 255, 255);
                            Function.Call(Hash.ENABLE_MOVIE_SUBTITLES, false);
                        }
                        if (televisionStage == "on" && televisionStage2 == "on" && Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(1123.8163f, -3147.47f, -37.0639f), 1f))
                        {
                            DisplayHelpTextThisFrame("Press ~INPUT_CONTEXT~ to turn off the TV.~n~Press ~INPUT_VEH_RADIO_WHEEL~ to change the channel.");
                            if (Game.IsControlJustPressed(2, GTA.Control.VehicleRadioWheel))
                            {
                                // Switches channel 0 to 1. Any other channel, 1 included, goes to
                                // 0.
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
