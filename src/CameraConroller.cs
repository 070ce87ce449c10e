/*
 * Each frame after Update, puts this camera at the follow target's x and y, 10 units back on z.
 */
using UnityEngine;

public class CameraConroller : MonoBehaviour
{
    // 可替换的目标物体
    [SerializeField] 
    private Transform followTarget; 

    void LateUpdate()
    {
        if (followTarget != null)
        {
            // 设置相机位置，使其跟随目标物体
            transform.position = followTarget.transform.position + new Vector3(0, 0, -10); // 可选：设置偏移量
        }
    }
}
