/*
 * Runs an interactive TV and three interactive radios at fixed world coordinates, each as a script
 * whose OnTick handler runs every tick. Each script keeps its on/off state in its own INI section
 * and reads it again at the start of every tick, so the state persists across reloads. Because the
 * handler holds those values in locals, a value written during a tick only steers branches on the
 * next tick. The TV loads once by briefly moving the player to the screen, then uses a requested
 * state (tvstage) and an applied state (tvstage2) to start, draw and stop the channel on the
 * "tvscreen" render target. Each radio toggles the game radio near its prop, allows the radio
 * wheel only at that spot, and switches off when the player is more than 30 units away.
 */
using GTA;
using GTA.Math;
using GTA.Native;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace TV
{
    /// <summary>
    /// Controls one TV at a fixed spot, with state in the CELEBRITYTELEVISION02 section: tvloaded
    /// marks the one-time setup, tvstage is what the player asked for and tvstage2 is what has been
    /// applied to the game.
    /// </summary>
    public class Television15 : Script
    {
        /// <summary>
        /// Render id of "tvscreen". It is set only when the target gets linked here or on every
        /// drawing tick, so if the target was already linked it keeps its earlier value, which is 0
        /// in a freshly started script.
        /// </summary>
        private int rendertargetid;
        /// <summary>
        /// x, y and z hold the player's position across the setup teleport so the player can be
        /// moved back afterwards.
        /// </summary>
        private float x;
        private float y;
        private float z;
        /// <summary>
        /// Backing store for tvloaded, tvstage and tvstage2. It is read at the start of every tick
        /// and written whenever the state changes.
        /// </summary>
        IniTV ini = new IniTV(@"scripts\TVRADIONEW\CelebrityAgencyTelevision02.ini");

        /// <summary>
        /// Subscribing to Tick makes the game call OnTick on every script tick for as long as the
        /// script is loaded.
        /// </summary>
        public Television15()
        {
            Tick += OnTick;
        }

        /// <summary>
        /// Shows a one-frame help prompt built from text. The text may hold ~INPUT_...~ tokens,
        /// which the game draws as the matching button, and ~n~ for a line break.
        /// </summary>
        private void DisplayHelpTextThisFrame(string text)
        {
            Function.Call(Hash._0x8509B634FBE7DA11, "STRING");
            Function.Call(Hash._0x6C188BE134E074AA, text);
            Function.Call(Hash._0x238FFE5C7B0498A6, 0, 0, 1, -1);
        }

        /// <summary>
        /// Runs every tick: one-time setup, a reset when the player is far away, then toggle,
        /// start, stop, draw and channel switching for each matching TV prop.
        /// </summary>
        private void OnTick(object sender, EventArgs e)
        {
            // These values come from the file once per tick. Writes made later in this tick do not
            // change these locals.
            string tvloaded = ini.IniReadValue("CELEBRITYTELEVISION02", "tvloaded");
            string tvstage = ini.IniReadValue("CELEBRITYTELEVISION02", "tvstage");
            string tvstage2 = ini.IniReadValue("CELEBRITYTELEVISION02", "tvstage2");

            // One-time setup, repeated on every tick until tvloaded becomes "yes". Any other
            // value, including an empty one, skips it.
            if (tvloaded == "no")
            {
                x = Game.Player.Character.Position.X;
                y = Game.Player.Character.Position.Y;
                z = Game.Player.Character.Position.Z;
                // The player is moved next to the screen and the script waits 2500 ms, presumably
                // so the area around the TV can load before the render target is registered and
                // linked.
                Game.Player.Character.Position = new Vector3(375.6496f, -67.5688f, 111.978f);
                GTA.Script.Wait(2500);
                if (!Function.Call<bool>(Hash.IS_NAMED_RENDERTARGET_REGISTERED, "tvscreen"))
                {
                    Function.Call(Hash.REGISTER_NAMED_RENDERTARGET, "tvscreen", false);
                }
                if (!Function.Call<bool>(Hash.IS_NAMED_RENDERTARGET_LINKED, "tvscreen"))
                {
                    // Links the render target to the numeric value given here. The render id is
                    // read only right after a link made here.
                    Function.Call(Hash.LINK_NAMED_RENDERTARGET, 1036195894u);
                    rendertargetid = Function.Call<int>(Hash.GET_NAMED_RENDERTARGET_RENDER_ID, "tvscreen");
                }

                // Channel 0 is drawn once on the target and the target is then released, so the
                // regular start branch sets it up again later.
                Function.Call(Hash.SET_TV_CHANNEL, 0);
                Function.Call(Hash.SET_TEXT_RENDER_ID, rendertargetid);
                Function.Call(Hash.DRAW_TV_CHANNEL, 0.5, 0.5, 1d, 1d, 0d, 255, 255, 255, 255);
                Function.Call(Hash.RELEASE_NAMED_RENDERTARGET, "tvscreen");
                // The teleport point is about 1.3 units from the TV point, so the check passes
                // unless the player moves away during the wait. If it fails, the whole setup runs
                // again next tick.
                if (Game.Player.Character.IsInRangeOf(new Vector3(374.4588f, -68.1052f, 111.9629f), 14f)) { ini.IniWriteValue("CELEBRITYTELEVISION02", "tvloaded", "yes"); }
                // The player goes back to the saved spot, but 1 unit lower on z than where they
                // stood.
                Game.Player.Character.Position = new Vector3(x, y, z - 1f);
            }

            // Within 30 units nothing happens here. Beyond 30 units the TV is shut down and the
            // state is reset.
            if (Game.Player.Character.IsInRangeOf(new Vector3(374.4588f, -68.1052f, 111.9629f), 30f))
            {
            }
            else
            {
                // The reset runs once for each entity found within 15 units of the TV. If none are
                // found, tvstage stays "on" even though the player has left.
                Entity[] entities = World.GetNearbyEntities(new Vector3(374.4588f, -68.1052f, 111.9629f), 15f);
                for (int i = 0; i < entities.Length; i++)
                {
                    // Writing both keys to "off" means a later return needs a fresh Context press
                    // before the start branch runs again.
                    if (tvstage == "on")
                    {
                        ini.IniWriteValue("CELEBRITYTELEVISION02", "tvstage", "off");
                        ini.IniWriteValue("CELEBRITYTELEVISION02", "tvstage2", "off");
                        Function.Call(Hash.RELEASE_NAMED_RENDERTARGET, "tvscreen");
                        Function.Call(Hash.SET_TV_CHANNEL, -1);
                    }
                    // When more than 500 entities are found, every one of them is deleted, one per
                    // pass of the loop.
                    if (entities.Length > 500) { entities[i].Delete(); }
                }
            }

            // Everything below runs once for each "prop_tv_flat_01" prop within 5 units. With no
            // such prop, none of the toggle, start, stop or draw logic runs.
            Prop[] nearbyTV = World.GetNearbyProps(new Vector3(374.3268f, -68.4114f, 112.503f), 5f, "prop_tv_flat_01");
            for (int j = 0; j < nearbyTV.Length; j++)
            {

                if (nearbyTV.Length == 0)
                {
                }
                else
                {
                    // The toggle works only on foot within 1 unit of the TV point, and on the
                    // press tick only. The new value takes effect next tick.
                    if (GTA.Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(374.4588f, -68.1052f, 111.9629f), 1f) && Game.IsControlJustPressed(2, GTA.Control.Context))
                    {
                        // Any value other than "off", including an empty one, writes "off". So a
                        // missing key becomes "off" on the first press and "on" on the second.
                        if (tvstage == "off")
                        {
                            ini.IniWriteValue("CELEBRITYTELEVISION02", "tvstage", "on");
                        }
                        else
                        {
                            ini.IniWriteValue("CELEBRITYTELEVISION02", "tvstage", "off");
                        }
                    }

                    // Start branch, for a requested-on state that has not yet been applied.
                    // Example: a press on tick N writes tvstage=on; tick N+1 runs this branch;
                    // tick N+2 sees both keys "on" and draws.
                    if (Game.Player.Character.IsInRangeOf(new Vector3(374.4588f, -68.1052f, 111.9629f), 14f)&& (tvstage == "on") && (tvstage2 == "off"))
                    {
                        Function.Call(Hash.SET_TV_CHANNEL, 0);
                        // Wait pauses only this script, and the branches after it still use the
                        // tvstage2 value read at the start of the tick, so drawing never starts on
                        // the same tick as setup.
                        GTA.Script.Wait(500);
                        if (!Function.Call<bool>(Hash.IS_NAMED_RENDERTARGET_REGISTERED, "tvscreen"))
                        {
                            Function.Call(Hash.REGISTER_NAMED_RENDERTARGET, "tvscreen", false);
                        }

                        if (!Function.Call<bool>(Hash.IS_NAMED_RENDERTARGET_LINKED, "tvscreen"))
                        {
                            Function.Call(Hash.LINK_NAMED_RENDERTARGET, 1036195894u);
                            rendertargetid = Function.Call<int>(Hash.GET_NAMED_RENDERTARGET_RENDER_ID, "tvscreen");
                        }
                        // Audio is attached to the prop found in this pass. With several matching
                        // props, each one passes through this branch on the same tick, because the
                        // locals do not change.
                        Function.Call(Hash.ATTACH_TV_AUDIO_TO_ENTITY, nearbyTV[j]);
                        // Records that the TV is running, so this start branch does not run again
                        // until a stop.
                        ini.IniWriteValue("CELEBRITYTELEVISION02", "tvstage2", "on");
                    }

                    // Stop branch, only within 14 units. Between 14 and 30 units a requested stop
                    // stays pending until the player comes closer or goes past 30 units.
                    if (Game.Player.Character.IsInRangeOf(new Vector3(374.4588f, -68.1052f, 111.9629f), 14f) && (tvstage == "off") && (tvstage2 == "on"))
                    {
                        GTA.Script.Wait(500);
                        Function.Call(Hash.RELEASE_NAMED_RENDERTARGET, "tvscreen");
                        Function.Call(Hash.SET_TV_CHANNEL, -1);
                        ini.IniWriteValue("CELEBRITYTELEVISION02", "tvstage2", "off");
                    }

                    // The "turn on" prompt also needs tvstage to be exactly "off", so with a
                    // missing key no prompt appears.
                    if (tvstage == "off" && Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(374.4588f, -68.1052f, 111.9629f), 1f))
                    {
                        DisplayHelpTextThisFrame("Press ~INPUT_CONTEXT~ to turn on the TV.");

                    }
                    // Drawing must happen on every tick while on. The render id is fetched again
                    // each time, so a stale field value is corrected here.
                    if (Game.Player.Character.IsInRangeOf(new Vector3(374.4588f, -68.1052f, 111.9629f), 14f) && (tvstage == "on") && (tvstage2 == "on"))
                    {
                        rendertargetid = Function.Call<int>(Hash.GET_NAMED_RENDERTARGET_RENDER_ID, "tvscreen");
                        Function.Call(Hash.SET_TEXT_RENDER_ID, rendertargetid);
                        // Draws the channel centred on the target at full scale, with no rotation
                        // and in opaque white.
                        Function.Call(Hash.DRAW_TV_CHANNEL, 0.5, 0.5, 1d, 1d, 0d, 255, 255, 255, 255);
                        Function.Call(Hash.ENABLE_MOVIE_SUBTITLES, false);
                    }
                    // The "turn off" prompt and channel switching both need the TV to be fully
                    // running and the player on foot within 1 unit.
                    if (tvstage == "on" && tvstage2 == "on" && Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(374.4588f, -68.1052f, 111.9629f), 1f))
                    {
                        DisplayHelpTextThisFrame("Press ~INPUT_CONTEXT~ to turn off the TV.~n~Press ~INPUT_VEH_RADIO_WHEEL~ to change the channel.");

                        if (Game.IsControlJustPressed(2, GTA.Control.VehicleRadioWheel))
                        {
                            // Switches between channels 0 and 1. Any channel other than 0, such as
                            // -1 after a stop, goes to 0.
                            if (Function.Call<int>(Hash.GET_TV_CHANNEL) == 0)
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
namespace RADIO
{
    /// <summary>
    /// Controls a jukebox radio, with radiostate stored in the CLUBHOUSE01RADIO section.
    /// </summary>
    public class Radio01 : Script
    {
        /// <summary>
        /// Radio state file. Its value is read again at the start of every tick.
        /// </summary>
        IniRadio ini = new IniRadio(@"scripts\TVRADIONEW\Clubhouse01Radio.ini");
        public Radio01()
        {
            Tick += OnTick;
        }
        /// <summary>
        /// Same help-prompt routine as the TV, but with 50 instead of -1 as the last argument.
        /// </summary>
        private void DisplayHelpTextThisFrame(string text)
        {
            Function.Call(Hash._0x8509B634FBE7DA11, "STRING");
            Function.Call(Hash._0x6C188BE134E074AA, text);
            Function.Call(Hash._0x238FFE5C7B0498A6, 0, 0, 1, 50);
        }

        /// <summary>
        /// The interaction steps run once for each matching jukebox prop within 5 units. The
        /// distance shutdown after the loop runs even when no prop is found.
        /// </summary>
        private void OnTick(object sender, EventArgs e)
        {
            // If the key is missing this is an empty string, which matches neither "on" nor "off".
            // In that case no prompt shows, and the first press writes "off".
            string radiostate = ini.IniReadValue("CLUBHOUSE01RADIO", "radiostate");

            Prop[] nearbyRadio = World.GetNearbyProps(new Vector3(1122.5051f, -3152.994f, -37.9811f), 5f, "bkr_prop_clubhouse_jukebox_01a");
            for (int j = 0; j < nearbyRadio.Length; j++)
            {

                if (nearbyRadio.Length == 0)
                {
                }
                else
                {
                    // Turning the radio on enables mobile radio during play and tunes the station.
                    // Turning it off reverses both and gives the radio controls back to the
                    // player.
                    if (GTA.Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(1122.5300f, -3152.235f, -37.0630f), 1f) && Game.IsControlJustPressed(2, GTA.Control.Context))
                    {
                        if (radiostate == "off")
                        {
                            ini.IniWriteValue("CLUBHOUSE01RADIO", "radiostate", "on");
                            Function.Call(Hash.SET_MOBILE_RADIO_ENABLED_DURING_GAMEPLAY, true);
                            Function.Call(Hash.SET_RADIO_TO_STATION_NAME, "RADIO_01_CLASS_ROCK");
                        }
                        else
                        {
                            ini.IniWriteValue("CLUBHOUSE01RADIO", "radiostate", "off");
                            Function.Call(Hash.SET_MOBILE_RADIO_ENABLED_DURING_GAMEPLAY, false);
                            Function.Call(Hash.SET_RADIO_TO_STATION_NAME, "OFF");
                            // Control is given back on the off path, because the branch below may
                            // have disabled it while the radio was on.
                            Function.Call(Hash.SET_USER_RADIO_CONTROL_ENABLED, 1);
                        }
                    }

                    // Prompts appear only on foot within 1 unit of the interaction point, and they
                    // use the state read at the start of the tick.
                    if (Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(1122.5300f, -3152.235f, -37.0630f), 1f) && (radiostate == "off"))
                    {
                        DisplayHelpTextThisFrame("Press ~INPUT_CONTEXT~ to turn on the radio.");
                    }
                    if (Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(1122.5300f, -3152.235f, -37.0630f), 1f) && (radiostate == "on"))
                    {
                        DisplayHelpTextThisFrame("Press ~INPUT_CONTEXT~ to turn off the radio.~n~Press ~INPUT_VEH_RADIO_WHEEL~ to change the channel.");
                    }

                    // The interaction point is about 5 units from the room centre, so within 1
                    // unit of it the player is also within 14 units of the centre, and the radio
                    // wheel is enabled there.
                    if (Game.Player.Character.IsInRangeOf(new Vector3(1123.8163f, -3147.470f, -37.0639f), 14f) && GTA.Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(1122.5300f, -3152.235f, -37.0630f), 1f) && (radiostate == "on"))
                    {
                        Function.Call(Hash.SET_USER_RADIO_CONTROL_ENABLED, 1);
                    }
                    // Example: a player 4 units from the centre and 3 units from the interaction
                    // point falls here, and the radio wheel is disabled while the radio plays.
                    if (Game.Player.Character.IsInRangeOf(new Vector3(1123.8163f, -3147.470f, -37.0639f), 14f) && GTA.Game.Player.Character.IsOnFoot && !Game.Player.Character.IsInRangeOf(new Vector3(1122.5300f, -3152.235f, -37.0630f), 1f) && (radiostate == "on"))
                    {
                        Function.Call(Hash.SET_USER_RADIO_CONTROL_ENABLED, 0);
                    }
                }
            }
            // Beyond 30 units from the room centre, an "on" radio is switched off the same way as
            // a manual turn-off.
            if (Game.Player.Character.IsInRangeOf(new Vector3(1123.8163f, -3147.470f, -37.0639f), 30f))
            {
            }
            else
            {
                if (radiostate == "on")
                {
                    ini.IniWriteValue("CLUBHOUSE01RADIO", "radiostate", "off");
                    Function.Call(Hash.SET_MOBILE_RADIO_ENABLED_DURING_GAMEPLAY, false);
                    Function.Call(Hash.SET_RADIO_TO_STATION_NAME, "OFF");
                    Function.Call(Hash.SET_USER_RADIO_CONTROL_ENABLED, 1);
                }
            }
        }
    }
    /// <summary>
    /// Reads and writes string values in an INI file through the Win32 profile-string functions.
    /// </summary>
    public class IniRadio
    {
        /// <summary>
        /// Path to the INI file, passed as given. A relative path is resolved against the process's
        /// current directory.
        /// </summary>
        public string path;

        /// <summary>
        /// Win32 routines that write and read a single key in a section of an INI file.
        /// </summary>
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// Only stores the path. The file is not opened or checked until a read or write.
        /// </summary>
        public IniRadio(string INIPath)
        {
            path = INIPath;
        }
        /// <summary>
        /// Writes or replaces the key under Section. If the section or file does not exist, Windows
        /// creates it. The result is ignored.
        /// </summary>
        public void IniWriteValue(string Section, string Key, string Value)
        {
            WritePrivateProfileString(Section, Key, Value, this.path);
        }
        /// <summary>
        /// Returns the value of Key, or "" when the key, section or file is missing.
        /// </summary>
        public string IniReadValue(string Section, string Key)
        {
            // The buffer holds 255 characters, so longer values come back cut short.
            StringBuilder stringBuilder = new StringBuilder(255);
            GetPrivateProfileString(Section, Key, "", stringBuilder, 255, this.path);
            return stringBuilder.ToString();
        }
    }
}
namespace RADIO
{
    /// <summary>
    /// Same logic as Radio01 for a second jukebox, with its state in the CLUBHOUSE02RADIO section
    /// of its own file.
    /// </summary>
    public class Radio02 : Script
    {
        /// <summary>
        /// A separate file, so this radio's state is independent of the others.
        /// </summary>
        IniRadio ini = new IniRadio(@"scripts\TVRADIONEW\Clubhouse02Radio.ini");
        public Radio02()
        {
            Tick += OnTick;
        }
        private void DisplayHelpTextThisFrame(string text)
        {
            Function.Call(Hash._0x8509B634FBE7DA11, "STRING");
            Function.Call(Hash._0x6C188BE134E074AA, text);
            Function.Call(Hash._0x238FFE5C7B0498A6, 0, 0, 1, 50);
        }

