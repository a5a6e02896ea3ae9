/*
 * Drives the Samples scene through the Session in SceneTest and checks what the scene's components
 * do, print and write to disk. Each test opens a fresh scene first, because Find and Camera.main
 * read the world that Open sets up. Input goes in as text commands through Run: clicks at screen
 * points built by At, key presses and holds, and frame waits. Clouds decodes the PNGs written by
 * the noise generator with Red and checks that they are ordered by Roughness and blended by a
 * fixed weighted sum. The remaining tests check wheel spin, the raymarch printout, catapult
 * throws, target placement, the material cache and the static helpers.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityStandardAssets.SceneUtils;
using Xunit;

namespace Tests
{
    /// <summary>Jobs 19-23 of the Samples scene and the public calls of jobs 24-25.</summary>
    public class SampleJobTests : SceneTest
    {
        /// <summary>
        /// Projects a world point to the screen, then Cmd formats it as whole-pixel "x y" text for
        /// a click command.
        /// </summary>
        static string At(Vector3 world) { return Cmd(Camera.main.WorldToScreenPoint(world)); }

        /// <summary>The red channel of an 8-bit RGBA PNG written without filters, rows in file order.</summary>
        static float[] Red(string file)
        {
            byte[] png = File.ReadAllBytes(file);
            // PNG stores integers big-endian. After the 8-byte signature and the 8-byte IHDR chunk
            // header, width sits at byte 16 and height at byte 20.
            int Int(int at) { return png[at] << 24 | png[at + 1] << 16 | png[at + 2] << 8 | png[at + 3]; }
            int width = Int(16), height = Int(20);
            MemoryStream data = new MemoryStream(), raw = new MemoryStream();
            // Each chunk is a 4-byte length, a 4-byte type, the data and a 4-byte CRC, so the next
            // chunk starts 12 + length bytes later. Image data may be split over several IDAT
            // chunks, and they are joined in order into one zlib stream.
            for (int at = 8; at < png.Length; at += 12 + Int(at))
                if (System.Text.Encoding.ASCII.GetString(png, at + 4, 4) == "IDAT") data.Write(png, at + 8, Int(at));
            data.Position = 0;
            // The joined data is a single zlib stream with its header, so it is decompressed in
            // one pass.
            using (ZLibStream z = new ZLibStream(data, CompressionMode.Decompress)) z.CopyTo(raw);
            byte[] bytes = raw.ToArray();
            float[] red = new float[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++) red[y * width + x] = bytes[y * (width * 4 + 1) + 1 + x * 4] / 255f;
            return red;
        }

        static float[] Pixels(Texture2D texture)
        {
            float[] red = new float[texture.width * texture.height];
            // Index i maps to column i % width and row i / width; for example, i 130 in a 64-wide
            // texture is (2, 2). The results are only compared with other Pixels results.
            for (int i = 0; i < red.Length; i++) red[i] = texture.GetPixel(i % texture.width, i / texture.width).r;
            return red;
        }

        /// <summary>Mean difference between neighbouring pixels of a 64-wide image: higher for finer noise.</summary>
        static float Roughness(float[] image)
        {
            float sum = 0f;
            // When i is a multiple of 64, i is the first pixel of a row, so it is skipped to avoid
            // comparing across rows. The sum is divided by the full pixel count rather than by the
            // pair count, so the value is only meant for comparing images.
            for (int i = 1; i < image.Length; i++) if (i % 64 != 0) sum += Math.Abs(image[i] - image[i - 1]);
            return sum / image.Length;
        }

        /// <summary>Issue 5 too: a refresh once left baseFrequency 16 times higher, so the next clouds were noise.</summary>
        [Fact]
        public void Clouds()
        {
            // Going back one second lets files written during Open count as new even when file
            // times are coarse.
            DateTime start = DateTime.UtcNow.AddSeconds(-1);
            Open("Samples");
            NoiseOctavesGen clouds = Find<NoiseOctavesGen>();
            string folder = Path.Combine(Application.dataPath, "Art", "Textures", "Clouds");
            string[] names = { "NoiseOctave1", "NoiseOctave2", "NoiseOctave3", "NoiseOctave4", "ComposedFBM" };
            string[] files = names.Select(n => Path.Combine(folder, n + ".png")).ToArray();
            DateTime[] written = files.Select(File.GetLastWriteTimeUtc).ToArray();
            Assert.All(written, w => Assert.True(w >= start));
            float[][] octaves = files.Take(4).Select(Red).ToArray();
            float[] fbm = Red(files[4]);
            // Each octave must be finer than the one before it.
            for (int k = 1; k < 4; k++) Assert.True(Roughness(octaves[k]) > Roughness(octaves[k - 1]));
            for (int i = 0; i < fbm.Length; i++)
            {
                float sum = 0.5f * octaves[0][i] + 0.25f * octaves[1][i] + 0.125f * octaves[2][i] + 0.0625f * octaves[3][i];
                // Sums up to 0.3 clip to zero, and the rest is stretched over 0.7 and divided by
                // the total weight 0.9375. For example, a sum of 0.65 gives 0.35 / 0.7 = 0.5, then
                // 0.5 / 0.9375 ≈ 0.533. The 0.01 tolerance covers 8-bit rounding, which is about
                // 0.004 per step.
                float expected = sum <= 0.3f ? 0f : (sum - 0.3f) / 0.7f / 0.9375f;
                Assert.InRange(fbm[i], expected - 0.01f, expected + 0.01f);
            }

            // The refresh draws into the same texture in memory; the files stay as they were.
            Texture2D memory = (Texture2D)typeof(NoiseOctavesGen).GetField("fbmText", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(clouds);
            // The texture is read from the private field fbmText through reflection.
            float[] first = Pixels(memory);
            // 65 frames give the generator time to refresh the texture.
            Run("wait 65");
            float[] second = Pixels(memory);
            Assert.NotEqual(first, second);
            Assert.Equal(1f, clouds.baseFrequency);
            // A frequency sixteen times too high would make the new image far rougher; this check
            // allows up to a factor of two.
            Assert.InRange(Roughness(second), Roughness(first) / 2f, Roughness(first) * 2f);
            // The refresh must not touch the files on disk, so every write time stays the same.
            Assert.Equal(written, files.Select(File.GetLastWriteTimeUtc));
        }

        [Fact]
        public void Wheel()
        {
            Open("Samples");
            ExampleWheelController wheel = Find<ExampleWheelController>();
            Rigidbody body = wheel.GetComponent<Rigidbody>();
            Run("hold UpArrow 15");
            Assert.Equal(-10f, body.angularVelocity.x, 3);
            // After 15 frames of UpArrow, the spin is -10 on x and the motion-vector shader amount
            // is 0.1.
            Assert.Equal(0.1f, wheel.motionVectorRenderer.material.GetFloat("_MotionAmount"), 3);
            Run("hold UpArrow 60");
            Assert.Equal(-50f, body.angularVelocity.x, 3);
            Assert.Equal(0.25f, wheel.motionVectorRenderer.material.GetFloat("_MotionAmount"), 3);
            Run("hold DownArrow 120");
            Assert.Equal(30f, body.angularVelocity.x, 3);
            // The printout reports the motion value with three decimals and its sign.
            Assert.Contains("motion -0.250", Run("print"));
        }

        [Fact]
        public void Raymarch()
        {
            Open("Samples");
            RaymarchTest raymarch = Find<RaymarchTest>();
            // The default sky sphere is printed with one decimal per value.
            Assert.Contains("raymarch sky center (0.0, 40.0, 10.0) radius 25.0", Run("print"));
            raymarch.skyPos.position = new Vector3(5f, 30f, -2f);
            raymarch.radius = 12f;
            // One frame passes so that the moved transform and the new radius are read before the
            // print.
            Assert.Contains("raymarch sky center (5.0, 30.0, -2.0) radius 12.0", Run("wait 1", "print"));
        }

        [Fact]
        public void StandaloneCatapult()
        {
            Open("Samples");
            CatapultShoot launcher = Find<CatapultShoot>();
            CatapultStone[] before = UnityEngine.Object.FindObjectsOfType<CatapultStone>();
            Vector3 target = new Vector3(-2f, 0f, 6f);
            Run("click " + At(target), "wait 150");
            // Without first pressing J, a click throws no stone, even after 150 frames.
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<CatapultStone>().Except(before));

            Run("key J", "click " + At(target));
            Rigidbody stone = UnityEngine.Object.FindObjectsOfType<CatapultStone>().Except(before).Single().GetComponent<Rigidbody>();
            // One second to the target: the horizontal speed is the distance to cover.
            Vector3 distance = target - launcher.throwPosition.position;
            // Only the horizontal velocity is compared, since the vertical part depends on the arc
            // under gravity.
            Assert.True(Vector3.Distance(new Vector3(distance.x, 0f, distance.z), new Vector3(stone.velocity.x, 0f, stone.velocity.z)) < 0.2f);
            Run("wait 43");
            // 43 frames after the throw, the stone is still in the air.
            Assert.True(stone.transform.position.y > 0.6f);
            Run("wait 15");
            // After 58 frames in total, the stone has landed within 1.2 of the clicked point.
            Assert.True(Vector3.Distance(target, stone.transform.position) < 1.2f);
            Run("click " + At(target));
            // J stays in effect, so a second click throws a second stone.
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<CatapultStone>().Except(before).Count());
        }

        [Fact]
        public void PlaceTarget()
        {
            Open("Samples");
            PlaceTargetWithMouse target = Find<PlaceTargetWithMouse>();
            // The marker is placed 1.5 above the ground point that was hit.
            Assert.DoesNotContain("Error", Run("click " + At(new Vector3(-3f, 0f, 8f))));
            Assert.True(Vector3.Distance(new Vector3(-3f, 1.5f, 8f), target.transform.position) < 0.1f);
            Run("wait 120");
            // Over 120 frames, the setTargetOn object moves onto the ground point itself.
            Assert.True(Vector3.Distance(new Vector3(-3f, 0f, 8f), target.setTargetOn.transform.position) < 0.1f);
            // A click on the sky hits nothing: the target and its follower stay.
            Run("click 640 715", "wait 60");
            Assert.True(Vector3.Distance(new Vector3(-3f, 1.5f, 8f), target.transform.position) < 0.1f);
            Assert.True(Vector3.Distance(new Vector3(-3f, 0f, 8f), target.setTargetOn.transform.position) < 0.1f);
        }

        [Fact]
        public void MaterialCache()
        {
            Open("Samples");
            MaterialFactory factory = new MaterialFactory();
            Material fog = factory.Get("Hidden/Post FX/Fog");
            // A second request for the same shader name returns the cached material.
            Assert.Same(fog, factory.Get("Hidden/Post FX/Fog"));
            // The name is "PostFX - " followed by the last segment of the shader path, so
            // "Standard" gives "PostFX - Standard".
            Assert.Equal("PostFX - Fog", fog.name);
            Assert.Equal(HideFlags.DontSave, fog.hideFlags);
            Assert.Same(Shader.Find("Hidden/Post FX/Fog"), fog.shader);
            Material standard = factory.Get("Standard");
            Assert.Equal("PostFX - Standard", standard.name);
            // An unknown shader throws, and the message names the missing shader.
            ArgumentException e = Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Post FX/Bloom"));
            Assert.Contains("Hidden/Post FX/Bloom", e.Message);
            factory.Dispose();
            // Destruction takes effect after the frame ends; Unity's == then reports a destroyed
            // object as null.
            Run("wait 1");
            Assert.True(fog == null && standard == null);
            // Dispose empties the cache, so the next Get builds a new material.
            Material again = factory.Get("Hidden/Post FX/Fog");
            Assert.NotSame(fog, again);
            Assert.True(again != null);
        }

        [Fact]
        public void Helpers()
        {
            Open();
            float[] expected = { 0.5f, 0.125f, 0.875f, 0.5f, 0.5f, 0.25f };
            // The loop covers every enum value below Count, and expected is indexed by that value.
            // Every curve must map 0 to 0 and 1 to 1.
            for (int f = 0; f < (int)InterpolationFunction.Count; f++)
            {
                InterpolationFunction function = (InterpolationFunction)f;
                Assert.Equal(expected[f], CustomInterpolation.Interpolate(0.5f, function), 4);
                Assert.Equal(0f, CustomInterpolation.Interpolate(0f, function), 4);
                Assert.Equal(1f, CustomInterpolation.Interpolate(1f, function), 4);
            }
            Assert.Equal(0.0625f, CustomInterpolation.Interpolate(0.25f, InterpolationFunction.EaseInOutCubic), 4);
            Assert.Equal(0.9375f, CustomInterpolation.Interpolate(0.75f, InterpolationFunction.EaseInOutCubic), 4);
            // Count is not a curve, and it returns 0.
            Assert.Equal(0f, CustomInterpolation.Interpolate(0.5f, InterpolationFunction.Count));

            Assert.Equal(2f, MathUtils.SecsToMins(120f));
            Assert.Equal(1.5f, MathUtils.MinsToHours(90f));
            Assert.Equal(1.5f, MathUtils.SecsToHours(5400f));
            // The fraction of the hour becomes minutes: 0.75 × 60 = 45, shown two-digit padded
            // with " : " between. 20.125 gives 7.5 minutes, which is shown as 07.
            Assert.Equal("08 : 45", MathUtils.HourFormat24(8.75f));
            Assert.Equal("09 : 06", MathUtils.HourFormat24(9.1f));
            Assert.Equal("20 : 07", MathUtils.HourFormat24(20.125f));
            Assert.Equal("23 : 30", MathUtils.HourFormat24(23.5f));

            // The corners are given in either order, and the bounds take the min and max per axis.
            // On a 1280 × 720 screen, x 320–960 and y 180–540 map to 0.25–0.75. Depth spans the
            // near to the far clip plane.
            Bounds bounds = UnitController.GetViewportBounds(Camera.main, new Vector3(960f, 180f, 0f), new Vector3(320f, 540f, 0f));
            Assert.True(Vector3.Distance(new Vector3(0.25f, 0.25f, Camera.main.nearClipPlane), bounds.min) < 1e-4f);
            Assert.True(Vector3.Distance(new Vector3(0.75f, 0.75f, Camera.main.farClipPlane), bounds.max) < 1e-3f);
        }
    }
}
