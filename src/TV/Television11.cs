/*
 * Drives a television screen tick by tick from three string flags in the MBWTV section of an INI
 * file. The first run saves the player's position and moves them to the screen, then registers,
 * links and draws the tvscreen target once. It then moves them back 1.0 lower. Afterwards, Context
 * near the screen flips the wanted state in tvstage. The start and stop branches change tvstage2
 * so that drawing, audio and the channel follow. Moving more than 30 units away turns everything
 * off.
 */
using System;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using Native = GTA.Native;
using TV;

namespace TV
{
	public class Television11 : Script
	{
		public Television11()
		{
			this.Tick += new EventHandler(this.OnTick);
		}
		/// <summary>
		/// This field is updated when the target is linked here and again before each on-screen
		/// draw.
		/// </summary>
		private int rendertargetid;
		
		private float x;
		
		private float y;
		
		private float z;
		
		private IniTV ini = new IniTV("scripts\\TVRADIONEW\\MBWModGarageTelevision.ini");
		
		/// <summary>
		/// Help text must be reissued every tick to stay visible, because each call covers only the
		/// current frame.
		/// </summary>
		private void DisplayHelpTextThisFrame(string text)
		{
		    Native.Function.Call(Native.Hash._SET_TEXT_COMPONENT_FORMAT, "STRING");
		    Native.Function.Call(Native.Hash._ADD_TEXT_COMPONENT_STRING, text);
		    Native.Function.Call(Native.Hash._DISPLAY_HELP_TEXT_FROM_STRING_LABEL, 0, 0, 1, -1);
		}

