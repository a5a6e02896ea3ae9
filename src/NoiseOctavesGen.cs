/*
 * Builds several grayscale Perlin noise textures at rising frequencies and blends them with
 * halving weights into one cloud mask. Start allocates the buffers, builds the octaves and
 * composes the blend, then sets init. After that, Update rebuilds and recomposes with new random
 * origins about once a second, reusing the same textures. Textures are created and saved as PNG
 * files only on the first pass, while init is false. The composed mask zeroes pixels at or below
 * the cloud threshold and stretches the rest.
 */
using System.IO;
using UnityEngine;

public class NoiseOctavesGen : MonoBehaviour
{
    private Texture2D[] octavesText;
    private int currOctave;
    private int pixelSamples;
    private float xOrigin;
    private float yOrigin;
    private float[] fbmBrigthnesses;
    private Color[] fbmColors;
    private float sec;
    private bool init;
    private Texture2D fbmText;

    public int numOctaves = 4;
    public int textureResolution = 512;
    public float initialOctavePixelWeight = 0.5f;
    public float perlinOffsetSpeed = 0.005f;
    public float baseFrequency = 1f;
    public float freqPerOctaveMult = 2f;
    public float maxRandomOrigin = 10000f;

    /// <summary>
    /// Brightness at or below this counts as clear sky; the rest is stretched back toward the 0 to
    /// 1 range.
    /// </summary>
    [Range(0.25f, 0.55f)]
    public float considerCloudThreshold = 0.3f;

    // Use this for initialization
    void Start()
    {
        pixelSamples = textureResolution * textureResolution;
        octavesText = new Texture2D[numOctaves];
        fbmBrigthnesses = new float[pixelSamples];
        fbmColors = new Color[pixelSamples];
        CreateOctaves();
        ComposeAndSaveFbm();
        // Set only after the first pass, so later passes skip texture creation and PNG writing.
        init = true;
    }

    // Update is called once per frame
    void Update()
    {
        var dt = Time.deltaTime;
        sec += dt;

        // The timer is reset to 0, not reduced by 1, so time beyond a second is dropped.
        if (sec > 1)
        {
            CreateOctaves();
            ComposeAndSaveFbm();
            sec = 0;
        }
    }

    private void CreateAndSaveNoiseOctaveText()
    {
        if (init == false)
        {
            octavesText[currOctave] = new Texture2D(textureResolution, textureResolution, TextureFormat.ARGB32, false);
        }

        // New random origins on each call give each octave a different region of the noise field.
        xOrigin = Random.Range(0f, maxRandomOrigin);
        yOrigin = Random.Range(0f, maxRandomOrigin);

        var noise = new Color[pixelSamples];

        var y = 0.0f;
        for (int i = 0; i < octavesText[currOctave].height; i++)
        {
            var x = 0.0f;
            for (int j = 0; j < octavesText[currOctave].width; j++)
            {
                var sample = Mathf.PerlinNoise(xOrigin + x, yOrigin + y);
                // Row-major: row i, column j. Only the red channel is read back when composing.
                noise[(i * octavesText[currOctave].width) + j] = new Color(sample, sample, sample, 0);
                // The step grows with baseFrequency, which CreateOctaves multiplies per octave:
                // with a step of 0.005 and frequencies 1 then 2, a 512-pixel row spans 2.56 then
                // 5.12 noise units.
                x += perlinOffsetSpeed * baseFrequency;
            }

            y += perlinOffsetSpeed * baseFrequency;
        }

        octavesText[currOctave].SetPixels(noise);
        octavesText[currOctave].Apply();

        // Encode texture into PNG
        if (init == false)
        {
            byte[] bytes = octavesText[currOctave].EncodeToPNG();
            File.WriteAllBytes(Application.dataPath + "/Art/Textures/Clouds/NoiseOctave" + (currOctave + 1) + ".png", bytes);
        }
    }

    private void CreateOctaves()
    {
        // Each refresh starts again from the base frequency.
        var startFrequency = baseFrequency;
        currOctave = 0;
        while (currOctave < numOctaves)
        {
            CreateAndSaveNoiseOctaveText();
            // baseFrequency is overwritten here so each octave reads its own frequency, and it is
            // restored after the loop.
            baseFrequency *= freqPerOctaveMult;
            currOctave++;
        }
        baseFrequency = startFrequency;
    }

    private void ComposeAndSaveFbm()
    {
        if (init == false)
        {
            fbmText = new Texture2D(textureResolution, textureResolution, TextureFormat.ARGB32, false);
        }

        // Brightnesses are summed with +=, so they must be cleared before each composition.
        for (int i = 0; i < pixelSamples; i++)
        {
            fbmBrigthnesses[i] = 0;
        }

        var currpIndx = 0;
        var currWeight = initialOctavePixelWeight;
        currOctave = 0;
        while (currOctave < numOctaves)
        {
            for (int y = 0; y < fbmText.height; y++)
            {
                for (int x = 0; x < fbmText.width; x++)
                {
                    // Reading with y as the outer loop follows the row-major order the octaves
                    // were written in, so currpIndx matches the SetPixels layout.
                    fbmBrigthnesses[currpIndx] += octavesText[currOctave].GetPixel(x, y).r * currWeight;
                    currpIndx++;
                }
            }

            currpIndx = 0;
            // Weights halve per octave: from 0.5 they run 0.5, 0.25, 0.125, 0.0625.
            currWeight *= 0.5f;
            currOctave++;
        }

        var scaleUpFactor = 1 - considerCloudThreshold;
        for (int i = 0; i < pixelSamples; i++)
        {
            if (fbmBrigthnesses[i] <= considerCloudThreshold)
            {
                fbmBrigthnesses[i] = 0;
            }
            else
            {
                var val = fbmBrigthnesses[i] - considerCloudThreshold;
                // With a threshold of 0.3, a value of 0.65 becomes (0.65 - 0.3) / 0.7 = 0.5.
                fbmBrigthnesses[i] = val / scaleUpFactor;
            }
        }

        var sum = 0.0f;
        for (int i = 1; i <= numOctaves; i++)
        {
            // With 0.5 and four octaves this gives 0.5 + 0.25 + 0.125 + 0.0625 = 0.9375.
            sum += Mathf.Pow(initialOctavePixelWeight, i);
        }

        for (int i = 0; i < pixelSamples; i++)
        {
            var val = fbmBrigthnesses[i];
            // Divides by that sum, and the same brightness is also written to alpha.
            val /= sum;
            fbmColors[i] = new Color(val, val, val, val);
        }

        fbmText.SetPixels(fbmColors);
        fbmText.Apply();

        if (init == false)
        {
            // Encode texture into PNG
            byte[] bytes = fbmText.EncodeToPNG();
            File.WriteAllBytes(Application.dataPath + "/Art/Textures/Clouds/ComposedFBM.png", bytes);
        }
    }
}
