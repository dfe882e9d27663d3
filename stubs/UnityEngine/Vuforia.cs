/*
 * Stand-in for the Vuforia AR runtime: the abstract behaviours the app subclasses, the component
 * factory hook, the camera device, the object tracker and image targets. The host holds a printed
 * card before the camera with TrackableBehaviour.Show() and takes it away with Hide().
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vuforia
{
	public abstract class BackgroundPlaneAbstractBehaviour : MonoBehaviour { }
	public abstract class CloudRecoAbstractBehaviour : MonoBehaviour { }
	public abstract class DeviceTrackerAbstractBehaviour : MonoBehaviour { }
	public abstract class DigitalEyewearAbstractBehaviour : MonoBehaviour { }
	public abstract class HideExcessAreaAbstractBehaviour : MonoBehaviour { }
	public abstract class CylinderTargetAbstractBehaviour : TrackableBehaviour { }
	public abstract class ImageTargetAbstractBehaviour : TrackableBehaviour { }

	[AttributeUsage(AttributeTargets.Method)]
	public class FactorySetter : Attribute { }

	public interface IBehaviourComponentFactory { }
	public class VuforiaBehaviourComponentFactory : IBehaviourComponentFactory { }
	public static class BehaviourComponentFactory
	{
		public static IBehaviourComponentFactory Instance { get; set; }
	}

	public interface ITrackableEventHandler
	{
		void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
	}

	public class Trackable
	{
		readonly TrackableBehaviour owner;
		internal Trackable(TrackableBehaviour owner) { this.owner = owner; }
		public string Name { get { return owner.TrackableName; } }
	}

	public abstract class TrackableBehaviour : MonoBehaviour
	{
		public enum Status { NOT_FOUND, DETECTED, TRACKED, EXTENDED_TRACKED }

		List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();

		public Status CurrentStatus { get; private set; }
		/// <summary>The target's name in the data set: the object's name.</summary>
		public string TrackableName { get { return name; } }
		public Trackable Trackable { get { return new Trackable(this); } }

		public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
		{
			if (!handlers.Contains(handler)) handlers.Add(handler);
		}

		/// <summary>Host hook: the card is held before the camera. It is seen, and TRACKED, only while the
		/// camera and the tracker run and this target is active and enabled.</summary>
		public bool Show()
		{
			bool seen = CameraDevice.Instance.IsActive() && TrackerManager.Instance.GetTracker<ObjectTracker>().IsActive && isActiveAndEnabled;
			if (seen) SetStatus(Status.TRACKED);
			return seen;
		}

		/// <summary>Host hook: the card is taken away.</summary>
		public void Hide() { SetStatus(Status.NOT_FOUND); }

		void SetStatus(Status next)
		{
			Status previous = CurrentStatus;
			if (previous == next) return;
			CurrentStatus = next;
			foreach (ITrackableEventHandler h in handlers.ToList()) h.OnTrackableStateChanged(previous, next);
		}

		void OnDisable() { Hide(); }

		internal static void LoseAll()
		{
			foreach (GameObject go in Engine.AllObjects())
				foreach (TrackableBehaviour t in go.components.OfType<TrackableBehaviour>().ToList()) t.Hide();
		}
	}

	public class CameraDevice
	{
		public enum CameraDirection { CAMERA_BACK, CAMERA_FRONT }
		public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_CONTINUOUSAUTO }

		public static CameraDevice Instance { get; private set; } = new CameraDevice();
		/// <summary>Set by the host for a phone without a front camera: Init(CAMERA_FRONT) then fails.</summary>
		public bool FrontCameraMissing;
		public CameraDirection Direction { get; private set; }
		public bool Initialized { get; private set; }
		public bool Started { get; private set; }
		public FocusMode Focus { get; private set; }

		public static void Reset() { Instance = new CameraDevice(); }

		public bool Init(CameraDirection direction)
		{
			if (Initialized || (direction == CameraDirection.CAMERA_FRONT && FrontCameraMissing)) return false;
			Initialized = true;
			Direction = direction;
			return true;
		}
		public bool Start()
		{
			if (!Initialized) return false;
			if (!Started) Engine.Report("camera " + (Direction == CameraDirection.CAMERA_FRONT ? "front" : "back") + " on");
			Started = true;
			return true;
		}
		public bool Stop()
		{
			if (!Started) return false;
			Started = false;
			TrackableBehaviour.LoseAll();
			Engine.Report("camera off");
			return true;
		}
		public bool Deinit()
		{
			Stop();
			bool was = Initialized;
			Initialized = false;
			return was;
		}
		public bool IsActive() { return Started; }
		public bool SetFocusMode(FocusMode mode)
		{
			if (!Initialized) return false;
			Focus = mode;
			return true;
		}
	}

	public abstract class Tracker
	{
		public bool IsActive { get; protected set; }
		public abstract bool Start();
	}

	public class ObjectTracker : Tracker
	{
		public override bool Start()
		{
			if (!IsActive) Engine.Report("tracker on");
			IsActive = true;
			return true;
		}
		public void Stop()
		{
			if (!IsActive) return;
			IsActive = false;
			TrackableBehaviour.LoseAll();
			Engine.Report("tracker off");
		}
	}

	public class TrackerManager
	{
		public static TrackerManager Instance { get; private set; } = new TrackerManager();
		readonly ObjectTracker objectTracker = new ObjectTracker();

		public static void Reset() { Instance = new TrackerManager(); }
		public T GetTracker<T>() where T : Tracker { return objectTracker as T; }
	}

	public static class VuforiaRuntime
	{
		/// <summary>A fresh start: camera off and uninitialised, tracker stopped, no factory.</summary>
		public static void Reset()
		{
			CameraDevice.Reset();
			TrackerManager.Reset();
			BehaviourComponentFactory.Instance = null;
		}
	}
}