		private void OnTick(object sender, EventArgs e)
		{
		    String tvloaded = this.ini.IniReadValue("MBWTV", "tvloaded");
		    String tvstage = this.ini.IniReadValue("MBWTV", "tvstage");
		    // The branches below test these start-of-tick copies, so a flag written in this tick
		    // is seen on the next one. For example, turning off writes tvstage "off", and the
		    // teardown branch runs a tick later.
		    String tvstage2 = this.ini.IniReadValue("MBWTV", "tvstage2");
		    if (tvloaded == "no")
		    {
		        this.x = Game.Player.Character.Position.X;
		        this.y = Game.Player.Character.Position.Y;
		        this.z = Game.Player.Character.Position.Z;
		        // The teleport point here is the same point used by the range checks below, so the
		        // 14-unit check after the wait passes unless the player is moved during it.
		        Game.Player.Character.Position = new Vector3(-1400.407f, -472.853f, 78.795f);
		        Wait(2500);
		        if (!Native.Function.Call<bool>(Native.Hash.IS_NAMED_RENDERTARGET_REGISTERED, "tvscreen"))
		        {
		            Native.Function.Call(Native.Hash.REGISTER_NAMED_RENDERTARGET, "tvscreen", false);
		        }
		        if (!Native.Function.Call<bool>(Native.Hash.IS_NAMED_RENDERTARGET_LINKED, "tvscreen"))
		        {
		            Native.Function.Call(Native.Hash.LINK_NAMED_RENDERTARGET, 1036195894u);
		            this.rendertargetid = Native.Function.Call<int>(Native.Hash.GET_NAMED_RENDERTARGET_RENDER_ID, "tvscreen");
		        }
		        Native.Function.Call(Native.Hash.SET_TV_CHANNEL, 0);
		        Native.Function.Call(Native.Hash.SET_TEXT_RENDER_ID, this.rendertargetid);
		        Native.Function.Call(Native.Hash.DRAW_TV_CHANNEL, 0.5, 0.5, 1.0, 1.0, 0.0, 255, 255, 255, 255);
		        // Releasing right after the single draw leaves the target set up; regular drawing
		        // happens later through the branch where both flags are "on".
		        Native.Function.Call(Native.Hash.RELEASE_NAMED_RENDERTARGET, "tvscreen");
		        if (Game.Player.Character.IsInRangeOf(new Vector3(-1400.407f, -472.853f, 78.795f), 14.0f))
		        {
		            this.ini.IniWriteValue("MBWTV", "tvloaded", "yes");
		        }
		        // The player is restored from the saved fields, 1.0 lower in z than the saved
		        // height.
		        Game.Player.Character.Position = new Vector3(this.x, this.y, this.z - 1.0f);
		    }
		    // Outside 30 units the TV is turned off. The turn-off runs only when the 15-unit
		    // entity search returns at least one entity, once per entity found.
		    if (!Game.Player.Character.IsInRangeOf(new Vector3(-1400.407f, -472.853f, 78.795f), 30.0f))
		    {
		        Entity[] ent = World.GetNearbyEntities(new Vector3(-1400.407f, -472.853f, 78.795f), 15.0f);
		        for (int i = 0; i < ent.Length; i++)
		        {
		            if (tvstage == "on") // turn off as nobody is in range
		            {
		                this.ini.IniWriteValue("MBWTV", "tvstage", "off");
		                this.ini.IniWriteValue("MBWTV", "tvstage2", "off");
		                Native.Function.Call(Native.Hash.RELEASE_NAMED_RENDERTARGET, "tvscreen");
		                Native.Function.Call(Native.Hash.SET_TV_CHANNEL, -1);
		            }
		            if (ent.Length > 500)
		            {
		                ent[i].Delete();
		            }
		        }
		    }
		    // Props are searched from a point slightly off the interaction point. All later logic
		    // runs once per prop found, and not at all when there are none.
		    Prop[] prop = World.GetNearbyProps(new Vector3(-1400.38f, -472.4497f, 78.8455f), 5.0f, "prop_tv_flat_01");
		    for (int p = 0; p < prop.Length; p++)
		    {
		        if (Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(-1400.407f, -472.853f, 78.795f), 1.0f))
		        {
		            if (Game.IsControlJustPressed(2, GTA.Control.Context))
		            {
		                // Only "off" becomes "on"; any other string turns into "off".
		                if (tvstage == "off")
		                {
		                    this.ini.IniWriteValue("MBWTV", "tvstage", "on");
		                }
		                else
		                {
		                    this.ini.IniWriteValue("MBWTV", "tvstage", "off");
		                }
		            }
		            
		        }
		        // This branch sets channel 0, registers and links the target if needed, and
		        // attaches audio to the prop. It then marks tvstage2 "on" so that the setup is
		        // done only once.
		        if (Game.Player.Character.IsInRangeOf(new Vector3(-1400.407f, -472.853f, 78.795f), 14.0f) && tvstage == "on" && tvstage2 == "off")
		        {
		            Native.Function.Call(Native.Hash.SET_TV_CHANNEL, 0);
		            Script.Wait(500);
		            if (!Native.Function.Call<bool>(Native.Hash.IS_NAMED_RENDERTARGET_REGISTERED, "tvscreen"))
		            {
		                Native.Function.Call(Native.Hash.REGISTER_NAMED_RENDERTARGET, "tvscreen", false);
		            }
		            if (!Native.Function.Call<bool>(Native.Hash.IS_NAMED_RENDERTARGET_LINKED, "tvscreen"))
		            {
		                Native.Function.Call(Native.Hash.LINK_NAMED_RENDERTARGET, 1036195894u);
		                this.rendertargetid = Native.Function.Call<int>(Native.Hash.GET_NAMED_RENDERTARGET_RENDER_ID, "tvscreen");
		            }
		            Native.Function.Call(Native.Hash.ATTACH_TV_AUDIO_TO_ENTITY, prop[p]);
		            this.ini.IniWriteValue("MBWTV", "tvstage2", "on");
		        }
		        // This branch reverses the start branch and clears tvstage2, which ends drawing
		        // from the next tick on.
		        if (Game.Player.Character.IsInRangeOf(new Vector3(-1400.407f, -472.853f, 78.795f), 14.0f) && tvstage == "off" && tvstage2 == "on")
		        {
		            Script.Wait(500);
		            Native.Function.Call(Native.Hash.RELEASE_NAMED_RENDERTARGET, "tvscreen");
		            Native.Function.Call(Native.Hash.SET_TV_CHANNEL, -1);
		            this.ini.IniWriteValue("MBWTV", "tvstage2", "off");
		        }
		        if (tvstage == "off")
		        {
		            if (Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(-1400.407f, -472.853f, 78.795f), 1.0f))
		            {
		                this.DisplayHelpTextThisFrame("Press ~INPUT_CONTEXT~ to turn on the TV.");
		            }
		        }
		        // While the TV is on, each tick re-fetches the render id and draws the channel
		        // full size across it.
		        if (Game.Player.Character.IsInRangeOf(new Vector3(-1400.407f, -472.853f, 78.795f), 14.0f) && tvstage == "on" && tvstage2 == "on")
		        {
		            this.rendertargetid = Native.Function.Call<int>(Native.Hash.GET_NAMED_RENDERTARGET_RENDER_ID, "tvscreen");
		            Native.Function.Call(Native.Hash.SET_TEXT_RENDER_ID, this.rendertargetid);
		            Native.Function.Call(Native.Hash.DRAW_TV_CHANNEL, 0.5, 0.5, 1.0, 1.0, 0.0, 255, 255, 255, 255);
		            Native.Function.Call(Native.Hash.ENABLE_MOVIE_SUBTITLES, false);
		        }
		        if (tvstage == "on" && tvstage2 == "on" && Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(-1400.407f, -472.853f, 78.795f), 1.0f))
		        {
		            this.DisplayHelpTextThisFrame("Press ~INPUT_CONTEXT~ to turn off the TV.~n~Press ~INPUT_VEH_RADIO_WHEEL~ to change the channel.");
		            if (Game.IsControlJustPressed(2, GTA.Control.VehicleRadioWheel))
		            {
		                // Channel 0 changes to 1, and any other channel goes back to 0.
		                if (Native.Function.Call<int>(Native.Hash.GET_TV_CHANNEL) == 0)
		                {
		                    Native.Function.Call(Native.Hash.SET_TV_CHANNEL, 1);
		                }
		                else
		                {
		                    Native.Function.Call(Native.Hash.SET_TV_CHANNEL, 0);
		                }
		            }
		        }
		    }
		}
	}
}
