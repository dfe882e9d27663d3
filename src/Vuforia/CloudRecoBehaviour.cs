/*
 * Concrete, attachable subclass of the abstract cloud-recognition behaviour, with no added
 * members.
 */
using UnityEngine;

namespace Vuforia
{
    public class CloudRecoBehaviour : CloudRecoAbstractBehaviour
    {
    }
}
