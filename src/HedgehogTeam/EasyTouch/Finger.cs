/*
 * Holds per-finger touch data: action start time, previous position, tap count, phase and gesture
 * kinds.
 */
using UnityEngine;

namespace HedgehogTeam.EasyTouch{
	public class Finger : BaseFinger{

		public float startTimeAction;
		public Vector2 oldPosition; 		
		public int tapCount;
		public TouchPhase phase;
		public EasyTouch.GestureType gesture;
		public EasyTouch.SwipeDirection oldSwipeType;

	}
}
