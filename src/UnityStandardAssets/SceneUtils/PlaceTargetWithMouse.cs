/*
 * On a left click, moves this object to where a ray from the main camera through the mouse hits a
 * collider, and passes it to another object.
 */
using UnityEngine;

namespace UnityStandardAssets.SceneUtils
{
    /// Places the target where the ray from the camera to the mouse
    /// intersects the ground
    public class PlaceTargetWithMouse : MonoBehaviour
    {
        public GameObject setTargetOn;
        public float surfaceOffset = 1.5f;

        private void Update()
        {
            if ( !Input.GetMouseButtonDown( 0 ) )
            {
                return;
            }


            var ray = Camera.main.ScreenPointToRay( Input.mousePosition );
            RaycastHit hit;

            if ( !Physics.Raycast( ray, out hit ) )
            {
                return;
            }

            // Lifted along the surface normal: a hit on flat ground at height 0 with an offset of
            // 1.5 puts it at height 1.5.
            transform.position = hit.point + hit.normal * surfaceOffset;
            if ( setTargetOn != null )
            {
                setTargetOn.SendMessage( "SetTarget", transform );
            }
        }
    }
}
