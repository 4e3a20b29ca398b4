// Stand-in of Unity's Standard Assets image effects: the base of a full-screen shader effect (shader and the material made from it).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class ImageEffectBase : MonoBehaviour
    {
        /// <summary>The effect's shader, set in the inspector or by the subclass.</summary>
        public Shader shader;

        private Material _material;

        /// <summary>
        /// Turns the effect off when it has no shader.
        /// </summary>
        protected virtual void Start()
        {
            if (shader == null) {
                enabled = false;
            }
        }

        /// <summary>A material made from the shader on first use.</summary>
        protected Material material {
            get {
                if (_material == null) {
                    _material = new Material(shader);
                }
                return _material;
            }
        }
    }
}
