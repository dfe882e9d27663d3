/*
 * Listens for status changes of the TrackableBehaviour on the same GameObject. When a marker is
 * detected or tracked, it reads a digit from the marker's name and raises the static
 * EventFoundMarker event with that number, so subscribers can show the matching content. Start
 * must find that component and register this handler, otherwise no callbacks arrive. Losing a
 * marker does nothing.
 */
using System;
using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// A custom handler that implements the ITrackableEventHandler interface.
    /// </summary>
    public class DefaultTrackableEventHandler : MonoBehaviour,
                                                ITrackableEventHandler
    {
        #region EVENT_HANDLERS
        /// <summary>
        /// 找到日誌片的時候，顯示照片
        /// </summary>
        /// <param name="index">索引值,01為日誌片1</param>
        public delegate void FoundMarker(int index);
        /// <summary>
        /// 找到日誌片的時候，顯示照片
        /// </summary>
        public static event FoundMarker EventFoundMarker;
        #endregion

        #region PRIVATE_MEMBER_VARIABLES

        private TrackableBehaviour mTrackableBehaviour;

        #endregion // PRIVATE_MEMBER_VARIABLES


        #region UNITY_MONOBEHAVIOUR_METHODS

        void Start()
        {
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            // Registration is skipped when the GameObject has no TrackableBehaviour.
            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }
        }

        #endregion // UNITY_MONOBEHAVIOUR_METHODS

        #region PUBLIC_METHODS

        /// <summary>
        /// 辨識到圖像時的響應呼叫
        /// </summary>
        public void OnTrackableStateChanged(
                                        TrackableBehaviour.Status previousStatus,
                                        TrackableBehaviour.Status newStatus)
        {
            // Any of the three statuses that mean the target is seen counts as found. Every other
            // status is treated as lost.
            if (newStatus == TrackableBehaviour.Status.DETECTED ||
                newStatus == TrackableBehaviour.Status.TRACKED ||
                newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
            {
                OnTrackingFound();
            }
            else
            {
                OnTrackingLost();
            }
        }

        #endregion // PUBLIC_METHODS



        #region PRIVATE_METHODS


        private void OnTrackingFound()
        {
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
            // The index is the single character at position 6 of the name, so a name such as
            // "Marker3" gives 3. The name must be at least seven characters long and that
            // character must be a digit, or Substring or Convert throws.
            int index = Convert.ToInt32(mTrackableBehaviour.Trackable.Name.Substring(6, 1));
            Debug.Log("index = " + index);
            // The event is static, so found markers from every handler instance reach the same
            // shared subscriber list.
            EventFoundMarker(index);
        }


        private void OnTrackingLost()
        {
        }

        #endregion PRIVATE_METHODS
    }
}
