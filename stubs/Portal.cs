// Stand-in for the Asset Store package ZenFulcrum.Portal: a portal moves an object carrying a
// TeleportController that enters its trigger to its destination. Nothing is rendered through it.
// Written for this project from what its scripts call; not the package's code.
using UnityEngine;

namespace ZenFulcrum.Portal
{
    public class PortalRenderOptions
    {
        public Color fallbackColor;
    }

    public class Portal : MonoBehaviour
    {
        public Transform destination;
        public PortalRenderOptions renderOptions = new PortalRenderOptions();

        void OnTriggerEnter(Collider other)
        {
            var traveller = other.GetComponent<TeleportController>();
            if (!enabled || destination == null || traveller == null || !traveller.BeforeTeleport(this)) return;
            traveller.transform.position = destination.position;
            traveller.transform.rotation = destination.rotation;
            traveller.AfterTeleport(this);
        }
    }

    /// <summary>The base class of what portals teleport; a portal asks it before and tells it after.</summary>
    public class TeleportController : MonoBehaviour
    {
        public virtual bool BeforeTeleport(Portal portal) => true;
        public virtual void AfterTeleport(Portal portal) { }
    }
}
