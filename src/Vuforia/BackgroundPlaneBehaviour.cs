/*
 * Concrete, attachable subclass of the abstract background-plane behaviour, with no added members.
 */
using UnityEngine;
using UnityEngine.EventSystems;


namespace Vuforia
{
    public class BackgroundPlaneBehaviour : BackgroundPlaneAbstractBehaviour
    {
    }
}
