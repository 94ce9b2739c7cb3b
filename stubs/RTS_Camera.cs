// Stand-in for the third-party RTS camera asset: a camera that follows a target at a fixed offset.
using UnityEngine;

namespace RTS_Cam
{
    public class RTS_Camera : MonoBehaviour
    {
        public Vector3 followOffset = new Vector3(0, 10, -10);
        private Transform followed;

        public void SetTarget(Transform target) => followed = target;
        public void ResetTarget() => followed = null;

        private void LateUpdate()
        {
            if (followed != null) transform.position = followed.position + followOffset;
        }
    }
}
