using System;
using System.Collections.Generic;

namespace UnityEngine.PostProcessing
{
    /// <summary>
    /// A basic object cache for materials.
    /// </summary>
    public sealed class MaterialFactory : IDisposable
    {
        private Dictionary<string, Material> m_Materials;

        public MaterialFactory()
        {
            m_Materials = new Dictionary<string, Material>();
        }

        /// <summary>
        /// Returns a material instance for the given shader. Creates a new one if none was cached.
        /// </summary>
        public Material Get(string shaderName)
        {
            Material material;

            // One material per shader name. Later calls return the same instance, so callers share
            // its property values.
            if (!m_Materials.TryGetValue(shaderName, out material))
            {
                var shader = Shader.Find(shaderName);

                // Fails loudly instead of caching a material without a shader.
                if (shader == null)
                    throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));

                material = new Material(shader)
                {
                    name = string.Format("PostFX - {0}", shaderName.Substring(shaderName.LastIndexOf("/") + 1)),
                    hideFlags = HideFlags.DontSave
                };

                m_Materials.Add(shaderName, material);
            }

            return material;
        }

        /// <summary>
        /// Disposes all cached objects.
        /// </summary>
        public void Dispose()
        {
            foreach (var mat in m_Materials)
                GraphicsUtils.Destroy(mat.Value);
            // Clearing after destroying makes later Get calls build new materials instead of
            // returning destroyed ones.
            m_Materials.Clear();
        }
    }
}
