using UnityEngine;

public class DropTransformer : TransformInterpolator
{
        /// <summary>
        /// The fall lasts 0.2 seconds and speeds up toward its end.
        /// </summary>
        public DropTransformer (Transform transform) : base(transform, new AccelerateInterpolator(1.5f), 0.2f)
        {
        }

        private ParticleSystem _particles;

        public bool useParticles
        {
                get;
                set;
        }

        protected override void OnTransformationStart ()
        {
                if(useParticles)
                {
                        // The particles load asynchronously, so a fall shorter than the load
                        // leaves _particles null at the end.
                        ObjectPool.GetObjectAsync(Prefabs.DROP_DUST, o => { _particles = o.GetComponent<ParticleSystem>(); });
                }
        }

        protected override void OnTransformationEnd ()
        {
                base.OnTransformationEnd();

                if(useParticles)
                {
                        _particles.transform.position = _transform.position;
                        _particles.Play();
                        // Returned to the pool only after the emission time plus the particle
                        // lifetime, so the last particles finish.
                        ObjectPool.Dispose(_particles.gameObject, _particles.duration + _particles.startLifetime);
                }
        }

        private float _bounceDuration = 0.3f;

        private float Bounce(float fraction)
        {
                return Mathf.Sin(2 * Mathf.PI * fraction) / 2;
        }
}
