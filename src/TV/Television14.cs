/*
 * Drives one television screen at a fixed spot, keeping its state in the PENTHOUSETELEVISION
 * section of its ini file and drawing through the "tvscreen" render target. Each tick reads three
 * keys. While tvloaded is "no" it performs a preload that teleports the player to the screen,
 * prepares and draws the target once, and returns them. The tvstage key is the requested on/off
 * state, and tvstage2 marks whether channel, target and audio have been applied. A key press flips
 * tvstage, a later tick applies or undoes the setup, and both stages on means the channel is drawn
 * every tick.
 */
using GTA;
using GTA.Math;
using System;
namespace TV
{
    /// <summary>
    /// OnTick, attached to Tick in the constructor, is the only entry point.
    /// </summary>
    public class Television14 : Script
    {
        /// <summary>
        /// Render id of "tvscreen". It is set only when the target is linked here or while both
        /// stages are on, and it stays 0 before that.
        /// </summary>
        int rendertargetid;
        /// <summary>
        /// The x, y and z fields are the player's coordinates saved before the preload teleport and
        /// used to return them.
        /// </summary>
        float x;
        float y;
        float z;

        /// <summary>
        /// All three keys are compared against exact literal strings; any other stored value
        /// matches no branch.
        /// </summary>
        IniTV ini = new IniTV("scripts\\TVRADIONEW\\PenthouseTV01.ini");

        public Television14()
        {
            Tick += OnTick;
        }

        /// <summary>
        /// Shows the given text as the single substring of a "STRING" help message. It is repeated
        /// on every tick the prompt conditions hold.
        /// </summary>
        private void DisplayHelpTextThisFrame(string text)
        {
            GTA.Native.Function.Call(GTA.Native.Hash.BEGIN_TEXT_COMMAND_DISPLAY_HELP, "STRING");
            GTA.Native.Function.Call(GTA.Native.Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, text);
            GTA.Native.Function.Call(GTA.Native.Hash.END_TEXT_COMMAND_DISPLAY_HELP, 0, 0, 1, -1);
        }


