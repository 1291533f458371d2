/*
 * Spins the assigned RectTransform about its Z axis each frame, at speed degrees per second.
 */
using UnityEngine;

public class SimpleRotate : MonoBehaviour
{
    public RectTransform rtransform;

    public float speed = -1.5f;

    public void RotateOnZAxis()
    {
        this.rtransform.Rotate(Vector3.forward, speed * Time.deltaTime);


    }

   

    private void Update()
    {
        RotateOnZAxis();
  
    }
}
