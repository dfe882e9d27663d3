/*
 * Subclass of the abstract eyewear behaviour that adds a static Instance, found by a scene search
 * and then cached.
 */
using UnityEngine;

namespace Vuforia
{
    public class DigitalEyewearBehaviour : DigitalEyewearAbstractBehaviour
    {
        private static DigitalEyewearBehaviour mDigitalEyewearBehaviour = null;
        public static DigitalEyewearBehaviour Instance
        {
            get
            {
                // If the scene has no such component, the search returns null and runs again on
                // the next access.
                if (mDigitalEyewearBehaviour == null)
                {
                    mDigitalEyewearBehaviour = FindObjectOfType<DigitalEyewearBehaviour>();
                }
                return mDigitalEyewearBehaviour;
            }
        }
    }
}
