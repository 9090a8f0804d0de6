/*
 * Drives the TV prop in the mod garage through a per-tick state machine stored in the
 * MODGARAGETELEVISION section of its INI file, which is read again every tick. When tvloaded is
 * "no", the code teleports the player near the screen, prepares the "tvscreen" render target and
 * restores the player. tvstage holds the requested power state and flips on the context control.
 * tvstage2 marks whether start-up has run, so start-up and shutdown each fire once.
 */
using System;
using GTA;
using GTA.Native;
using GTA.Math;

namespace TV
{

	public class Television07 : Script
	{

		/// <summary>
		/// Render id of "tvscreen". It is shared between setup, start-up and the per-tick draw.
		/// </summary>
		int rendertargetid;
		/// <summary>
		/// Saved player position, kept across the 2500 ms Wait so the player can be put back.
		/// </summary>
		float x;
		float y;
		float z;

		IniTV ini = new IniTV(@"scripts\TVRADIONEW\LombankModGarageTelevision.ini");

		public Television07()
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
			string tvloaded = ini.IniReadValue("MODGARAGETELEVISION", "tvloaded");
			string tvstage = ini.IniReadValue("MODGARAGETELEVISION", "tvstage");
			string tvstage2 = ini.IniReadValue("MODGARAGETELEVISION", "tvstage2");

			// Any value other than "no" skips setup entirely.
			if (tvloaded == "no")
			{
				x = Game.Player.Character.Position.X;
				y = Game.Player.Character.Position.Y;
				z = Game.Player.Character.Position.Z;
				// The teleport point lies about 3.4 units from the range anchor (dx 1.866, dy
				// 2.796), well inside the 14-unit check that sets tvloaded to "yes".
				Game.Player.Character.Position = new Vector3(-1572.335f, -583.805f, 105.795f);
				Script.Wait(2500);
				if (!Function.Call<bool>(Hash.IS_NAMED_RENDERTARGET_REGISTERED, "tvscreen"))
				{
					Function.Call(Hash.REGISTER_NAMED_RENDERTARGET, "tvscreen", false);
				}
				if (!Function.Call<bool>(Hash.IS_NAMED_RENDERTARGET_LINKED, "tvscreen"))
				{
					Function.Call(Hash.LINK_NAMED_RENDERTARGET, 0x3DC31836u);
					rendertargetid = Function.Call<int>(Hash.GET_NAMED_RENDERTARGET_RENDER_ID, "tvscreen");
				}
				Function.Call(Hash.SET_TV_CHANNEL, 0);
				Function.Call(Hash.SET_TEXT_RENDER_ID, rendertargetid);
				Function.Call(Hash._DRAW_TV_CHANNEL, 0.5, 0.5, 1.0, 1.0, 0.0, 255, 255, 255, 255);
				Function.Call(Hash.RELEASE_NAMED_RENDERTARGET, "tvscreen");
				if (Game.Player.Character.IsInRangeOf(new Vector3(-1574.201f, -586.601f, 105.795f), 14f))
				{
					ini.IniWriteValue("MODGARAGETELEVISION", "tvloaded", "yes");
				}
				// Restores the player one unit below the saved height.
				Game.Player.Character.Position = new Vector3(x, y, z - 1.000f);
			}

			// Past 30 units, a switched-on TV is forced off and its target released. This happens
			// only when at least one entity is found within 15 units, because the reset lives in
			// that loop.
			if (!Game.Player.Character.IsInRangeOf(new Vector3(-1574.201f, -586.601f, 105.795f), 30f))
			{
				var entities = World.GetNearbyEntities(new Vector3(-1574.201f, -586.601f, 105.795f), 15f);
				for (int i = 0; i < entities.Length; i++)
				{
					if (tvstage == "on")
					{
						ini.IniWriteValue("MODGARAGETELEVISION", "tvstage", "off");
						ini.IniWriteValue("MODGARAGETELEVISION", "tvstage2", "off");
						Function.Call(Hash.RELEASE_NAMED_RENDERTARGET, "tvscreen");
						Function.Call(Hash.SET_TV_CHANNEL, -1);
					}
					if (entities.Length > 500)
					{
						entities[i].Delete();
					}
				}
			}

