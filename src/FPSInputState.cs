/*
 * Holds one snapshot of player input in a serializable value struct: movement axes, look data and
 * button flags.
 */
using System;
using UnityEngine;

namespace quicken
{
    [Serializable]
    public struct FPSInputState
    {
        public float walk;
        public float strafe;
        public float hover;

        public Vector2 lookAxis;
        public Vector3 lookDirection;

        /// <summary>
        /// Maps x to strafe, y to hover and z to walk, so setting (1, 0, -1) stores strafe 1, hover
        /// 0 and walk -1.
        /// </summary>
        public Vector3 move {
            get { return new Vector3(strafe, hover, walk); }
            set
            {
                strafe = value.x;
                hover = value.y;
                walk = value.z;
            }
        }

        public bool jump;
        public bool jumpDown;
        public bool sprint;

        public bool shoot;
        public bool alt;

        public bool weapon_next;
        public bool weapon_prev;
        public bool weapon_0;
        public bool weapon_1;
        public bool weapon_2;
        public bool weapon_3;
        public bool weapon_4;
        public bool weapon_5;
        public bool weapon_6;
        public bool weapon_7;
    }
}
