/*
 * Runs each of the eight radio scripts through the same three theories, and runs one fact for the
 * hangar script that makes its own radio. Each test sets up the room, moves the player, presses
 * controls and runs frames. It then checks the radiostate value in that script's INI copy,
 * together with the radio state the natives hold. EnterRoom must run first, because it fills the
 * radio field that Read and the asserts use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GTA;
using GTA.Math;
using GTA.Native;
using RADIO;
using Xunit;

namespace TVRADIONEW.Tests
{
    public class RadioTests : GameFolder
    {
        const string TurnOn = "Press ~INPUT_CONTEXT~ to turn on the radio.";
        const string TurnOff = "Press ~INPUT_CONTEXT~ to turn off the radio.~n~Press ~INPUT_VEH_RADIO_WHEEL~ to change the channel.";
        /// <summary>
        /// Radio04 has no Model in its entry. The script places this prop itself, and the hangar
        /// fact looks for it by this name.
        /// </summary>
        const string HangarRadio = "sm_Prop_Smug_Wall_Radio_01";

        // Each script's INI file and section, its radio prop (null where the script creates its own),
        // the spot it reads within 1 m and the room's centre for 14 m and 30 m.
        class Radio
        {
            public string File, Section, Model;
            public Vector3 PropAt, Spot, Centre;
        }

        static readonly Dictionary<string, Radio> Radios = new Dictionary<string, Radio>
        {
            { "Radio01", new Radio { File = "Clubhouse01Radio.ini", Section = "CLUBHOUSE01RADIO", Model = "bkr_prop_clubhouse_jukebox_01a", PropAt = new Vector3(1122.5051f, -3152.994f, -37.9811f), Spot = new Vector3(1122.5300f, -3152.235f, -37.0630f), Centre = new Vector3(1123.8163f, -3147.470f, -37.0639f) } },
            { "Radio02", new Radio { File = "Clubhouse02Radio.ini", Section = "CLUBHOUSE02RADIO", Model = "bkr_prop_clubhouse_jukebox_01a", PropAt = new Vector3(1001.0933f, -3171.050f, -35.0071f), Spot = new Vector3(1001.0310f, -3170.304f, -34.0770f), Centre = new Vector3(1010.0090f, -3164.361f, -34.0770f) } },
            { "Radio03", new Radio { File = "FacilityRadio.ini", Section = "FACILITY", Model = "v_res_fh_speakerdock", PropAt = new Vector3(360.78f, 4840.85f, -58.99f), Spot = new Vector3(360.78f, 4840.85f, -58.99f), Centre = new Vector3(364.1300f, 4839.77f, -58.99f) } },
            { "Radio04", new Radio { File = "HangarRadio.ini", Section = "HANGAR", Spot = new Vector3(-1237.571f, -3008.748f, -42.868f), Centre = new Vector3(-1235.593f, -3010.824f, -42.868f) } },
            { "Radio05", new Radio { File = @"ExecutiveBusiness\ATOfficeTVRadio.ini", Section = "ATOFFICETVRADIO", Model = "v_res_fh_speakerdock", PropAt = new Vector3(-127.9414f, -638.5378f, 168.8247f), Spot = new Vector3(-127.9414f, -638.5378f, 168.8247f), Centre = new Vector3(-138.479f, -640.187f, 168.82f) } },
            { "Radio06", new Radio { File = @"ExecutiveBusiness\LBOfficeTVRadio.ini", Section = "LBOFFICETVRADIO", Model = "v_res_fh_speakerdock", PropAt = new Vector3(-1559.303f, -573.5098f, 108.5213f), Spot = new Vector3(-1559.303f, -573.5098f, 108.5213f), Centre = new Vector3(-1567.102f, -580.0904f, 108.5229f) } },
            { "Radio07", new Radio { File = "MBTOfficeTVRadio.ini", Section = "MBTOFFICETVRADIO", Model = "v_res_fh_speakerdock", PropAt = new Vector3(-79.8133f, -805.3397f, 243.3842f), Spot = new Vector3(-79.8133f, -805.3397f, 243.3842f), Centre = new Vector3(-69.9073f, -808.3442f, 243.3859f) } },
            { "Radio08", new Radio { File = @"ExecutiveBusiness\MBWOfficeTVRadio.ini", Section = "MBWOFFICETVRADIO", Model = "v_res_fh_speakerdock", PropAt = new Vector3(-1375.427f, -466.6392f, 72.0421f), Spot = new Vector3(-1375.427f, -466.6392f, 72.0421f), Centre = new Vector3(-1373.375f, -476.736f, 72.0421f) } },
        };

        /// <summary>
        /// One single-argument row for each key, so xUnit runs every theory once per script name.
        /// </summary>
        public static IEnumerable<object[]> Scripts
        {
            get { return Radios.Keys.Select(name => new object[] { name }); }
        }

        Radio radio;

        // The interior with its radio, the player standing at the radio's spot.
        void EnterRoom(string script)
        {
            radio = Radios[script];
            // A prop is added only where the entry has a model. It is added before the frame, so
            // the script's first tick can already find it.
            if (radio.Model != null)
            {
                Host.AddProp(radio.Model, radio.PropAt);
            }
            GoTo(radio.Spot);
            // This frame lets the scripts see the player at the spot before the test presses
            // anything.
            Host.Frame();
        }

        string Read()
        {
            // A new reader on each call reads the INI copy as it is on disk now. The path is
            // relative to the folder that GameFolder made current.
            return new IniRadio(@"scripts\TVRADIONEW\" + radio.File).IniReadValue(radio.Section, "radiostate");
        }

        void AssertPlaying()
        {
            Assert.Equal("on", Read());
            Assert.Equal("RADIO_01_CLASS_ROCK", NativeState.RadioStation);
            Assert.True(NativeState.MobileRadio);
        }

        void AssertOff()
        {
            Assert.Equal("off", Read());
            // Off means the station is "OFF", not null. Null is what Reset leaves when the radio
            // was never switched, as the first check in the switching test expects.
            Assert.Equal("OFF", NativeState.RadioStation);
            Assert.False(NativeState.MobileRadio);
        }

        [Theory]
        [MemberData(nameof(Scripts))]
        public void SwitchesOnAndOffAtTheRadio(string script)
        {
            EnterRoom(script);
            GoTo(Beside(radio.Spot, 2f));
            // Two metres from the spot is outside the 1 m reach, so the press changes nothing and
            // no station is ever set.
            Press(GTA.Control.Context);
            Assert.Equal("off", Read());
            Assert.Null(NativeState.RadioStation);

            GoTo(radio.Spot);
            // Frame clears HelpText before the ticks, so after a frame it holds only what the
            // scripts set in that frame.
            Host.Frame();
            Assert.Equal(TurnOn, NativeState.HelpText);

            Press(GTA.Control.Context);
            AssertPlaying();
            // The frame that handles the press does not show the new prompt. One more frame is
            // needed before the turn-off text with the wheel hint appears.
            Host.Frame();
            Assert.Equal(TurnOff, NativeState.HelpText);

            Press(GTA.Control.Context);
            AssertOff();
            // Switching off gives the radio wheel back to the player.
            Assert.True(NativeState.UserRadioControl);
        }

        [Theory]
        [MemberData(nameof(Scripts))]
        public void OffersTheRadioWheelOnlyAtTheRadio(string script)
        {
            EnterRoom(script);
            Press(GTA.Control.Context);

            // Moves 5 m from the spot toward the room's centre, using the normalised direction
            // times 5. For Radio03 the direction is (3.35, -1.08, 0), with a length of about 3.52.
            // That gives about (365.54, 4839.32, -58.99): outside the 1 m reach, yet the test
            // still expects the radio to play while the wheel is taken away.
            Vector3 way = new Vector3(radio.Centre.X - radio.Spot.X, radio.Centre.Y - radio.Spot.Y, radio.Centre.Z - radio.Spot.Z);
            float length = (float)Math.Sqrt(way.X * way.X + way.Y * way.Y + way.Z * way.Z);
            GoTo(new Vector3(radio.Spot.X + way.X * 5f / length, radio.Spot.Y + way.Y * 5f / length, radio.Spot.Z + way.Z * 5f / length));
            Host.Frame();
            Assert.False(NativeState.UserRadioControl);

            GoTo(radio.Spot);
            Host.Frame();
            Assert.True(NativeState.UserRadioControl);
            AssertPlaying();
        }

        [Theory]
        [MemberData(nameof(Scripts))]
        public void SwitchesOffWhenThePlayerLeaves(string script)
        {
            EnterRoom(script);
            Press(GTA.Control.Context);
            AssertPlaying();

            // Forty metres from the centre is past the 30 m distance, so the next frame switches
            // the radio off.
            GoTo(Beside(radio.Centre, 40f));
            Host.Frame();
            AssertOff();
        }

        [Fact]
        public void Radio04CreatesTheHangarWallRadioOnceAndItPlays()
        {
            EnterRoom("Radio04");
            // The two extra frames check that the wall radio is created once, not on every tick.
            Host.Frame();
            Host.Frame();
            Prop wallRadio = Assert.Single(Host.Props, p => p.ModelName == HangarRadio);
            // The position is compared as float arrays, so each coordinate must match exactly.
            Assert.Equal(new[] { -1237.315f, -3008.546f, -42.451f }, new[] { wallRadio.Position.X, wallRadio.Position.Y, wallRadio.Position.Z });

            Press(GTA.Control.Context);
            AssertPlaying();
        }
    }
}