			// All interaction below depends on a prop_tv_flat_01 within 5 units. The body runs
			// once for each such prop.
			var nearbyTV = World.GetNearbyProps(new Vector3(-1575.208f, -585.2477f, 105.8455f), 5.0f, "prop_tv_flat_01");
			for (int i = 0; i < nearbyTV.Length; i++)
			{
				if (Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(-1574.201f, -586.601f, 105.795f), 1.000f) && Game.IsControlJustPressed(2, GTA.Control.Context))
				{
					// Writes only the INI; the local tvstage stays unchanged this tick, so the
					// start-up or shutdown branch fires on the next tick.
					if (tvstage == "off")
					{
						ini.IniWriteValue("MODGARAGETELEVISION", "tvstage", "on");
					}
					else
					{
						ini.IniWriteValue("MODGARAGETELEVISION", "tvstage", "off");
					}
				}
				// Start-up sets channel 0, waits, registers and links the target if needed, ties
				// audio to this prop, and sets tvstage2 "on" so it does not repeat.
				if (Game.Player.Character.IsInRangeOf(new Vector3(-1574.201f, -586.601f, 105.795f), 14f) && tvstage == "on" && tvstage2 == "off")
				{
					Function.Call(Hash.SET_TV_CHANNEL, 0);
					Script.Wait(500);
					if (!Function.Call<bool>(Hash.IS_NAMED_RENDERTARGET_REGISTERED, "tvscreen"))
					{
						Function.Call(Hash.REGISTER_NAMED_RENDERTARGET, "tvscreen", false);
					}
					if (!Function.Call<bool>(Hash.IS_NAMED_RENDERTARGET_LINKED, "tvscreen"))
					{
						Function.Call(Hash.LINK_NAMED_RENDERTARGET, 0x3DC31836u);
						rendertargetid = Function.Call<int>(Hash.GET_NAMED_RENDERTARGET_RENDER_ID, "tvscreen");
					}
					Function.Call(Hash.ATTACH_TV_AUDIO_TO_ENTITY, nearbyTV[i]);
					ini.IniWriteValue("MODGARAGETELEVISION", "tvstage2", "on");
				}
				// Shutdown runs when tvstage is off and tvstage2 is on. It releases the target,
				// sets channel -1 and clears tvstage2.
				if (Game.Player.Character.IsInRangeOf(new Vector3(-1574.201f, -586.601f, 105.795f), 14f) && tvstage == "off" && tvstage2 == "on")
				{
					Script.Wait(500);
					Function.Call(Hash.RELEASE_NAMED_RENDERTARGET, "tvscreen");
					Function.Call(Hash.SET_TV_CHANNEL, -1);
					ini.IniWriteValue("MODGARAGETELEVISION", "tvstage2", "off");
				}

				if (tvstage == "off" && Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(-1574.201f, -586.601f, 105.795f), 1.000f))
				{
					DisplayHelpTextThisFrame("Press ~INPUT_CONTEXT~ to turn on the TV.");
				}
				if (Game.Player.Character.IsInRangeOf(new Vector3(-1574.201f, -586.601f, 105.795f), 14f) && tvstage == "on" && tvstage2 == "on")
				{
					// The render id is fetched again before drawing, and the draw repeats every
					// tick while the TV is on within 14 units.
					rendertargetid = Function.Call<int>(Hash.GET_NAMED_RENDERTARGET_RENDER_ID, "tvscreen");
					Function.Call(Hash.SET_TEXT_RENDER_ID, rendertargetid);
					Function.Call(Hash._DRAW_TV_CHANNEL, 0.5, 0.5, 1.0, 1.0, 0.0, 255, 255, 255, 255);
					Function.Call(Hash._ENABLE_MOVIE_SUBTITLES, false);
				}
				if (tvstage == "on" && tvstage2 == "on" && Game.Player.Character.IsOnFoot && Game.Player.Character.IsInRangeOf(new Vector3(-1574.201f, -586.601f, 105.795f), 1.000f))
				{
					DisplayHelpTextThisFrame("Press ~INPUT_CONTEXT~ to turn off the TV.~n~Press ~INPUT_VEH_RADIO_WHEEL~ to change the channel.");
					if (Game.IsControlJustPressed(2, GTA.Control.VehicleRadioWheel))
					{
						// Channel 0 switches to 1; any other channel switches back to 0.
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
