/*
 * Setting activeType disables every MonoBehaviour on the main camera, then enables only the
 * component whose type name is given.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public static string activeType
    {
        set
        {
            MonoBehaviour[] coms = Camera.mainCamera.GetComponents<MonoBehaviour>();
            foreach (MonoBehaviour mono in coms)
                mono.enabled = false;
            (Camera.mainCamera.GetComponent(value) as MonoBehaviour).enabled = true;
        }
    }
}
