/*
 * Pairs a camera with a flag telling whether it serves the GUI.
 */
using UnityEngine;

namespace HedgehogTeam.EasyTouch {
	[System.Serializable]
	public class ECamera {
		public Camera camera;
		public bool  guiCamera;

		public ECamera( Camera cam, bool gui){
			this.camera = cam;
			this.guiCamera = gui;
		}
	}
}
