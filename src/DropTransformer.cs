/*
 * Animates an object falling to a target along an accelerating curve over 0.2 seconds. When
 * useParticles is set, it also plays pooled dust at the landing point. Because the dust loads
 * asynchronously, whichever comes second, the load or the landing, plays it.
 */
using UnityEngine;

public class DropTransformer : TransformInterpolator
{
        public DropTransformer (Transform transform) : base(transform, new AccelerateInterpolator(1.5f), 0.2f)
        {
        }

        private ParticleSystem _particles;

        private bool _fallEnded;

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
                        // plays them once they arrive.
                        _particles = null;
                        // Reset each time a fall starts, so the load callback waits for this fall
                        // to end.
                        _fallEnded = false;
                        ObjectPool.GetObjectAsync(Prefabs.DROP_DUST, o => { _particles = o.GetComponent<ParticleSystem>(); if(_fallEnded) PlayParticles(); });
                }
        }

        protected override void OnTransformationEnd ()
        {
                base.OnTransformationEnd();

                if(useParticles)
                {
                        _fallEnded = true;
                        if(_particles != null)
                                PlayParticles();
                }
        }

        private void PlayParticles ()
        {
                _particles.transform.position = _transform.position;
                _particles.Play();
                // The dust goes back to the pool after the system's duration plus the particle
                // lifetime, which gives the last particles time to fade.
                ObjectPool.Dispose(_particles.gameObject, _particles.duration + _particles.startLifetime);
        }

        private float _bounceDuration = 0.3f;

        private float Bounce(float fraction)
        {
                return Mathf.Sin(2 * Mathf.PI * fraction) / 2;
        }
}
