/*
 * Drives one television prop in the facility and keeps its on/off state in an INI file that is
 * reread every tick and written back whenever the state changes. While tvloaded reads "no", the
 * player is moved next to the set, the "tv_flat_01" target is prepared, and the player is put
 * back. After that, pressing Context within 1 unit flips tvstage. The following tick acts on the
 * new value, starts or stops the screen, and records the outcome in tvstage2. Being farther than
 * 30 units while entities lie near the set resets both flags to off.
 */
using System;
using GTA;
using GTA.Math;
using GTA.Native;

namespace TV
{
    public class Television03 : Script
    {
        /// <summary>
        /// Render id of the "tv_flat_01" target. It is set only when this script links the target
        /// or while the TV is drawing; otherwise it keeps its last value, which starts at 0.
        /// </summary>
        int rendertargetid;
        /// <summary>
        /// Player position saved before the temporary move and used to return the player
        /// afterwards.
        /// </summary>
        float x; float y; float z;
        /// <summary>
        /// Backing store for tvloaded, tvstage and tvstage2 under FACILITYTELEVISION. Because it is
        /// reread each tick, hand edits to the file take effect one tick later.
        /// </summary>
        IniTV ini = new IniTV(@"scripts\TVRADIONEW\FacilityTelevision.ini");

        public Television03()
        {
            Tick += OnTick;
        }

        /// <summary>
        /// Passes the text as a single substring of the "STRING" label. The begin, add and end
        /// calls must be made in this order.
        /// </summary>
        void DisplayHelpTextThisFrame(string text)
        {
            Function.Call(Hash.BEGIN_TEXT_COMMAND_DISPLAY_HELP, "STRING");
            Function.Call(Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, text);
            Function.Call(Hash.END_TEXT_COMMAND_DISPLAY_HELP, 0, 0, 1, -1);
        }

