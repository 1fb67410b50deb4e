// Engine stand-in, host side of physics and navigation: hooks their steps into the player loop, and
// lets a test fire a collision, a trigger or a particle's hit directly, as a scene's author would
// have wired it.
namespace UnityEngine
{
    public static partial class EngineHost
    {
        static readonly bool physicsHooked = HookPhysics();

        static bool HookPhysics()
        {
            FixedStep += Physics.Simulate;
            FrameUpdate += AI.NavMeshAgent.MoveAll;
            Cleared += Physics.Clear;
            Cleared += AI.NavMeshAgent.Clear;
            return true;
        }

        /// <summary>Sends OnCollision{phase} ("Enter", "Stay", "Exit") to the scripts of both objects,
        /// each told about the other (its first collider, its body).</summary>
        public static void Collide(GameObject a, GameObject b, string phase = "Enter")
        {
            Collider ca = a.GetComponent<Collider>(), cb = b.GetComponent<Collider>();
            Send(a, "OnCollision" + phase, new Collision(cb, b));
            Send(b, "OnCollision" + phase, new Collision(ca, a));
        }

        /// <summary>Sends OnTrigger{phase} ("Enter", "Stay", "Exit") with the other collider to the target's scripts.</summary>
        public static void Trigger(GameObject target, Collider other, string phase = "Enter")
        {
            Send(target, "OnTrigger" + phase, other);
        }

        /// <summary>A particle of the playing system hits the object: OnParticleCollision goes to the
        /// system's scripts, told about the object, and to the object's scripts, told about the
        /// system, as the engine does. A system that is not playing emits nothing: false.</summary>
        public static bool ParticleHit(ParticleSystem system, GameObject other)
        {
            if (!system.isPlaying) return false;
            Send(system.gameObject, "OnParticleCollision", other);
            Send(other, "OnParticleCollision", system.gameObject);
            return true;
        }
    }
}