        private void OnTick(object sender, EventArgs e)
        {
            string radiostate = ini.IniReadValue("CLUBHOUSE02RADIO", "radiostate");
            Prop[] nearbyRadio = World.GetNearbyProps(new Vector3(1001.0933f, -3171.050f, -35.0071f), 5f, "bkr_prop_clubhouse_jukebox_01a");
            for (int j = 0; j < nearbyRadio.Length; j++)
            {

                if (nearbyRadio.Length == 0)
                {
                }
                else
                {
                    if (GTA.Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(1001.0310f, -3170.304f, -34.0770f), 1f) && Game.IsControlJustPressed(2, GTA.Control.Context))
                    {
                        if (radiostate == "off")
                        {
                            ini.IniWriteValue("CLUBHOUSE02RADIO", "radiostate", "on");
                            Function.Call(Hash.SET_MOBILE_RADIO_ENABLED_DURING_GAMEPLAY, true);
                            Function.Call(Hash.SET_RADIO_TO_STATION_NAME, "RADIO_01_CLASS_ROCK");
                        }
                        else
                        {
                            ini.IniWriteValue("CLUBHOUSE02RADIO", "radiostate", "off");
                            Function.Call(Hash.SET_MOBILE_RADIO_ENABLED_DURING_GAMEPLAY, false);
                            Function.Call(Hash.SET_RADIO_TO_STATION_NAME, "OFF");
                            Function.Call(Hash.SET_USER_RADIO_CONTROL_ENABLED, 1);
                        }
                    }

                    if (GTA.Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(1001.0310f, -3170.304f, -34.0770f), 1f) && (radiostate == "off"))
                    {
                        DisplayHelpTextThisFrame("Press ~INPUT_CONTEXT~ to turn on the radio.");
                    }
                    if (GTA.Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(1001.0310f, -3170.304f, -34.0770f), 1f) && (radiostate == "on"))
                    {
                        DisplayHelpTextThisFrame("Press ~INPUT_CONTEXT~ to turn off the radio.~n~Press ~INPUT_VEH_RADIO_WHEEL~ to change the channel.");
                    }

