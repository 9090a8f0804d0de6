/*
 * Runs each of the fifteen TV scripts through three theories, and adds facts for the script that
 * builds its own TV and for cases the scripts must ignore. After EnterRoom fills the tv and prop
 * fields, each test drives controls and frames. It then reads the INI keys tvstage, tvstage2 and
 * tvloaded from that script's copy, along with the render targets, TV sound entity, channel, drawn
 * flag and help text that the natives hold. Switching on and off takes several frames, so the
 * asserts sit between specific frames.
 */
using System.Collections.Generic;
using System.Linq;
using GTA;
using GTA.Math;
using GTA.Native;
using TV;
using Xunit;

namespace TVRADIONEW.Tests
{
    public class TelevisionTests : GameFolder
    {
        const string TurnOn = "Press ~INPUT_CONTEXT~ to turn on the TV.";
        const string TurnOff = "Press ~INPUT_CONTEXT~ to turn off the TV.~n~Press ~INPUT_VEH_RADIO_WHEEL~ to change the channel.";

        // Each script's INI file and section, its TV prop (null where the script creates its own), the render target,
        // and the spot it reads within 1 m, which is also the room's centre for 14 m and 30 m.
        class Tv
        {
            public string File, Section, Model, RenderTarget;
            public Vector3 PropAt, Spot;
        }

        /// <summary>
        /// Television01 has no Model because its script creates its own prop_tv_flat_02, which
        /// EnterRoom finds after the first frame. Several scripts share the section
        /// MODGARAGETELEVISION but use separate files.
        /// </summary>
        static readonly Dictionary<string, Tv> Tvs = new Dictionary<string, Tv>
        {
            { "Television01", new Tv { File = "Clubhouse01Television.ini", Section = "CLUBHOUSE01TV", RenderTarget = "tvscreen", Spot = new Vector3(1123.8163f, -3147.47f, -37.0639f) } },
            { "Television02", new Tv { File = "Clubhouse02Television.ini", Section = "CLUBHOUSE02TV", Model = "prop_tv_flat_02", PropAt = new Vector3(1010.6983f, -3163.823f, -34.2113f), RenderTarget = "tvscreen", Spot = new Vector3(1010.009f, -3164.361f, -34.077f) } },
            { "Television03", new Tv { File = "FacilityTelevision.ini", Section = "FACILITYTELEVISION", Model = "xm_prop_x17_tv_flat_01", PropAt = new Vector3(364.0089f, 4838.958f, -58.8157f), RenderTarget = "tv_flat_01", Spot = new Vector3(364.13f, 4839.77f, -58.99f) } },
            { "Television04", new Tv { File = "ArcadiusTowerModGarageTelevision.ini", Section = "MODGARAGETELEVISION", Model = "prop_tv_flat_01", PropAt = new Vector3(-141.188f, -605.2324f, 167.6455f), RenderTarget = "tvscreen", Spot = new Vector3(-142.84f, -605.005f, 167.594f) } },
            { "Television05", new Tv { File = "ATOfficeTVRadio.ini", Section = "ATOFFICETVRADIO", Model = "ex_prop_ex_tv_flat_01", PropAt = new Vector3(-138.4704f, -639.5032f, 169.2354f), RenderTarget = "ex_tvscreen", Spot = new Vector3(-138.479f, -640.187f, 168.82f) } },
            { "Television06", new Tv { File = "LBOfficeTVRadio.ini", Section = "LBOFFICETVRADIO", Model = "ex_prop_ex_tv_flat_01", PropAt = new Vector3(-1567.501f, -579.7535f, 108.9379f), RenderTarget = "ex_tvscreen", Spot = new Vector3(-1567.102f, -580.0904f, 108.5229f) } },
            { "Television07", new Tv { File = "LombankModGarageTelevision.ini", Section = "MODGARAGETELEVISION", Model = "prop_tv_flat_01", PropAt = new Vector3(-1575.208f, -585.2477f, 105.8455f), RenderTarget = "tvscreen", Spot = new Vector3(-1574.201f, -586.601f, 105.795f) } },
            { "Television08", new Tv { File = "MBTOfficeTVRadio.ini", Section = "MBTOFFICETVRADIO", Model = "ex_prop_ex_tv_flat_01", PropAt = new Vector3(-70.113f, -808.8146f, 243.8008f), RenderTarget = "ex_tvscreen", Spot = new Vector3(-69.9073f, -808.3442f, 243.3859f) } },
            { "Television09", new Tv { File = "MBWOfficeTVRadio.ini", Section = "MBWOFFICETVRADIO", Model = "ex_prop_ex_tv_flat_01", PropAt = new Vector3(-1373.877f, -476.7626f, 72.4571f), RenderTarget = "ex_tvscreen", Spot = new Vector3(-1373.375f, -476.736f, 72.0421f) } },
            { "Television10", new Tv { File = "MazeBankTowerModGarageTelevision.ini", Section = "MODGARAGETELEVISION", Model = "prop_tv_flat_01", PropAt = new Vector3(-66.635f, -827.356f, 285.6455f), RenderTarget = "tvscreen", Spot = new Vector3(-66.415f, -826.967f, 285.595f) } },
            { "Television11", new Tv { File = "MBWModGarageTelevision.ini", Section = "MBWTV", Model = "prop_tv_flat_01", PropAt = new Vector3(-1400.38f, -472.4497f, 78.8455f), RenderTarget = "tvscreen", Spot = new Vector3(-1400.407f, -472.853f, 78.795f) } },
            { "Television12", new Tv { File = "HangarTelevision.ini", Section = "HANGARTELEVISION", Model = "sm_prop_smug_tv_flat_01", PropAt = new Vector3(-1235.235f, -3010.294f, -42.8725f), RenderTarget = "tv_flat_01", Spot = new Vector3(-1235.593f, -3010.824f, -42.868f) } },
            { "Television13", new Tv { File = "CelebrityAgencyTelevision01.ini", Section = "CELEBRITYTELEVISION01", Model = "prop_tv_flat_01", PropAt = new Vector3(399.3462f, -56.994f, 112.2628f), RenderTarget = "tvscreen", Spot = new Vector3(398.5177f, -56.6617f, 111.963f) } },
            { "Television14", new Tv { File = "PenthouseTV01.ini", Section = "PENTHOUSETELEVISION", Model = "prop_tv_flat_01", PropAt = new Vector3(970.683f, 75.0323f, 116.1619f), RenderTarget = "tvscreen", Spot = new Vector3(970.683f, 75.0323f, 116.1619f) } },
            { "Television15", new Tv { File = "CelebrityAgencyTelevision02.ini", Section = "CELEBRITYTELEVISION02", Model = "prop_tv_flat_01", PropAt = new Vector3(374.3268f, -68.4114f, 112.503f), RenderTarget = "tvscreen", Spot = new Vector3(374.4588f, -68.1052f, 111.9629f) } },
        };