        void OnTick(object sender, EventArgs e)
        {
            // Each flag is read once per tick. Writes made later in this tick change the file but
            // not these locals, so every state change takes effect on the next tick.
            string tvloaded = ini.IniReadValue("FACILITYTELEVISION", "tvloaded");
            string tvstage = ini.IniReadValue("FACILITYTELEVISION", "tvstage");
            string tvstage2 = ini.IniReadValue("FACILITYTELEVISION", "tvstage2");

            // Only the exact value "no" triggers the preparation step; any other value, including
            // a missing one, skips it.
            if (tvloaded == "no")
            {
                x = Game.Player.Character.Position.X;
                y = Game.Player.Character.Position.Y;
                z = Game.Player.Character.Position.Z;

                // Moves the player beside the set and pauses this script for 2.5 seconds before
                // touching the target.
                Game.Player.Character.Position = new Vector3(366.601f, 4842.105f, -58.999f);
                Script.Wait(2500);

                if (!Function.Call<bool>(Hash.IS_NAMED_RENDERTARGET_REGISTERED, "tv_flat_01"))
                {
                    Function.Call(Hash.REGISTER_NAMED_RENDERTARGET, "tv_flat_01", false);
                }
                // The render id is fetched only inside the link branch. If the target is already
                // linked, rendertargetid keeps whatever value it held before.
                if (!Function.Call<bool>(Hash.IS_NAMED_RENDERTARGET_LINKED, "tv_flat_01"))
                {
                    Function.Call(Hash.LINK_NAMED_RENDERTARGET, 60046420u);
                    rendertargetid = Function.Call<int>(Hash.GET_NAMED_RENDERTARGET_RENDER_ID, "tv_flat_01");
                }
                Function.Call(Hash.SET_TV_CHANNEL, 0);
                Function.Call(Hash.SET_TEXT_RENDER_ID, rendertargetid);
                // Draws channel 0 centred at full width and height with no rotation in opaque
                // white, and the target is released right after.
                Function.Call(Hash.DRAW_TV_CHANNEL, 0.5, 0.5, 1.0, 1.0, 0.0, 255, 255, 255, 255);
                Function.Call(Hash.RELEASE_NAMED_RENDERTARGET, "tv_flat_01");

                // The teleport point (366.601, 4842.105) is about 3.4 units from the set point
                // (364.13, 4839.77), inside the 14-unit range, so the flag is normally written. If
                // the player has moved away, preparation runs again next tick.
                if (Game.Player.Character.IsInRangeOf(new Vector3(364.13f, 4839.77f, -58.99f), 14f))
                {
                    ini.IniWriteValue("FACILITYTELEVISION", "tvloaded", "yes");
                }

                // Returns the player to the saved position, one unit lower than it was recorded.
                Game.Player.Character.Position = new Vector3(x, y, z - 1f);
            }

            // The reset runs once for each entity within 15 units of the set. With no entities
            // there, the flags stay as they are; with several, the same writes repeat for each one
            // while tvstage read "on".
            if (!Game.Player.Character.IsInRangeOf(new Vector3(364.13f, 4839.77f, -58.99f), 30f))
            {
                Entity[] entities = World.GetNearbyEntities(new Vector3(364.13f, 4839.77f, -58.99f), 15f);
                for (int i = 0; i < entities.Length; i++)
                {
                    if (tvstage == "on")
                    {
                        ini.IniWriteValue("FACILITYTELEVISION", "tvstage", "off");
                        ini.IniWriteValue("FACILITYTELEVISION", "tvstage2", "off");
                        Function.Call(Hash.RELEASE_NAMED_RENDERTARGET, "tv_flat_01");
                        Function.Call(Hash.SET_TV_CHANNEL, -1);
                    }
                    // When more than 500 entities are found, each one is deleted as the loop
                    // reaches it.
                    if (entities.Length > 500)
                    {
                        entities[i].Delete();
                    }
                }
            }

            // Every check below runs once per "xm_prop_x17_tv_flat_01" within 5 units. If none is
            // found, neither the prompt nor the toggle happens.
            Prop[] tv_flat_01 = World.GetNearbyProps(new Vector3(364.0089f, 4838.958f, -58.8157f), 5f, "xm_prop_x17_tv_flat_01");

            for (int i = 0; i < tv_flat_01.Length; i++)
            {
                if (tv_flat_01.Length == 0)
                {
                    continue;
                }

                // A Context press on foot within 1 unit flips the requested state, and any value
                // other than "off" becomes "off". Because tvstage is the copy taken at the start
                // of the tick, a second prop writes the same value again instead of flipping it
                // back.
                if (Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(364.13f, 4839.77f, -58.99f), 1f) && Game.IsControlJustPressed(2, GTA.Control.Context))
                {
                    if (tvstage == "off")
                        ini.IniWriteValue("FACILITYTELEVISION", "tvstage", "on");
                    else
                        ini.IniWriteValue("FACILITYTELEVISION", "tvstage", "off");
                }

                // Requested on but not started: pick channel 0, wait half a second, ensure the
                // target is registered and linked, and attach TV audio to this prop. Setting
                // tvstage2 to "on" stops this block from running again.
                if (Game.Player.Character.IsInRangeOf(new Vector3(364.13f, 4839.77f, -58.99f), 14f) && tvstage == "on" && tvstage2 == "off")
                {
                    Function.Call(Hash.SET_TV_CHANNEL, 0);
                    Script.Wait(500);
                    if (!Function.Call<bool>(Hash.IS_NAMED_RENDERTARGET_REGISTERED, "tv_flat_01"))
                    {
                        Function.Call(Hash.REGISTER_NAMED_RENDERTARGET, "tv_flat_01", false);
                    }
                    if (!Function.Call<bool>(Hash.IS_NAMED_RENDERTARGET_LINKED, "tv_flat_01"))
                    {
                        Function.Call(Hash.LINK_NAMED_RENDERTARGET, 60046420u);
                        rendertargetid = Function.Call<int>(Hash.GET_NAMED_RENDERTARGET_RENDER_ID, "tv_flat_01");
                    }
                    Function.Call(Hash.ATTACH_TV_AUDIO_TO_ENTITY, tv_flat_01[i]);
                    ini.IniWriteValue("FACILITYTELEVISION", "tvstage2", "on");
                }

                // Requested off while still running: release the target, set channel -1 to stop
                // the TV, and clear tvstage2.
                if (Game.Player.Character.IsInRangeOf(new Vector3(364.13f, 4839.77f, -58.99f), 14f) && tvstage == "off" && tvstage2 == "on")
                {
                    Script.Wait(500);
                    Function.Call(Hash.RELEASE_NAMED_RENDERTARGET, "tv_flat_01");
                    Function.Call(Hash.SET_TV_CHANNEL, -1);
                    ini.IniWriteValue("FACILITYTELEVISION", "tvstage2", "off");
                }

                if (tvstage == "off" && Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(364.13f, 4839.77f, -58.99f), 1f))
                {
                    DisplayHelpTextThisFrame("Press ~INPUT_CONTEXT~ to turn on the TV.");
                }

                // Steady on state: the render id is fetched fresh and the channel is drawn again
                // on every tick.
                if (Game.Player.Character.IsInRangeOf(new Vector3(364.13f, 4839.77f, -58.99f), 14f) && tvstage == "on" && tvstage2 == "on")
                {
                    rendertargetid = Function.Call<int>(Hash.GET_NAMED_RENDERTARGET_RENDER_ID, "tv_flat_01");
                    Function.Call(Hash.SET_TEXT_RENDER_ID, rendertargetid);
                    Function.Call(Hash.DRAW_TV_CHANNEL, 0.5, 0.5, 1.0, 1.0, 0.0, 255, 255, 255, 255);
                    Function.Call(Hash.ENABLE_MOVIE_SUBTITLES, false);
                }

                if (tvstage == "on" && tvstage2 == "on" && Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(364.13f, 4839.77f, -58.99f), 1f))
                {
                    DisplayHelpTextThisFrame("Press ~INPUT_CONTEXT~ to turn off the TV.~n~Press ~INPUT_VEH_RADIO_WHEEL~ to change the channel.");
                    // The radio-wheel press moves channel 0 to 1; any other channel goes back to
                    // 0.
                    if (Game.IsControlJustPressed(2, GTA.Control.VehicleRadioWheel))
                    {
                        if (Function.Call<int>(Hash.GET_TV_CHANNEL) == 0)
                            Function.Call(Hash.SET_TV_CHANNEL, 1);
                        else
                            Function.Call(Hash.SET_TV_CHANNEL, 0);
                    }
                }
            }
        }
    }
}
