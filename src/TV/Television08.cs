/*
 * Controls the TV prop in the MBT office through a per-tick state machine kept in the
 * MBTOFFICETVRADIO section of its INI file, which is read at the start of each tick. When tvloaded
 * is "no", the code moves the player near the screen, sets up the ex_tvscreen render target and
 * moves the player back. tvstage is toggled by the context control. tvstage2 lags behind tvstage
 * and records whether the screen and audio have been started, so each transition runs once.
 */
using System;
using GTA;
using GTA.Native;
using GTA.Math;

namespace TV
{

	public class Television08 : Script
	{

		/// <summary>
		/// Render id of ex_tvscreen, reused by the setup, start-up and per-tick draw paths.
		/// </summary>
		int rendertargetid;
		/// <summary>
		/// Saved player position, held in fields across the setup Wait.
		/// </summary>
		float x;
		float y;
		float z;

		IniTV ini = new IniTV(@"scripts\TVRADIONEW\MBTOfficeTVRadio.ini");

		public Television08()
		{
			base.Tick += new EventHandler(OnTick);
		}

		void DisplayHelpTextThisFrame(string text)
		{
			Function.Call(Hash._SET_TEXT_COMPONENT_FORMAT, "STRING");
			Function.Call(Hash._ADD_TEXT_COMPONENT_SCALEFORM, text);
			Function.Call(Hash._DISPLAY_HELP_TEXT_FROM_STRING_LABEL, 0, 0, 1, -1);
		}

