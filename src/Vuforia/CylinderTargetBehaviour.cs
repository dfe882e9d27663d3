/*
 * Concrete, attachable subclass of the abstract cylinder-target behaviour, with no added members.
 */
using UnityEngine;

namespace Vuforia
{
    public class CylinderTargetBehaviour : CylinderTargetAbstractBehaviour
    {
    }
}