                    // Same radio-wheel rule as Radio01, here measured from its own room centre and
                    // interaction point.
                    if (Game.Player.Character.IsInRangeOf(new Vector3(1010.0090f, -3164.361f, -34.0770f), 14f) && GTA.Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(1001.0310f, -3170.304f, -34.0770f), 1f) && (radiostate == "on"))
                    {
                        Function.Call(Hash.SET_USER_RADIO_CONTROL_ENABLED, 1);
                    }
                    if (Game.Player.Character.IsInRangeOf(new Vector3(1010.0090f, -3164.361f, -34.0770f), 14f) && GTA.Game.Player.Character.IsOnFoot && !Game.Player.Character.IsInRangeOf(new Vector3(1001.0310f, -3170.304f, -34.0770f), 1f) && (radiostate == "on"))
                    {
                        Function.Call(Hash.SET_USER_RADIO_CONTROL_ENABLED, 0);
                    }

                }
            }
            // A player more than 30 units from this room centre switches this radio off if it is
            // "on".
            if (Game.Player.Character.IsInRangeOf(new Vector3(1010.0090f, -3164.361f, -34.0770f), 30f))
            {
            }
            else
            {
                if (radiostate == "on")
                {
                    ini.IniWriteValue("CLUBHOUSE02RADIO", "radiostate", "off");
                    Function.Call(Hash.SET_MOBILE_RADIO_ENABLED_DURING_GAMEPLAY, false);
                    Function.Call(Hash.SET_RADIO_TO_STATION_NAME, "OFF");
                    Function.Call(Hash.SET_USER_RADIO_CONTROL_ENABLED, 1);
                }
            }
        }
    }
}
namespace RADIO
{
    /// <summary>
    /// Same logic as the jukebox radios for a "v_res_fh_speakerdock" prop, with its state in the
    /// FACILITY section.
    /// </summary>
    public class Radio03 : Script
    {
        /// <summary>
        /// The file for this radio.
        /// </summary>
        IniRadio ini = new IniRadio(@"scripts\TVRADIONEW\FacilityRadio.ini");
        public Radio03()
        {
            Tick += OnTick;
        }