        public static IEnumerable<object[]> Scripts
        {
            get { return Tvs.Keys.Select(name => new object[] { name }); }
        }

        Tv tv;
        /// <summary>
        /// The TV entity that the tests expect the channel's sound to be attached to.
        /// </summary>
        Prop prop;

        // The interior with its TV, the player standing at the TV's spot.
        void EnterRoom(string script)
        {
            tv = Tvs[script];
            if (tv.Model != null)
            {
                // The prop is added before the first frame, so the script can find it on its first
                // tick.
                prop = Host.AddProp(tv.Model, tv.PropAt);
            }
            GoTo(tv.Spot);
            Host.Frame();
            // Television01's TV exists only after the frame, so the lookup comes last. Single
            // throws if the script made none, or more than one.
            if (tv.Model == null)
            {
                prop = Host.Props.Single(p => p.ModelName == "prop_tv_flat_02");
            }
        }

        string Read(string key)
        {
            return new IniTV(@"scripts\TVRADIONEW\" + tv.File).IniReadValue(tv.Section, key);
        }

        [Theory]
        [MemberData(nameof(Scripts))]
        public void SwitchesOnAndOffAtTheTv(string script)
        {
            EnterRoom(script);
            GoTo(Beside(tv.Spot, 2f));
            // Two metres from the spot, a press neither changes the state nor shows any help.
            Press(GTA.Control.Context);
            Assert.Equal("off", Read("tvstage"));
            Assert.Null(NativeState.HelpText);

            GoTo(tv.Spot);
            Host.Frame();
            Assert.Equal(TurnOn, NativeState.HelpText);

            Press(GTA.Control.Context);
            // Switching on happens in steps. The press frame writes tvstage "on" while tvstage2
            // stays "off". The next frame sets tvstage2 "on", registers the render target and
            // attaches the sound to the TV prop. Only the frame after that draws the channel,
            // shows the turn-off prompt and reports channel 0.
            Assert.Equal("on", Read("tvstage"));
            Assert.Equal("off", Read("tvstage2"));
            Host.Frame();
            Assert.Equal("on", Read("tvstage2"));
            Assert.True(NativeState.RenderTargets.ContainsKey(tv.RenderTarget));
            Assert.Same(prop, NativeState.TvAudioEntity);
            Host.Frame();
            Assert.True(NativeState.TvDrawn);
            Assert.Equal(TurnOff, NativeState.HelpText);
            Assert.Equal(0, NativeState.TvChannel);

            // Each wheel press moves the channel on, 0 to 1, and the frame of the press still
            // draws. A second press brings it back to 0.
            Press(GTA.Control.VehicleRadioWheel);
            Assert.Equal(1, NativeState.TvChannel);
            Assert.True(NativeState.TvDrawn);
            Press(GTA.Control.VehicleRadioWheel);
            Assert.Equal(0, NativeState.TvChannel);

            Press(GTA.Control.Context);
            // Switching off mirrors switching on. The press frame writes tvstage "off". The next
            // frame clears tvstage2, releases the render target and resets the channel to -1. One
            // more frame stops drawing and shows the turn-on prompt again.
            Assert.Equal("off", Read("tvstage"));
            Host.Frame();
            Assert.Equal("off", Read("tvstage2"));
            Assert.False(NativeState.RenderTargets.ContainsKey(tv.RenderTarget));
            Assert.Equal(-1, NativeState.TvChannel);
            Host.Frame();
            Assert.False(NativeState.TvDrawn);
            Assert.Equal(TurnOn, NativeState.HelpText);
        }

        [Theory]
        [MemberData(nameof(Scripts))]
        public void SwitchesOffWhenThePlayerLeaves(string script)
        {
            EnterRoom(script);
            Press(GTA.Control.Context);
            Host.Frame();
            Assert.Equal("on", Read("tvstage2"));

            // Forty metres from the spot, which is also the room's centre, is past the 30 m
            // distance, so one frame switches everything off.
            GoTo(Beside(tv.Spot, 40f));
            Host.Frame();
            Assert.Equal("off", Read("tvstage"));
            Assert.Equal("off", Read("tvstage2"));
            Assert.Equal(-1, NativeState.TvChannel);
        }

        [Theory]
        [MemberData(nameof(Scripts))]
        public void LoadsTheScreenWhenTvloadedIsNo(string script)
        {
            EnterRoom(script);
            // Writes "no" into the INI copy so the next tick finds the screen not loaded.
            new IniTV(@"scripts\TVRADIONEW\" + tv.File).IniWriteValue(tv.Section, "tvloaded", "no");

            Vector3 away = Beside(tv.Spot, 100f);
            GoTo(away);
            Host.Frame();
            Assert.Equal("yes", Read("tvloaded"));
            // One frame at 100 m writes tvloaded "yes". After the next frame the test expects the
            // player exactly 1 m lower with X and Y unchanged: for Television14, Z goes from
            // 116.1619 to 115.1619.
            Host.Frame();
            Vector3 at = Game.Player.Character.Position;
            Assert.Equal(new[] { away.X, away.Y, away.Z - 1f }, new[] { at.X, at.Y, at.Z });
        }

        [Fact]
        public void Television01CreatesItsTvAndCabinetOnce()
        {
            // Without EnterRoom the player stays at the origin. After three frames there must
            // still be exactly one TV and one cabinet, so the script creates them once, not on
            // every tick.
            Host.Frame();
            Host.Frame();
            Host.Frame();
            Assert.Single(Host.Props, p => p.ModelName == "prop_tv_flat_02");
            Assert.Single(Host.Props, p => p.ModelName == "prop_tv_cabinet_04");
        }

        [Fact]
        public void IgnoresContextWhenNotOnFoot()
        {
            EnterRoom("Television02");
            // Set after EnterRoom's frame, so the script first saw the player on foot and then
            // sees the press while the player is not on foot.
            Game.Player.Character.IsOnFoot = false;
            Press(GTA.Control.Context);
            Assert.Equal("off", Read("tvstage"));
            Assert.Null(NativeState.HelpText);
        }

        [Fact]
        public void DoesNothingWithoutItsTvProp()
        {
            EnterRoom("Television02");
            // The prop is deleted after the first frame, so the press then finds no TV: the state
            // stays off and no help is shown.
            prop.Delete();
            Press(GTA.Control.Context);
            Assert.Equal("off", Read("tvstage"));
            Assert.Null(NativeState.HelpText);
        }
    }
}