        private void OnTick(object sender, EventArgs e)
        {
            // Read once at the top of the tick. A value written below takes effect on the next
            // tick, so a toggle is applied one tick after the press.
            string TVLoaded = ini.IniReadValue("PENTHOUSETELEVISION", "tvloaded");
            string TVON = ini.IniReadValue("PENTHOUSETELEVISION", "tvstage");
            string TVON2 = ini.IniReadValue("PENTHOUSETELEVISION", "tvstage2");

            if (TVLoaded == "no") // check whether tv is loaded or not
            {
                // Preload path: save the position, move to the fixed point beside the screen,
                // prepare and draw the target once, and move back.
                x = Game.Player.Character.Position.X;
                y = Game.Player.Character.Position.Y;
                z = Game.Player.Character.Position.Z;

                Game.Player.Character.Position = new GTA.Math.Vector3(969.7656f, 74.6355f, 116.1617f);

                // Suspends this script for 2500 ms, and the rest of the tick is delayed with it.
                Script.Wait(2500);

                // Register and link run only when missing. The render id is fetched only in the
                // link branch, so an existing link leaves rendertargetid unchanged.
                if (!GTA.Native.Function.Call<bool>(GTA.Native.Hash.IS_NAMED_RENDERTARGET_REGISTERED, "tvscreen"))
                {
                    GTA.Native.Function.Call(GTA.Native.Hash.REGISTER_NAMED_RENDERTARGET, "tvscreen", false);
                }

                if (!GTA.Native.Function.Call<bool>(GTA.Native.Hash.IS_NAMED_RENDERTARGET_LINKED, "tvscreen"))
                {
                    GTA.Native.Function.Call(GTA.Native.Hash.LINK_NAMED_RENDERTARGET, 1036195894);
                    rendertargetid = GTA.Native.Function.Call<int>(GTA.Native.Hash.GET_NAMED_RENDERTARGET_RENDER_ID, "tvscreen");
                }

                // Channel 0 is set, drawn once onto the target, and the target is released.
                GTA.Native.Function.Call(GTA.Native.Hash.SET_TV_CHANNEL, 0);

                GTA.Native.Function.Call(GTA.Native.Hash.SET_TEXT_RENDER_ID, rendertargetid);

                GTA.Native.Function.Call(GTA.Native.Hash.DRAW_TV_CHANNEL, 0.5, 0.5, 1d, 1d, 0d, 255, 255, 255, 255);

                GTA.Native.Function.Call(GTA.Native.Hash.RELEASE_NAMED_RENDERTARGET, "tvscreen");

                // Marked loaded only when the player is within 14 units of the screen point;
                // otherwise the full sequence, teleport included, repeats next tick.
                if (Game.Player.Character.IsInRangeOf(new Vector3(970.683f, 75.0323f, 116.1619f), 14))
                {
                    ini.IniWriteValue("PENTHOUSETELEVISION", "tvloaded", "yes");
                }

                // Restores the player one unit lower than saved; for example, a z of 116.0 becomes
                // 115.0.
                GTA.Game.Player.Character.Position = new GTA.Math.Vector3(x, y, z - 1);
            }
            // More than 30 units away, the loop resets once per entity within 15 units, writing
            // both keys off, releasing the target and setting channel -1. No entities found means
            // no reset.
            if (!Game.Player.Character.IsInRangeOf(new Vector3(970.683f, 75.0323f, 116.1619f), 30))
            {
                Entity[] entities = World.GetNearbyEntities(new Vector3(970.683f, 75.0323f, 116.1619f), 15);

                for (int i = 0; i < entities.Length; i++)
                {
                    if (TVON == "on")
                    {
                        ini.IniWriteValue("PENTHOUSETELEVISION", "tvstage", "off");
                        ini.IniWriteValue("PENTHOUSETELEVISION", "tvstage2", "off");
                        GTA.Native.Function.Call(GTA.Native.Hash.RELEASE_NAMED_RENDERTARGET, "tvscreen");
                        GTA.Native.Function.Call(GTA.Native.Hash.SET_TV_CHANNEL, -1);
                    }

                    if (entities.Length > 500)
                    {
                        entities[i].Delete();
                    }
                }
            }

            // Unlike the other fixed points, the prop search is centred on the interaction point
            // itself. Everything below runs once per matching prop within 5 units, and nothing
            // runs if none is found.
            Prop[] nearbyprops = World.GetNearbyProps(new GTA.Math.Vector3(970.683f, 75.0323f, 116.1619f), 5f, "prop_tv_flat_01");
            for (int i = 0; i < nearbyprops.Length; i++)
            {
                // On foot, within 1 unit, context control just pressed: flip tvstage based on the
                // value read at the top of the tick.
                if ((Game.Player.Character.IsOnFoot) && (Game.Player.Character.IsInRangeOf(new Vector3(970.683f, 75.0323f, 116.1619f), 1)) && (Game.IsControlJustPressed(2, GTA.Control.Context)))
                {
                    if (TVON == "off")
                    {
                        ini.IniWriteValue("PENTHOUSETELEVISION", "tvstage", "on");
                    }
                    else
                    {
                        ini.IniWriteValue("PENTHOUSETELEVISION", "tvstage", "off");
                    }

                }


                // Setup after a switch-on request: channel 0, a 500 ms wait, registration and
                // linking if missing, and audio attached to the prop. tvstage2 is then written on
                // so the setup happens once.
                if ((Game.Player.Character.IsInRangeOf(new Vector3(970.683f, 75.0323f, 116.1619f), 14)) && (TVON == "on") && (TVON2 == "off"))
                {
                    GTA.Native.Function.Call(GTA.Native.Hash.SET_TV_CHANNEL, 0);
                    Script.Wait(500);

                    if (!GTA.Native.Function.Call<bool>(GTA.Native.Hash.IS_NAMED_RENDERTARGET_REGISTERED, "tvscreen"))
                    {
                        GTA.Native.Function.Call(GTA.Native.Hash.REGISTER_NAMED_RENDERTARGET, "tvscreen", false);
                    }

                    if (!GTA.Native.Function.Call<bool>(GTA.Native.Hash.IS_NAMED_RENDERTARGET_LINKED, "tvscreen"))
                    {
                        GTA.Native.Function.Call(GTA.Native.Hash.LINK_NAMED_RENDERTARGET, 1036195894);
                        rendertargetid = GTA.Native.Function.Call<int>(GTA.Native.Hash.GET_NAMED_RENDERTARGET_RENDER_ID, "tvscreen");
                    }

                    GTA.Native.Function.Call(GTA.Native.Hash.ATTACH_TV_AUDIO_TO_ENTITY, nearbyprops[i]);

                    ini.IniWriteValue("PENTHOUSETELEVISION", "tvstage2", "on");

                }
                // Teardown after a switch-off request: release the target, channel -1, then
                // tvstage2 off so the teardown runs once.
                if ((Game.Player.Character.IsInRangeOf(new Vector3(970.683f, 75.0323f, 116.1619f), 14)) && (TVON == "off") && (TVON2 == "on"))
                {
                    Script.Wait(500);

                    GTA.Native.Function.Call(GTA.Native.Hash.RELEASE_NAMED_RENDERTARGET, "tvscreen");
                    GTA.Native.Function.Call(GTA.Native.Hash.SET_TV_CHANNEL, -1);

                    ini.IniWriteValue("PENTHOUSETELEVISION", "tvstage2", "off");
                }

                // Matches the toggle's conditions without the key press, so the turn-on prompt
                // shows exactly where a press takes effect.
                if ((TVON == "off") && (Game.Player.Character.IsOnFoot) && (Game.Player.Character.IsInRangeOf(new Vector3(970.683f, 75.0323f, 116.1619f), 1)))
                {

                    DisplayHelpTextThisFrame("Press ~INPUT_CONTEXT~ to turn on the TV.");

                }

                // Steady on state: on each tick the render id is refreshed and the channel is
                // drawn centred, full size and opaque, only while within 14 units.
                if ((Game.Player.Character.IsInRangeOf(new Vector3(970.683f, 75.0323f, 116.1619f), 14)) && (TVON == "on") && (TVON2 == "on"))
                {
                    rendertargetid = GTA.Native.Function.Call<int>(GTA.Native.Hash.GET_NAMED_RENDERTARGET_RENDER_ID, "tvscreen");
                    GTA.Native.Function.Call(GTA.Native.Hash.SET_TEXT_RENDER_ID, rendertargetid);
                    GTA.Native.Function.Call(GTA.Native.Hash.DRAW_TV_CHANNEL, 0.5, 0.5, 1d, 1d, 0d, 255, 255, 255, 255);
                    GTA.Native.Function.Call(GTA.Native.Hash.ENABLE_MOVIE_SUBTITLES, false);
                }

                if ((TVON == "on") && (TVON2 == "on") && (Game.Player.Character.IsOnFoot) && (Game.Player.Character.IsInRangeOf(new Vector3(970.683f, 75.0323f, 116.1619f), 1)))
                {

                    DisplayHelpTextThisFrame("Press ~INPUT_CONTEXT~ to turn off the TV.~n~Press ~INPUT_VEH_RADIO_WHEEL~ to change the channel.");
                    if (Game.IsControlJustPressed(2, GTA.Control.VehicleRadioWheel))
                    {
                        // Channel toggles between 0 and 1: a current 0 becomes 1, and any other
                        // value becomes 0.
                        if (GTA.Native.Function.Call<int>(GTA.Native.Hash.GET_TV_CHANNEL) == 0)
                        {
                            GTA.Native.Function.Call(GTA.Native.Hash.SET_TV_CHANNEL, 1);
                        }
                        else
                        {
                            GTA.Native.Function.Call(GTA.Native.Hash.SET_TV_CHANNEL, 0);
                        }
                    }
                }
            }
        }
    }
}
