// Stand-in for UnityEngine's Transform and RectTransform (Unity engine is not on this machine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent
        {
            get { return gameObject.parentObject?.transform; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            GameObject go = gameObject;
            GameObject target = newParent?.gameObject;
            if (target == go.parentObject) return;
            for (GameObject p = target; p != null; p = p.parentObject)
                if (p == go) throw new InvalidOperationException(go.name + " can't go below itself or one of its own children");
            Vector3 world = position;
            bool was = go.activeInHierarchy;
            SiblingList().Remove(go);
            go.parentObject = target;
            SiblingList().Add(go);
            // Only the world position is kept here; Unity also keeps the world rotation and scale.
            if (worldPositionStays) position = world;
            bool now = go.activeInHierarchy;
            if (was && !now) GameObject.Deactivate(go);
            else if (!was && now) GameObject.Activate(go);
        }

        private List<GameObject> SiblingList()
        {
            return gameObject.parentObject != null ? gameObject.parentObject.children : EngineLoop.roots;
        }

        public Vector3 position
        {
            // World position is the parent's world position plus localPosition, ignoring the
            // parents' rotation and scale, which Unity applies.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public Vector3 eulerAngles
        {
            get { return parent == null ? localEulerAngles : parent.eulerAngles + localEulerAngles; }
            set { localEulerAngles = parent == null ? value : value - parent.eulerAngles; }
        }

        /// <summary>World rotation; the stand-in keeps only its z part.</summary>
        public Quaternion rotation
        {
            get { return Quaternion.AboutZ(eulerAngles.z); }
            set { eulerAngles = new Vector3(0, 0, value.zDegrees); }
        }

        /// <summary>Red axis from the z rotation (2D).</summary>
        public Vector3 right
        {
            get
            {
                float z = eulerAngles.z * Mathf.Deg2Rad;
                return new Vector3((float)Math.Cos(z), (float)Math.Sin(z), 0);
            }
            set { eulerAngles = new Vector3(0, 0, (float)(Math.Atan2(value.y, value.x) * Mathf.Rad2Deg)); }
        }

        public int childCount { get { return gameObject.children.Count; } }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= childCount) throw new UnityException(gameObject.name + " has no child number " + index + " (it has " + childCount + ")");
            return gameObject.children[index].transform;
        }

        public int GetSiblingIndex() { return SiblingList().IndexOf(gameObject); }

        public void SetSiblingIndex(int index)
        {
            List<GameObject> list = SiblingList();
            list.Remove(gameObject);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), gameObject);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            // This is simply localPosition's x and y. Unity measures anchoredPosition from the
            // anchor reference point, so the two differ unless the anchors and pivot line up.
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
