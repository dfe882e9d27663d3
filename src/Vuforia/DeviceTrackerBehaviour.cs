/*
 * Concrete, attachable subclass of the abstract device-tracker behaviour, with no added members.
 */
using UnityEngine;

namespace Vuforia
{
    public class DeviceTrackerBehaviour : DeviceTrackerAbstractBehaviour
    {
    }
}