        private void DisplayHelpTextThisFrame(string text)
        {
            Function.Call(Hash._0x8509B634FBE7DA11, "STRING");
            Function.Call(Hash._0x6C188BE134E074AA, text);
            Function.Call(Hash._0x238FFE5C7B0498A6, 0, 0, 1, 50);
        }

        private void OnTick(object sender, EventArgs e)
        {
            string radiostate = ini.IniReadValue("FACILITY", "radiostate");
            // Here the prop search is centred on the interaction point itself, while the 14- and
            // 30-unit checks use a point about 3.5 units away.
            Prop[] nearbyRadio = World.GetNearbyProps(new Vector3(360.78f, 4840.85f, -58.99f), 5f, "v_res_fh_speakerdock");
            for (int j = 0; j < nearbyRadio.Length; j++)
            {

                if (nearbyRadio.Length == 0)
                {
                }
                else
                {
                    if (GTA.Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(360.78f, 4840.85f, -58.99f), 1f) && Game.IsControlJustPressed(2, GTA.Control.Context))
                    {
                        if (radiostate == "off")
                        {
                            ini.IniWriteValue("FACILITY", "radiostate", "on");
                            Function.Call(Hash.SET_MOBILE_RADIO_ENABLED_DURING_GAMEPLAY, true);
                            Function.Call(Hash.SET_RADIO_TO_STATION_NAME, "RADIO_01_CLASS_ROCK");
                        }
                        else
                        {
                            ini.IniWriteValue("FACILITY", "radiostate", "off");
                            Function.Call(Hash.SET_MOBILE_RADIO_ENABLED_DURING_GAMEPLAY, false);
                            Function.Call(Hash.SET_RADIO_TO_STATION_NAME, "OFF");
                            Function.Call(Hash.SET_USER_RADIO_CONTROL_ENABLED, 1);
                        }
                    }

                    if (GTA.Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(360.78f, 4840.85f, -58.99f), 1f) && (radiostate == "off"))
                    {
                        DisplayHelpTextThisFrame("Press ~INPUT_CONTEXT~ to turn on the radio.");
                    }
                    if (GTA.Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(360.78f, 4840.85f, -58.99f), 1f) && (radiostate == "on"))
                    {
                        DisplayHelpTextThisFrame("Press ~INPUT_CONTEXT~ to turn off the radio.~n~Press ~INPUT_VEH_RADIO_WHEEL~ to change the channel.");
                    }