		private void OnTick(object sender, EventArgs e)
		{
			string tvloaded = ini.IniReadValue("MBTOFFICETVRADIO", "tvloaded");
			string tvstage = ini.IniReadValue("MBTOFFICETVRADIO", "tvstage");
			string tvstage2 = ini.IniReadValue("MBTOFFICETVRADIO", "tvstage2");

			// Setup runs only for the exact value "no".
			if (tvloaded == "no")
			{
				x = Game.Player.Character.Position.X;
				y = Game.Player.Character.Position.Y;
				z = Game.Player.Character.Position.Z;
				// The teleport point is about 9.0 units from the range anchor (dx 3.19, dy 8.46),
				// inside the 14-unit radius that lets tvloaded become "yes".
				Game.Player.Character.Position = new Vector3(-73.100f, -816.800f, 243.388f);
				Script.Wait(2500);
				if (!Function.Call<bool>(Hash.IS_NAMED_RENDERTARGET_REGISTERED, "ex_tvscreen"))
				{
					Function.Call(Hash.REGISTER_NAMED_RENDERTARGET, "ex_tvscreen", false);
				}
				if (!Function.Call<bool>(Hash.IS_NAMED_RENDERTARGET_LINKED, "ex_tvscreen"))
				{
					Function.Call(Hash.LINK_NAMED_RENDERTARGET, 0x244BD87Bu);
					rendertargetid = Function.Call<int>(Hash.GET_NAMED_RENDERTARGET_RENDER_ID, "ex_tvscreen");
				}
				Function.Call(Hash.SET_TV_CHANNEL, 0);
				Function.Call(Hash.SET_TEXT_RENDER_ID, rendertargetid);
				Function.Call(Hash._DRAW_TV_CHANNEL, 0.5, 0.5, 1.0, 1.0, 0.0, 255, 255, 255, 255);
				Function.Call(Hash.RELEASE_NAMED_RENDERTARGET, "ex_tvscreen");
				if (Game.Player.Character.IsInRangeOf(new Vector3(-69.9073f, -808.3442f, 243.3859f), 14f))
				{
					ini.IniWriteValue("MBTOFFICETVRADIO", "tvloaded", "yes");
				}
				// Puts the player back one unit lower than the saved height.
				Game.Player.Character.Position = new Vector3(x, y, z - 1.000f);
			}

			// Outside 30 units, a TV that is on is turned off in the INI, its target released and
			// the channel set to -1. This runs only if an entity exists within 15 units of the
			// anchor, since it sits inside that loop.
			if (!Game.Player.Character.IsInRangeOf(new Vector3(-69.9073f, -808.3442f, 243.3859f), 30f))
			{
				var entities = World.GetNearbyEntities(new Vector3(-69.9073f, -808.3442f, 243.3859f), 15f);
				for (int i = 0; i < entities.Length; i++)
				{
					if (tvstage == "on")
					{
						ini.IniWriteValue("MBTOFFICETVRADIO", "tvstage", "off");
						ini.IniWriteValue("MBTOFFICETVRADIO", "tvstage2", "off");
						Function.Call(Hash.RELEASE_NAMED_RENDERTARGET, "ex_tvscreen");
						Function.Call(Hash.SET_TV_CHANNEL, -1);
					}
					if (entities.Length > 500)
					{
						entities[i].Delete();
					}
				}
			}

			// The interaction logic runs once per ex_prop_ex_tv_flat_01 within 5 units; with none
			// present, nothing below runs.
			var nearbyTV = World.GetNearbyProps(new Vector3(-70.113f, -808.8146f, 243.8008f), 5.0f, "ex_prop_ex_tv_flat_01");
			for (int i = 0; i < nearbyTV.Length; i++)
			{
				if (Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(-69.9073f, -808.3442f, 243.3859f), 1.000f) && Game.IsControlJustPressed(2, GTA.Control.Context))
				{
					// Anything but "off" toggles to "off". The change is seen by the branches
					// below only on the next tick, after the INI is read again.
					if (tvstage == "off")
					{
						ini.IniWriteValue("MBTOFFICETVRADIO", "tvstage", "on");
					}
					else
					{
						ini.IniWriteValue("MBTOFFICETVRADIO", "tvstage", "off");
					}
				}
				// Start-up sets channel 0, waits 500 ms, registers and links the target when
				// needed, attaches audio to the found prop and records tvstage2 "on".
				if (Game.Player.Character.IsInRangeOf(new Vector3(-69.9073f, -808.3442f, 243.3859f), 14f) && tvstage == "on" && tvstage2 == "off")
				{
					Function.Call(Hash.SET_TV_CHANNEL, 0);
					Script.Wait(500);
					if (!Function.Call<bool>(Hash.IS_NAMED_RENDERTARGET_REGISTERED, "ex_tvscreen"))
					{
						Function.Call(Hash.REGISTER_NAMED_RENDERTARGET, "ex_tvscreen", false);
					}
					if (!Function.Call<bool>(Hash.IS_NAMED_RENDERTARGET_LINKED, "ex_tvscreen"))
					{
						Function.Call(Hash.LINK_NAMED_RENDERTARGET, 0x244BD87Bu);
						rendertargetid = Function.Call<int>(Hash.GET_NAMED_RENDERTARGET_RENDER_ID, "ex_tvscreen");
					}
					Function.Call(Hash.ATTACH_TV_AUDIO_TO_ENTITY, nearbyTV[i]);
					ini.IniWriteValue("MBTOFFICETVRADIO", "tvstage2", "on");
				}
				// Shutdown releases the target, sets channel -1 and records tvstage2 "off", so it
				// runs once.
				if (Game.Player.Character.IsInRangeOf(new Vector3(-69.9073f, -808.3442f, 243.3859f), 14f) && tvstage == "off" && tvstage2 == "on")
				{
					Script.Wait(500);
					Function.Call(Hash.RELEASE_NAMED_RENDERTARGET, "ex_tvscreen");
					Function.Call(Hash.SET_TV_CHANNEL, -1);
					ini.IniWriteValue("MBTOFFICETVRADIO", "tvstage2", "off");
				}

				if (tvstage == "off" && Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(-69.9073f, -808.3442f, 243.3859f), 1.000f))
				{
					DisplayHelpTextThisFrame("Press ~INPUT_CONTEXT~ to turn on the TV.");
				}
				if (Game.Player.Character.IsInRangeOf(new Vector3(-69.9073f, -808.3442f, 243.3859f), 14f) && tvstage == "on" && tvstage2 == "on")
				{
					// The screen is drawn again every tick while both stages are on and the player
					// is within 14 units.
					rendertargetid = Function.Call<int>(Hash.GET_NAMED_RENDERTARGET_RENDER_ID, "ex_tvscreen");
					Function.Call(Hash.SET_TEXT_RENDER_ID, rendertargetid);
					Function.Call(Hash._DRAW_TV_CHANNEL, 0.5, 0.5, 1.0, 1.0, 0.0, 255, 255, 255, 255);
					Function.Call(Hash._ENABLE_MOVIE_SUBTITLES, false);
				}
				if (tvstage == "on" && tvstage2 == "on" && Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(-69.9073f, -808.3442f, 243.3859f), 1.000f))
				{
					DisplayHelpTextThisFrame("Press ~INPUT_CONTEXT~ to turn off the TV.~n~Press ~INPUT_VEH_RADIO_WHEEL~ to change the channel.");
					if (Game.IsControlJustPressed(2, GTA.Control.VehicleRadioWheel))
					{
						// A 0 becomes 1, and every other channel value becomes 0.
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
