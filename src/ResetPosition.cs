/*
 * Stores the object's position in Start and, each frame, puts it back there once it is
 * distanceToReset (5 by default) or more away, measured in 3D.
 */
using UnityEngine;


    //用于开局和结算时统一位置的工具，开局时确定角色的坐标，并在超出一定范围内归为初始坐标
    public class ResetPosition : MonoBehaviour
    {
        private Vector3 startPosition;
        public float distanceToReset = 5f;
        void Start()
        {
            startPosition = transform.position;
        }


        void Update()
        {
            //当角色位置超出开局坐标5m时重设角色位置
            if (Vector3.Distance(startPosition, transform.position) >= distanceToReset)
            {
                transform.position = startPosition;
            }
        }
    }
