/*
 * Unit and in-game checks of the settings file, the entry parser, the math helpers, the camera and
 * a list entry's model placement. The settings and parser tests work on real files: the settings
 * tests use SettingsPath from GameRun, and the parser writes its input into the folder named by
 * XDG_DATA_HOME. The screen test is a generator handed to Run. It first waits on UntilTitle,
 * because it needs the game's graphics device and content to build a mesh and load a model.
 */
using System;
using System.Collections.Generic;
using System.IO;
using artbook_fna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;
using static artbook_tests.GameRun;

namespace artbook_tests
{
    public class SettingsTests
    {
        [Fact]
        public void SettingsWrittenAreReadBack()
        {
            SettingsManager settings = new SettingsManager();
            // WriteSettings and GetSettings each report success as a bool, and the tuple compare
            // checks all four values read back in one assert.
            Assert.True(settings.WriteSettings(1600, 900, true, 0));
            Assert.True(settings.GetSettings(out int width, out int height, out bool fullscreen, out int audio));
            Assert.Equal((1600, 900, true, 0), (width, height, fullscreen, audio));
        }

        /// <summary>
        /// Each case must make GetSettings return false: no file at all, a file without the
        /// fullscreen line, a fullscreen value that is not a bool, and a key with no '=' or value.
        /// </summary>
        [Theory]
        [InlineData(null)]
        [InlineData("screenwidth = 1600\nscreenheight = 900\naudio = 1\n")]
        [InlineData("screenwidth = 1600\nscreenheight = 900\nfullscreen = maybe\naudio = 1\n")]
        [InlineData("screenwidth = 1600\nscreenheight\nfullscreen = True\naudio = 1\n")]
        public void AMissingShortOrMalformedFileReadsAsFalse(string text)
        {
            SettingsManager settings = new SettingsManager();
            // Creating the folder lets the delete and the write succeed on a fresh machine. The
            // delete removes a file left by an earlier test, which the null case relies on.
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsPath));
            File.Delete(SettingsPath);
            if (text != null) File.WriteAllText(SettingsPath, text);
            Assert.False(settings.GetSettings(out _, out _, out _, out _));
        }
    }

    public class EntryParserTests
    {
        static ListEntry[] Parse(string text)
        {
            // Word wrap is turned off so the description can be compared exactly as it was
            // written.
            string path = Path.Combine(Environment.GetEnvironmentVariable("XDG_DATA_HOME"), "entries.txt");
            File.WriteAllText(path, text);
            return new EntryParser { doWordWrap = false }.GenerateEntries(path);
        }

        [Fact]
        public void EachBracedChunkIsAnEntryWithItsKeys()
        {
            // Text outside braces is skipped. In this C# string, \\n puts a backslash and an n in
            // the file, and the parser turns that pair into a newline. The text value keeps
            // everything after its first '=', including '= 2'. The second chunk uses CRLF, a tab
            // and no spaces around '='.
            ListEntry[] entries = Parse("ignored\n{\n title = One\n text = first\\nsecond = 2\n model = models\\a\\b\n camdist = 2500\n}\n" +
                "between {\r\n\ttitle=Two\r\n}\n");
            Assert.Equal(2, entries.Length);
            Assert.Equal("One", entries[0].getTitle);
            Assert.Equal("first\nsecond = 2", entries[0].getDescriptionText);
            Assert.Equal("models\\a\\b", entries[0].getModelPath);
            Assert.Equal(2500, entries[0].getCamDistance);
            Assert.Equal("Two", entries[1].getTitle);
            // The second chunk has no camdist, so it gets the default distance.
            Assert.Equal(Globals.MODELVIEWER_MODEL_DISTANCE, entries[1].getCamDistance);
        }

        [Fact]
        public void AMissingFileOrAnUnclosedChunkGivesNoEntries()
        {
            // A path that does not exist and a chunk whose brace never closes both give an empty
            // array rather than throwing.
            Assert.Empty(new EntryParser { doWordWrap = false }.GenerateEntries("base\\data\\missing.txt"));
            Assert.Empty(Parse("{\n title = Open\n"));
        }
    }

    public class MathTests
    {
        [Fact]
        public void PopLerpGrowsPastTheMaximumThenSettlesAndClampsItsEnds()
        {
            // With start 1, peak 3 and end 2: t below 0 clamps to 1, 0.3 is halfway up at 2, 0.6
            // reaches the peak of 3, 0.8 is halfway back at 2.5, and t past 1 clamps to the end
            // value 2.
            Assert.Equal(1f, Helpers.PopLerp(1, 3, 2, -0.5f));
            Assert.Equal(2f, Helpers.PopLerp(1, 3, 2, 0.3f), 4);
            Assert.Equal(3f, Helpers.PopLerp(1, 3, 2, 0.6f), 4);
            Assert.Equal(2.5f, Helpers.PopLerp(1, 3, 2, 0.8f), 4);
            Assert.Equal(2f, Helpers.PopLerp(1, 3, 2, 1.5f));
        }

        [Fact]
        public void SmoothstepOutRunsFromZeroToOneForEveryPower()
        {
            // With the default power, 0.5 maps to 0.9375, which equals 1 − 0.5⁴. Every power tried
            // keeps the ends fixed at 0 and 1.
            Assert.Equal(0.9375f, Helpers.smoothstepOut(0.5f), 4);
            foreach (int power in new[] { 2, 3, 4 })
            {
                Assert.Equal(0f, Helpers.smoothstepOut(0f, power), 4);
                Assert.Equal(1f, Helpers.smoothstepOut(1f, power), 4);
            }
        }

        [Fact]
        public void AnOrientedRectangleHitsAlongItsTurnedAxes()
        {
            // A quarter turn about Z swaps the axes. A point 90 out along Y from the given
            // position still hits, the same offset along X misses, and 5 along X still lands
            // within the narrow side.
            OrientedRectangle rect = new OrientedRectangle(100, 10, Quaternion.CreateFromAxisAngle(Vector3.UnitZ, MathHelper.PiOver2), new Vector3(50, 50, 0));
            Assert.True(rect.Intersects(new Vector3(50, 140, 0)));
            Assert.False(rect.Intersects(new Vector3(140, 50, 0)));
            Assert.True(rect.Intersects(new Vector3(55, 50, 0)));
        }

        [Fact]
        public void CameraZoomStaysWithinItsLimits()
        {
            // Two 60 ms updates after each extreme zoom are enough for X to settle on its clamp:
            // 400 at the near limit and 30000 at the far one.
            Camera camera = new Camera { AspectRatio = 1 };
            GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(60));
            camera.Zoom(-100000);
            camera.Update(frame);
            camera.Update(frame);
            Assert.Equal(400f, camera.cameraPosition.X);
            camera.Zoom(100000);
            camera.Update(frame);
            camera.Update(frame);
            Assert.Equal(30000f, camera.cameraPosition.X);
        }
    }

    public class ScreenRuleTests
    {
        [Fact]
        public void AListEntryEasesItsScrollAndIsPickedWithinItsMinimumBox()
        {
            Run(ListEntryRules);
        }

        static IEnumerable<int> ListEntryRules(ScreenManager game)
        {
            foreach (int f in UntilTitle(game)) yield return f;
            // Two parts of one mesh share a vertex buffer; the second starts two vertices in.
            VertexBuffer buffer = new VertexBuffer(game.GraphicsDevice, VertexPositionColor.VertexDeclaration, 4, BufferUsage.None);
            buffer.SetData(new[] { new VertexPositionColor(Vector3.Zero, Color.White), new VertexPositionColor(Vector3.One, Color.White),
                new VertexPositionColor(new Vector3(-5, 0, 0), Color.White), new VertexPositionColor(new Vector3(10, 2, 3), Color.White) });
#pragma warning disable CS0618 // the parts are built by hand, with the constructor MonoGame marks obsolete
            ModelMesh mesh = new ModelMesh(game.GraphicsDevice, new List<ModelMeshPart> {
                new ModelMeshPart { VertexBuffer = buffer, NumVertices = 2 },
                new ModelMeshPart { VertexBuffer = buffer, VertexOffset = 2, NumVertices = 2 } });
#pragma warning restore CS0618
            mesh.ParentBone = new ModelBone { Transform = Matrix.Identity };
            Model model = new Model(game.GraphicsDevice, new List<ModelBone> { mesh.ParentBone }, new List<ModelMesh> { mesh });
            // The box is the union of both parts. Had the offset been ignored, the second part
            // would read the first two vertices again, and the box would shrink to
            // (0,0,0)–(1,1,1).
            Assert.Equal(new BoundingBox(new Vector3(-5, 0, 0), new Vector3(10, 2, 3)), Helpers.GetBoundingBox(model));

            ListEntry entry = new ListEntry("Crate", "models\\crate\\crate", "", 4000);
            entry.LoadModel(game.Content);
            entry.SetModelInitialPosition(new Vector3(-14000, -900, 0));
            // The crate's box reaches 500 below its origin in X; that edge lands on the given X.
            Assert.Equal(-13500f, entry.getModelPosition.X);
            // The rays run toward −X at the crate's height of −900, so only Z decides a hit. The
            // pick box reaches past Z 1400 but not 1600 from the crate's starting Z of 0.
            Ray Across(float z) { return new Ray(new Vector3(0, -900, z), -Vector3.UnitX); }
            Assert.True(entry.CheckRayIntersection(Across(1400)));
            Assert.False(entry.CheckRayIntersection(Across(1600)));

            // SetPositionDeltaLerp eases Z toward 1000. After 150 ms it is part way there, and
            // after another 150 ms it lands exactly on 1000. The pick box moves with it, so a ray
            // at 2400 (1000 + 1400) now hits.
            entry.SetPositionDeltaLerp(1000);
            entry.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(150)));
            Assert.InRange(entry.getModelPosition.Z, 500f, 999f);
            entry.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(150)));
            Assert.Equal(1000f, entry.getModelPosition.Z);
            Assert.True(entry.CheckRayIntersection(Across(2400)));
            yield break;
        }
    }
}