                    // Radio-wheel rule as in Radio01, measured from this radio's own centre and
                    // interaction point.
                    if (Game.Player.Character.IsInRangeOf(new Vector3(364.1300f, 4839.77f, -58.99f), 14f) && GTA.Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(360.78f, 4840.85f, -58.99f), 1f) && (radiostate == "on"))
                    {
                        Function.Call(Hash.SET_USER_RADIO_CONTROL_ENABLED, 1);
                    }
                    if (Game.Player.Character.IsInRangeOf(new Vector3(364.1300f, 4839.77f, -58.99f), 14f) && GTA.Game.Player.Character.IsOnFoot && !Game.Player.Character.IsInRangeOf(new Vector3(360.78f, 4840.85f, -58.99f), 1f) && (radiostate == "on"))
                    {
                        Function.Call(Hash.SET_USER_RADIO_CONTROL_ENABLED, 0);
                    }

                }
            }
            if (Game.Player.Character.IsInRangeOf(new Vector3(364.1300f, 4839.77f, -58.99f), 30f))
            {
            }
            else
            {
                if (radiostate == "on")
                {
                    ini.IniWriteValue("FACILITY", "radiostate", "off");
                    Function.Call(Hash.SET_MOBILE_RADIO_ENABLED_DURING_GAMEPLAY, false);
                    Function.Call(Hash.SET_RADIO_TO_STATION_NAME, "OFF");
                    Function.Call(Hash.SET_USER_RADIO_CONTROL_ENABLED, 1);
                }
            }
        }
    }
}
