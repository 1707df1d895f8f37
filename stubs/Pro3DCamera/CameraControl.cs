// Stand-in for the Pro3DCamera package's camera rig (CameraControl, CameraDataManager, CameraData):
// keeps what the game sets and places its transform at the data's angle and distance from the target.
using System;
using UnityEngine;

namespace Pro3DCamera
{
    [Serializable]
    public class CameraData
    {
        [Serializable]
        public class Position
        {
            public float newDistance;
        }

        public Position pos = new Position();
        public Vector3 rotation;
    }

    public class CameraDataManager : MonoBehaviour
    {
        public CameraData topDownData;
    }

    public class CameraControl : MonoBehaviour
    {
        public enum CameraType { TopDown }

        public Transform target;
        public CameraDataManager dataManager;

        public void SetCameraType(CameraType type)
        {
            Place();
        }

        void LateUpdate()
        {
            Place();
        }

        void Place()
        {
            if (!dataManager)
                dataManager = GetComponent<CameraDataManager>();
            if (!dataManager || dataManager.topDownData == null)
                return;
            CameraData data = dataManager.topDownData;
            Quaternion rot = Quaternion.Euler(data.rotation);
            Vector3 center = target ? target.position : Vector3.zero;
            transform.rotation = rot;
            transform.position = center - rot * Vector3.forward * data.pos.newDistance;
        }
    }
}
